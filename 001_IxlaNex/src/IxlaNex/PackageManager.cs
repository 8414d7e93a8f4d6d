using System;
using System.Collections;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// The installed figure packages: package files (name.pack) in the user's package folder.
	/// A figure package file (.stpack) is installed by copying it there.
	/// </summary>
	public class PackageManager
	{
		public const string PACKAGE_EXTENSION = ".pack";

		public static string PackageDirectory()
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "stickman"), "packages");
		}

		public static string PackageFileName(string packageName)
		{
			return Path.Combine(PackageDirectory(), packageName + PACKAGE_EXTENSION);
		}

		/// <summary>
		/// Installs the package under its file name; an installed package of that name is replaced.
		/// </summary>
		public static void AddPackage(string filename)
		{
			Directory.CreateDirectory(PackageDirectory());
			File.Copy(filename, PackageFileName(Path.GetFileNameWithoutExtension(filename)), true);
		}

		/// <summary>
		/// The names of the installed packages, sorted.
		/// </summary>
		public string[] GetPackages()
		{
			ArrayList names = new ArrayList();
			if (Directory.Exists(PackageDirectory()))
			{
				foreach (string file in Directory.GetFiles(PackageDirectory(), "*" + PACKAGE_EXTENSION))
					names.Add(Path.GetFileNameWithoutExtension(file));
			}
			names.Sort();
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// Replaces a figure from the online library with the one of the same name in an installed
		/// package, if a package holds it.
		/// </summary>
		public static void UpgradeFigure(QuarinoDocument doc, string filename)
		{
			foreach (string package in new PackageManager().GetPackages())
			{
				PackageReader reader = new PackageReader(PackageFileName(package));
				try
				{
					byte[] bytes = reader.DocBytes(filename);
					doc.Clear();
					doc.Read(new BinaryReader(new MemoryStream(bytes)));
					return;
				}
				catch (FileNotFoundException)
				{
				}
				finally
				{
					reader.Close();
				}
			}
		}
	}
}
