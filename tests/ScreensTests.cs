using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Documentation;
using IxlaNex.Win32;
using MovieEditor;
using Stickman;
using SvenLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The documentation viewer and the movie editor as the start opens them from their files, the
	/// character creator on the body parts shipped beside the program, and the easy render dialog's
	/// web content and Flash movie.
	/// </summary>
	public class ScreensTests
	{
		/// <summary>
		/// Runs Main behind the trial check on its own STA thread; each form it shows is handed to
		/// look, then closed. A dialog that look opens is handed to look in turn.
		/// </summary>
		private static void RunMain(string[] args, Action<Form> look)
		{
			Assert.True(DemoProtection.Protection(true));
			Exception error = null;
			List<Form> looked = new List<Form>();
			Thread thread = new Thread(delegate()
			{
				EventHandler onIdle = delegate(object s, EventArgs e)
				{
					foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
						if (form.Visible && !form.InvokeRequired && !looked.Contains(form))
						{
							looked.Add(form);
							try { look(form); }
							catch (Exception ex) { if (error == null) error = ex; }
							form.Close();
						}
				};
				Application.Idle += onIdle;
				try { MainModule.Main(args); }
				catch (Exception e) { error = e; }
				Application.Idle -= onIdle;
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "Main did not return");
			Assert.Null(error);
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T ?? Find<T>(control);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Sends a press and release at the interface point to the window Pririnia draws in.
		/// </summary>
		private static void Press(Pririnia.Pririnia pririnia, float x, float y)
		{
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, (int)(x * pririnia.Zoom), (int)(y * pririnia.Zoom), 0);
			foreach (string name in new string[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pririnia.Control, new object[] { e });
		}

		[Fact]
		public void ADocumentationFileShowsItsTutorials()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stdoc");
			DocumentationDocument doc = new DocumentationDocument();
			doc.Load(file, false);
			// A tutorial left without a title is kept as an empty element, and opens too.
			foreach (string title in new string[] { "Drawing", "", "Lines" })
			{
				Tutorial tutorial = new Tutorial();
				tutorial.Title = title;
				tutorial.AddSlide(new Tutorial.Slide());
				doc.AddTutorial(tutorial, title == "Lines" ? doc.RootNode.GetNodes()[0] : doc.RootNode);
			}
			doc.Close();

			string[] titles = null;
			bool expanded = false;
			Pririnia.TreeView.Node second = null, selected = null;
			string shown = null;
			List<string> emptied = new List<string>();
			RunMain(new string[] { file, "-edit" }, delegate(Form form)
			{
				// The new tutorial's dialog is answered OK.
				if (!(form is DocumentationForm)) { ((Button)form.AcceptButton).PerformClick(); return; }
				BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
				Pririnia.Pririnia pririnia = (Pririnia.Pririnia)typeof(DocumentationForm).GetField("m_pririnia", flags).GetValue(form);
				Pririnia.TreeView tree = (Pririnia.TreeView)typeof(DocumentationForm).GetField("m_tree", flags).GetValue(form);
				titles = Array.ConvertAll(tree.Root.GetNodes(), delegate(Pririnia.TreeView.Node n) { return n.Text; });
				// One frame, as the window draws while it has the focus, lays out the rows.
				float row;
				using (Bitmap frame = new Bitmap(pririnia.Control.Width, pririnia.Control.Height))
				using (Graphics g = Graphics.FromImage(frame))
				{
					pririnia.DrawInterface(g);
					row = g.MeasureString("A", tree.Font).Height;
				}
				// The first tutorial's "+" opens it, so the second tutorial moves to the third row;
				// a click there selects it and its title replaces the hint.
				Press(pririnia, tree.Left + 3, tree.Top + row / 2);
				expanded = tree.Root.GetNodes()[0].Collapsed;
				Press(pririnia, tree.Left + 40, tree.Top + row * 2.5f);
				second = tree.Root.GetNodes()[1];
				selected = tree.SelectedNode;
				Pririnia.Label title = (Pririnia.Label)typeof(DocumentationForm).GetField("m_titleLabel", flags).GetValue(form);
				shown = title.Text;
				// New Tutorial and Deselect on a selected tutorial each leave none shown, so Next
				// does nothing.
				Pririnia.Label next = (Pririnia.Label)typeof(DocumentationForm).GetField("m_nextLabel", flags).GetValue(form);
				foreach (string item in new string[] { "m_newTutorialMenuItem", "m_deselectMenuItem" })
				{
					Press(pririnia, tree.Left + 40, tree.Top + row / 2);
					((Pririnia.MenuItem)typeof(DocumentationForm).GetField(item, flags).GetValue(form)).ProcessClicked(EventArgs.Empty);
					Press(pririnia, next.Left + next.Width / 2, next.Top + next.Height / 2);
					emptied.Add(title.Text);
				}
			});
			Assert.Equal(new string[] { "Drawing", "" }, titles);
			Assert.True(expanded);
			Assert.Same(second, selected);
			Assert.Equal("", shown);
			Assert.Equal(new string[] { "Select a tutorial from the left menu", "Select a tutorial from the left menu" }, emptied);
			File.Delete(file);
		}

		[Fact]
		public void PririniaMakesAListBoxInsideAPanel()
		{
			using (Form form = new Form())
			{
				Pririnia.Pririnia pririnia = new Pririnia.Pririnia(form);
				pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.PANEL, "panel", null, 0, 0, 100, 100);
				pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LISTBOX, "list", "panel", 10, 10, 80, 80);
				Assert.NotNull(pririnia.ByName("list"));
			}
		}

		[Fact]
		public void APririniaControlRemovedByNameIsNoLongerClicked()
		{
			using (Form form = new Form())
			{
				Pririnia.Pririnia pririnia = new Pririnia.Pririnia(form);
				pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "label", null, 10, 10, 50, 20);
				int clicks = 0;
				pririnia.ByName("label").Click += delegate { clicks++; };
				Press(pririnia, 20, 20);
				pririnia.RemoveControl("label");
				Press(pririnia, 20, 20);
				Assert.Null(pririnia.ByName("label"));
				Assert.Equal(1, clicks);
			}
		}

		[Fact]
		public void AWebExportAfterAMoveLinksTheNewOrder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "guide.stdoc");
			DocumentationDocument doc = new DocumentationDocument();
			doc.Load(file, false);
			foreach (string title in new string[] { "Drawing", "Lines" })
			{
				Tutorial tutorial = new Tutorial();
				tutorial.Title = title;
				doc.AddTutorial(tutorial, doc.RootNode);
			}
			int drawing = doc.RootNode.GetNodes()[0].Id, lines = doc.RootNode.GetNodes()[1].Id;
			doc.Close();

			RunMain(new string[] { file, "-edit" }, delegate(Form form)
			{
				// The folder dialog is answered OK: the export goes beside the file.
				if (!(form is DocumentationForm)) { ((Button)form.AcceptButton).PerformClick(); return; }
				BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
				System.Windows.Forms.MenuItem export = (System.Windows.Forms.MenuItem)typeof(DocumentationForm).GetField("exportToWebMenuItem", flags).GetValue(form);
				Pririnia.TreeView tree = (Pririnia.TreeView)typeof(DocumentationForm).GetField("m_tree", flags).GetValue(form);
				export.PerformClick();
				tree.SelectedNode = tree.Root.GetNodes()[0];
				((Pririnia.MenuItem)typeof(DocumentationForm).GetField("m_moveDownMenuItem", flags).GetValue(form)).ProcessClicked(EventArgs.Empty);
				export.PerformClick();
			});
			// Lines now comes first, so its page leads on to Drawing.
			Assert.Contains("<a href=\"" + drawing + ".html\">Next</a>", File.ReadAllText(Path.Combine(folder, lines + ".html")));
			Directory.Delete(folder, true);
		}

		[Fact]
		public void AMovieProjectShowsItsClipsAndSavesThemBack()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string clip = Path.Combine(folder, "clip.avi");
			AviFile.AviManager avi = new AviFile.AviManager(clip, false);
			AviFile.VideoStream video = avi.AddVideoStream(false, 10, new Bitmap(32, 24), null);
			for (int i = 0; i < 9; i++)
				video.AddFrame(new Bitmap(32, 24));
			avi.Close();
			string file = Path.Combine(folder, "movie.stmov");
			File.WriteAllText(file, "STICKMAN MOVIE PROJECT\r\nBEGIN SEQUENCE\r\n\\clip.avi\r\nEND SEQUENCE\r\n");

			string[] clips = null;
			string saved = Path.Combine(folder, "saved.stmov");
			RunMain(new string[] { file }, delegate(Form form)
			{
				clips = Find<MovieStripControl>(form).GetFiles();
				((MovieEditorForm)form).SaveDocument(saved);
			});
			Assert.Equal(new string[] { clip }, clips);
			// The clip has its preview, drawn by the converter beside the program.
			Assert.True(File.Exists(clip + ".gif"));
			Assert.Equal(File.ReadAllLines(file), File.ReadAllLines(saved));
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Starts the render of the tab's control and waits for it to end; the easy dialog's tabs
		/// write into the personal folder.
		/// </summary>
		private static string Render(RenderEasyForm form, IRenderActionForm control, Button start)
		{
			TabControl tabs = Find<TabControl>(form);
			tabs.SelectedTab = (TabPage)((Control)control).Parent;
			start.PerformClick();
			DateTime until = DateTime.Now.AddSeconds(60);
			while ((control.LastRenderedFile == null || !start.Enabled) && DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return control.LastRenderedFile;
		}

		[Fact]
		public void TheCharacterCreatorJoinsTheShippedBodyPartsAtTheirPoints()
		{
			QuarinoDocument doc = null;
			RunMain(new string[] { "-createcharacter" }, delegate(Form form) { doc = Find<CreateCharacterControl>(form).QuarinoDocument; });
			Assert.NotNull(doc);

			// Each part's shapes follow the torso's point it is joined at (the head its neck, the arms
			// its shoulders, the legs its back points), and the hands follow the arms' hand points.
			List<string> joints = new List<string>();
			foreach (Reference reference in doc.ReferenceManager.GetReferences())
				if (reference.ToProp == "Offset")
				{
					Assert.Equal(((PointElement)reference.FromElement).Pos, ((MatrixElement)reference.ToElement).Offset);
					joints.Add(reference.FromElement.Name);
				}
			joints.Sort();
			Assert.Equal(new string[] { "leftBackPoint", "leftHandPoint", "leftShoulderPoint", "neckPoint", "neckPoint",
				"rightBackPoint", "rightHandPoint", "rightShoulderPoint" }, joints);
			// The arm moved whole onto the shoulder: its hand point keeps its place along the arm.
			QuarinoDocument arm = new QuarinoDocument(null, null, null);
			arm.ReadFromFile(Utils.StickmanFolder() + @"\packages\Offline Library\Body Parts\Arms\Plain.quarino");
			Func<QuarinoDocument, string, PointF> pos = delegate(QuarinoDocument d, string name) { return ((PointElement)d.Calculator[name]).Pos; };
			Assert.Equal(Vecmath.Subtract(pos(arm, "leftHandPoint"), pos(arm, "leftShoulderPoint")),
				Vecmath.Subtract(pos(doc, "leftHandPoint"), pos(doc, "leftShoulderPoint")));
			// The face parts fill the head's containers, sharing the torso's brushes and pens.
			foreach (string container in new string[] { "eyes", "nose", "mouth", "hat" })
				Assert.NotEmpty(((DrawOperationCollection)doc.DrawOrderManager.FindDrawOperations(doc.Calculator[container])[0]).GetChildren());
			foreach (string shared in new string[] { "skinBrush", "outBorderPen" })
			{
				Assert.NotNull(doc.Calculator[shared]);
				Assert.Null(doc.Calculator[shared + "1"]);
			}
		}

		[Fact]
		public void TheEasyRenderDialogWritesWebContentAndAFlashMovie()
		{
			Assert.True(DemoProtection.Protection(true));
			StickmanDocument doc = new StickmanDocument();
			StickmanRenderInfo info = new StickmanRenderInfo();
			info.RenderWidth = 64;
			info.RenderHeight = 48;
			RenderEasyForm form = new RenderEasyForm();
			form.AnimationInfo = doc.AnimationInfo;
			form.StickmanDocument = doc;
			form.StickmanRenderInfo = info;
			form.DesignCamera = new MatrixElement();
			form.StartFrame = 0;
			form.EndFrame = 4;
			form.Show();

			WebContentRenderControl web = Find<WebContentRenderControl>(form);
			string first = Render(form, web, web.startButton);
			string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Assert.Equal(Path.Combine(personal, "Animation_0000.png"), first);
			using (Bitmap last = new Bitmap(Path.Combine(personal, "Animation_0004.png")))
				Assert.Equal(new Size(64, 48), last.Size);
			for (int i = 0; i < 5; i++)
				File.Delete(Path.Combine(personal, "Animation_000" + i + ".png"));

			SmallMovieRenderControl small = Find<SmallMovieRenderControl>(form);
			string swf = Render(form, small, small.startButton);
			Assert.Equal(Path.Combine(personal, "Animation.swf"), swf);
			Assert.Equal("FWS", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(swf), 0, 3));
			File.Delete(swf);
			form.Close();
		}
	}
}
