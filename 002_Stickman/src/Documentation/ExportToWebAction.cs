/*
 * Exports a tutorial document as a folder of linked HTML pages. ExportToWeb flattens the node tree
 * into the static structure list in depth-first preorder. It then builds a ChapterStructure tree
 * that assigns dotted chapter numbers and calls SubExportToWeb, which writes one page per node,
 * recursing into child chapters, plus PNG images and per-frame pages for slide animations. The
 * Prev and Next links on each page come from positions in structure, so that list must be filled
 * before any page is written. Finally it writes index.html listing every chapter in the same order
 * and tries to open it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using HtmlLib;

namespace Documentation
{
	/// <summary>
	/// Summary description for ExportToWebAction.
	/// </summary>
	public class ExportToWebAction
	{
		public ExportToWebAction()
		{
		}

		/// <summary>
		/// Mirrors the tutorial node tree, built recursively in the constructor, and holds for each
		/// node the path of 1-based chapter numbers set by SetChapter.
		/// </summary>
		class ChapterStructure
		{
			private DocumentationDocument.TutorialNode m_node;
			private ChapterStructure m_parent;
			private ChapterStructure[] m_subChapters;
			/// <summary>
			/// Null until SetChapter runs; ExportToWeb calls SetChapter only on the root's
			/// children, so the root's array stays null and its children get one-element paths.
			/// </summary>
			private int[] m_chapterNumbers;

			public ChapterStructure Parent { get { return m_parent; } }
			public DocumentationDocument.TutorialNode Node { get { return m_node; } }
			/// <summary>
			/// Joins the path with dots and appends a colon and space, so path {1,2} gives "1.2: ";
			/// a null path gives an empty prefix.
			/// </summary>
			public string ChapterNumber
			{ 
				get
				{
					string s = "";

					if (m_chapterNumbers == null)
						return "";

					foreach (int i in m_chapterNumbers)
						s += i.ToString() + ".";
					// Drops the trailing dot added by the loop.
					s = s.Substring(0, s.Length - 1);
					s += ": ";

					return s;
				} 
			}

			public ChapterStructure(DocumentationDocument.TutorialNode node, ChapterStructure parent)
			{
				m_node = node;
				m_parent = parent;

				DocumentationDocument.TutorialNode[] subNodes = node.GetNodes();
				m_subChapters = new ChapterStructure[subNodes.Length];
				for (int i = 0; i < subNodes.Length; i++)
					m_subChapters[i] = new ChapterStructure(subNodes[i], this);
			}

			/// <summary>
			/// Sets this chapter's path to the parent's path plus chapter, then numbers the
			/// children 1, 2, ... recursively; the parent argument only supplies the prefix, so it
			/// must already be numbered or be the root with a null path.
			/// </summary>
			public void SetChapter(int chapter, ChapterStructure parent)
			{
				if (parent != null)
				{
					if (parent.m_chapterNumbers == null)
						m_chapterNumbers = new int[1];
					else
					{
						m_chapterNumbers = new int[parent.m_chapterNumbers.Length + 1];
						parent.m_chapterNumbers.CopyTo(m_chapterNumbers, 0);
					}

					m_chapterNumbers[m_chapterNumbers.Length - 1] = chapter;
				}
				else
					m_chapterNumbers = new int[0];

				for (int i = 0; i < m_subChapters.Length; i++)
					m_subChapters[i].SetChapter(i + 1, this);
			}
			
			public ChapterStructure[] SubChapters { get { return m_subChapters; } }

			/// <summary>
			/// Finds this chapter's position among its parent's children by reference; if it is the
			/// last child, the parent's next sibling is returned instead, recursing upward, with
			/// null once the root is reached. For children A and B of chapter 1 and a chapter 2
			/// after it, B's next is chapter 2.
			/// </summary>
			public ChapterStructure GetNextChapter()
			{
				if (m_parent == null)
					return null;
				else
				{
					int m_index = -1;
					for (int i = 0; i < m_parent.m_subChapters.Length; i++)
						if (m_parent.m_subChapters[i] == this)
						{
							m_index = i;
							break;
						}

					if (m_index == m_parent.m_subChapters.Length - 1)
						return m_parent.GetNextChapter();
					else
						return m_parent.m_subChapters[m_index + 1];

				}
			}

			/// <summary>
			/// Mirrors GetNextChapter: for a first child it returns the parent's previous sibling,
			/// not the parent itself, and null at the top.
			/// </summary>
			public ChapterStructure GetPrevChapter()
			{
				if (m_parent == null)
					return null;
				else
				{
					int m_index = -1;
					for (int i = 0; i < m_parent.m_subChapters.Length; i++)
						if (m_parent.m_subChapters[i] == this)
						{
							m_index = i;
							break;
						}

					if (m_index == 0)
						return m_parent.GetPrevChapter();
					else
						return m_parent.m_subChapters[m_index - 1];
				}
			}
}
		/// <summary>
		/// Nothing is written unless the user confirms a folder; the dialog starts in the folder of
		/// the document file.
		/// </summary>
		public static void ExportToWeb(DocumentationDocument doc, string file)
		{
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.SelectedPath = Path.GetDirectoryName(file);

			if (fbd.ShowDialog() == DialogResult.OK)
			{
				DocumentationDocument.TutorialNode[] nodes = doc.RootNode.GetNodes();

				// structure is static, so it is cleared to drop nodes from a previous export.
				structure.Clear();
				// Children are pushed in reverse so the first child pops first, giving depth-first
				// preorder: root children A (with B, C) and D yield structure A, B, C, D.
				Stack s = new Stack();
				for (int i = nodes.Length - 1; i >= 0; i--) 
					s.Push(nodes[i]);
			
				while (s.Count > 0)
				{
					DocumentationDocument.TutorialNode node = (DocumentationDocument.TutorialNode)s.Pop();
					structure.Add(node);
					DocumentationDocument.TutorialNode[] subNodes = node.GetNodes();
					for (int i = subNodes.Length - 1; i >= 0; i--) 
						s.Push(subNodes[i]);
				}

				ChapterStructure chapterStructure = new ChapterStructure(doc.RootNode, null);

				ChapterStructure[] cs = chapterStructure.SubChapters;


				// Numbers top-level chapters from 1; with the tree above, A gets 1, B 1.1, C 1.2
				// and D 2.
				int count = 1;
				foreach (ChapterStructure c in chapterStructure.SubChapters)
				{
					c.SetChapter(count, chapterStructure);
					count++;
				}
			
				// Pages are written only after numbering, since each page's title and heading use
				// ChapterNumber.
				foreach (ChapterStructure c in chapterStructure.SubChapters)
					SubExportToWeb(fbd.SelectedPath, doc, null, c, false);


				// StreamWriter overwrites any existing index.html in the chosen folder.
				StreamWriter index = new StreamWriter(fbd.SelectedPath + "\\index.html");
				index.WriteLine("<html>");
				index.WriteLine("<h1>" + Html.GetHTMLText(Path.GetFileNameWithoutExtension(file)) + "</h1>");
				index.WriteLine("<body>");

				// Same reverse-push traversal as above, so the links appear in the same order used
				// for Prev and Next.
				Stack s1 = new Stack();
				for (int i = chapterStructure.SubChapters.Length - 1; i >= 0; i--) 
					s1.Push(chapterStructure.SubChapters[i]);

				while (s1.Count > 0)
				{
					ChapterStructure c = (ChapterStructure)s1.Pop();
					index.WriteLine("<a href=\"" + c.Node.Id + ".html\">" + c.ChapterNumber + Html.GetHTMLText(c.Node.Title) + "</a><br />");
					for (int i = c.SubChapters.Length - 1; i >= 0; i--) 
						s1.Push(c.SubChapters[i]);
				}
				
				index.Write("<hr />");
				index.WriteLine("<i>Generated by <a target=\"_blank\" href=\"http://www.sample-vendor.example\">Sample Vendor Stickman</a></i>");
				index.WriteLine("</body>");
				index.WriteLine("</html>");
				index.Close();

				// Opens the index with the shell's default handler; any failure to launch it is
				// ignored and the exported files stay in place.
				try
				{
					System.Diagnostics.Process.Start(fbd.SelectedPath + "\\index.html");
				}
				catch
				{}
			}
		}
		
		/// <summary>
		/// Preorder list of all nodes, shared between ExportToWeb and SubExportToWeb; a node's
		/// index here decides its Prev and Next pages.
		/// </summary>
		static ArrayList structure = new ArrayList();

		/// <summary>
		/// Writes the page for one chapter, then recurses into its subchapters after closing it, so
		/// pages are produced in preorder. With isIndex set, the page goes to index.html and the
		/// children are not visited.
		/// </summary>
		private static void SubExportToWeb(string path, DocumentationDocument doc, DocumentationDocument.TutorialNode parent, ChapterStructure chapter, bool isIndex)
		{
			DocumentationDocument.TutorialNode node = chapter.Node;


			StreamWriter file;
			if (isIndex)
				file = new StreamWriter(path + "\\index.html");
			else
				file = new StreamWriter(path + "\\" + node.Id + ".html");

			file.WriteLine("<html>");
			file.WriteLine("<head>");
			file.WriteLine("<title>" + chapter.ChapterNumber + Html.GetHTMLText(node.Title) + "</title>");
			file.WriteLine("</head>");
			file.WriteLine("<body>");
			file.WriteLine("<h1>" + chapter.ChapterNumber + Html.GetHTMLText(node.Title) + "</h1>");
			
			// Neighbours come from the flat preorder list, so Next from a chapter with children
			// leads to its first child and Prev from a first child leads to its parent; the first
			// and last nodes get plain text instead of links.
			int index = structure.IndexOf(node);
			DocumentationDocument.TutorialNode prev = (index > 0) ? (DocumentationDocument.TutorialNode)structure[index - 1] : null;
			DocumentationDocument.TutorialNode next = (index < (structure.Count - 1)) ? (DocumentationDocument.TutorialNode)structure[index + 1] : null;

			file.Write("<a href=\"index.html\">Index</a>&nbsp;-&nbsp;");
			if (prev != null)
				file.Write("<a href=\"" + prev.Id + ".html\">Prev</a>");
			else
				file.Write("Prev");

			file.Write("&nbsp;-&nbsp;");
			if (next != null)
				file.Write("<a href=\"" + next.Id + ".html\">Next</a>");
			else
				file.Write("Next");
			file.Write("<hr />");

			
			Tutorial tutorial = doc.GetTutorial(node);

			// Step headings are shown only when the tutorial has more than one slide.
			for (int i = 0; i < tutorial.SlideCount; i++)
			{
				if (tutorial.SlideCount > 1)
					file.WriteLine("<h3>Step " + (i + 1) + "</h3>");

				file.WriteLine("<p>");
				Tutorial.Slide slide = tutorial.SlideAt(i);
				file.WriteLine(Html.GetHTMLText(slide.Text));
				file.WriteLine("</p>");

				// An AnimationOID of -1 means the slide has no animation.
				if (slide.AnimationOID != -1)
				{
					// The video is loaded through a new transaction on the document and started
					// before FrameCount and RenderBitmap are read.
					UserVideo uv = new UserVideo(doc.CreateTransaction());
					uv.ContentOID = slide.AnimationOID;
					uv.Start();

					if (uv.FrameCount > 1)
					{
					
						// A multi-frame animation is embedded as a 480x360 frame showing the first
						// frame's page; the inner link is the fallback for browsers without
						// iframes.
						file.WriteLine("<iframe width=\"480\" height=\"360\" src=\"" + node.Id + "-" + i + "-" + 0 + ".html\">");
						file.WriteLine("<a target=\"_blank\" href=\"" + node.Id + "-" + i + "-" + 0 + ".html\">Step-by-step</a>");
						file.WriteLine("</iframe>");
					
						// Each frame j becomes an image rendered at time j times FrameSleep, plus
						// a page named Id-slide-frame; for node Id 7, slide 2 and frame 3 these
						// are 7-2-3.png and 7-2-3.html.
						for (int j = 0; j < uv.FrameCount; j++)
						{
							StreamWriter frameFile = new StreamWriter(path + "\\" + node.Id + "-" + i + "-" + j + ".html");
						
							System.Drawing.Bitmap image = uv.RenderBitmap(j * uv.FrameSleep);
							string f = node.Id + "-" + i + "-" + j + ".png";
							image.Save(path + "\\" + f, System.Drawing.Imaging.ImageFormat.Png);

							frameFile.WriteLine("<html>");
							frameFile.WriteLine("<body bgcolor=\"#DDDDDD\">");

							// f1 and f2 name the neighbouring frame pages and are linked only when
							// j is not the first or last frame, so the names built for -1 and
							// FrameCount are never referenced.
							string f1 = node.Id + "-" + i + "-" + (j - 1) + ".html";
							string f2 = node.Id + "-" + i + "-" + (j + 1) + ".html";
						
							frameFile.WriteLine("<table cellpadding=\"0\" cellspacing=\"0\">");
							frameFile.WriteLine("<tr>");
							frameFile.WriteLine("<td bgcolor=\"black\" align=\"left\">&nbsp;");
							if (j > 0)
								frameFile.WriteLine("<a href=\"" + f1 + "\"><font color=\"white\">Prev</font></a>");
							else
								frameFile.WriteLine("<font color=\"white\">Prev</font>");
							frameFile.WriteLine("</td>");
							frameFile.WriteLine("<td bgcolor=\"black\" align=\"right\">");
							if (j < (uv.FrameCount - 1))
								frameFile.WriteLine("<a href=\"" + f2 + "\"><font color=\"white\">Next</font></a>");
							else
								frameFile.WriteLine("<font color=\"white\">Next</font>");
							frameFile.WriteLine("&nbsp;</td>");
							frameFile.WriteLine("</tr>");
							frameFile.WriteLine("<tr>");
							frameFile.WriteLine("<td align=\"center\" colspan=\"2\">");
							frameFile.WriteLine("<img src=\"" + f + "\" /><br />");
							frameFile.WriteLine("</td>");
							frameFile.WriteLine("</tr>");
							frameFile.WriteLine("</table>");

							frameFile.WriteLine("</body>");
							frameFile.WriteLine("</html>");

							frameFile.Close();
						}
					}

					// A single-frame animation is shown inline as one image without frame pages; a
					// FrameCount of zero writes nothing for the slide.
					if (uv.FrameCount == 1)
					{
						System.Drawing.Bitmap image = uv.RenderBitmap(0);
						string f = node.Id + "-" + i + "-" + 0 + ".png";
						image.Save(path + "\\" + f, System.Drawing.Imaging.ImageFormat.Png);

						file.WriteLine("<img style=\"border: 2px solid;\" src=\"" + f + "\" /><br />");
					}

					// Frees the rendered bitmaps before the next slide's video is created.
					uv.FreeBitmapMemory();
					uv = null;
				}
			}

			file.WriteLine("<hr />");
			
			// Same navigation bar as at the top of the page.
			file.Write("<a href=\"index.html\">Index</a>&nbsp;-&nbsp;");
			if (prev != null)
				file.Write("<a href=\"" + prev.Id + ".html\">Prev</a>");
			else
				file.Write("Prev");

			file.Write("&nbsp;-&nbsp;");
			if (next != null)
				file.Write("<a href=\"" + next.Id + ".html\">Next</a>");
			else
				file.Write("Next");
			file.Write("<hr />");

			file.WriteLine("<i>Generated by <a target=\"_blank\" href=\"http://www.sample-vendor.example\">Sample Vendor Stickman</a></i>");

			file.WriteLine("</body>");
			file.WriteLine("</html>");
			file.Close();

			// Child pages are written after this page is closed; only the index variant skips
			// them.
			if (!isIndex)
				foreach (ChapterStructure c in chapter.SubChapters)
					SubExportToWeb(path, doc, node, c, false);

		}
		
	}
}
