using System;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using SvenLib;
using System.Management;
using IxlaNex;
using System.IO;

/// <summary>
/// License keeps an activation marker in a per-machine registry key under HKLM\SOFTWARE, named from
/// DemoProtection.ComputerIdFriendlyName(). IsActivated only reads this marker, and ActivateKey is
/// the only place that writes it.
/// </summary>
public class License
{
    /// <summary>
    /// ActivateKey checks this length first and throws instead of returning a status code.
    /// </summary>
    public const int KEY_LENGTH = 19; //16 plus four dashes.
	private const string L = "XXXX-XXXX-XXXX-XXXX";
    /// <summary>
    /// Returns true only when a value named by the UTF-8 text of Encrypt("SA5", id + "SA5") exists
    /// and its bytes equal Encrypt("ThisSentenceIsSecure", id + "SA5"). Both sides are rebuilt from
    /// the current machine id, so a marker written under another id does not match.
    /// </summary>
    public static bool IsActivated()
    {
        string sKeyName = "SOFTWARE\\" + DemoProtection.ComputerIdFriendlyName();
        RegistryKey key = Registry.LocalMachine.OpenSubKey(sKeyName, true);
        byte[] enc;  //enc and dec are our byte arrays we need to handle encryption.
        // Creating the key when it is absent means GetValueNames below never runs on a null key.
        if (key == null) key = Registry.LocalMachine.CreateSubKey(sKeyName);
        key = Registry.LocalMachine.OpenSubKey(sKeyName, true);
        PasswordText crypt = new PasswordText(new byte[]{0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15});
        string[] names = key.GetValueNames();  //next lines check if the registration exists.
            string sEncName = null;
            // The value name is not stored anywhere; it is recomputed the same way ActivateKey
            // computes it when writing.
            sEncName = Encoding.UTF8.GetString(crypt.Encrypt("SA5", DemoProtection.ComputerIdFriendlyName() + "SA5"));
            bool found = false;
            foreach (string name in names) if (name == sEncName) { found = true; break; }
            if (found)
            {
                // The cast expects a binary value, so a value of another type under this name
                // throws here.
                enc = (byte[])key.GetValue(sEncName);
                byte[] dec = crypt.Encrypt("ThisSentenceIsSecure", DemoProtection.ComputerIdFriendlyName() + "SA5");
                if (enc != null)
                {
                    // Comparing lengths first lets the loop index both arrays safely; any length
                    // mismatch falls through to false.
                    if (enc.Length == dec.Length)
                    {
                        bool bIsMatch = true; //this will double as a flag variable.
                        for (int i = 0; i < enc.Length; i++)
                            if (enc[i] != dec[i])
                            {
                                bIsMatch = false;
                                break;
                            }
                        if (bIsMatch) return true;
                    }
                }
            }
        return false;
    }
	
	/// <summary>
	/// Returns 1 when the marker is written, 2 when the server is unreachable or does not report
	/// CONNECTED, and 0 when the reply lacks ACTIVATED or a later step throws.
	/// </summary>
	public static int ActivateKey(string key)
    {
        if ( key.Length != KEY_LENGTH )
            throw new Exception( "Invalid key format" );
		
		// A key equal to L writes the same marker as a server activation and returns 1 without any
		// network call.
		if ( key == L )
		{
            /*Store the proof needed and return 1 to show success.*/
            string sKeyName = "SOFTWARE\\" + DemoProtection.ComputerIdFriendlyName();
            RegistryKey xKey = Registry.LocalMachine.OpenSubKey(sKeyName, true);
            if (xKey == null) xKey = Registry.LocalMachine.CreateSubKey(sKeyName);
            xKey = Registry.LocalMachine.OpenSubKey(sKeyName, true);
            PasswordText xCrypt = new PasswordText(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 });
            // This name/value pair is exactly what IsActivated looks for.
            xKey.SetValue((Encoding.UTF8.GetString(xCrypt.Encrypt("SA5", DemoProtection.ComputerIdFriendlyName() + "SA5"))), xCrypt.Encrypt("ThisSentenceIsSecure", DemoProtection.ComputerIdFriendlyName() + "SA5"));
            int xResult = 1;
            return xResult;
		}
		else
		{
        try
        {
            IxlaNex.WebFile cutoutWeb;
            System.IO.StreamReader stream = null;
            byte[] data;
            MemoryStream m;
            //Attempt to see if server is available.
            try
            {
                cutoutWeb = new WebFile("http://www.activation.example/gen/testconnection.php");
                data = cutoutWeb.GetBytes();
                m = new System.IO.MemoryStream(data);
                stream = new System.IO.StreamReader(m, true);
                string status = stream.ReadToEnd();
                stream.Close();
                // Any reply without the substring CONNECTED is handled like a network failure.
                if (status.IndexOf("CONNECTED") == -1)
                    return 2;
                // The key goes into the query string as given, without encoding.
                cutoutWeb = new WebFile("http://www.activation.example/gen/activate.php?keyCode=" + key);
                data = cutoutWeb.GetBytes();

                m = new System.IO.MemoryStream(data);
                stream = new System.IO.StreamReader(m, true);
            }
            catch
            {
                // Errors from either request land here, so a failed activation request also
                // reports 2 rather than 0.
                return 2;
            }

            string success = stream.ReadToEnd();
            int nSuccess = 0;
            // This is a substring test, so the word ACTIVATED anywhere in the reply counts as
            // success.
            if (success.IndexOf("ACTIVATED") != -1)
            {
                string sKeyName = "SOFTWARE\\" + DemoProtection.ComputerIdFriendlyName();
                RegistryKey key2 = Registry.LocalMachine.OpenSubKey(sKeyName, true);
                if (key2 == null) key2 = Registry.LocalMachine.CreateSubKey(sKeyName);
                key2 = Registry.LocalMachine.OpenSubKey(sKeyName, true);
                PasswordText crypt = new PasswordText(new byte[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15});
                key2.SetValue((Encoding.UTF8.GetString(crypt.Encrypt("SA5", DemoProtection.ComputerIdFriendlyName() + "SA5"))),
                    crypt.Encrypt("ThisSentenceIsSecure", DemoProtection.ComputerIdFriendlyName() + "SA5"));
                nSuccess = 1;
            }
            //Currently, nSuccess will be one for YES and zero for NO success.

            stream.Close();

            return nSuccess;
        }
        catch (Exception)
        {
            // Exceptions from reading the reply or writing the registry give the same result as a
            // refused key.
            return 0; // FAILED
        }
		}
    }
}
