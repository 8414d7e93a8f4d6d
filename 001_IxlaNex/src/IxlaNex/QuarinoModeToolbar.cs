/*
 * Shows a button bar for file, undo and redo, tool choice, debug, object browser and help, and
 * turns clicks into events that the host subscribes to. Six buttons pick a tool: ChangeTool shows
 * the chosen one as pushed and stores it, and clicking any of them raises SwitchToolMode. GotoRun
 * and GotoDesign switch the debug button between its stop and run looks. GotoRun remembers the
 * current tool, disables bones and forces control points. GotoDesign restores the remembered tool,
 * so the two calls pair up. A ToolModeControl fills the width beside the buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for QuarinoModeToolbar.
	/// </summary>
	public class QuarinoModeToolbar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.ToolBarButton newFileButton;
		private System.Windows.Forms.ToolBarButton openFileButton;
		private System.Windows.Forms.ToolBarButton saveFileButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton undoButton;
		private System.Windows.Forms.ToolBarButton redoButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton controlPointsButton;
		private System.Windows.Forms.ToolBarButton bonesButton;
		private System.Windows.Forms.ToolBarButton selectionButton;
		private System.Windows.Forms.ToolBarButton cameraButton;
		private System.Windows.Forms.ToolBarButton placementButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton helpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton debugButton;

		/// <summary>
		/// COLOR has no button, so ChangeTool(COLOR) leaves every tool button raised.
		/// </summary>
		public enum TOOL_TYPE
		{
			SELECTION = 0,
			POINTS = 1,
			SWITCH = 2,
			CAMERA = 3,
			BONES = 4,
			PLACING = 5,
			COLOR = 6
		};

		private TOOL_TYPE m_toolType;
		/// <summary>
		/// Tool that was in use when GotoRun was last called. It starts as SELECTION, so GotoDesign
		/// without an earlier GotoRun returns to selection.
		/// </summary>
		private QuarinoModeToolbar.TOOL_TYPE m_oldToolType = QuarinoModeToolbar.TOOL_TYPE.SELECTION;

		/// <summary>
		/// Shows the modes of the active tool below the buttons; the host sets its App.
		/// </summary>
		public ToolModeControl toolModeControl1;

		private ToolBarButton switchesButton;
		private ToolBarButton objectBrowserButton;
        
		public event EventHandler SwitchToolMode;
		public event EventHandler NewFile;
		public event EventHandler OpenFile;
		public event EventHandler SaveFile;
		public event EventHandler RunDebug;
		public event EventHandler Undo;
		public event EventHandler Redo;
		public event EventHandler Help;
		public event EventHandler ObjectBrowser;

        private System.ComponentModel.IContainer components;

		public QuarinoModeToolbar()
		{
			InitializeComponent();
			// The host docks this bar at the left of the work area: the buttons stack in columns,
			// and the modes of the active tool take the rest of the width.
			Width = 180;
			// Overrides the designer's AutoSize = false so the docked bar sizes itself to its
			// buttons.
			toolBar.AutoSize = true;
			toolBar.Dock = DockStyle.Left;
			toolModeControl1 = new ToolModeControl();
			toolModeControl1.Dock = DockStyle.Fill;
			Controls.Add(toolModeControl1);
			toolModeControl1.BringToFront();

			newFileButton.ToolTipText = Language.Menu.NEW;
			openFileButton.ToolTipText = Language.Menu.OPEN;
			saveFileButton.ToolTipText = Language.Menu.SAVE;
			undoButton.ToolTipText = Language.Menu.UNDO;
			redoButton.ToolTipText = Language.Menu.REDO;
			selectionButton.ToolTipText = Language.Quarino.SELECTION;
			controlPointsButton.ToolTipText = Language.Stickman.CONTROL_POINTS;
			bonesButton.ToolTipText = Language.Quarino.BONES;
			switchesButton.ToolTipText = Language.Stickman.SWITCHES;
			cameraButton.ToolTipText = Language.Common.CAMERA;
			placementButton.ToolTipText = Language.Quarino.PLACEMENT;
			debugButton.ToolTipText = Language.Quarino.DEBUG;
			helpButton.ToolTipText = Language.Menu.HELP;

			// Starting in selection raises no SwitchToolMode, because only clicks raise it.
			ChangeTool(TOOL_TYPE.SELECTION);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QuarinoModeToolbar));
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.newFileButton = new System.Windows.Forms.ToolBarButton();
			this.openFileButton = new System.Windows.Forms.ToolBarButton();
			this.saveFileButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.undoButton = new System.Windows.Forms.ToolBarButton();
			this.redoButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.selectionButton = new System.Windows.Forms.ToolBarButton();
			this.controlPointsButton = new System.Windows.Forms.ToolBarButton();
			this.bonesButton = new System.Windows.Forms.ToolBarButton();
			this.switchesButton = new System.Windows.Forms.ToolBarButton();
			this.cameraButton = new System.Windows.Forms.ToolBarButton();
			this.placementButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.debugButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.helpButton = new System.Windows.Forms.ToolBarButton();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.objectBrowserButton = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.newFileButton,
																						this.openFileButton,
																						this.saveFileButton,
																						this.toolBarButton1,
																						this.undoButton,
																						this.redoButton,
																						this.toolBarButton2,
																						this.selectionButton,
																						this.controlPointsButton,
																						this.bonesButton,
																						this.switchesButton,
																						this.cameraButton,
																						this.placementButton,
																						this.toolBarButton4,
																						this.debugButton,
																						this.toolBarButton3,
																						this.objectBrowserButton,
																						this.helpButton});
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.images;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(600, 56);
			this.toolBar.TabIndex = 0;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// newFileButton
			// 
			this.newFileButton.ImageIndex = 0;
			this.newFileButton.Text = "New";
			this.newFileButton.ToolTipText = "New File";
			// 
			// openFileButton
			// 
			this.openFileButton.ImageIndex = 1;
			this.openFileButton.Text = "Open";
			this.openFileButton.ToolTipText = "Open File";
			// 
			// saveFileButton
			// 
			this.saveFileButton.ImageIndex = 2;
			this.saveFileButton.Text = "Save";
			this.saveFileButton.ToolTipText = "Save File";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// undoButton
			// 
			this.undoButton.ImageIndex = 3;
			this.undoButton.Text = "Undo";
			this.undoButton.ToolTipText = "Undo";
			// 
			// redoButton
			// 
			this.redoButton.ImageIndex = 4;
			this.redoButton.Text = "Redo";
			this.redoButton.ToolTipText = "Redo";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// selectionButton
			// 
			this.selectionButton.ImageIndex = 13;
			this.selectionButton.Text = "F1";
			this.selectionButton.ToolTipText = "Selection";
			// 
			// controlPointsButton
			// 
			this.controlPointsButton.ImageIndex = 7;
			this.controlPointsButton.Text = "F2";
			this.controlPointsButton.ToolTipText = "Control Points";
			// 
			// bonesButton
			// 
			this.bonesButton.ImageIndex = 8;
			this.bonesButton.Text = "F3";
			this.bonesButton.ToolTipText = "Bones";
			// 
			// switchesButton
			// 
			this.switchesButton.ImageIndex = 14;
			this.switchesButton.Text = "F4";
			this.switchesButton.ToolTipText = "Switches";
			// 
			// cameraButton
			// 
			this.cameraButton.ImageIndex = 9;
			this.cameraButton.Text = "F5";
			this.cameraButton.ToolTipText = "Camera";
			// 
			// placementButton
			// 
			this.placementButton.ImageIndex = 10;
			this.placementButton.Text = "F6";
			this.placementButton.ToolTipText = "Placement";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// debugButton
			// 
			this.debugButton.ImageIndex = 11;
			this.debugButton.Text = "Debug";
			this.debugButton.ToolTipText = "Debug (F7)";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// helpButton
			// 
			this.helpButton.ImageIndex = 6;
			this.helpButton.Text = "Help";
			this.helpButton.ToolTipText = "Help";
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(24, 24);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// objectBrowserButton
			// 
			this.objectBrowserButton.ImageIndex = 5;
			this.objectBrowserButton.Text = "F10";
			this.objectBrowserButton.ToolTipText = "Object Browser (F10)";
			// 
			// QuarinoModeToolbar
			// 
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.toolBar);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "QuarinoModeToolbar";
			this.Size = new System.Drawing.Size(600, 64);
			this.ResumeLayout(false);
		}
		#endregion

		public QuarinoModeToolbar.TOOL_TYPE ToolType
		{
			get { return m_toolType; }
		}

		/// <summary>
		/// Each tool button is compared on its own, so at most the one matching button stays pushed
		/// and the rest are released. The call raises no event.
		/// </summary>
		public void ChangeTool(TOOL_TYPE toolType)
		{
			if (toolType == TOOL_TYPE.SELECTION)
				this.selectionButton.Pushed = true;
			else
				this.selectionButton.Pushed = false;

			if (toolType == TOOL_TYPE.POINTS)
				this.controlPointsButton.Pushed = true;
			else
				this.controlPointsButton.Pushed = false;

			if (toolType == TOOL_TYPE.SWITCH)
				this.switchesButton.Pushed = true;
			else
				this.switchesButton.Pushed = false;

			if (toolType == TOOL_TYPE.BONES)
				this.bonesButton.Pushed = true;
			else
				this.bonesButton.Pushed = false;

            if (toolType == TOOL_TYPE.CAMERA)
                this.cameraButton.Pushed = true;
            else
                this.cameraButton.Pushed = false;

            if (toolType == TOOL_TYPE.PLACING)
                this.placementButton.Pushed = true;
            else
                this.placementButton.Pushed = false;

			m_toolType = toolType;
		}

		/// <summary>
		/// The current tool is saved before ChangeTool(POINTS) overwrites it. Bones is released and
		/// disabled so it can't be picked while running.
		/// </summary>
		public void GotoRun()
		{
			debugButton.ImageIndex = 12;
			debugButton.ToolTipText = Language.Quarino.STOP_RUNNING;
			m_oldToolType = ToolType;
			bonesButton.Enabled = false;
			bonesButton.Pushed = false;
            ChangeTool(TOOL_TYPE.POINTS);
		}

		/// <summary>
		/// Image 11 and the run tip bring the debug button back to its design look before the saved
		/// tool returns.
		/// </summary>
		public void GotoDesign()
		{
			debugButton.ImageIndex = 11;
			debugButton.ToolTipText = Language.Quarino.RUN;
			bonesButton.Enabled = true;
			ChangeTool(m_oldToolType);
		}

        /// <summary>
        /// Only the six tool buttons set switched, so SwitchToolMode fires for tool picks alone,
        /// even when the tool that is already pushed is clicked again. Separators and the other
        /// buttons leave it false.
        /// </summary>
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            bool switched = true;

            if (e.Button == selectionButton)
            {
                ChangeTool(TOOL_TYPE.SELECTION);
            }
            else if (e.Button == controlPointsButton)
            {
                ChangeTool(TOOL_TYPE.POINTS);
            }
			else if (e.Button == switchesButton)
			{
				ChangeTool(TOOL_TYPE.SWITCH);
			}
			else if (e.Button == bonesButton)
			{
				ChangeTool(TOOL_TYPE.BONES);
			}
            else if (e.Button == this.cameraButton)
            {
                ChangeTool(TOOL_TYPE.CAMERA);
            }
            else if (e.Button == this.placementButton)
            {
                ChangeTool(TOOL_TYPE.PLACING);
            }
            else
            {
                switched = false;
            }

            if (switched && SwitchToolMode != null)
                SwitchToolMode(this, new EventArgs());

            // e.Button is a single button, so at most one of these checks matches. A click with no
            // subscribed handler does nothing.
            if (e.Button == this.newFileButton && NewFile != null)
            {
                NewFile(this, new EventArgs());
            }
            if (e.Button == this.openFileButton && OpenFile != null)
            {
                OpenFile(this, new EventArgs());
            }
            if (e.Button == this.saveFileButton && SaveFile != null)
            {
                SaveFile(this, new EventArgs());
            }

            if (e.Button == this.debugButton && RunDebug != null)
            {
                RunDebug(this, new EventArgs());
            }

            if (e.Button == this.undoButton && Undo != null)
            {
                Undo(this, new EventArgs());
            }
            if (e.Button == this.redoButton && Redo != null)
            {
                Redo(this, new EventArgs());
            }
            if (e.Button == this.helpButton && Help != null)
            {
                Help(this, new EventArgs());
            }
            if (e.Button == this.objectBrowserButton && ObjectBrowser != null)
            {
                ObjectBrowser(this, new EventArgs());
            }
		}

	}
}
