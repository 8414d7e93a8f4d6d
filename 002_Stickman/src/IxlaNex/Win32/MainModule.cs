/*
 * Starts the application and guards it with a trial check. Main prepares the culture, the offline
 * library and any language file, then picks a window from the first argument. No argument opens
 * the browser, and a license file activates a key and exits. Every other argument must first pass
 * DemoProtection.Protection. DemoProtection keeps an install date and a last-seen time in a
 * registry subkey named from the hardware. GetAbsoluteTime, reached through that check, fills the
 * shared m_startTime, and UpdateAbsoluteTime at the end of Main writes an advanced time back, so
 * turning the clock back does not lengthen the trial.
 */
using System;
using System.Text;
using IxlaNex;
using System.Windows.Forms;
using System.IO;
using MovieEditor;
using Microsoft.Win32;
using OdbLib;
using PackLib;

namespace IxlaNex.Win32
{
	public class MainModule
	{
		/// <summary>
		/// Starts true and is cleared before any file or switch argument is handled, so only the
		/// no-argument path keeps it true.
		/// </summary>
		public static bool ShowWelcomeScreen = true;


        /// <summary>
        /// Windows Forms and its common dialogs need a single-threaded COM apartment on the UI
        /// thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Utils.FixCulture();

            PackManager.UnpackOfflineLibraryIfNotExists();

            // Use language from language file, if it exists.
            string languageFile = Language.DetectLanguageFile();
            // A null result means no language file was found, so the built-in strings stay in use.
            if (languageFile != null)
            {
                Language.LanguageFile lngf = new Language.LanguageFile();
                lngf.Read(languageFile);
            }

			
			SetupPictures();
			
			// The no-argument path skips the trial check entirely and goes straight to the
			// browser.
			if (args.Length == 0)
			{
				BrowserForm frm = new BrowserForm();
			    Application.Run(frm);
			}
			else
			{
				string filename = args[0];
                // A "~" is taken as a short 8.3 name and expanded, so the EndsWith tests below see
                // the full extension.
                if (filename.IndexOf("~") != -1) filename = Utils.ConvertToLongFileName(filename);

                // This is handled before the trial check: the trimmed file contents are passed as
                // a key and the process exits whatever the result, printing only when the result
                // is 1.
                if (filename.EndsWith(@"\license.txt.st5"))
                {
                    StreamReader reader = new StreamReader(filename);
                    string key = reader.ReadToEnd().Trim();
                    int ret = global::License.ActivateKey(key);
                    reader.Close();
                    if (ret == 1)
                        Console.WriteLine("Activation Succeed");
                    
                    return; // Exit application.
                }


                // Passing true shows a dialog only once the trial has expired; a false result
                // exits without any form and without UpdateAbsoluteTime.
                if (!global::DemoProtection.Protection(true)) return;


                ShowWelcomeScreen = false;
                // Branches are tested in order and the first match wins; an argument matching none
                // of them shows no window, but UpdateAbsoluteTime below still runs.
                if (filename.EndsWith(".stpack"))
				{
					// The package is registered before the editor form is created.
					PackageManager.AddPackage(filename);
					StickmanForm frm = new StickmanForm();
					Application.Run(frm);
				}

				else if (filename.EndsWith(".st4") || filename.EndsWith(".st5"))
				{
					StickmanForm frm = new StickmanForm();
					frm.Open(filename);
					Application.Run(frm);
				}

				else if (filename.EndsWith(".quarino"))
				{
					// Quarino 2.
					QuarinoForm frm = new QuarinoForm();
					frm.Open(filename);
					Application.Run(frm);
				}

                else if (filename.EndsWith(".stdoc"))
                {
                    Documentation.DocumentationForm frm = new Documentation.DocumentationForm();
                    if (args.Length > 1 && args[1] == "-edit")
                        frm.Open(filename, false, true); // Open the documentation in a simple mode (instead of documentation-page mode)
                    else frm.Open(filename, true, true);
                    // Open can leave the form disposed, and Application.Run on a disposed form
                    // would throw.
                    if (!frm.IsDisposed) Application.Run(frm);
                }

				else if (filename.EndsWith(".stmov"))
				{
					MovieEditor.MovieEditorForm frm = new MovieEditor.MovieEditorForm();
					frm.Open(filename);
					Application.Run(frm);
				}

				else if (filename.Equals("-stickman"))
				{
					StickmanForm frm = new StickmanForm();
					
					if (args.Length > 1 && args[1] == "-open")
					{
						// The form is made visible before the menu click is simulated, so the open
						// dialog's handler runs with the window already shown.
						frm.Visible = true;
						frm.openMenuItem.PerformClick();
					}

					Application.Run(frm);
				}

				else if (filename.Equals("-quarino"))
				{
					// Quarino 2.
					QuarinoForm frm = new QuarinoForm();
					if (args.Length > 1 && args[1] == "-open")
					{
						frm.Visible = true;
						frm.openMenuItem.PerformClick();
					}
					else
					{
						// Without "-open" this switch starts on a new document rather than an open
						// prompt.
						frm.Visible = true;
						frm.newMenuItem.PerformClick();
					}

					Application.Run(frm);
				}
			
				else if (filename.EndsWith("-createcharacter"))
				{
					// Unlike the other switches this branch uses EndsWith, so any argument ending
					// in that text matches; ShowDialog runs its own modal loop, so Application.Run
					// is not used.
					CreateCharacterForm frm = new CreateCharacterForm(Utils.StickmanFolder() + @"\packages\Offline Library\Body Parts");
					frm.ShowDialog();
				}

				else if (filename.Equals("-movieeditor"))
				{
					MovieEditor.MovieEditorForm frm = new MovieEditor.MovieEditorForm();
					Application.Run(frm);
				}

				else if (filename.Equals("-soundrecorder"))
				{
					Stickman.SoundRecorderForm frm = new Stickman.SoundRecorderForm();
					Application.Run(frm);
				}

				else if (filename.Equals("-capturevideo"))
				{
					CaptureVideoForm frm = new CaptureVideoForm();
					Application.Run(frm);
				}
				else if (filename.Equals("-letsrock"))
				{
					GuitarTableForm frm = new GuitarTableForm();
					Application.Run(frm);
				}
				else if (filename.Equals("-musickeyboard"))
				{
					MusicKeyboardForm frm = new MusicKeyboardForm();
					Application.Run(frm);
				}


				else if (Directory.Exists(filename))
				{
					Browser.BrowserForm frm = new Browser.BrowserForm();
					frm.RootFolder = filename;
                    Application.Run(frm);
				}
			}

            // Runs after the form's message loop returns; with no argument, m_startTime is still
            // DateTime.MinValue, so the current time is stored.
            global::DemoProtection.UpdateAbsoluteTime();
		}

		public static string UpdateUrl = null;


		private static void SetupPictures()
		{
		}
	}
}

public class DemoProtection
{
    /// <summary>
    /// Cached after the first call, so the hardware queries run at most once per process when they
    /// succeed.
    /// </summary>
    private static string m_computerIdKey = null;
    /// <summary>
    /// Set by GetAbsoluteTime and read by UpdateAbsoluteTime as the latest time seen; it stays
    /// DateTime.MinValue until GetAbsoluteTime runs.
    /// </summary>
    private static System.DateTime m_startTime;

    public static string ExpireText
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Joins the first baseboard serial and the first processor ID, then Base64-encodes the UTF-8
    /// bytes and lower-cases the result. A part stays empty when its query returns nothing, and a
    /// null property throws into the caller's catch.
    /// </summary>
    private static string ComputerIdKey()
    {
        if (m_computerIdKey != null) return m_computerIdKey;
        
        System.Management.ManagementObjectCollection queryCollection = null;
        System.Management.ManagementObjectSearcher query = new System.Management.ManagementObjectSearcher("Select * From Win32_BaseBoard");
        queryCollection = query.Get();
        string driveVolumeSerial = "";
        foreach (System.Management.ManagementObject mo in queryCollection)
        {
            driveVolumeSerial=((System.Management.ManagementObject)mo)["SerialNumber"].ToString();
            break;
        }
        query = new System.Management.ManagementObjectSearcher("Select * From Win32_processor");
        queryCollection = query.Get();
        string processorId = "";
        foreach (System.Management.ManagementObject mo in queryCollection)
        {
            processorId = ((System.Management.ManagementObject)mo)["ProcessorID"].ToString();
            break;
        }
        m_computerIdKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(driveVolumeSerial + processorId)).ToLower();
        return m_computerIdKey;
    }

    public static string ComputerIdFriendlyName()
    {
        try
        {
            string computerIdKey = ComputerIdKey();
            string result = "";
            System.Collections.ArrayList words = new System.Collections.ArrayList();
            words.AddRange(new string[] {
                "Access", "Board", "Central", "Dev", "Easy", "Fix", "Gold", "Hyper", "Install", "XP", "Net"});

            // The seed is the sum of the first two character codes mod 31, so it falls in 0..30;
            // for example 'a' (97) plus 'b' (98) is 195, and 195 % 31 = 9. An empty key throws
            // here, and the fixed fallback name is used.
            int seed = (computerIdKey[0] + computerIdKey[1]) % 31;
            Random r = new Random(seed);
            // Each chosen word is removed, so the two words differ. A fixed seed gives the same
            // sequence on each run, which keeps the subkey name stable for one machine.
            for (int i = 0; i < 2; i++)
            {
                int index = r.Next(words.Count);
                result += words[index].ToString();
                words.RemoveAt(index);
            }
            return result;
        }
        catch
        {
            return "Cutout Pro";
        }
    }

    /// <summary>
    /// If the clock is ahead of the stored time, it is trusted. Otherwise the stored time is moved
    /// forward from itself and read back. Any registry error falls back to the current clock.
    /// </summary>
    public static System.DateTime GetAbsoluteTime()
    {
        try
        {
            System.DateTime storedTime = StoredDateTime;
            System.DateTime now = System.DateTime.Now;
            if (now > storedTime)
            {
                m_startTime = now;
                return now;
            }
            // Must be set before UpdateAbsoluteTime, because that method advances from
            // m_startTime.
            m_startTime = storedTime;
            UpdateAbsoluteTime();
            m_startTime = StoredDateTime;
            return m_startTime;
        }
        catch
        {
            m_startTime = System.DateTime.Now;
            return m_startTime;
        }
    }

    /// <summary>
    /// Never moves backwards: if now is not later than m_startTime, only the time of day that has
    /// passed is added. With a start of 10 Jan 15:00 and now at 9 Jan 16:00, 1 hour is added,
    /// giving 10 Jan 16:00. At 9 Jan 14:00 the wrap case adds 24 − 15 + 14 = 23 hours, giving 11
    /// Jan 14:00. Write failures are ignored.
    /// </summary>
    public static void UpdateAbsoluteTime()
    {
        System.DateTime now = System.DateTime.Now;
        System.DateTime newDateTime;

        if (now > m_startTime)
        {
            newDateTime = now;
        }
        else
        {
            System.TimeSpan oldTimePassedToday = m_startTime.TimeOfDay;
            System.TimeSpan timePassedToday = now.TimeOfDay;
            if (timePassedToday > oldTimePassedToday)
            {
                newDateTime = m_startTime.Add(timePassedToday.Subtract(oldTimePassedToday));
            }
            else
            {
                System.TimeSpan timeInDay = new TimeSpan(0, 24, 0, 0, 0); //24 hours
                newDateTime = m_startTime.Add(timeInDay.Subtract(oldTimePassedToday).Add(timePassedToday));
            }
        }

        try
        {
            StoredDateTime = newDateTime;
        }
        catch
        {}
    }

    /// <summary>
    /// Stored as a tick-count string; a missing value reads as the current time.
    /// </summary>
    static System.DateTime StoredDateTime
    {
        get
        {
            string computerIdKey = ComputerIdFriendlyName();
            string SubKey = "SOFTWARE\\" + computerIdKey;
            RegistryKey MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
            if (MyReg == null)
                MyReg = Registry.LocalMachine.CreateSubKey(SubKey);
            MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
            string[] names = MyReg.GetValueNames();

            // Uses one character taken four from the end. For "SOFTWARE\GoldNet" (16 characters)
            // that is index 12, "d". Demo takes two characters there, "dN", so the two values
            // never share a name.
            string name = SubKey.Substring(SubKey.Length - 4, 1);
            bool hasKey = false;
            foreach (string name2 in names)
                if (name2 == name)
                {
                    hasKey = true;
                    break;
                }
            if (!hasKey)
                return System.DateTime.Now;

            string s = MyReg.GetValue(name).ToString();
            System.DateTime value = new System.DateTime(long.Parse(s));
            return value;
        }

        set
        {
            string SubKey = "SOFTWARE\\" + ComputerIdFriendlyName();
            RegistryKey MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
            if (MyReg == null)
                MyReg = Registry.LocalMachine.CreateSubKey(SubKey);
            MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
            string[] names = MyReg.GetValueNames();

            string name = SubKey.Substring(SubKey.Length - 4, 1);
            MyReg.SetValue(name, value.Ticks.ToString());
        }
    }

    public static void DoNothing(string text)
    {
    }

    /// <summary>
    /// Any exception from the trial logic shows the dialog with 30 days and refuses to run.
    /// </summary>
    public static bool Protection(bool expiredOnly)
    {
        try
        {
            DoNothing("Dear Hacker: I'm a small company and need the money to continue developing Stickman. Please do not crack it.");
            return Demo(expiredOnly);
        }
        catch
        {
            DemoForm demoForm = new DemoForm();
            demoForm.DaysLeft = 30;
            demoForm.ShowDialog();
            return false;
        }
    }

    /// <summary>
    /// On first run it records today's ticks, even when installing or activated. It then counts 30
    /// days from that date. It fails when the absolute time reaches the limit or lies before the
    /// recorded date. It returns true once activation reports success.
    /// </summary>
    static bool Demo(bool expiredOnly)
    {
        string computerIdKey = ComputerIdFriendlyName();
        string SubKey = "SOFTWARE\\" + computerIdKey;
        RegistryKey MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
        if (MyReg == null)
            MyReg = Registry.LocalMachine.CreateSubKey(SubKey);
        MyReg = Registry.LocalMachine.OpenSubKey(SubKey, true);
        string[] names = MyReg.GetValueNames();

        string name = SubKey.Substring(SubKey.Length - 4, 2);
        bool hasKey = false;
        foreach (string name2 in names)
            if (name2 == name)
            {
                hasKey = true;
                break;
            }
        if (hasKey == false)
            MyReg.SetValue(name, DateTime.Today.Ticks.ToString());

        if (SetDate.IsInstalling) return true;
        if (License.IsActivated()) return true;

        string s2 = MyReg.GetValue(name).ToString();

        try
        {
            DateTime myDate2 = new DateTime(long.Parse(s2));
            DateTime myDate3 = myDate2.AddDays(30);
            DateTime dt = GetAbsoluteTime();
            // After the expiry dialog closes, activation is checked again, and the program runs
            // only if it now reports activated.
            if (dt.CompareTo(myDate3) >= 0 || myDate2.CompareTo(dt) > 0)
            {
                DemoForm demoForm = new DemoForm();
                demoForm.DaysLeft = 0;
                demoForm.ShowDialog();
                if (License.IsActivated())
                    return true;
                return false;
            }
            // With expiredOnly set, the countdown dialog is skipped while the trial is still
            // running.
            if (expiredOnly) return true;

            DemoForm demoForm2 = new DemoForm();
            // With an install on 1 Mar and a time of 20 Mar 12:00, the limit is 31 Mar; 10.5 days
            // remain, which truncates to 10 and shows 11.
            demoForm2.DaysLeft = (int)myDate3.Subtract(dt).TotalDays + 1;
            demoForm2.ShowDialog();
            return true;
        }
        catch
        {
            DemoForm demoForm = new DemoForm();
            demoForm.DaysLeft = 0;
            demoForm.ShowDialog();
            return false;
        }
    }
}
