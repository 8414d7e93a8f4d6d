/*
 * Each command-line switch and each file type given to the start is run through
 * IxlaNex.Win32.MainModule.Main on a fresh STA thread, and the test checks which forms showed up.
 * RunMain subscribes an idle handler and an error handler before Main, copies out the form names
 * and any exception, and the caller reads them only after the thread is joined. TrialTests
 * back-dates the trial's install value in the registry and restores it afterwards.
 * StickmanFormTests build the editor form or a document directly, with no Main and no message
 * loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Microsoft.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The start, IxlaNex.Win32.MainModule: each command line opens its screen behind the trial
	/// check. Main runs on its own STA thread; an idle handler notes every open form and closes it.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// Set by RunMain's idle handler to the document of the StickmanForm it closes, and read by
		/// the caller once RunMain has returned.
		/// </summary>
		private static StickmanDocument s_openedDocument;

		/// <summary>
		/// Runs Main and returns the type names of the forms it showed, in order. With passTrial
		/// the trial check is made first: on a fresh machine it starts the trial without a dialog.
		/// </summary>
		internal static List<string> RunMain(bool passTrial, params string[] args)
		{
			// With passTrial false the test depends on Main's own trial check, as TrialTests does
			// with a back-dated trial.
			if (passTrial)
				Assert.True(DemoProtection.Protection(true));
			// Both locals are captured by the thread's delegate and read only after Join, so the
			// calling thread sees what the STA thread wrote.
			List<string> opened = new List<string>();
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				// Keeps only the first exception, which is the one most likely to explain any
				// failures that follow.
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				EventHandler onIdle = delegate(object s, EventArgs e)
				{
					// OpenForms is copied first because closing a form removes it from that
					// collection, and changing a collection while a foreach walks it throws.
					List<Form> forms = new List<Form>();
					foreach (Form form in Application.OpenForms)
						forms.Add(form);
					foreach (Form form in forms)
					{
						// Forms of tests running beside this one belong to other threads.
						if (!form.Visible || form.IsDisposed || form.InvokeRequired)
							continue;
						// The name is recorded before Close, so the list keeps the order in which
						// forms were first seen open.
						opened.Add(form.GetType().Name);
						if (form is StickmanForm)
							s_openedDocument = ((StickmanForm)form).StickmanDocument;
						form.Close();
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
			// WinForms needs a single-threaded apartment, and SetApartmentState has no effect once
			// the thread has started.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// If Main is still running after 60 s the test fails here, and error is never checked.
			Assert.True(thread.Join(60000), "Main did not return");
			Assert.Null(error);
			return opened;
		}

		[Theory]
		[InlineData("-stickman", "StickmanForm")]
		[InlineData("-createcharacter", "CreateCharacterForm")]
		[InlineData("-soundrecorder", "SoundRecorderForm")]
		[InlineData("-capturevideo", "CaptureVideoForm")]
		[InlineData("-letsrock", "GuitarTableForm")]
		[InlineData("-musickeyboard", "MusicKeyboardForm")]
		public void EachSwitchOpensItsScreen(string argument, string form)
		{
			// The array must match exactly: the switch opens only its own screen and nothing else.
			Assert.Equal(new string[] { form }, RunMain(true, argument).ToArray());
		}

		[Fact]
		public void AnAnimationFileOpensInTheEditor()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".st5");
			StickmanDocument saved = new StickmanDocument();
			// Start 7 and a camera named second are the two values checked after the file is
			// opened in the editor.
			saved.AnimationInfo.Start = 7;
			saved.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, "second", true);
			saved.Save(file);

			Assert.Equal(new string[] { "StickmanForm" }, RunMain(true, file).ToArray());
			Assert.Equal(7, s_openedDocument.AnimationInfo.Start);
			Assert.Contains("second", s_openedDocument.GetCameraes());
			File.Delete(file);
		}

		[Fact]
		public void APackageIsInstalledBeforeTheEditorOpens()
		{
			string name = Path.GetRandomFileName();
			string file = Path.Combine(Path.GetTempPath(), name + ".stpack");
			// The three bytes are arbitrary; the test checks only that the package file lands
			// under PackageFileName(name) and that the Offline Library folder exists.
			File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

			Assert.Equal(new string[] { "StickmanForm" }, RunMain(true, file).ToArray());
			Assert.True(File.Exists(PackageManager.PackageFileName(name)));
			Assert.True(Directory.Exists(Path.Combine(PackageManager.PackageDirectory(), "Offline Library")));
			File.Delete(PackageManager.PackageFileName(name));
			File.Delete(file);
		}

		[Fact]
		public void ALicenceFileIsRefusedAndOpensNothing()
		{
			// The start knows the licence file by its Windows path, ending in \license.txt.st5.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string file = folder + "\\license.txt.st5";
			File.WriteAllText(file, "ABCD-EFGH-IJKL-MNOP");

			// No form opens, and the key written into the file does not activate the licence.
			Assert.Empty(RunMain(true, file));
			Assert.False(License.IsActivated());
			File.Delete(file);
		}
	}

	/// <summary>
	/// Runs alone: it dates the trial back, which any start beside it would see.
	/// </summary>
	[CollectionDefinition("Trial", DisableParallelization = true)]
	public class TrialCollection
	{
	}

	[Collection("Trial")]
	public class TrialTests
	{
		[Fact]
		public void AnExpiredTrialShowsTheTrialFormAndNoEditor()
		{
			// The trial is started first so that the registry key holding its install value exists
			// before it is opened for writing.
			Assert.True(DemoProtection.Protection(true));
			string subKey = "SOFTWARE\\" + DemoProtection.ComputerIdFriendlyName();
			// The value name is the two characters that begin four places from the end of the
			// subkey path.
			string name = subKey.Substring(subKey.Length - 4, 2);
			RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey, true);
			object installed = key.GetValue(name);
			key.SetValue(name, DateTime.Today.AddDays(-31).Ticks.ToString());
			try
			{
				// passTrial is false so the back-dated value is not checked ahead of Main; only
				// the trial form may appear.
				Assert.Equal(new string[] { "DemoForm" }, StartTests.RunMain(false, "-stickman").ToArray());
			}
			finally
			{
				// Puts back the value read before the change, so later starts see the trial as it
				// was.
				key.SetValue(name, installed);
			}
		}
	}

	/// <summary>
	/// Rules of the animation editor that its jobs rest on.
	/// </summary>
	public class StickmanFormTests
	{
		[Fact]
		public void TheFrameCountBoxTakesOnlyNumbersInItsRange()
		{
			Assert.True(DemoProtection.Protection(true));
			StickmanForm form = new StickmanForm();
			TextBox box = form.StickmanToolbar.TimelineControl.EndFrameNumeric;
			ErrorProvider errors = form.StickmanToolbar.TimelineControl.ErrorProvider;

			// A valid number reaches the slider at once, and the error text goes back to empty.
			box.Text = "500";
			Assert.Equal(500, form.TimeSlider.FrameCount);
			Assert.Equal("", errors.GetError(box));

			box.Text = "abc";
			Assert.Equal(Language.Stickman.MUST_BE_A_NUMBER, errors.GetError(box));
			box.Text = "900";
			Assert.Equal(Language.Stickman.MUST_BE_LESS_OR_EQUAL_700, errors.GetError(box));
			// Neither rejected entry reached the slider, so it still holds 500.
			Assert.Equal(500, form.TimeSlider.FrameCount);
			form.Dispose();
		}

		[Fact]
		public void AnimationDataRunsToTheLastKeyWhenTheAnimationHasNoEnd()
		{
			StickmanDocument doc = new StickmanDocument();
			doc.AnimationInfo.Start = 2;
			doc.AnimationInfo.HasEnding = false;
			IFrameManager camera = doc.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, "cam", true);
			// Start 2 with no ending and one key at frame 6 gives exported frames 2 through 6,
			// which is five frames.
			camera.KeyFrames.AddKeyFrame(camera.CreateKeyFrame(camera.VariableAt(6), 6));
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

			ExportAnimationDataAction.ExportAnimationData(doc, 25, 400, 300, file);

			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.Load(file);
			System.Xml.XmlNodeList frames = xml.DocumentElement.SelectNodes("frame");
			Assert.Equal(5, frames.Count);
			Assert.Equal("2", frames[0].Attributes["number"].Value);
			// With 25 as the rate, the fifth frame, frame 6, lies (6 − 2) / 25 = 0.16 s after the
			// first.
			Assert.Equal("0.16", frames[4].Attributes["time"].Value);
			File.Delete(file);
		}
	}
}
