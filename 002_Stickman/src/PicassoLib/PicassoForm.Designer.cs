using System;
using System.Drawing;
using System.Windows.Forms;

namespace PicassoLib
{
	public class PicassoForm : System.Windows.Forms.Form, IxlaNex.IBaseApp
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		PicassoLayer2 m_layer= new PicassoLayer2();
		ToolBox m_toolBox= new ToolBox(new System.Drawing.Point[]{
			new System.Drawing.Point(0,0), new System.Drawing.Point(1,0), new System.Drawing.Point(2,0), new System.Drawing.Point(3,0),
			new System.Drawing.Point(0,1), new System.Drawing.Point(1,1), new System.Drawing.Point(2,1)
		}, 1, 1, 28,25,1,1);
		
		public enum TOOL_TYPE
		{
			FREE_HAND= 0,
			FILL = 1,
			DELETE_LINE= 2,
			DELETE_FILL =3,
			ELLIPSE= 4,
			RECTANGLE = 5,
			LINE= 6,
			NONE = -1
		}

		TOOL_TYPE m_toolType= TOOL_TYPE.FREE_HAND;
		bool m_mouseDown= false;
		bool m_rightMouseDown= false;
		bool m_shiftDown= false;
		bool m_debug= false;
		bool m_isDrawing= false;

		System.Drawing.Bitmap m_buffer;
		System.Drawing.Bitmap m_mask;
		private System.Windows.Forms.PictureBox renderBox;
		System.Drawing.Color m_selectedColor= System.Drawing.Color.Blue;
		private System.Windows.Forms.PictureBox colorBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label fillColorLabel;
		private System.Windows.Forms.CheckBox removeShortEndsCheckBox;
		private System.Windows.Forms.CheckBox closeEndsCheckBox;
		private System.Windows.Forms.PictureBox toolBox;
		private System.Windows.Forms.Button clearButton;
		RefreshLib.RefreshGraph m_refreshGraph;
		IxlaNex.ToolManager m_toolManager;

		public PicassoForm()
		{
			InitializeComponent();
			m_refreshGraph= new RefreshLib.RefreshGraph();
			m_toolManager= new IxlaNex.ToolManager(this, false);
			m_toolManager.Control= renderBox;
			m_toolManager.RequestDrawing += new IxlaNex.RequestDrawingEventHandler(m_toolManager_RequestDrawing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.renderBox = new System.Windows.Forms.PictureBox();
			this.colorBox = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.fillColorLabel = new System.Windows.Forms.Label();
			this.removeShortEndsCheckBox = new System.Windows.Forms.CheckBox();
			this.closeEndsCheckBox = new System.Windows.Forms.CheckBox();
			this.toolBox = new System.Windows.Forms.PictureBox();
			this.clearButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// renderBox
			// 
			this.renderBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.renderBox.BackColor = System.Drawing.Color.White;
			this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.renderBox.Cursor = System.Windows.Forms.Cursors.Cross;
			this.renderBox.Location = new System.Drawing.Point(16, 16);
			this.renderBox.Name = "renderBox";
			this.renderBox.Size = new System.Drawing.Size(632, 480);
			this.renderBox.TabIndex = 0;
			this.renderBox.TabStop = false;
			this.renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
			this.renderBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseUp);
			this.renderBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseMove);
			this.renderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseDown);
			// 
			// colorBox
			// 
			this.colorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.colorBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.colorBox.Location = new System.Drawing.Point(656, 16);
			this.colorBox.Name = "colorBox";
			this.colorBox.Size = new System.Drawing.Size(120, 120);
			this.colorBox.TabIndex = 2;
			this.colorBox.TabStop = false;
			this.colorBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBox_MouseDown);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(656, 144);
			this.label1.Name = "label1";
			this.label1.TabIndex = 3;
			this.label1.Text = "Fill Color";
			// 
			// fillColorLabel
			// 
			this.fillColorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fillColorLabel.BackColor = System.Drawing.Color.Blue;
			this.fillColorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fillColorLabel.Location = new System.Drawing.Point(656, 168);
			this.fillColorLabel.Name = "fillColorLabel";
			this.fillColorLabel.Size = new System.Drawing.Size(120, 40);
			this.fillColorLabel.TabIndex = 4;
			// 
			// removeShortEndsCheckBox
			// 
			this.removeShortEndsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.removeShortEndsCheckBox.Checked = true;
			this.removeShortEndsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.removeShortEndsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.removeShortEndsCheckBox.Location = new System.Drawing.Point(656, 240);
			this.removeShortEndsCheckBox.Name = "removeShortEndsCheckBox";
			this.removeShortEndsCheckBox.Size = new System.Drawing.Size(128, 24);
			this.removeShortEndsCheckBox.TabIndex = 5;
			this.removeShortEndsCheckBox.Text = "Remove Short Lines";
			this.removeShortEndsCheckBox.Visible = false;
			// 
			// closeEndsCheckBox
			// 
			this.closeEndsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closeEndsCheckBox.Checked = true;
			this.closeEndsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.closeEndsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.closeEndsCheckBox.Location = new System.Drawing.Point(656, 216);
			this.closeEndsCheckBox.Name = "closeEndsCheckBox";
			this.closeEndsCheckBox.Size = new System.Drawing.Size(128, 24);
			this.closeEndsCheckBox.TabIndex = 6;
			this.closeEndsCheckBox.Text = "Connect Close Ends";
			this.closeEndsCheckBox.Visible = false;
			// 
			// toolBox
			// 
			this.toolBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toolBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.toolBox.Location = new System.Drawing.Point(656, 216);
			this.toolBox.Name = "toolBox";
			this.toolBox.Size = new System.Drawing.Size(120, 112);
			this.toolBox.TabIndex = 7;
			this.toolBox.TabStop = false;
			this.toolBox.Paint += new System.Windows.Forms.PaintEventHandler(this.toolBox_Paint);
			this.toolBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolBox_MouseDown);
			// 
			// clearButton
			// 
			this.clearButton.Location = new System.Drawing.Point(16, 16);
			this.clearButton.Name = "clearButton";
			this.clearButton.TabIndex = 8;
			this.clearButton.Text = "Clear";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// PicassoForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 510);
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.toolBox);
			this.Controls.Add(this.closeEndsCheckBox);
			this.Controls.Add(this.removeShortEndsCheckBox);
			this.Controls.Add(this.fillColorLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.colorBox);
			this.Controls.Add(this.renderBox);
			this.KeyPreview = true;
			this.Name = "PicassoForm";
			this.Text = "Picasso Basic Development";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PicassoForm_Closing);
			this.Load += new System.EventHandler(this.PicassoForm_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new PicassoForm());
		}
		protected override void Dispose( bool disposing )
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

		public TOOL_TYPE ToolType
		{
			get
			{
				return m_toolType;
			}
		}

		public RefreshLib.RefreshGraph RefreshGraph
		{
			get
			{
				return m_refreshGraph;
			}
			set
			{
				m_refreshGraph = value;
			}
		}

		private void renderBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void renderBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void renderBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void renderBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			m_isDrawing= true;
			System.Drawing.Pen pen= m_layer.Pen;
			int wid= renderBox.Width;
			int hit= renderBox.Height;
			if(m_buffer == null || m_buffer.Width != wid || m_buffer.Height != hit){
				m_buffer = new System.Drawing.Bitmap(wid, hit, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				m_mask= new System.Drawing.Bitmap(wid, hit, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			}
			System.Drawing.Graphics g= Graphics.FromImage(m_buffer);
			g.Clear(System.Drawing.Color.Transparent);
			bool quality= true;
			IxlaNex.GDIGraphics gg= new IxlaNex.GDIGraphics(g, m_buffer, m_mask, 1, null, quality, 0, false, g.Transform);
			m_layer.Draw(gg);
			m_toolManager.WorkArea= new System.Drawing.RectangleF(0, 0, renderBox.Width, renderBox.Height);
			m_toolManager.WorkAreaSize= renderBox.Size;
			m_toolManager.Matrix= new System.Drawing.Drawing2D.Matrix();
			m_toolManager.Draw(gg);
			
			IxlaNex.RenderPictureHelper helper= new IxlaNex.RenderPictureHelper();
			helper.Step1_SetPicture(m_buffer);
			helper.Step2_SetControl(renderBox);
			helper.Step3_SetOutput(e.Graphics);
			helper.Step4_SetBackColor(System.Drawing.Color.White);
			helper.Step5_Render();	

			m_isDrawing= false;
		}

		private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode== System.Windows.Forms.Keys.ShiftKey){
				m_shiftDown= true;
				toolBox.Refresh();
			}
		}

		private void Form1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode== System.Windows.Forms.Keys.ShiftKey){
				m_shiftDown= false;
				toolBox.Refresh();
			}
		}

		private void PicassoForm_Load(object sender, System.EventArgs e)
		{
			IxlaNex.Pictures.Open();
			System.Drawing.Bitmap leftBitmap= IxlaNex.Pictures.GetPicture("leftmouse.png");
			System.Drawing.Bitmap rightBitmap= IxlaNex.Pictures.GetPicture("rightmouse.png");
			System.Drawing.Bitmap middleBitmap= IxlaNex.Pictures.GetPicture("middlemouse.png");
			HelpLib.HelpIconManager.SetIcons(leftBitmap, rightBitmap, middleBitmap);

			RefreshSelectedTool();
			System.Drawing.Bitmap fromBitmap= new System.Drawing.Bitmap(System.Windows.Forms.Application.StartupPath+"\\colors.png");
			System.Drawing.Bitmap toBitmap= new System.Drawing.Bitmap(fromBitmap);
			colorBox.Image= toBitmap;
			fromBitmap.Dispose();

			fromBitmap= new System.Drawing.Bitmap(System.Windows.Forms.Application.StartupPath+"\\tools.png");
			toBitmap= new System.Drawing.Bitmap(fromBitmap);
			toolBox.Image= toBitmap;
			fromBitmap.Dispose();
			
			SelectedColor= fillColorLabel.BackColor;
		}

		private void colorBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Bitmap b= (System.Drawing.Bitmap) colorBox.Image;
			if(e.X < b.Width && e.Y < b.Height)
			{
				System.Drawing.Color color= b.GetPixel(e.X, e.Y);
				fillColorLabel.BackColor= color;
				SelectedColor= color;
			}
		}

		public System.Windows.Forms.Control RenderBox
		{
			get { return this.renderBox; }
		}

		public IxlaNex.QuarinoDocument QuarinoDocument
		{
			get { return null; }
		}

		private void toolBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			TOOL_TYPE type= ToolType;
			if(type != TOOL_TYPE.NONE){
				System.Drawing.Rectangle r= this.m_toolBox.GetRectangleByTool((int) type);
				System.Drawing.Brush brush= new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.Color.DarkBlue));
				e.Graphics.FillRectangle(brush, r);
			}
		}

		private void toolBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TOOL_TYPE type= (TOOL_TYPE) this.m_toolBox.GetToolByPos(e.X, e.Y);
			if(type != TOOL_TYPE.NONE)
				this.m_toolType= type;
			RefreshSelectedTool();
			this.toolBox.Refresh();
		}

		public void RefreshSelectedTool()
		{
			TOOL_TYPE type= this.ToolType;
			if(type == TOOL_TYPE.FREE_HAND)
			{
				FreeHandTool tool= new FreeHandTool(m_layer);
				this.m_toolManager.StartTool(tool);
			}
			else if(type == TOOL_TYPE.FILL)
			{
			}
			else if(type == TOOL_TYPE.DELETE_LINE){
				DeleteLineTool tool= new DeleteLineTool(m_layer);
				this.m_toolManager.StartTool(tool);
			}
			else if(type == TOOL_TYPE.DELETE_FILL){
			}
			else if(type == TOOL_TYPE.ELLIPSE){
				EllipseTool tool= new EllipseTool(m_layer);
				this.m_toolManager.StartTool(tool);
			}
			else if(type == TOOL_TYPE.RECTANGLE){
				RectangleTool tool= new RectangleTool(m_layer);
				this.m_toolManager.StartTool(tool);
			}
			else if(type == TOOL_TYPE.LINE){
				LineTool tool= new LineTool(m_layer);
				this.m_toolManager.StartTool(tool);
			}
			else{
				this.m_toolManager.EndTool();
			}
			this.renderBox.Refresh();
		}

		private void m_toolManager_RequestDrawing(object sender, System.EventArgs evt)
		{
			if(!m_isDrawing)
				this.renderBox.Refresh();
		}

		private void clearButton_Click(object sender, System.EventArgs e)
		{
			this.m_layer= new PicassoLayer2();
			this.RefreshSelectedTool();
		}

		private void PicassoForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IxlaNex.Pictures.Close();
		}

		public void RefreshGraphics()
		{
			this.renderBox.Refresh();
		}

		public RefreshLib.ViewState GetViewState()
		{
			return null;
		}

		public System.Drawing.Color SelectedColor
		{
			get
			{
				return this.m_selectedColor;
			}
			set
			{
				this.m_selectedColor= value;
			}
		}
	}
}
