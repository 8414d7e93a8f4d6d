/*
 * Starts the application by fixing culture, reading a detected language file, running the
 * KeyManager update and checksum steps, then choosing a form from the first command-line argument.
 * With no arguments a StickmanForm runs; a file extension, a dash switch or an existing folder
 * selects another form or an action first. An argument that matches no branch ends Main without
 * running any form.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxlaNex;

namespace Stickman
{
	public class MainModule
	{		
		/// <summary>
		/// Set to false whenever any command-line argument is given, before a form is chosen.
		/// </summary>
		public static bool ShowWelcomeScreen = true;

		public static string UpdateUrl;
		
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Utils.FixCulture();
			//add language support
			string defaultLanguageFile = Language.DetectLanguageFile();

			if(defaultLanguageFile != null)
			{
				Language.LanguageFile langFile = new Language.LanguageFile();
				langFile.Read(defaultLanguageFile);
			}
			
			SetupPictures();			
			
			KeyManager keyManager = new KeyManager();
			keyManager.CheckForUpdate();
			keyManager.WriteChecksumFile();

			if(args.Length == 0)
			{
				StickmanForm stickman = new StickmanForm();

				Application.Run(stickman);
			}
			else
			{
				ShowWelcomeScreen = false;
				
				string type = args[0];

				// A path containing a tilde is treated as a short name and expanded first, so the
				// extension tests below see the long name.
				if(type.IndexOf("~") != -1)
					type = Utils.ConvertToLongFileName(type);

				// The extension tests are case-sensitive, so a name ending in ".ST4" matches none
				// of them.
				if(type.EndsWith(".stpack"))
				{
					PackageManager m = new PackageManager();
					m.AddPackage(type);

					StickmanForm stickman = new StickmanForm();
					Application.Run(stickman);
				}
				else if(type.EndsWith(".stkey"))
				{
					keyManager.InstallKey(type);

					StickmanForm stickman = new StickmanForm();
					Application.Run(stickman);
				}
				else if(type.EndsWith(".st4"))
				{
					StickmanForm stickman = new StickmanForm();
					
					stickman.Open(type);

					Application.Run(stickman);
				}
				else if(type.EndsWith(".quarino"))
				{
					QuarinoForm quarino = new QuarinoForm();
					
					quarino.Open(type);

					Application.Run(quarino);
				}
				else if(type.EndsWith(".stdoc"))
				{
					Stickman.Documentation.DocumentationForm doc = new Documentation.DocumentationForm();
					
					// Only a second argument of exactly "-edit" passes false as the first flag;
					// anything else passes true.
					if(args.Length > 1 && args[1]	== "-edit")
						doc.Open(type, false, true);
					else
						doc.Open(type, true, true);

					// If the form was disposed during Open, no message loop starts and Main
					// returns.
					if(!doc.IsDisposed)
						Application.Run(doc);
				}
					
				else if(type.Equals("-stickman"))
				{
					StickmanForm stickman = new StickmanForm();
					
					if(args.Length > 1 && args[1] == "-open")
					{
						// The form is made visible before the open menu item is clicked, all ahead
						// of Application.Run.
						stickman.Visible = true;
						stickman.openMenuItem.PerformClick();
					}

					Application.Run(stickman);
				}
				else if(type.Equals("-quarino"))
				{
					QuarinoForm quarino = new QuarinoForm();
					Application.Run(quarino);
				}
				else if(type.Equals("-picasso"))
				{
					PicassoLib.PicassoForm picasso = new PicassoLib.PicassoForm();
					Application.Run(picasso);
				}
				else if(type.Equals("-soundrecorder"))
				{
					SoundRecorderForm recorder = new SoundRecorderForm();
					Application.Run(recorder);
				}
				else if(type.Equals("-whistlepiano"))
				{
					WhistlePianoForm whistlePiano = new WhistlePianoForm();
					Application.Run(whistlePiano);
				}
				else if(Directory.Exists(type))
				{
					Browser.BrowserForm browser = new Browser.BrowserForm();
					browser.RootFolder = type;
					Application.Run(browser);
				}
			}
		}
		
		
		private static void SetupPictures()
		{
		}
	}
}
