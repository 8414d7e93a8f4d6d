/*
 * A welcome screen for a 2D animation program, built as a Panel whose labels, pictures, text box
 * and tree are all drawn by one Pririnia instance inside a single PictureBox. The New Scene and
 * Open Scene labels raise events for the host, and the other link labels open web pages. LoadNews
 * starts a background thread that downloads an XML news feed, parses it in ReadNews and adds tree
 * nodes through Invoke helpers that run UI changes on the panel's thread. Selecting a tree node
 * starts another thread that shows that item's text and fetches its picture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

public class StartupScreenForm : Panel
{
	public delegate void VoidDelegate();
	/// <summary>
	/// Signature of NewScene and OpenScene; the sender is always this panel and evt is always a
	/// fresh, empty EventArgs.
	/// </summary>
	public delegate void NewSceneEventHandler(object sender, EventArgs evt);
	public delegate void OpenSceneEventHandler(object sender, EventArgs evt);
	
	/// <summary>
	/// One parsed news item, read-only after construction. AddNewsNode stores it in a date node's
	/// Tag, and ShowSelectedNews reads it back from there.
	/// </summary>
	class NewsData
	{	
		DateTime m_date;
		string m_body;
		string m_category;
		string m_picture;
		
		public DateTime Date
		{
			get { return m_date; }
		}
		
		public string Body
		{
			get { return m_body; }
		}

		public string Category
		{
			get { return m_category; }
		}

		public string Picture
		{
			get { return m_picture; }
		}

		public NewsData(string date, string body, string category, string picture)
		{
			// DateTime.Parse uses the current culture and throws on a null, empty or unparsable
			// date. Inside ShowLastNews that ends the parse and shows the error text, while items
			// added earlier stay in the tree.
			m_date = DateTime.Parse(date);
			m_body = body;
			m_category = category;
			m_picture = picture;
		}
	}
	
	/// <summary>
	/// Invoked by newSceneLabel_Click only when at least one handler is attached; it is null when
	/// there are none.
	/// </summary>
	private NewSceneEventHandler newSceneHandler;
	
	public event NewSceneEventHandler NewScene
	{
		add { newSceneHandler += value; }
		remove { newSceneHandler -= value; }
	}
	
	private OpenSceneEventHandler openSceneHandler;
	
	public event OpenSceneEventHandler OpenScene
	{
		add { openSceneHandler += value; }
		remove { openSceneHandler -= value; }
	}
	
	private PictureBox renderBox;
	private Pririnia.Pririnia m_pririnia;
	private int m_scaleHeight = 494;
	private RefreshLib.RefreshGraph m_refreshGraph;
	private bool m_loading = false;
	private Pririnia.Label headingLabel;
	private Pririnia.PictureBox backgroundBox;
	private Pririnia.Label newSceneLabel;
	private Pririnia.Label websiteLabel;

	private delegate void AddNewsNodeDelegate(NewsData data);
	private Pririnia.Label openSceneLabel;
	private Pririnia.Label tutorialsLabel;

	private Pririnia.Label packagesLabel;

	private IxlaNex.WebFile pictureFile = null;
	private System.Drawing.Bitmap m_picture = null;
	private Pririnia.PictureBox pictureBox;
	private Pririnia.Label versionLabel;
	private Pririnia.TextBox lastNewsLabel;

	private delegate void ShowControlsDelegate();
	private delegate void ShowErrorDelegate(string message);

	private delegate void ShowNewsTextDelegate(string news);
	private Pririnia.TreeView newsTree;
	private Pririnia.Label programTitleLabel;
	private IContainer components = null;
	
	/// <summary>
	/// m_loading is true while the Pririnia controls are built and looked up.
	/// </summary>
	public StartupScreenForm()
	{
		m_loading = true;

		InitializeComponent();
		
		// All visible controls are drawn by Pririnia inside renderBox. Each one is fetched back with
		// ByName using the same name string given to AddControl.
		m_pririnia = new Pririnia.Pririnia(renderBox);
		
		// Width and Height are read after InitializeComponent, so the background covers the size
		// set there; later resizes of the panel do not change it here.
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.PICTUREBOX, "backgroundBox", null, 0.0f, 0.0f, Width, Height);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "headingLabel", null, 16.0f, 128.0f, 128, 23);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "newSceneLabel", null, 48.0f, 344.0f, 96, 112);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "websiteLabel", null, 224.0f, 48.0f, 136, 16);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "openSceneLabel", null, 152.0f, 344.0f, 96, 112);

		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "tutorialsLabel", null, 328.0f, 344.0f, 96, 112);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "packagesLabel", null, 440.0f, 334.0f, 96, 112);

		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.PICTUREBOX, "pictureBox", null, 240.0f, 80.0f, 260.0f, 240.0f);
		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "versionLabel", null, 504.0f, 472.0f, 88, 16);

		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.TEXTBOX, "lastNewsLabel", null, 150, 64, 288, 270);

		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.TREEVIEW, "newsTree", null, 16, 150, 100, 150);

		m_pririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "programTitleLabel", null, 32.0f, 8, 536, 32);

		// Each cast must match the CONTROL_TYPE given to AddControl for that name, or an
		// InvalidCastException ends the constructor.
		headingLabel = (Pririnia.Label)m_pririnia.ByName("headingLabel");
		
		headingLabel.Font = new Font("Verdana", 12.0f, FontStyle.Bold);
		headingLabel.Text = "Loading...";
		
		newSceneLabel = (Pririnia.Label)m_pririnia.ByName("newSceneLabel");
		
		// The five link labels get null text and ShowMouseOver, and they receive their Click
		// handlers only at the end of the constructor.
		newSceneLabel.Text = null;
		newSceneLabel.ShowMouseOver = true;
		
		websiteLabel = (Pririnia.Label)m_pririnia.ByName("websiteLabel");
		
		websiteLabel.Text = null;
		websiteLabel.ShowMouseOver = true;
		
		openSceneLabel = (Pririnia.Label)m_pririnia.ByName("openSceneLabel");
		
		openSceneLabel.Text = null;
		openSceneLabel.ShowMouseOver = true;

		tutorialsLabel = (Pririnia.Label)m_pririnia.ByName("tutorialsLabel");
		
		tutorialsLabel.Text = null;
		tutorialsLabel.ShowMouseOver = true;

		packagesLabel = (Pririnia.Label)m_pririnia.ByName("packagesLabel");
		
		packagesLabel.Text = null;
		packagesLabel.ShowMouseOver = true;
		
		pictureBox = (Pririnia.PictureBox)m_pririnia.ByName("pictureBox");
		
		pictureBox.Circulate = true;

		backgroundBox = (Pririnia.PictureBox)m_pririnia.ByName("backgroundBox");
		
		backgroundBox.ShowBorder = true;

		versionLabel = (Pririnia.Label)m_pririnia.ByName("versionLabel");
		
		versionLabel.Text = "V 12.05.2007";
		versionLabel.Font = Font;

		lastNewsLabel = (Pririnia.TextBox)m_pririnia.ByName("lastNewsLabel");
		
		lastNewsLabel.Text = "Select news from the category on left side.";
		lastNewsLabel.Font = new Font("Verdana", 12.0f, FontStyle.Regular);
		lastNewsLabel.AutoScroll = true;
		
		newsTree = (Pririnia.TreeView)m_pririnia.ByName("newsTree");
		newsTree.AfterSelect += newsTree_AfterSelect;
		newsTree.AutoScroll = true;
		
		programTitleLabel = (Pririnia.Label)m_pririnia.ByName("programTitleLabel");
		
		programTitleLabel.Font = new Font("Verdana", 22.0f, FontStyle.Regular);
		programTitleLabel.Text = "Stickman - 2D Animation Software";
		programTitleLabel.Alignment = StringAlignment.Center;
		
		// Handlers are attached after this point, so a failed lookup or cast above leaves no click
		// wiring in place.
		m_loading = false;
		

		newSceneLabel.Click += newSceneLabel_Click;
		openSceneLabel.Click += openSceneLabel_Click;
		tutorialsLabel.Click += tutorialsLabel_Click;
		packagesLabel.Click += packagesLabel_Click;
		websiteLabel.Click += websiteLabel_Click;
	}

	/// <summary>
	/// Disposes the designer components first, then lets Panel dispose its child controls,
	/// renderBox among them.
	/// </summary>
	protected override void Dispose(bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Forms Designer generated code
	/// <summary>
	/// This method is required for Windows Forms designer support.
	/// Do not change the method contents inside the source code editor. The Forms designer might
	/// not be able to load this method if it was changed manually.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartupScreenForm));
		this.renderBox = new System.Windows.Forms.PictureBox();
		this.SuspendLayout();
		
		renderBox.Name = "renderBox";
		renderBox.Location = new System.Drawing.Point(0, 0);
		renderBox.Size = new System.Drawing.Size(600, 496);
		renderBox.TabIndex = 14;
		renderBox.TabStop = false;
		renderBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
		
		BackColor = Color.AliceBlue;
		
		this.ClientSize = new System.Drawing.Size(600, 494);
		this.Controls.Add(renderBox);
		this.Name = "StartupScreenForm";
		this.Text = "Welcome Screen";
		this.ResumeLayout(false);

	}   
	#endregion
	
	/// <summary>
	/// Only stored and returned here; nothing else in this class reads it.
	/// </summary>
	public RefreshLib.RefreshGraph RefreshGraph
	{
		get { return m_refreshGraph; }
		set { m_refreshGraph = value; }
	}
	
	/// <summary>
	/// Expects the reader on the root element. Each child named News becomes one item, and any
	/// other child is skipped. On return the heading switches from the loading text to
	/// the last-news caption.
	/// </summary>
	public void ReadNews(XmlReader r) 
	{
		// Consumes the root start tag. If the reader is not on an element, this throws
		// XmlException, which ShowLastNews shows as a connection error.
		r.ReadStartElement();

		// IsStartElement moves past non-content nodes and returns false at the root's end tag,
		// which ends the loop.
		while (r.IsStartElement()) 
		{
			// Date, Body, Category and Picture may come in any order. A missing one stays null,
			// and an element with any other name is skipped.
			if (r.Name == "News") 
			{
				r.ReadStartElement();

				string date = null;
				string body = null;
				string category = null;
				string picture = null;

				while (r.IsStartElement()) 
				{
					if (r.Name == "Date") 
					{
						r.ReadStartElement();

						// ReadString returns the element's text. An empty Date gives an empty
						// string, and that makes the NewsData constructor throw.
						date = r.ReadString();

						r.ReadEndElement();
					}
					else if (r.Name == "Body") 
					{
						r.ReadStartElement();

						body = r.ReadString();

						r.ReadEndElement();
					}
					else if (r.Name == "Category") 
					{
						r.ReadStartElement();

						category = r.ReadString();

						r.ReadEndElement();
					}
					else if (r.Name == "Picture") 
					{
						r.ReadStartElement();

						picture = r.ReadString();

						r.ReadEndElement();
					}
					else
						r.Skip();
				}

				// A News element without a Date throws here, before any node for that item is
				// added.
				NewsData data = new NewsData(date, body, category, picture);

				// Invoke blocks this loader thread until the node is added, so nodes appear in
				// document order.
				InvokeAddNewsNode(data);
				
				// Consumes the closing News tag before the next sibling is tested.
				r.ReadEndElement();
			}
			else
				r.Skip();
		}

		r.ReadEndElement();

		// Reached only when the whole document parsed; after an exception the heading keeps its
		// loading text.
		headingLabel.Text = IxlaNex.Language.StartupScreen.LAST_NEWS;
	}
	
	private void InvokeAddNewsNode(NewsData data)
	{
		// Invoke runs AddNewsNode on the thread that owns the panel and blocks until it returns.
		// On that thread itself the call is direct. The other Invoke helpers below follow the same
		// pattern.
		if (InvokeRequired)
		{
			AddNewsNodeDelegate d = new AddNewsNodeDelegate(AddNewsNode);
			
			this.Invoke(d, new object[] { data });
		}
		else
			AddNewsNode(data);
	}
	
	/// <summary>
	/// Groups items by exact, case-sensitive category text among the top-level nodes: two items
	/// with Category "Tips" share one parent, while "tips" gets its own. Each item becomes a child
	/// labelled with its short date, so items from the same day look identical and differ only by
	/// Tag.
	/// </summary>
	private void AddNewsNode(NewsData data)
	{
		Pririnia.TreeView.Node node = null;
		
		Pririnia.TreeView.Node[] nodes = newsTree.GetNodes();
		
		foreach (Pririnia.TreeView.Node node2 in nodes)
		{
			if (node2.Text == data.Category)
			{
				node = node2;
				break;
			}
		}
		
		if (node == null)
		{
			node = new Pririnia.TreeView.Node(data.Category);
			
			newsTree.AddNode(node);
		}
		
		Pririnia.TreeView.Node newnode = new Pririnia.TreeView.Node(data.Date.ToShortDateString());
		
		newnode.Tag = data;
		
		node.AddNode(newnode);
	}

	/// <summary>
	/// Runs on the thread started by newsTree_AfterSelect. Category nodes get no Tag in this class,
	/// so selecting one leaves the picture cleared and the prompt text shown.
	/// </summary>
	public void ShowSelectedNews()
	{
		if (newsTree.SelectedNode == null) return;
		
		NewsData data = (NewsData)newsTree.SelectedNode.Tag;
		
		pictureBox.Image = null;
		
		lastNewsLabel.Text = "Select news from the category on left side.";
		
		if (data != null)
		{
			m_picture = null;
			
			// The text is the category, a space, the short date, a blank line, then the body; the
			// empty-string pieces add nothing.
			InvokeShowNewsText(data.Category + " " + data.Date.ToShortDateString() + "" + "\n\n" + data.Body + "");

			// A null, empty or whitespace-only picture name skips the download entirely.
			if (data.Picture != null && (data.Picture.Trim() != ""))
			{
				try
				{
					// The picture name is appended to a fixed folder address. Any failure while
					// downloading or decoding is swallowed, and the picture box stays empty.
					IxlaNex.WebFile f = new IxlaNex.WebFile("http://www.animationvendor.example/Nyheter-Bilde1/" + data.Picture);

					pictureBox.Image = new System.Drawing.Bitmap(f.GetStream());
				}
				catch
				{
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on the LoadNews thread. Whether parsing succeeds or fails, the four news controls are
	/// made visible afterwards; on failure the text box shows the error instead of the prompt, and
	/// any items already added remain.
	/// </summary>
	public void ShowLastNews()
	{
		IxlaNex.WebFile webFile = new IxlaNex.WebFile("http://www.animationvendor.example/newsdata2.html");
		
		XmlTextReader r = null;
		bool error = false;

		try
		{
			r = new XmlTextReader(webFile.GetStream());
			// With no resolver, the reader fetches no external DTDs or entities that the feed
			// refers to.
			r.XmlResolver = null;

			// Skip whitespace nodes when reading the news
			r.WhitespaceHandling = WhitespaceHandling.None;

			ReadNews(r);
		}
		catch (Exception e)
		{
			if (!error)
				InvokeShowError(e.Message);
		}
		finally
		{
			// Closing the XmlTextReader also closes the downloaded stream it reads from.
			if (r != null) 
				r.Close();
		}
		
		InvokeShowControls();
	}
	
	private void InvokeShowControls()
	{
		if (InvokeRequired)
		{
			ShowControlsDelegate d = new ShowControlsDelegate(ShowControls);

			this.Invoke(d, new object[] { });
		}
		else
			ShowControls();
	}
	
	
	/// <summary>
	/// Called once per ShowLastNews run, after loading has either finished or failed.
	/// </summary>
	private void ShowControls()
	{
		versionLabel.Visible = true;
		lastNewsLabel.Visible = true;
		newsTree.Visible = true;
		pictureBox.Visible = true;
	}
	
	private void InvokeShowError(string message)
	{
		if (InvokeRequired)
		{
			ShowErrorDelegate d = new ShowErrorDelegate(ShowError);

			this.Invoke(d, new object[] { message });
		}
		else
			ShowError(message);
	}
	
	private void ShowError(string message)
	{
		// For example, a timeout gives the localized cannot-connect text, a colon and the
		// exception message, all in parentheses.
		lastNewsLabel.Text = "(" + IxlaNex.Language.StartupScreen.CANT_CONNECT + ": " + message + ")";
	}
	
	private void InvokeShowNewsText(string news)
	{
		if (InvokeRequired)
		{
			ShowNewsTextDelegate d = new ShowNewsTextDelegate(ShowNewsText);

			this.Invoke(d, new object[] { news });
		}
		else
			ShowNewsText(news);
	}
	
	private void ShowNewsText(string news)
	{
		lastNewsLabel.Text = news;
	}
	
	/// <summary>
	/// Returns at once and does the download and parsing on a below-normal priority thread. Each
	/// call starts another load, so calling it twice adds every item to the tree twice.
	/// </summary>
	public void LoadNews()
	{
		IxlaNex.CultureThread t = new IxlaNex.CultureThread(ShowLastNews);
		
		t.Priority = System.Threading.ThreadPriority.BelowNormal;
		
		t.Start();
	}
	
	/// <summary>
	/// The wait cursor shows only while Process.Start runs; a failure to launch the browser is
	/// ignored.
	/// </summary>
	void websiteLabel_Click(object sender, EventArgs e)
	{
		try
		{
			this.Cursor = Cursors.WaitCursor;

			System.Diagnostics.Process.Start("http://www.animationvendor.example");
		}
		catch
		{
		}
		finally
		{
				this.Cursor = Cursors.Default;
		}
	}
	
	/// <summary>
	/// Same pattern as websiteLabel_Click, opening a different page.
	/// </summary>
	void readMoreLabel_Click(object sender, EventArgs e)
	{
		try
		{
			this.Cursor = Cursors.WaitCursor;

			System.Diagnostics.Process.Start("http://www.animationvendor.example/news.html");
		}
		catch
		{
		}
		finally
		{
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Same pattern, opening the documentation page.
	/// </summary>
	void tutorialsLabel_Click(object sender, EventArgs e)
	{
		try
		{
			this.Cursor = Cursors.WaitCursor;

			System.Diagnostics.Process.Start("http://www.animationvendor.example/stickman4/doc.html");
		}
		catch
		{
		}
		finally
		{
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Same pattern, opening the packages page.
	/// </summary>
	void packagesLabel_Click(object sender, EventArgs e)
	{
		try
		{
			this.Cursor = Cursors.WaitCursor;

			System.Diagnostics.Process.Start("http://www.animationvendor.example/packages.html");
		}
		catch
		{
		}
		finally
		{
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Raises NewScene with this panel as sender; it does nothing when no handler is attached.
	/// </summary>
	void newSceneLabel_Click(object sender, EventArgs e)
	{
		if (newSceneHandler != null) newSceneHandler(this, new EventArgs());

	}
	
	void openSceneLabel_Click(object sender, EventArgs e)
	{
		if (openSceneHandler != null) openSceneHandler(this, new EventArgs());
	}
	
	/// <summary>
	/// Reapplies the localized window text and loading caption, then reloads the background.
	/// Pictures.Open and Close bracket the lookup. The bitmap is copied and the original disposed,
	/// so the background does not depend on the bitmap that Pictures returned. If no picture is
	/// found, the previous background stays.
	/// </summary>
	public void RefreshData()
	{
		this.Text = IxlaNex.Language.StartupScreen.WELCOME_SCREEN;
		
		headingLabel.Text = IxlaNex.Language.StartupScreen.LOADING + "...";
		
		IxlaNex.Pictures.Open();

		Bitmap picture = null;
		
		picture = IxlaNex.Pictures.GetPicture("startupbackground.jpg");
		
		if (picture != null)
		{
			Bitmap clone = new Bitmap(picture);
			
			picture.Dispose();
			
			backgroundBox.Image = clone;
		}
		
		IxlaNex.Pictures.Close();

	}

	void newsTree_AfterSelect(object sender, EventArgs e)
	{
		if (newsTree.SelectedNode != null)
		{
			// Each selection starts its own thread running ShowSelectedNews, which keeps the UI
			// thread free while the picture downloads.
			IxlaNex.CultureThread t = new IxlaNex.CultureThread(ShowSelectedNews);
			
			t.Start();
		}
	}
}
