using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The browser MainModule opens: with no argument the launcher, with a folder the file tree
	/// rooted there. Closing a browser ends the process, so the tests dispose it instead.
	/// </summary>
	public class BrowserTests
	{
		/// <summary>
		/// Runs Main on its own STA thread. Once the browser shows, look is called with it at each
		/// idle until it returns true, then the browser is disposed; any other form (a dialog a
		/// handler opened) is closed. Returns the type names of the forms shown, in order.
		/// </summary>
		private static List<string> RunBrowser(string[] args, Predicate<Form> look)
		{
			Assert.True(DemoProtection.Protection(true));
			List<string> opened = new List<string>();
			Exception error = null;
			bool looking = false;
			Thread thread = new Thread(delegate()
			{
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				EventHandler onIdle = delegate(object s, EventArgs e)
				{
					List<Form> forms = new List<Form>();
					foreach (Form form in Application.OpenForms)
						if (form.Visible && !form.IsDisposed && !form.InvokeRequired)
							forms.Add(form);
					foreach (Form form in forms)
					{
						if (!opened.Contains(form.GetType().FullName))
							opened.Add(form.GetType().FullName);
						if (form.GetType().Name != "BrowserForm")
							form.Close();
						else if (forms.Count == 1 && !looking)
						{
							looking = true;
							if (look(form))
								form.Dispose();
							looking = false;
						}
					}
				};
				Application.ThreadException += onError;
				Application.Idle += onIdle;
				try
				{
					MainModule.Main(args);
				}
				catch (Exception e)
				{
					error = e;
				}
				Application.Idle -= onIdle;
				Application.ThreadException -= onError;
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "Main did not return");
			Assert.Null(error);
			return opened;
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control is T)
					return (T)control;
				T found = Find<T>(control);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void AFolderOpensTheBrowserListingItsFoldersAndFiles()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(folder, "scenes"));
			File.WriteAllText(Path.Combine(folder, "scenes", "walk.st4"), "");
			File.WriteAllText(Path.Combine(folder, "run.st5"), "");
			File.WriteAllText(Path.Combine(folder, "man.quarino"), "");
			File.WriteAllText(Path.Combine(folder, "Thumbs.db"), "");
			List<string> nodes = new List<string>();
			Stopwatch shown = Stopwatch.StartNew();

			List<string> opened = RunBrowser(new string[] { folder }, delegate(Form form)
			{
				// The start screen's news download gives up after five seconds and then writes to
				// the form, so the form stays until then.
				if (shown.ElapsedMilliseconds < 6000)
					return false;
				foreach (TreeNode node in Find<TreeView>(form).Nodes)
				{
					nodes.Add(node.Text);
					foreach (TreeNode child in node.Nodes)
						nodes.Add(node.Text + "/" + child.Text);
				}
				return true;
			});

			Assert.Equal(new string[] { "Browser.BrowserForm" }, opened.ToArray());
			// Folders first, each with its own files; .db and .ini files are left out.
			Assert.Equal(new string[] { "scenes", "scenes/walk.st4" }, nodes.GetRange(0, 2).ToArray());
			Assert.Equal(4, nodes.Count);
			Assert.Contains("run.st5", nodes);
			Assert.Contains("man.quarino", nodes);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void AFocusedBrowserDrawsItsStartPicture()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			Stopwatch shown = Stopwatch.StartNew();
			Exception thrown = null;

			RunBrowser(new string[] { folder }, delegate(Form form)
			{
				// As above, the form stays until the news download has given up.
				if (shown.ElapsedMilliseconds < 6000)
					return false;
				// What the start screen's timer draws while the window has the focus (a bare X
				// server gives none): its background picture box and the rest into its buffer.
				StartupScreenForm screen = Find<StartupScreenForm>(form);
				FieldInfo field = typeof(StartupScreenForm).GetField("m_pririnia", BindingFlags.Instance | BindingFlags.NonPublic);
				Pririnia.Pririnia pririnia = (Pririnia.Pririnia)field.GetValue(screen);
				try
				{
					using (Graphics g = Graphics.FromImage(pririnia.BackBuffer))
						pririnia.DrawInterface(g);
				}
				catch (Exception e)
				{
					thrown = e;
				}
				return true;
			});

			Assert.Null(thrown);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void TheLaunchersRegisterLinkShowsTheTrialAndStaysUnactivated()
		{
			bool offered = false;
			List<string> opened = RunBrowser(new string[0], delegate(Form form)
			{
				LinkLabel register = null;
				foreach (Control control in form.Controls)
					if (control is LinkLabel && control.Text == "Register")
						register = (LinkLabel)control;
				MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
				click.Invoke(register, new object[] { new LinkLabelLinkClickedEventArgs(register.Links[0]) });
				offered = register.Visible;
				return true;
			});

			Assert.Equal(new string[] { "IxlaNex.Win32.BrowserForm", "DemoForm" }, opened.ToArray());
			Assert.False(License.IsActivated());
			// Not activated: the link stays to register later.
			Assert.True(offered);
		}

		[Fact]
		public void TheStartScreenReadsEveryNewsItemPastUnknownElements()
		{
			string xml = "<NewsList><News><Date>2007-05-01</Date><Link>x</Link><Body>a</Body><Category>Program</Category></News>"
				+ "<Ad>y</Ad><News><Date>2007-05-02</Date><Body>b</Body><Category>Program</Category></News></NewsList>";
			StartupScreenForm screen = new StartupScreenForm();
			screen.ReadNews(new System.Xml.XmlTextReader(new StringReader(xml)));

			FieldInfo field = typeof(StartupScreenForm).GetField("newsTree", BindingFlags.Instance | BindingFlags.NonPublic);
			Pririnia.TreeView.Node[] categories = ((Pririnia.TreeView)field.GetValue(screen)).GetNodes();
			Assert.Single(categories);
			Assert.Equal("Program", categories[0].Text);
			Assert.Equal(2, categories[0].GetNodes().Length);
			screen.Dispose();
		}
	}
}
