/*
 * Handles function keys: encrypted key files that unlock extra features. InstallKey takes a dated
 * key file, checks its age and checksum, and re-encrypts its payload under a password built from
 * the key name and today's date. RunKey later rebuilds that password from the file's last-write
 * date, so a key file is only readable while its write date matches the date it was encrypted
 * with. The decrypted payload is C# source that is compiled in memory, instantiated with the form
 * and cached. CheckForUpdate replaces installed keys from an update file, and WriteChecksumFile
 * records the checksums that guard those replacements.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using System.Collections;
using System.Reflection;
using System.Xml;
using SvenLib;
using Microsoft.CSharp;
using IxlaNex.Win32;


namespace Stickman {
	public class KeyManager {

		/// <summary>
		/// The password is both the key file's name stem and the prefix of the decryption password.
		/// CheckSum is the expected XOR of the decrypted bytes, and ClassName is the type built
		/// from the compiled source.
		/// </summary>
		private class KeyInfo {
			private string m_password;
			public string Password { get { return m_password; } }

			private int m_checkSum;
			public int CheckSum { get { return m_checkSum; } }

			private string m_className;
			public string ClassName { get { return m_className; } }

			public KeyInfo(string password, int checkSum, string className) {
				m_password = password;
				m_checkSum = checkSum;
				m_className = className;
			}
		}

		public enum FUNCTIONALITY {
			ADD_DEFORMED_PICTURE = 1,
			RENDER_FLASH = 2,
			COLOR_TOOL = 3,
		}

		/// <summary>
		/// Cache of instantiated keys, indexed by the functionality cast to int; a missing entry
		/// reads as null, which triggers loading.
		/// </summary>
		private SortedList m_keys = new SortedList();

		/// <summary>
		/// Static description of each functionality, indexed by the enum value itself.
		/// </summary>
		private SortedList m_keyInfos = new SortedList();



		private string m_startupPath = System.Windows.Forms.Application.StartupPath;

		private string m_folder = Environment.GetFolderPath( Environment.SpecialFolder.Personal) + "\\stickman\\keys";

		

		/// <summary>
		/// Fixes the date patterns on a culture clone and makes it current, so ToShortDateString
		/// and DateTime.Parse use day.month.four-digit-year in every method. Installing, updating
		/// and running keys all turn dates into password text, and they must format dates
		/// identically.
		/// </summary>
		public KeyManager() {
			System.Globalization.CultureInfo cloneCulture = (System.Globalization.CultureInfo)System.Windows.Forms.Application.CurrentCulture.Clone();
			cloneCulture.DateTimeFormat.LongTimePattern = "HH:mm:ss";
			cloneCulture.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
			cloneCulture.DateTimeFormat.ShortTimePattern = "HH:mm";
			System.Windows.Forms.Application.CurrentCulture = cloneCulture;

			m_keyInfos.Add( FUNCTIONALITY.ADD_DEFORMED_PICTURE, new KeyInfo("KEY_PASSWORD_1", 120, "AddDeformedPictureKey") );
			m_keyInfos.Add( FUNCTIONALITY.COLOR_TOOL, new KeyInfo("KEY_PASSWORD_2", 101, "ColorToolKey") );
			m_keyInfos.Add( FUNCTIONALITY.RENDER_FLASH, new KeyInfo("KEY_PASSWORD_3", 71, "RenderFlashKey") );
		}



		/// <summary>
		/// Expects the file to hold the key's password string, a date string, an int seed, an int
		/// length and that many encrypted bytes. A key is accepted up to 14 days after its date,
		/// must name a known password, and must decrypt to the matching checksum before it is
		/// re-encrypted into the key folder.
		/// </summary>
		public void InstallKey(string keyFile ) {

			string outFolder = m_folder;

			if ( !Directory.Exists(outFolder) ) {
				try {
					Directory.CreateDirectory(outFolder);
				}
				catch {
					System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.FUNCTION_KEY_FOLDER_COULD_NOT_BE_CREATED, IxlaNex.Language.Stickman.CANT_INSTALL_FUNCTION_KEY, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
					return;
				}
			}

			try {
				BinaryReader reader = new BinaryReader( new FileStream(keyFile, FileMode.Open) );

				PasswordText pt = new PasswordText( new byte[]{ (byte)0, (byte)1, (byte)2, (byte)3, (byte)4, (byte)5, (byte)6, (byte)7, (byte)8, (byte)9, (byte)10, (byte)11, (byte)12, (byte)13, (byte)14, (byte)15 } );

				string password = reader.ReadString();
				string testDate = reader.ReadString();

				bool keyInstalled = false;

				// Too old when the date plus 14 days lies before today, so a key dated exactly 14
				// days ago is still accepted.
				if ( DateTime.Parse(testDate).AddDays(14).CompareTo( DateTime.Today ) < 0 ) {			
					string message = IxlaNex.Language.RequiredFields( IxlaNex.Language.Stickman.SEND_A_REQUEST, new string[]{ "post@brightframe.example" } );
					System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.THIS_FUNCTION_KEY_IS_TO_OLD_TO_INSTALL + "\r\n" + message, IxlaNex.Language.Stickman.CANT_INSTALL_FUNCTION_KEY, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
				}
				else {
					int seedValue = reader.ReadInt32();
					int keyLength = reader.ReadInt32();
					byte[] encryptedData = reader.ReadBytes(keyLength);

					// The date text is used exactly as read from the file, not reformatted, so it
					// must match what the key was encrypted with.
					string userPassword = password.ToLower() + " " + testDate;
				
					KeyInfo keyInfo = null;
					// Exact, case-sensitive match on the password; if several infos matched, the
					// last one would win.
					foreach ( KeyInfo k in m_keyInfos.Values) {
						if ( k.Password == password )
							keyInfo = k;
					}
					
					if ( keyInfo == null ) {
						System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.THIS_IS_A_UNKNOWN_FUNCTION_KEY + "\r\n" + IxlaNex.Language.RequiredFields( IxlaNex.Language.Stickman.UPGRADE_BY_DOWNLOADING, new string[]{ "www.brightframe.example" } ), IxlaNex.Language.Stickman.UNKNOWN_FUNCTION_KEY, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
						return;
					}
				
					encryptedData = pt.DecryptBytes( encryptedData, seedValue, userPassword );

					// The computed checksum is a byte, so it can only equal an expected value
					// between 0 and 255.
					int checkSum = ComputeChecksum(encryptedData);
					if ( keyInfo.CheckSum != checkSum ) {
						System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.THE_FUNCTION_KEY_IS_EITHER_TOO_OLD_OR_TO_NEW + "\r\n" +
							IxlaNex.Language.RequiredFields( IxlaNex.Language.Stickman.UPGRADE_AND_RETRY, new string[]{ "www.brightframe.example" } ) + "\r\n" + 
							IxlaNex.Language.RequiredFields( IxlaNex.Language.Stickman.IF_YOU_ALREADY_HAVE_THE_LATEST_VERSION_SEND_A_REQUEST, new string[]{ "post@brightframe.example" } ), IxlaNex.Language.Stickman.CANT_INSTALL_FUNCTION_KEY, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
						return;
					}


					// Re-encrypts under today's date, which is also the last-write date of the
					// file written below; RunKey relies on that match to rebuild the password.
					testDate = password.ToLower() + " " + DateTime.Today.ToShortDateString();
					encryptedData = pt.EncryptBytes( encryptedData, testDate ); 

					string outFile = outFolder + "\\" + password + ".key";
					// OpenOrCreate does not truncate, but any stale trailing bytes are ignored
					// because readers use the length prefix.
					BinaryWriter writer = new BinaryWriter( new FileStream(outFile, FileMode.OpenOrCreate) );
			
					writer.Write( seedValue );
					writer.Write( encryptedData.Length );
					writer.Write( encryptedData, 0, encryptedData.Length );
					writer.Close();

					keyInstalled = true;
				}

				// The reader is closed before the delete below, so the source file is not held
				// open.
				reader.Close();

				if ( keyInstalled ) {
					try {
						// A failed delete is ignored and the key is still reported as installed.
						File.Delete(keyFile);
					}
					catch {
					}
					System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.THE_NEW_FUNCTION_KEY_IS_INSTALLED, IxlaNex.Language.Stickman.ADDED_FUNCTION_KEY, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
				}
			}
			catch (Exception x) { 
				System.Windows.Forms.MessageBox.Show(x.Message, IxlaNex.Language.Common.ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
			}			
		}



		/// <summary>
		/// XOR of all bytes, so order does not matter and an empty array gives 0. For example 0x0F,
		/// 0xF0, 0x01 gives 0xFF and then 0xFE.
		/// </summary>
		public byte ComputeChecksum( byte[] bytes ) {
			byte val = 0;
			for ( int i=0; i<bytes.Length; i++ )
				val = (byte)(val ^ bytes[i]);
			return val;
		}



		/// <summary>
		/// Writes a count, then each key's password and its checksum XORed with 0x2B, in the format
		/// CheckForUpdate reads back. Nothing is written when the key folder does not exist yet.
		/// </summary>
		public void WriteChecksumFile() {
			string outFolder = m_folder;
			string outFile = m_folder + "\\updatecheck.dat";

			if ( Directory.Exists(outFolder) ) {
				try {
					BinaryWriter writer = new BinaryWriter( new FileStream(outFile, FileMode.OpenOrCreate) );

					writer.Write( m_keyInfos.Count );

					foreach ( KeyInfo keyInfo in m_keyInfos.Values ) {
						writer.Write( keyInfo.Password );
						writer.Write( keyInfo.CheckSum ^ 0x2B );
					}

					writer.Close();
				}
				catch (Exception x) { 
					System.Windows.Forms.MessageBox.Show(x.Message, IxlaNex.Language.Common.ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
				}
			}
		}



		/// <summary>
		/// Reads an update file holding a count, then per entry a password, a date string, a seed,
		/// a length and encrypted bytes. Each entry overwrites an installed key only when the
		/// stored checksum for that password matches the installed key's decrypted checksum.
		/// Afterwards the update file is reset to a bare zero count with its original timestamp.
		/// </summary>
		public void CheckForUpdate() {

			string outFolder = m_folder;
			string updateFile = m_folder + "\\updatekeys.dat";

			PasswordText pt = new PasswordText( new byte[]{ (byte)0, (byte)1, (byte)2, (byte)3, (byte)4, (byte)5, (byte)6, (byte)7, (byte)8, (byte)9, (byte)10, (byte)11, (byte)12, (byte)13, (byte)14, (byte)15 } );

			try {				
				if ( File.Exists(updateFile) ) {
					DateTime updateFileTime = File.GetLastWriteTime(updateFile);

					string checkSumFile = outFolder + "\\updatecheck.dat";

					SortedList checkSums = new SortedList();

					// A length of exactly 4 is the zero-count placeholder written at the end, so
					// an update file that has already been used is skipped.
					if ( File.Exists(checkSumFile) && new FileInfo(updateFile).Length != 4 ) {
						BinaryReader reader = new BinaryReader( new FileStream(checkSumFile, FileMode.Open ) );
						int count = reader.ReadInt32();
						for ( int i=0; i<=count-1; i++ ) {
							string password = reader.ReadString();
							int checkSum = reader.ReadInt32() ^ 0x2B;
							checkSums.Add( password, checkSum );
						}
						reader.Close();
					}
					else
						return;				

					//Open the Update-Info file
					BinaryReader reader2 = new BinaryReader( new FileStream(updateFile, FileMode.Open ) );
					int num = reader2.ReadInt32();

					//Read ID and TestInfoVariable
					for ( int i=0; i<=num-1; i++ ) {
						string password = reader2.ReadString();
						// The date is parsed and reformatted below, so it only needs to be
						// parseable under the current culture.
						DateTime testInfoBasis = DateTime.Parse(reader2.ReadString());
						
						int seedValue = reader2.ReadInt32();
						int keyLength = reader2.ReadInt32();

						byte[] data = reader2.ReadBytes(keyLength);

						//Decode the data with the testInfoBasis and the ID-Password
						data = pt.DecryptBytes( data, seedValue, password.ToLower() + " " + testInfoBasis.ToShortDateString() );

						// Entries for keys that are not installed are decrypted and then dropped.
						string keyFile = outFolder + "\\" + password + ".key";

						//Is the Old-key file even in the folder?
						if ( File.Exists(keyFile) ) {
							// The installed key's password date comes from its last-write date, as
							// in RunKey.
							DateTime oldFileTime = File.GetLastWriteTime(keyFile).Date;

							string oldUserPassword = password.ToLower() + " " + oldFileTime.ToShortDateString();
							string newUserPassword = password.ToLower() + " " + DateTime.Today.ToShortDateString();
							//Encode the data for the key-file using the date of today
							data = pt.EncryptBytes( data, newUserPassword );

							//Are the KeyFSource and the into-KeyF the same?
							if ( checkSums.Contains(password) ) {
								//Open the Into-Key file to see what version it is
								BinaryReader oldFile = new BinaryReader( new FileStream(keyFile, FileMode.Open ) );
								// The installed file uses the same seed, length and bytes layout
								// that InstallKey writes.
								int oldSeed = oldFile.ReadInt32();
								int oldKeyLength = oldFile.ReadInt32();
								byte[] oldData = oldFile.ReadBytes(oldKeyLength);
								oldData = pt.DecryptBytes( oldData, oldSeed, oldUserPassword );
								int checkSum = ComputeChecksum(oldData);
								oldFile.Close();

								//Is the ID-number in the SourceF and the into-KeyF the same?
								if ( (int)checkSums[password] == checkSum ) {
							
									//Now start updating!! Yeeeaaaah!!
									string outFile = outFolder + "\\" + password + ".key";
									// The rewritten file gets today's write date, matching the
									// today-based password its data was just encrypted with.
									BinaryWriter lastUpdate = new BinaryWriter( new FileStream(outFile, FileMode.OpenOrCreate) );
			
									lastUpdate.Write( seedValue );
									lastUpdate.Write( data.Length );
									lastUpdate.Write( data, 0, data.Length );
									lastUpdate.Close();
								}
							}
						}
					}

					reader2.Close();

					try {
						//File was used,now delete it. It would be annoying if user would need 
						//to download an empty file... (Though it should be empty after the loop!)
						File.Delete(updateFile);

						// Recreated as a 4-byte zero count, which both the size check and the loop
						// treat as empty.
						BinaryWriter writer = new BinaryWriter( new FileStream(updateFile, FileMode.OpenOrCreate) );
						writer.Write(0);
						writer.Close();

						// Restores the original write time, so the file keeps the timestamp it had
						// before this run.
						File.SetLastWriteTime(updateFile, updateFileTime);
					}
					catch {}
				}
			}
			catch (Exception x) { 
				System.Windows.Forms.MessageBox.Show(x.Message, IxlaNex.Language.Common.ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
			}
		}



		/// <summary>
		/// The first call for a functionality loads, decrypts, checks, compiles and instantiates
		/// its key and caches it. Every later call reuses the cached object. Each successful call
		/// invokes Run and returns the key; any failure returns null.
		/// </summary>
		public object RunKey(StickmanForm form, FUNCTIONALITY func) {

			string outFolder = m_folder;

			if ( !Directory.Exists(outFolder) )
				return null;



			System.Console.WriteLine( "Step 1" );

			// Each enum value is registered in the constructor, so this lookup finds an info for
			// any declared functionality.
			KeyInfo keyInfoPas = (KeyInfo)m_keyInfos[func];

			string className = keyInfoPas.ClassName;
			string password = keyInfoPas.Password.ToLower();
			int checkSum = keyInfoPas.CheckSum;



			string keyFile = outFolder + "\\" + password + ".key";
			

			if ( m_keys[(int)func] == null ) {

				PasswordText pt = new PasswordText( new byte[]{ (byte)0, (byte)1, (byte)2, (byte)3, (byte)4, (byte)5, (byte)6, (byte)7, (byte)8, (byte)9, (byte)10, (byte)11, (byte)12, (byte)13, (byte)14, (byte)15 } );

				if ( File.Exists(keyFile) ) {
					DateTime fileDateTime = File.GetLastWriteTime(keyFile).Date;

					string fileDate = fileDateTime.ToShortDateString();
					// The password is rebuilt from the file's last-write date, so a key file
					// touched on a later day decrypts to wrong bytes and fails the checksum below.
					string userPassword = password + " " + fileDate;
					
					byte[] data ;

					try {
						BinaryReader reader = new BinaryReader( new FileStream(keyFile, FileMode.Open ) );
						
						int seedValue = reader.ReadInt32();
						int dataLength = reader.ReadInt32();
						
						data = reader.ReadBytes(dataLength);
						
						data = pt.DecryptBytes( data, seedValue, userPassword );

						reader.Close();
					}
					catch (Exception x) { 
						System.Windows.Forms.MessageBox.Show(x.Message, IxlaNex.Language.Common.ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
						return null;
					}

					if ( ComputeChecksum(data) != checkSum ) {
						System.Windows.Forms.MessageBox.Show( IxlaNex.Language.Stickman.THIS_FUNCTION_WAS_NOT_PROPERTY_INSTALLED + "\r\n" + IxlaNex.Language.RequiredFields( IxlaNex.Language.Stickman.SEND_A_REQUEST_FOR_A_NEW_FUNCTION_KEY_FILE, new string[]{ "post@brightframe.example" } ), IxlaNex.Language.Stickman.NOT_A_VALID_FUNCTION_KEY + ": " + className, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
						return null;
					}
								
					// The decrypted bytes are read as text and treated as C# source.
					MemoryStream stream = new MemoryStream(data);
					StreamReader streamReader = new StreamReader(stream);
					string csFile = streamReader.ReadToEnd();
					stream.Close();

				
					CSharpCodeProvider csp = new CSharpCodeProvider();			
					ICodeCompiler compiler = csp.CreateCompiler();
					
					// The reference list names assemblies by bare file name, and the working
					// directory is pointed at the application folder just before compiling.
					System.Environment.CurrentDirectory = m_startupPath;
					CompilerParameters comp = new CompilerParameters( new string[]{ "System.dll", "System.Data.dll", "IxlaNex.dll", "System.Xml.dll", "System.Windows.Forms.dll", "System.Drawing.dll", "Stickman.exe" } );
					comp.GenerateInMemory = true;
										
					CompilerResults compRes;
					try {
						compRes = compiler.CompileAssemblyFromSource(comp, csFile);
					}
					catch (Exception x) { 
						System.Windows.Forms.MessageBox.Show(x.Message, IxlaNex.Language.Common.ERROR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
						return null;
					}
										
					// Only the first compiler error is shown.
					if ( compRes.Errors.Count > 0 ) {
						System.Windows.Forms.MessageBox.Show("Line " + compRes.Errors[0].Line + ": " + compRes.Errors[0].ErrorText, "Function Error: " + className, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
						return null;
					}

					try {
						System.Console.WriteLine( "Step 2: " + className );
						Type type = compRes.CompiledAssembly.GetType(className);
						// The compiled class needs a public constructor taking the StickmanForm. A
						// missing type makes GetType return null, and the resulting exception is
						// caught below.
						ConstructorInfo cinf = type.GetConstructor(new Type[]{typeof(StickmanForm)} );

						if ( cinf != null) {
							object candidateObj = cinf.Invoke(new object[]{form});
							// An object that does not implement IFunctionalityKey is dropped, so
							// the next call compiles the key again.
							if ( candidateObj is IFunctionalityKey )
								m_keys[(int)func] = (IFunctionalityKey)candidateObj;
						}
					}
					catch (Exception x) { 
						System.Windows.Forms.MessageBox.Show( x.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
					}
				}
			}

			if ( m_keys[(int)func] != null ) {
				IFunctionalityKey renderFlashToolsKey = (IFunctionalityKey)m_keys[(int)func];
				renderFlashToolsKey.Run();
				return renderFlashToolsKey;
			}

			return null;
		}



	}

}
