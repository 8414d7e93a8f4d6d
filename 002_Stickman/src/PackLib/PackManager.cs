using System.IO;
using IxlaNex;

namespace PackLib
{
	/// <summary>
	/// Puts the offline figure library that ships beside the program ("packages\Offline Library"
	/// in the program folder) into the user's package folder, where the editors list it as the
	/// local library "[Offline Library]". A library the user already has is left as it is.
	/// </summary>
	public class PackManager
	{
		public const string OFFLINE_LIBRARY = "Offline Library";

		public static void UnpackOfflineLibraryIfNotExists()
		{
			string target = Path.Combine(PackageManager.PackageDirectory(), OFFLINE_LIBRARY);
			if (Directory.Exists(target))
				return;
			string source = Path.Combine(Path.Combine(Utils.StickmanFolder(), "packages"), OFFLINE_LIBRARY);
			Directory.CreateDirectory(target);
			if (Directory.Exists(source))
				CopyFolder(source, target);
		}

		private static void CopyFolder(string source, string target)
		{
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			foreach (string folder in Directory.GetDirectories(source))
			{
				string subTarget = Path.Combine(target, Path.GetFileName(folder));
				Directory.CreateDirectory(subTarget);
				CopyFolder(folder, subTarget);
			}
		}
	}
}
