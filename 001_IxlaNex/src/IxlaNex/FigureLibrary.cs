/*
 * Builds a browsable tree of figure entries from one of three sources and opens figures from
 * whichever source is selected. ListLibraries returns display names, and the first character of
 * each name sets its kind: "(" for the online library, "[" for a subdirectory of the package
 * directory, and anything else for a .pack figure package. SelectLibrary reads that prefix and
 * sets exactly one mode flag. For a package it also opens a PackageReader, and it returns a
 * LibraryFolder tree parsed from XML contents or built by walking directories. OpenFigure reads a
 * figure according to that flag, so SelectLibrary must run first, and Close releases the package
 * reader.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml;
using System.IO;
using System.Collections;
using System.Drawing;

namespace IxlaNex
{
	public class FigureLibrary
	{
		/// <summary>
		/// Base address for the online library; SelectLibrary appends the contents file name and
		/// OpenFigure appends figure paths.
		/// </summary>
		public const string LIB_URL = "http://www.figures.example/lib4/";
		private const string LIB_CONTENTS_FILE = "stickmanlib.xml";

		// if this library should be loaded from the developer figure packages
		private PackageManager m_packageManager = new PackageManager();
		private string m_selectedLibrary = null;
		private string m_localLibraryPath = null;
		private bool m_useOnlineLibrary = false;
		private bool m_useLocalLibrary	= false;
		private bool m_useFigurePackage = false;
		private PackageReader m_packageReader = null;

		public FigureLibrary()
		{
			m_packageManager.GetPackages();
		}

		public void Close()
		{
			if(m_packageReader != null)
				m_packageReader.Close();
		}
        
		/// <summary>
		/// The online entry comes first, then package names in the order GetPackages returns them,
		/// then each package subdirectory in brackets, for example a directory "Animals" becomes
		/// "[Animals]".
		/// </summary>
		public string[] ListLibraries()
		{
            ArrayList libs = new ArrayList();

            libs.Add("(" + IxlaNex.Language.AddStickman.ONLINE_LIBRARY + ")");
            libs.AddRange(m_packageManager.GetPackages());

            string path = IxlaNex.PackageManager.PackageDirectory();

            // Add extended packages
            try {
                // The empty catch swallows any directory error, so the list still holds the online
                // entry and the packages.
                if (Directory.Exists(path)) {
                    string[] dirs;
                    dirs = Directory.GetDirectories(IxlaNex.PackageManager.PackageDirectory());
                    foreach (string dir in dirs) {
                        libs.Add("[" + Path.GetFileName(dir) + "]");
                    }
                }
            }
            catch {
            }

            string[] strs = new string[libs.Count];
            libs.CopyTo(strs, 0);

            return strs;
		}

		
		/// <summary>
		/// All three flags are false until SelectLibrary runs; afterwards exactly one is true.
		/// </summary>
		public bool IsUsingFigurePackage	{ get { return  m_useFigurePackage; } }
		public bool IsUsingOnlineLibrary	{ get { return m_useOnlineLibrary; } }
		public bool IsUsingLocalLibrary		{ get { return m_useLocalLibrary;  } }
		public string LocalLibraryPath		{ get { return m_localLibraryPath; } }


		/// <summary>
		/// Tree node whose children are LibraryFigure or LibraryFolder objects in insertion order;
		/// the root built by SelectLibrary has a null name.
		/// </summary>
		public class LibraryFolder
		{
			private ArrayList m_subNodes = new ArrayList();
			private string m_name;
			public LibraryFolder(string name)
			{
				m_name = name;
			}

			public ICollection GetChildren()
			{
				return m_subNodes;
			}

			public string        Name { get { return m_name; } }

			public void AddItem(object item)
			{
				m_subNodes.Add(item);
			}
		}

		/// <summary>
		/// For folder scans FileName holds the path from Directory.GetFiles; for XML entries it
		/// holds the raw value attribute. The extension is stored, but no property returns it.
		/// </summary>
		public class LibraryFigure
		{
			private string m_fileName;
			private string m_name;
			private string m_extension;

			public string FileName { get { return m_fileName; } }
			public string Name { get { return m_name; } }

			public LibraryFigure(string name, string fileName, string extension)
			{
				m_name = name;
				m_fileName = fileName;
				m_extension = extension;
			}
		}
  
		public LibraryFolder SelectLibrary(string lib)
		{
			// All flags are cleared first so that only one branch below sets a mode, even when
			// switching from an earlier selection.
			m_useOnlineLibrary = m_useFigurePackage = m_useLocalLibrary = false;

			// The previous package reader is closed before a new selection can replace it.
			if(m_packageReader != null)
			{
				m_packageReader.Close();
				m_packageReader = null;
			}
			
			m_selectedLibrary = lib;
			
			if(m_selectedLibrary.StartsWith("("))
			{
				m_useOnlineLibrary = true;
			}
			else if(m_selectedLibrary.StartsWith("["))
			{
				// The brackets are stripped: "[Animals]" gives Substring(1, 9 - 2), which is
				// "Animals".
				string name = m_selectedLibrary.Substring(1, m_selectedLibrary.Length - 2);
				m_localLibraryPath = PackageManager.PackageDirectory() + "\\" + name;
				m_useLocalLibrary = true;
			}
			else
			{
				m_useFigurePackage = true;
			}
			
			if (m_useFigurePackage)
			{
				// The package file is named after the selection, for example "Basic" opens
				// PackageDirectory\Basic.pack.
				m_packageReader = new PackageReader(PackageManager.PackageDirectory() + @"\" + m_selectedLibrary + ".pack");
			}
			
			LibraryFolder root = null;
			
			if(m_useOnlineLibrary || m_useFigurePackage)
			{
				// Read library document from file
				XmlTextReader reader = null;
				try
				{
					if (m_useOnlineLibrary)
					{
						// The whole contents file is downloaded into memory before parsing.
						WebFile file = new WebFile(LIB_URL + LIB_CONTENTS_FILE);
						byte[] fileBytes = file.GetBytes();
						MemoryStream fileStream = new MemoryStream(fileBytes);
						reader = new XmlTextReader(fileStream);
					}
					else
					{
						// This XmlTextReader constructor parses LibFile as XML text, not as a file
						// path.
						reader = new XmlTextReader(m_packageReader.LibFile, XmlNodeType.Document, null);
					}
					// With no resolver, the reader does not fetch external DTDs or entities that
					// the document references.
					reader.XmlResolver = null;

					XmlDocument libDoc = new XmlDocument();
					libDoc.Load(reader);

					// Each direct child of the document element becomes a top-level entry of the
					// unnamed root.
					LibraryFolder contents = new LibraryFolder(null);
			
					foreach(XmlNode node in libDoc.DocumentElement.ChildNodes)
						AddFiguresFromXml(contents, node);

					root = contents;
				}
				finally
				{
					// The reader is closed even when download or parsing throws; the exception
					// still reaches the caller.
					if(reader != null)
						reader.Close();
				}
			}
			else // Local library directory
			{
				// Same directory that was stored in m_localLibraryPath above.
				string name = m_selectedLibrary.Substring(1, m_selectedLibrary.Length - 2);
				string path = IxlaNex.PackageManager.PackageDirectory() + "\\" + name;
				LibraryFolder contents = new LibraryFolder(null);

				AddFiguresFromFolder(contents, path);
				root = contents;
			}

			return root;
		}

		/// <summary>
		/// Recurses through subfolders. Files ending in .quarino or .stk become figures, and each
		/// subdirectory becomes a named child folder, added after the files. The comparison is
		/// case-sensitive, so ".STK" is skipped.
		/// </summary>
		void AddFiguresFromFolder(LibraryFolder nodes, string dir)
		{
			string[] files = Directory.GetFiles(dir);
			foreach (string file in files)
				if(file.EndsWith(".quarino") || file.EndsWith(".stk"))
				{
					LibraryFigure item = new LibraryFigure(Path.GetFileNameWithoutExtension(file), file, Path.GetExtension(file));
					nodes.AddItem(item);
				}

			string[] folders = Directory.GetDirectories(dir);
			foreach (string folder in folders)
			{
				LibraryFolder subNodes = new LibraryFolder(Path.GetFileName(folder));
				nodes.AddItem(subNodes);
				AddFiguresFromFolder(subNodes, folder);
			}
		}

		/// <summary>
		/// Every node, including child elements, must carry a "value" attribute, or a null
		/// reference is thrown. "Quarino" nodes become figures and any other name becomes a
		/// folder. Child figures are added before child folders, regardless of their order in the
		/// XML.
		/// </summary>
		void AddFiguresFromXml(LibraryFolder nodes, XmlNode folder)
		{
			string name = ((XmlAttribute)folder.Attributes["value"]).Value;
			object newNodes = null;

			if (folder.Name == "Quarino") {
				string filename = Path.GetFileNameWithoutExtension(name);
				LibraryFigure item = new LibraryFigure(filename, name, ".quarino");
				newNodes = item;
			}
			else {
				newNodes = new LibraryFolder(name);
			}

			foreach(XmlNode node in folder.ChildNodes)
			{
				if(node.Name == "Quarino")
				{
					// The cast to LibraryFolder only works when the current node is a folder. An
					// Quarino node with Quarino or Folder children throws InvalidCastException.
					AddFiguresFromXml((LibraryFolder)newNodes, node);
					string value = ((XmlAttribute)node.Attributes["value"]).Value;
				}
			}

			foreach(XmlNode node in folder.ChildNodes)
			{
				if(node.Name == "Folder")
				{
					AddFiguresFromXml((LibraryFolder)newNodes, node);
					string value = ((XmlAttribute)node.Attributes["value"]).Value;
				}
			}

			nodes.AddItem(newNodes);
		}

		public System.Drawing.Icon SelectedLibraryIcon()
		{
			if(m_useFigurePackage)
				return m_packageReader.Icon;
			return null;
		}

		public string SelectedLibrary()
		{
			return m_selectedLibrary;
		}

		/// <summary>
		/// If no mode flag is set, the empty document made here is returned unread.
		/// </summary>
		public QuarinoDocument OpenFigure(string filename)
		{
			QuarinoDocument doc = new QuarinoDocument(null, null, null);
			if(m_useOnlineLibrary)
			{
				// Backslashes become slashes and spaces become %20, so "my figs\walk.quarino" is
				// requested as "my%20figs/walk.quarino" under LIB_URL.
				doc.ReadFromWeb(LIB_URL + filename.Replace('\\', '/').Replace(" ", "%20"));
				PackageManager.UpgradeFigure(doc, filename);
			}
			else if(m_useFigurePackage)
			{
				// The package supplies the figure's raw bytes, which are parsed from an in-memory
				// binary stream.
				MemoryStream memoryStream = new MemoryStream(m_packageReader.DocBytes(filename));				
				BinaryReader reader = new BinaryReader(memoryStream);
				try
				{
					doc.Read(reader);
				}
				finally
				{
					if(reader != null)
						reader.Close();
				}
			}
			else if(m_useLocalLibrary)
			{
				string path = m_localLibraryPath + "\\" + filename;
				// .stk files go through PivotLib, which returns a new document in place of the
				// empty one; other files are read into the existing document.
				if (filename.EndsWith(".stk"))
					doc = PivotLib.PivotReader.FromFile(path);
				else
					doc.ReadFromFile(path);
			}
			return doc;
		}
	}
}
