/*
 * Hosts the editor window for one drawing document: it builds the panel layout and side controls,
 * holds the current QuarinoDocument, the undo history, a camera matrix and a shared
 * QuarinoTimeServer, and routes menu, toolbar, mouse and keyboard events to them. Painting renders
 * an optional reference document, the document itself and the active tool into an off-screen
 * bitmap, using either the GDI+ or the AntiGrain graphics path, and then hands that bitmap to the
 * render box. RefreshSelectedTool uses the mode toolbar and the selected draw operation to choose
 * the tool that ToolManager runs and the one of three left-side lists that is shown. GotoModus
 * switches between DESIGN, where edits go onto the undo stack, and RUN, where a copy taken at
 * start is restored on stop and a 50 ms timer advances time. File commands open, save, import and
 * export documents, and QuarinoHelper wraps the changes they make in undo actions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using PsdLib;
using UndoHandling;
using ExpressionLib;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// The form passes itself as this to SaveLogicManager, QuarinoHelper, MouseCommands,
	/// ToolManager and the static action classes, so those helpers reach the document, controls and
	/// undo manager through the members below.
	/// </summary>
	public class QuarinoForm : Form, IxlaNex.IQuarino, IxlaNex.IBaseApp, IxlaNex.IFileApp
	{
		public System.Windows.Forms.PictureBox m_renderBox;
		public System.Windows.Forms.Panel rightPanel;
		public IxlaNex.VariableSetControl m_variableSetControl;
		public IxlaNex.DrawOrderControl m_drawOrderControl;
		public System.Windows.Forms.Panel southPanel;
		public IxlaNex.ExceptionControl m_exceptionControl;
		public System.Windows.Forms.MainMenu mainMenu;
		public System.Windows.Forms.MenuItem fileMenuItem;
		public System.Windows.Forms.MenuItem helpMenuItem;
		public System.Windows.Forms.MenuItem newMenuItem;
		public System.Windows.Forms.MenuItem MenuItem3;
		public System.Windows.Forms.MenuItem openMenuItem;
		public System.Windows.Forms.MenuItem MenuItem5;
		public System.Windows.Forms.MenuItem saveMenuItem;
		public System.Windows.Forms.MenuItem saveAsMenuItem;
		public System.Windows.Forms.MenuItem MenuItem8;
		public System.Windows.Forms.MenuItem exitMenuItem;
		public System.Windows.Forms.MenuItem aboutMenuItem;
		public IxlaNex.QuarinoToolbar toolBar;
		public IxlaNex.PointControl m_pointControl;
		public System.Windows.Forms.Timer timer;
		public IxlaNex.SwitchControl m_switchControl;
		public System.Windows.Forms.MenuItem editMenuItem;
		public System.Windows.Forms.MenuItem undoMenuItem;
		public System.Windows.Forms.MenuItem redoMenuItem;
		public System.Windows.Forms.MenuItem toolsMenuItem;
		public System.Windows.Forms.MenuItem resetCameraMenuItem;
		public System.Windows.Forms.MenuItem viewMenuItem;
		public System.Windows.Forms.MenuItem showReferenceMenuItem;
		public System.Windows.Forms.MenuItem referenceMenuItem;
		public System.Windows.Forms.MenuItem MenuItem4;
		public System.Windows.Forms.MenuItem keyControlMenuItem;
		public System.Windows.Forms.MenuItem MenuItem6;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem drawEffectsMenuItem;
		private System.Windows.Forms.MenuItem attributesMenuItem;
		private System.Windows.Forms.MenuItem drawReferencePointsMenuItem;
		private IxlaNex.QuarinoModeToolbar toolModeToolbar;
		public System.Windows.Forms.MenuItem helpHelpMenuItem;
		public System.Windows.Forms.MenuItem websiteMenuItem;
		private System.Windows.Forms.CheckBox insertAfterCheckBox;
		private IxlaNex.QuarinoActionsControl actionsControl;
		private System.Windows.Forms.MenuItem drawTransparentBackgroundMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		public System.Windows.Forms.MenuItem fileInfoMenuItem;
		public System.Windows.Forms.MenuItem resetPlacementMenuItem;
		private System.Windows.Forms.MenuItem menuItem10;
		public System.Windows.Forms.MenuItem debugMenuItem;
		public System.Windows.Forms.MenuItem runMenuItem;
		public System.Windows.Forms.MenuItem selectionMenuItem;
		public System.Windows.Forms.MenuItem controlPointsMenuItem;
		public System.Windows.Forms.MenuItem boneToolMenuItem;
		public System.Windows.Forms.MenuItem switchesMenuItem;
		public System.Windows.Forms.MenuItem cameraMenuItem;
		public System.Windows.Forms.MenuItem placementMenuItem;
		private System.Windows.Forms.MenuItem menuItem9;
		public System.Windows.Forms.MenuItem deleteUnusedVariablesMenuItem;
		private System.Windows.Forms.Panel centerPanel;
		private System.Windows.Forms.Splitter splitter1;
		public System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.Panel middlePanel;
		private System.Windows.Forms.Splitter splitter2;
		public System.Windows.Forms.MenuItem optimizeDrawingMenuItem;
		private System.Windows.Forms.MenuItem importMenuItem;
		private System.Windows.Forms.MenuItem menuItem12;
		public System.Windows.Forms.MenuItem importPhotoshopMenuItem;
		private System.Windows.Forms.MenuItem menuItem11;
		private IxlaNex.ToolManager m_toolManager;
		public System.Windows.Forms.MenuItem attachGraphicsToSkeletonMenuItem;
		private System.Windows.Forms.MenuItem menuItem13;
		public System.Windows.Forms.MenuItem objectBrowserMenuItem;
		public System.Windows.Forms.MenuItem cleanMatrixNodesMenuItem;
		public System.Windows.Forms.MenuItem createPensAndBrushes;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.ToolTip toolTip;
		public System.Windows.Forms.MenuItem walkToolMenuItem;
		public System.Windows.Forms.MenuItem editFontsAndColorsToolMenuItem;
		public System.Windows.Forms.MenuItem newSceneMenuItem;
		public System.Windows.Forms.MenuItem newBasedOnMenuItem;
		public System.Windows.Forms.MenuItem importPNGImagesMenuItem;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem gdiMenuItem;
		private System.Windows.Forms.MenuItem antigrainMenuItem;
		private System.Windows.Forms.MenuItem exportMenuItem;
		private System.Windows.Forms.MenuItem html5MenuItem;
		private System.Windows.Forms.MenuItem importSVGMenuItem;
		public System.Windows.Forms.MenuItem MenuItem7;

		/// <summary>
		/// In RUN mode this holds the copy of the document taken when running started.
		/// GotoModus(DESIGN) swaps it back in and clears it, and SaveDocument writes it instead of
		/// m_doc, so values changed while running are neither kept nor saved. It is null in DESIGN
		/// mode.
		/// </summary>
		private QuarinoDocument m_originalData;
		/// <summary>
		/// The document being edited or run. InitDocument, Open and the New handlers replace this
		/// object, so code should not keep a reference to it across those calls.
		/// </summary>
		private QuarinoDocument m_doc;
		/// <summary>
		/// One time server is shared by every document this form creates, including reference
		/// documents, so they all read the same clock that GotoModus, timer_Tick and
		/// m_toolManager_RequestDrawing advance.
		/// </summary>
		private QuarinoTimeServer m_timeServer = new QuarinoTimeServer();
		private const string GRAPHICS = "Graphics";
		/// <summary>
		/// Starts in DESIGN. Only GotoModus changes it, and undo recording, the Edit menu and
		/// timer-driven repaint all depend on it.
		/// </summary>
		private QUARINO_MODUS m_modus = QUARINO_MODUS.DESIGN;
		/// <summary>
		/// Rebuilt at the full figure size on every paint while m_useAntigrain is set, then
		/// rendered into m_backBuffer.
		/// </summary>
		private Agg m_agg;
		/// <summary>
		/// Chooses the graphics path in renderBox_Paint. The GDI+ and AntiGrain menu items set it
		/// and keep their radio checks in step with it.
		/// </summary>
		private bool m_useAntigrain = false;

		/// <summary>
		/// InitDocument replaces this instance with a new one and subscribes AddedUndoAction on
		/// that new instance only.
		/// </summary>
		private UndoManager m_undoManager = new UndoManager();
		/// <summary>
		/// A null value means an untitled document. Open stores the path as given, including legacy
		/// .stk paths, which the Filename property then hides.
		/// </summary>
		private string m_filename;
		private SaveLogicManager m_saveLogicManager;
		/// <summary>
		/// Drawn beneath the document when Show Reference is checked. It is never edited, and it is
		/// replaced only by referenceMenuItem_Click.
		/// </summary>
		private QuarinoDocument m_referenceDoc;
		/// <summary>
		/// A view transform kept outside the document, so it is never saved. Load and Reset Camera
		/// center its offset on the figure, and hit testing maps points back through it.
		/// </summary>
		private IxlaNex.MatrixElement m_camera = new IxlaNex.MatrixElement();
		/// <summary>
		/// Set for the duration of renderBox_Paint, so RefreshGraphics calls made during painting
		/// do not start a nested Refresh.
		/// </summary>
		private bool m_isPainting = false;
		/// <summary>
		/// Set only while the point control reports a selection change, so RefreshSelectedTool does
		/// not redisplay that control while it is raising its own event.
		/// </summary>
		private bool m_updatingtool = false;
		/// <summary>
		/// The tick count of the last paint that found calculator exceptions. The exception list is
		/// cleared once 4000 ms pass with no new ones.
		/// </summary>
		private long m_exceptionTime = 0;
		private MouseCommands m_mouseCommands;
		/// <summary>
		/// Created lazily at the figure size, not the control size, and reused by every later
		/// paint. m_maskBuffer is created at the same size alongside it.
		/// </summary>
		private Bitmap m_backBuffer;
		private Bitmap m_maskBuffer;
		private IxlaNex.WorkAreaToolBox workAreaToolBox1;
		private IContainer components;

		private delegate void RefreshDelegate();

		/// <summary>
		/// The order of setup matters. InitializeComponent must run first because every later step
		/// sizes controls from the designer panels, and ToolManager and the mode toolbar must exist
		/// before InitDocument, which sets ToolManager.Control and calls ChangeTool.
		/// </summary>
		public QuarinoForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The save logic manager gets the form itself and is used for every new, open, save
			// and close decision below.
			m_saveLogicManager = new SaveLogicManager(this);

			// The work-area toolbox sits across the top of the render box and stretches with it
			// horizontally. Its HowTo event opens the help for the current tool.
			workAreaToolBox1 = new WorkAreaToolBox();
			workAreaToolBox1.Left = this.m_renderBox.Left;
			workAreaToolBox1.Top = 0;
			workAreaToolBox1.Width = this.m_renderBox.Width;
			workAreaToolBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			workAreaToolBox1.HowTo += new EventHandler(workAreaToolBox1_HowTo);
			this.middlePanel.Controls.Add(workAreaToolBox1);

			// The mode toolbar is docked at the top of the form and raises events that mostly
			// forward to the matching menu items through PerformClick.
			toolModeToolbar = new QuarinoModeToolbar();
			this.Controls.Add(toolModeToolbar);
			toolModeToolbar.Dock = DockStyle.Top;
			toolModeToolbar.Height = 48;
			toolModeToolbar.Help += new EventHandler(toolModeToolbar_Help);
			toolModeToolbar.NewFile += new EventHandler(toolModeToolbar_NewFile);
			toolModeToolbar.OpenFile += new EventHandler(toolModeToolbar_OpenFile);
			toolModeToolbar.Redo += new EventHandler(toolModeToolbar_Redo);
			toolModeToolbar.RunDebug += new EventHandler(toolModeToolbar_RunDebug);
			toolModeToolbar.SaveFile += new EventHandler(toolModeToolbar_SaveFile);
			toolModeToolbar.SwitchToolMode += new EventHandler(toolModeToolbar_SwitchToolMode);
			toolModeToolbar.Undo += new EventHandler(toolModeToolbar_Undo);
			toolModeToolbar.ObjectBrowser += new EventHandler(toolModeToolbar_ObjectBrowser);

			// The actions control fills the south panel together with the exception control, and
			// GotoModus makes only one of the two visible at a time.
			actionsControl = new QuarinoActionsControl();
			this.southPanel.Controls.Add(actionsControl);
			actionsControl.Dock = DockStyle.Fill;
			actionsControl.App = this;

			// The left-side controls are stacked by hand from the panel's starting size and then
			// anchored so that they stretch as the panel resizes.
			int left = 0;
			int top = 0;
			int width = this.leftPanel.Width;
			int height = this.leftPanel.Height;

			toolBar = new QuarinoToolbar();
			toolBar.Left = left + 8;
			toolBar.Top = top;
			toolBar.Width = width;
			toolBar.Height = 250;
			toolBar.NewElement += new QuarinoToolbar.NewElementEventHandler(toolBar_NewElement);
			toolBar.NewVariable += new QuarinoToolbar.NewVariableEventHandler(toolBar_NewVariable);
			this.leftPanel.Controls.Add(toolBar);
			toolBar.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

			// The check box goes directly under the 250-pixel toolbar. With toolBar.Top 0 its Top
			// is 250, and with the designer height of 24 the draw order list then starts at 250 +
			// 24 + 8 = 282.
			insertAfterCheckBox.Left = toolBar.Left + 8;
			insertAfterCheckBox.Top = toolBar.Top + toolBar.Height;

			m_drawOrderControl = new DrawOrderControl();
			m_drawOrderControl.Top = insertAfterCheckBox.Top + insertAfterCheckBox.Height + 8;
			m_drawOrderControl.Left = left + 8;
			// The list fills the rest of the panel less an 8-pixel margin. With the designer
			// height of 569 that gives 569 - 282 - 8 = 279 pixels.
			m_drawOrderControl.Height = height - m_drawOrderControl.Top - 8;
			m_drawOrderControl.Width = width - 8;
			this.leftPanel.Controls.Add(m_drawOrderControl);
			m_drawOrderControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top;

			m_drawOrderControl.SelectedDrawOperationChanged += new IxlaNex.DrawOrderControl.SelectedDrawOperationChangedEventHandler(drawOrderControl_SelectedDrawOperationChanged);
			m_drawOrderControl.SelectVariable += new IxlaNex.DrawOrderControl.SelectVariableEventHandler(drawOrderControl_SelectVariable);
			m_drawOrderControl.CreateNewLayer += new EventHandler(m_drawOrderControl_CreateNewLayer);
			m_drawOrderControl.RenameSelection += new EventHandler(m_drawOrderControl_RenameSelection);

			// The point control is laid exactly over the draw order list and shares its anchors.
			// ShowToolControl keeps only one of these overlapping lists visible.
			m_pointControl = new PointControl();
			m_pointControl.Left = this.m_drawOrderControl.Left;
			m_pointControl.Top = this.m_drawOrderControl.Top;
			m_pointControl.Width = this.m_drawOrderControl.Width;
			m_pointControl.Height = this.m_drawOrderControl.Height;
			this.leftPanel.Controls.Add(m_pointControl);
			m_pointControl.Anchor = this.m_drawOrderControl.Anchor;

			m_pointControl.SelectedControlPointCollectionChanged += new PointControl.SelectedControlPointCollectionChangedEventHandler(pointControl_SelectedControlPointCollectionChanged);

			// The switch control gets the same bounds as the draw order list, so it too is shown
			// only through ShowToolControl.
			m_switchControl = new SwitchControl();
			m_switchControl.Left = this.m_drawOrderControl.Left;
			m_switchControl.Top = this.m_drawOrderControl.Top;
			m_switchControl.Width = this.m_drawOrderControl.Width;
			m_switchControl.Height = this.m_drawOrderControl.Height;
			this.leftPanel.Controls.Add(m_switchControl);
			m_switchControl.Anchor = this.m_drawOrderControl.Anchor;

			m_switchControl.SelectedSwitchCollectionChanged += new SwitchControl.SelectedSwitchCollectionChangedEventHandler(switchControl_SelectedSwitchCollectionChanged);

			// The variable set control fills the right panel apart from 16 pixels on its right
			// edge, and its selection changes feed the actions control.
			m_variableSetControl = new VariableSetControl();
			m_variableSetControl.Top = 0;
			m_variableSetControl.Left = 0;
			m_variableSetControl.Width = this.rightPanel.Width - 16;
			m_variableSetControl.Height = this.rightPanel.Height;
			m_variableSetControl.SelectedVariableChanged += new EventHandler(m_variableSetControl_SelectedVariableChanged);
			this.rightPanel.Controls.Add(m_variableSetControl);
			m_variableSetControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

			m_exceptionControl = new ExceptionControl();
			m_exceptionControl.Top = 0;
			m_exceptionControl.Left = 8;
			m_exceptionControl.Width = this.southPanel.Width - 8;
			m_exceptionControl.Height = this.southPanel.Height;
			this.southPanel.Controls.Add(m_exceptionControl);
			m_exceptionControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top;

			// HandleSelection is enabled so that the manager can raise SelectElement. That event
			// leads to hit testing in m_toolManager_SelectElement.
			m_toolManager = new ToolManager(this, false);
			m_toolManager.Changed += new IxlaNex.ChangedEventHandler(m_toolManager_Changed);
			m_toolManager.RequestDrawing += new RequestDrawingEventHandler(m_toolManager_RequestDrawing);
			m_toolManager.SelectElement += new EventHandler(m_toolManager_SelectElement);
			m_toolManager.BeforeMouseDown += new ToolManager.BeforeMouseDownEventHandler(m_toolManager_BeforeMouseDown);
			m_toolManager.HandleSelection = true;

			// The variable control's own menu is merged into Tools, so its commands appear in the
			// main menu bar as well.
			this.toolsMenuItem.MergeMenu(this.m_variableSetControl.variableMenu);

			// MouseCommands is loaded onto the render box and later drawn in every paint. Shift
			// and Ctrl key changes are forwarded to it from the form's key handlers.
			m_mouseCommands = new MouseCommands(this);
			m_mouseCommands.Load(this.m_renderBox);

			// An empty document exists from construction onward, so paint and tool code never see
			// a null m_doc.
			InitDocument();

			m_renderBox.AllowDrop = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here. The bitmaps and the AntiGrain object
			// are not released by this method.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QuarinoForm));
			this.m_renderBox = new System.Windows.Forms.PictureBox();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.southPanel = new System.Windows.Forms.Panel();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.newMenuItem = new System.Windows.Forms.MenuItem();
			this.newBasedOnMenuItem = new System.Windows.Forms.MenuItem();
			this.newSceneMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem3 = new System.Windows.Forms.MenuItem();
			this.openMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.importMenuItem = new System.Windows.Forms.MenuItem();
			this.importPhotoshopMenuItem = new System.Windows.Forms.MenuItem();
			this.importPNGImagesMenuItem = new System.Windows.Forms.MenuItem();
			this.exportMenuItem = new System.Windows.Forms.MenuItem();
			this.html5MenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem5 = new System.Windows.Forms.MenuItem();
			this.saveMenuItem = new System.Windows.Forms.MenuItem();
			this.saveAsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.fileInfoMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem8 = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.editMenuItem = new System.Windows.Forms.MenuItem();
			this.undoMenuItem = new System.Windows.Forms.MenuItem();
			this.redoMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.deleteUnusedVariablesMenuItem = new System.Windows.Forms.MenuItem();
			this.optimizeDrawingMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.attachGraphicsToSkeletonMenuItem = new System.Windows.Forms.MenuItem();
			this.cleanMatrixNodesMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.createPensAndBrushes = new System.Windows.Forms.MenuItem();
			this.viewMenuItem = new System.Windows.Forms.MenuItem();
			this.showReferenceMenuItem = new System.Windows.Forms.MenuItem();
			this.referenceMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.drawEffectsMenuItem = new System.Windows.Forms.MenuItem();
			this.drawReferencePointsMenuItem = new System.Windows.Forms.MenuItem();
			this.drawTransparentBackgroundMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.gdiMenuItem = new System.Windows.Forms.MenuItem();
			this.antigrainMenuItem = new System.Windows.Forms.MenuItem();
			this.debugMenuItem = new System.Windows.Forms.MenuItem();
			this.runMenuItem = new System.Windows.Forms.MenuItem();
			this.toolsMenuItem = new System.Windows.Forms.MenuItem();
			this.selectionMenuItem = new System.Windows.Forms.MenuItem();
			this.controlPointsMenuItem = new System.Windows.Forms.MenuItem();
			this.boneToolMenuItem = new System.Windows.Forms.MenuItem();
			this.switchesMenuItem = new System.Windows.Forms.MenuItem();
			this.cameraMenuItem = new System.Windows.Forms.MenuItem();
			this.placementMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.resetCameraMenuItem = new System.Windows.Forms.MenuItem();
			this.resetPlacementMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem6 = new System.Windows.Forms.MenuItem();
			this.keyControlMenuItem = new System.Windows.Forms.MenuItem();
			this.editFontsAndColorsToolMenuItem = new System.Windows.Forms.MenuItem();
			this.walkToolMenuItem = new System.Windows.Forms.MenuItem();
			this.attributesMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem4 = new System.Windows.Forms.MenuItem();
			this.helpMenuItem = new System.Windows.Forms.MenuItem();
			this.objectBrowserMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.helpHelpMenuItem = new System.Windows.Forms.MenuItem();
			this.websiteMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem7 = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.insertAfterCheckBox = new System.Windows.Forms.CheckBox();
			this.centerPanel = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.middlePanel = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.importSVGMenuItem = new System.Windows.Forms.MenuItem();
			this.centerPanel.SuspendLayout();
			this.middlePanel.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_renderBox
			// 
			this.m_renderBox.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.m_renderBox.BackColor = System.Drawing.Color.Black;
			this.m_renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_renderBox.Location = new System.Drawing.Point(8, 16);
			this.m_renderBox.Name = "m_renderBox";
			this.m_renderBox.Size = new System.Drawing.Size(512, 384);
			this.m_renderBox.TabIndex = 0;
			this.m_renderBox.TabStop = false;
			this.m_renderBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragEnter);
			this.m_renderBox.Resize += new System.EventHandler(this.m_renderBox_Resize);
			this.m_renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
			this.m_renderBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragDrop);
			this.m_renderBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseUp);
			this.m_renderBox.DragOver += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragOver);
			this.m_renderBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseMove);
			this.m_renderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseDown);
			// 
			// rightPanel
			// 
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Location = new System.Drawing.Point(712, 0);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(200, 569);
			this.rightPanel.TabIndex = 2;
			// 
			// southPanel
			// 
			this.southPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.southPanel.Location = new System.Drawing.Point(0, 401);
			this.southPanel.Name = "southPanel";
			this.southPanel.Size = new System.Drawing.Size(520, 168);
			this.southPanel.TabIndex = 3;
			this.southPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.southPanel_Paint);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileMenuItem,
																					 this.editMenuItem,
																					 this.viewMenuItem,
																					 this.debugMenuItem,
																					 this.toolsMenuItem,
																					 this.helpMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.newMenuItem,
																						 this.newBasedOnMenuItem,
																						 this.newSceneMenuItem,
																						 this.MenuItem3,
																						 this.openMenuItem,
																						 this.menuItem12,
																						 this.importMenuItem,
																						 this.exportMenuItem,
																						 this.MenuItem5,
																						 this.saveMenuItem,
																						 this.saveAsMenuItem,
																						 this.menuItem1,
																						 this.fileInfoMenuItem,
																						 this.MenuItem8,
																						 this.exitMenuItem});
			this.fileMenuItem.Text = "&File";
			// 
			// newMenuItem
			// 
			this.newMenuItem.Index = 0;
			this.newMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.newMenuItem.Text = "&New...";
			this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
			// 
			// newBasedOnMenuItem
			// 
			this.newBasedOnMenuItem.Index = 1;
			this.newBasedOnMenuItem.Text = "New Based On...";
			this.newBasedOnMenuItem.Click += new System.EventHandler(this.newBasedOnMenuItem_Click);
			// 
			// newSceneMenuItem
			// 
			this.newSceneMenuItem.Index = 2;
			this.newSceneMenuItem.Text = "New Scene...";
			this.newSceneMenuItem.Click += new System.EventHandler(this.newSceneMenuItem_Click);
			// 
			// MenuItem3
			// 
			this.MenuItem3.Index = 3;
			this.MenuItem3.Text = "-";
			// 
			// openMenuItem
			// 
			this.openMenuItem.Index = 4;
			this.openMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.openMenuItem.Text = "&Open...";
			this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 5;
			this.menuItem12.Text = "-";
			// 
			// importMenuItem
			// 
			this.importMenuItem.Index = 6;
			this.importMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.importPhotoshopMenuItem,
																						   this.importPNGImagesMenuItem,
																						   this.importSVGMenuItem});
			this.importMenuItem.Text = "Import";
			// 
			// importPhotoshopMenuItem
			// 
			this.importPhotoshopMenuItem.Index = 0;
			this.importPhotoshopMenuItem.Text = "Photoshop Layers...";
			this.importPhotoshopMenuItem.Click += new System.EventHandler(this.importPhotoshopMenuItem_Click);
			// 
			// importPNGImagesMenuItem
			// 
			this.importPNGImagesMenuItem.Index = 1;
			this.importPNGImagesMenuItem.Text = "PNG Images...";
			this.importPNGImagesMenuItem.Click += new System.EventHandler(this.importPNGImagesMenuItem_Click);
			// 
			// exportMenuItem
			// 
			this.exportMenuItem.Index = 7;
			this.exportMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.html5MenuItem});
			this.exportMenuItem.Text = "Export";
			this.exportMenuItem.Visible = false;
			// 
			// html5MenuItem
			// 
			this.html5MenuItem.Index = 0;
			this.html5MenuItem.Text = "HTML5...";
			this.html5MenuItem.Click += new System.EventHandler(this.html5MenuItem_Click);
			// 
			// MenuItem5
			// 
			this.MenuItem5.Index = 8;
			this.MenuItem5.Text = "-";
			// 
			// saveMenuItem
			// 
			this.saveMenuItem.Index = 9;
			this.saveMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.saveMenuItem.Text = "&Save";
			this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
			// 
			// saveAsMenuItem
			// 
			this.saveAsMenuItem.Index = 10;
			this.saveAsMenuItem.Text = "Save &As...";
			this.saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 11;
			this.menuItem1.Text = "-";
			// 
			// fileInfoMenuItem
			// 
			this.fileInfoMenuItem.Index = 12;
			this.fileInfoMenuItem.Text = "File Info...";
			this.fileInfoMenuItem.Click += new System.EventHandler(this.fileInfoMenuItem_Click);
			// 
			// MenuItem8
			// 
			this.MenuItem8.Index = 13;
			this.MenuItem8.Text = "-";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 14;
			this.exitMenuItem.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.exitMenuItem.Text = "E&xit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Index = 1;
			this.editMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.undoMenuItem,
																						 this.redoMenuItem,
																						 this.menuItem9,
																						 this.deleteUnusedVariablesMenuItem,
																						 this.optimizeDrawingMenuItem,
																						 this.menuItem11,
																						 this.attachGraphicsToSkeletonMenuItem,
																						 this.cleanMatrixNodesMenuItem,
																						 this.menuItem14,
																						 this.createPensAndBrushes});
			this.editMenuItem.Text = "&Edit";
			this.editMenuItem.Popup += new System.EventHandler(this.editMenuItem_Popup);
			// 
			// undoMenuItem
			// 
			this.undoMenuItem.Index = 0;
			this.undoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.undoMenuItem.Text = "Undo";
			this.undoMenuItem.Click += new System.EventHandler(this.undoMenuItem_Click);
			// 
			// redoMenuItem
			// 
			this.redoMenuItem.Index = 1;
			this.redoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.redoMenuItem.Text = "Redo";
			this.redoMenuItem.Click += new System.EventHandler(this.redoMenuItem_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 2;
			this.menuItem9.Text = "-";
			// 
			// deleteUnusedVariablesMenuItem
			// 
			this.deleteUnusedVariablesMenuItem.Index = 3;
			this.deleteUnusedVariablesMenuItem.Text = "Delete Unused Variables";
			this.deleteUnusedVariablesMenuItem.Click += new System.EventHandler(this.deleteUnusedVariablesMenuItem_Click);
			// 
			// optimizeDrawingMenuItem
			// 
			this.optimizeDrawingMenuItem.Index = 4;
			this.optimizeDrawingMenuItem.Text = "Optimize Drawing";
			this.optimizeDrawingMenuItem.Click += new System.EventHandler(this.optimizeDrawingMenuItem_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 5;
			this.menuItem11.Text = "-";
			// 
			// attachGraphicsToSkeletonMenuItem
			// 
			this.attachGraphicsToSkeletonMenuItem.Index = 6;
			this.attachGraphicsToSkeletonMenuItem.Text = "Create Skeleton And Attach Graphics";
			this.attachGraphicsToSkeletonMenuItem.Click += new System.EventHandler(this.attachGraphicsToSkeletonMenuItem_Click);
			// 
			// cleanMatrixNodesMenuItem
			// 
			this.cleanMatrixNodesMenuItem.Index = 7;
			this.cleanMatrixNodesMenuItem.Text = "Clean Matrix Nodes";
			this.cleanMatrixNodesMenuItem.Click += new System.EventHandler(this.cleanMatrixNodesMenuItem_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 8;
			this.menuItem14.Text = "-";
			// 
			// createPensAndBrushes
			// 
			this.createPensAndBrushes.Index = 9;
			this.createPensAndBrushes.Text = "Create Pens And Brushes";
			this.createPensAndBrushes.Click += new System.EventHandler(this.createPensAndBrushes_Click);
			// 
			// viewMenuItem
			// 
			this.viewMenuItem.Index = 2;
			this.viewMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.showReferenceMenuItem,
																						 this.referenceMenuItem,
																						 this.menuItem2,
																						 this.drawEffectsMenuItem,
																						 this.drawReferencePointsMenuItem,
																						 this.drawTransparentBackgroundMenuItem,
																						 this.menuItem15,
																						 this.gdiMenuItem,
																						 this.antigrainMenuItem});
			this.viewMenuItem.Text = "View";
			// 
			// showReferenceMenuItem
			// 
			this.showReferenceMenuItem.Checked = true;
			this.showReferenceMenuItem.Index = 0;
			this.showReferenceMenuItem.Text = "Show Reference";
			this.showReferenceMenuItem.Click += new System.EventHandler(this.showReferenceMenuItem_Click);
			// 
			// referenceMenuItem
			// 
			this.referenceMenuItem.Index = 1;
			this.referenceMenuItem.Text = "Reference...";
			this.referenceMenuItem.Click += new System.EventHandler(this.referenceMenuItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// drawEffectsMenuItem
			// 
			this.drawEffectsMenuItem.Checked = true;
			this.drawEffectsMenuItem.Index = 3;
			this.drawEffectsMenuItem.Text = "Draw Effects";
			this.drawEffectsMenuItem.Click += new System.EventHandler(this.drawEffectsMenuItem_Click);
			// 
			// drawReferencePointsMenuItem
			// 
			this.drawReferencePointsMenuItem.Index = 4;
			this.drawReferencePointsMenuItem.Text = "Draw Reference Points";
			this.drawReferencePointsMenuItem.Click += new System.EventHandler(this.drawReferencePointsMenuItem_Click);
			// 
			// drawTransparentBackgroundMenuItem
			// 
			this.drawTransparentBackgroundMenuItem.Index = 5;
			this.drawTransparentBackgroundMenuItem.Text = "Draw Transparent Background";
			this.drawTransparentBackgroundMenuItem.Click += new System.EventHandler(this.drawTransparentBackgroundMenuItem_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 6;
			this.menuItem15.Text = "-";
			// 
			// gdiMenuItem
			// 
			this.gdiMenuItem.Checked = true;
			this.gdiMenuItem.Index = 7;
			this.gdiMenuItem.RadioCheck = true;
			this.gdiMenuItem.Text = "GDI+ Graphics Engine";
			this.gdiMenuItem.Click += new System.EventHandler(this.gdiMenuItem_Click);
			// 
			// antigrainMenuItem
			// 
			this.antigrainMenuItem.Index = 8;
			this.antigrainMenuItem.RadioCheck = true;
			this.antigrainMenuItem.Text = "AntiGrain Graphics Engine";
			this.antigrainMenuItem.Click += new System.EventHandler(this.antigrainMenuItem_Click);
			// 
			// debugMenuItem
			// 
			this.debugMenuItem.Index = 3;
			this.debugMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.runMenuItem});
			this.debugMenuItem.Text = "Debug";
			// 
			// runMenuItem
			// 
			this.runMenuItem.Index = 0;
			this.runMenuItem.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.runMenuItem.Text = "Run";
			this.runMenuItem.Click += new System.EventHandler(this.runMenuItem_Click);
			// 
			// toolsMenuItem
			// 
			this.toolsMenuItem.Index = 4;
			this.toolsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.selectionMenuItem,
																						  this.controlPointsMenuItem,
																						  this.boneToolMenuItem,
																						  this.switchesMenuItem,
																						  this.cameraMenuItem,
																						  this.placementMenuItem,
																						  this.menuItem10,
																						  this.resetCameraMenuItem,
																						  this.resetPlacementMenuItem,
																						  this.MenuItem6,
																						  this.keyControlMenuItem,
																						  this.editFontsAndColorsToolMenuItem,
																						  this.walkToolMenuItem,
																						  this.attributesMenuItem,
																						  this.MenuItem4});
			this.toolsMenuItem.Text = "Tools";
			// 
			// selectionMenuItem
			// 
			this.selectionMenuItem.Index = 0;
			this.selectionMenuItem.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.selectionMenuItem.Text = "Selection";
			this.selectionMenuItem.Click += new System.EventHandler(this.selectionMenuItem_Click);
			// 
			// controlPointsMenuItem
			// 
			this.controlPointsMenuItem.Index = 1;
			this.controlPointsMenuItem.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.controlPointsMenuItem.Text = "Control Points";
			this.controlPointsMenuItem.Click += new System.EventHandler(this.controlPointsMenuItem_Click);
			// 
			// boneToolMenuItem
			// 
			this.boneToolMenuItem.Index = 2;
			this.boneToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.boneToolMenuItem.Text = "Bone Tool";
			this.boneToolMenuItem.Click += new System.EventHandler(this.boneToolMenuItem_Click);
			// 
			// switchesMenuItem
			// 
			this.switchesMenuItem.Index = 3;
			this.switchesMenuItem.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.switchesMenuItem.Text = "Switches";
			this.switchesMenuItem.Click += new System.EventHandler(this.switchesMenuItem_Click);
			// 
			// cameraMenuItem
			// 
			this.cameraMenuItem.Index = 4;
			this.cameraMenuItem.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.cameraMenuItem.Text = "Camera";
			this.cameraMenuItem.Click += new System.EventHandler(this.cameraMenuItem_Click);
			// 
			// placementMenuItem
			// 
			this.placementMenuItem.Index = 5;
			this.placementMenuItem.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.placementMenuItem.Text = "Placement";
			this.placementMenuItem.Click += new System.EventHandler(this.placementMenuItem_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 6;
			this.menuItem10.Text = "-";
			// 
			// resetCameraMenuItem
			// 
			this.resetCameraMenuItem.Index = 7;
			this.resetCameraMenuItem.Text = "Reset Camera";
			this.resetCameraMenuItem.Click += new System.EventHandler(this.resetCameraMenuItem_Click);
			// 
			// resetPlacementMenuItem
			// 
			this.resetPlacementMenuItem.Index = 8;
			this.resetPlacementMenuItem.Text = "Reset Placement";
			this.resetPlacementMenuItem.Click += new System.EventHandler(this.resetPlacementMenuItem_Click);
			// 
			// MenuItem6
			// 
			this.MenuItem6.Index = 9;
			this.MenuItem6.Text = "-";
			// 
			// keyControlMenuItem
			// 
			this.keyControlMenuItem.Index = 10;
			this.keyControlMenuItem.Text = "Key Control...";
			this.keyControlMenuItem.Click += new System.EventHandler(this.keyControlMenuItem_Click);
			// 
			// editFontsAndColorsToolMenuItem
			// 
			this.editFontsAndColorsToolMenuItem.Index = 11;
			this.editFontsAndColorsToolMenuItem.Text = "Edit Fonts and Colors Testing...";
			this.editFontsAndColorsToolMenuItem.Click += new System.EventHandler(this.editFontsAndColorsToolMenuItem_Click);
			// 
			// walkToolMenuItem
			// 
			this.walkToolMenuItem.Index = 12;
			this.walkToolMenuItem.Text = "Walk Tool Testing...";
			this.walkToolMenuItem.Click += new System.EventHandler(this.walkToolMenuItem_Click);
			// 
			// attributesMenuItem
			// 
			this.attributesMenuItem.Index = 13;
			this.attributesMenuItem.Text = "Attributes...";
			this.attributesMenuItem.Visible = false;
			this.attributesMenuItem.Click += new System.EventHandler(this.attributesMenuItem_Click);
			// 
			// MenuItem4
			// 
			this.MenuItem4.Index = 14;
			this.MenuItem4.Text = "-";
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Index = 5;
			this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.objectBrowserMenuItem,
																						 this.menuItem13,
																						 this.helpHelpMenuItem,
																						 this.websiteMenuItem,
																						 this.MenuItem7,
																						 this.aboutMenuItem});
			this.helpMenuItem.Text = "&Help";
			// 
			// objectBrowserMenuItem
			// 
			this.objectBrowserMenuItem.Index = 0;
			this.objectBrowserMenuItem.Shortcut = System.Windows.Forms.Shortcut.F10;
			this.objectBrowserMenuItem.Text = "Object Browser...";
			this.objectBrowserMenuItem.Click += new System.EventHandler(this.objectBrowserMenuItem_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 1;
			this.menuItem13.Text = "-";
			// 
			// helpHelpMenuItem
			// 
			this.helpHelpMenuItem.Index = 2;
			this.helpHelpMenuItem.Shortcut = System.Windows.Forms.Shortcut.F11;
			this.helpHelpMenuItem.Text = "Tutorials...";
			this.helpHelpMenuItem.Click += new System.EventHandler(this.helpHelpMenuItem_Click);
			// 
			// websiteMenuItem
			// 
			this.websiteMenuItem.Index = 3;
			this.websiteMenuItem.Shortcut = System.Windows.Forms.Shortcut.F12;
			this.websiteMenuItem.Text = "BrareTra Website...";
			this.websiteMenuItem.Click += new System.EventHandler(this.websiteMenuItem_Click);
			// 
			// MenuItem7
			// 
			this.MenuItem7.Index = 4;
			this.MenuItem7.Text = "-";
			// 
			// aboutMenuItem
			// 
			this.aboutMenuItem.Index = 5;
			this.aboutMenuItem.Text = "&About Quarino";
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			// 
			// timer
			// 
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// insertAfterCheckBox
			// 
			this.insertAfterCheckBox.Checked = true;
			this.insertAfterCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.insertAfterCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.insertAfterCheckBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.insertAfterCheckBox.Location = new System.Drawing.Point(8, 288);
			this.insertAfterCheckBox.Name = "insertAfterCheckBox";
			this.insertAfterCheckBox.Size = new System.Drawing.Size(160, 24);
			this.insertAfterCheckBox.TabIndex = 3;
			this.insertAfterCheckBox.Text = "Insert after selection";
			// 
			// centerPanel
			// 
			this.centerPanel.Controls.Add(this.splitter2);
			this.centerPanel.Controls.Add(this.middlePanel);
			this.centerPanel.Controls.Add(this.splitter1);
			this.centerPanel.Controls.Add(this.rightPanel);
			this.centerPanel.Controls.Add(this.leftPanel);
			this.centerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.centerPanel.Location = new System.Drawing.Point(0, 0);
			this.centerPanel.Name = "centerPanel";
			this.centerPanel.Size = new System.Drawing.Size(912, 569);
			this.centerPanel.TabIndex = 7;
			this.centerPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.centerPanel_Paint);
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(184, 0);
			this.splitter2.MinSize = 184;
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(8, 569);
			this.splitter2.TabIndex = 7;
			this.splitter2.TabStop = false;
			// 
			// middlePanel
			// 
			this.middlePanel.Controls.Add(this.m_renderBox);
			this.middlePanel.Controls.Add(this.southPanel);
			this.middlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.middlePanel.Location = new System.Drawing.Point(184, 0);
			this.middlePanel.Name = "middlePanel";
			this.middlePanel.Size = new System.Drawing.Size(520, 569);
			this.middlePanel.TabIndex = 6;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(704, 0);
			this.splitter1.MinSize = 200;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 569);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.insertAfterCheckBox);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(184, 569);
			this.leftPanel.TabIndex = 5;
			// 
			// importSVGMenuItem
			// 
			this.importSVGMenuItem.Index = 2;
			this.importSVGMenuItem.Text = "SVG Vector Graphics...";
			this.importSVGMenuItem.Visible = false;
			this.importSVGMenuItem.Click += new System.EventHandler(this.importSVGMenuItem_Click);
			// 
			// QuarinoForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(912, 569);
			this.Controls.Add(this.centerPanel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "QuarinoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Quarino";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QuarinoForm_KeyDown);
			this.Resize += new System.EventHandler(this.QuarinoForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.QuarinoForm_Closing);
			this.Load += new System.EventHandler(this.QuarinoForm_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.QuarinoForm_KeyUp);
			this.Closed += new System.EventHandler(this.QuarinoForm_Closed);
			this.centerPanel.ResumeLayout(false);
			this.middlePanel.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The getter returns null for a legacy .stk file, so any caller that reads Filename treats
		/// it like an untitled document. RefreshTitle reads the field directly and still shows the
		/// .stk name.
		/// </summary>
		public string Filename
		{
			get 
			{ 
				if (m_filename != null && m_filename.EndsWith(".stk"))
				{
					return null;
				}
				else
				{
					return this.m_filename;
				}
			}
			set { this.m_filename = value; }
		}

		/// <summary>
		/// The Quarino filter that callers read from this property differs from the cartoon figure
		/// filter that openMenuItem_Click uses.
		/// </summary>
		public string Filter
		{
			get { return FileFilter.QUARINO_FILTER; }
		}

		public UndoManager UndoManager
		{
			get { return this.m_undoManager; }
		}

		public VariableSetControl VariableSetControl
		{
			get {return this.m_variableSetControl;}
		}

		public QuarinoActionsControl ActionsControl
		{
			get {return this.actionsControl;}
		}

		/// <summary>
		/// The setter only swaps the reference. Callers must refresh the controls themselves, as
		/// GotoModus does through QuarinoHelper.RefreshEverything.
		/// </summary>
		public QuarinoDocument QuarinoDocument
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// This property is read-only. GotoModus is the only place the mode changes.
		/// </summary>
		public QUARINO_MODUS Modus
		{
			get { return m_modus; }
		}

		public ToolManager ToolManager
		{
			get { return this.m_toolManager; }
		}

		public QuarinoModeToolbar QuarinoModeToolbar
		{
			get { return this.toolModeToolbar; }
		}

		public DrawOrderControl DrawOrderControl
		{
			get { return this.m_drawOrderControl; }
		}

		public PointControl PointControl
		{
			get { return this.m_pointControl; }
		}

		public SwitchControl SwitchControl
		{
			get { return this.m_switchControl; }
		}

		public ExceptionControl ExceptionControl
		{
			get { return this.m_exceptionControl; }
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get { return this.actionsControl; }
		}

		/// <summary>
		/// Refresh paints synchronously, so this guard is what stops a repaint requested from
		/// within renderBox_Paint from re-entering it.
		/// </summary>
		public void RefreshGraphics()
		{
			if (!m_isPainting)
			{
				this.m_renderBox.Refresh();
			}
		}

		public Control RenderBox
		{
			get { return this.m_renderBox; }
		}

		/// <summary>
		/// The application culture is switched to a comma decimal separator with no group
		/// separators. For example, 1234.5 then formats as "1234,5", and every later number
		/// formatting and parsing on this thread follows that.
		/// </summary>
		private void QuarinoForm_Load(object sender, EventArgs e)
		{
			CultureInfo culture = (CultureInfo)Application.CurrentCulture.Clone();
			culture.NumberFormat.CurrencyDecimalSeparator = ",";
			culture.NumberFormat.NumberDecimalSeparator = ",";
			culture.NumberFormat.NumberGroupSeparator = "";
			culture.NumberFormat.CurrencyGroupSeparator = "";
			Application.CurrentCulture = culture;

			// The designer texts are replaced with localized ones at load time. Menu items not
			// listed here keep their designer text.
			fileMenuItem.Text = Language.Menu.FILE;
			newMenuItem.Text = Language.Menu.NEW;
			openMenuItem.Text = Language.Menu.OPEN + "...";
			saveMenuItem.Text = Language.Menu.SAVE;
			saveAsMenuItem.Text = Language.Menu.SAVE_AS + "...";
			fileInfoMenuItem.Text = Language.Menu.FILE_INFO + "...";
			exitMenuItem.Text = Language.Menu.EXIT;
			editMenuItem.Text = Language.Menu.EDIT;
			undoMenuItem.Text = Language.Menu.UNDO;
			redoMenuItem.Text = Language.Menu.REDO;
			this.deleteUnusedVariablesMenuItem.Text = Language.Quarino.DELETE_UNUSED_VARIABLES;
			this.optimizeDrawingMenuItem.Text = Language.Quarino.OPTIMIZE_DRAWING;
			viewMenuItem.Text = Language.Menu.VIEW;
			showReferenceMenuItem.Text = Language.Quarino.SHOW_REFERENCE;
			referenceMenuItem.Text = Language.Quarino.REFERENCE + "...";
			drawReferencePointsMenuItem.Text = Language.Menu.DRAW_REFERENCE_POINTS;
			drawTransparentBackgroundMenuItem.Text = Language.Menu.DRAW_TRANSPARENT_BACKGROUND;
			drawEffectsMenuItem.Text = Language.Menu.DRAW_EFFECTS;
			toolsMenuItem.Text = Language.Menu.TOOLS;
			resetCameraMenuItem.Text = Language.Stickman.RESET_CAMERA_TOOL;
			resetPlacementMenuItem.Text = Language.Quarino.RESET_PLACEMENT_TOOL;
			debugMenuItem.Text = Language.Quarino.DEBUG;
			runMenuItem.Text = Language.Quarino.RUN;
			keyControlMenuItem.Text = Language.Stickman.KEYBOARD_CONTROL + "...";
			attributesMenuItem.Text = Language.Quarino.ATTRIBUTES + "...";
			helpMenuItem.Text = Language.Menu.HELP;
			helpHelpMenuItem.Text = Language.Menu.HELP + "...";
			aboutMenuItem.Text = Language.Quarino.ABOUT_QUARINO + "...";
			this.websiteMenuItem.Text = Language.RequiredFields(Language.Menu.BRARETRA_WEB, "BrareTra");
			selectionMenuItem.Text = Language.Quarino.SELECTION;
			controlPointsMenuItem.Text = Language.Stickman.CONTROL_POINTS;
			boneToolMenuItem.Text = Language.Quarino.BONES;
			switchesMenuItem.Text = Language.Stickman.SWITCHES;
			cameraMenuItem.Text = Language.Common.CAMERA;
			placementMenuItem.Text = Language.Quarino.PLACEMENT;
			insertAfterCheckBox.Text = Language.Quarino.INSERT_AFTER_SELECTION;

			// The camera starts centered on the figure. Reset Camera sets the same offset, so both
			// give the same default view.
			this.m_camera.Offset = new PointF(DocumentSettings.FIGURE_WIDTH / 2, DocumentSettings.FIGURE_HEIGHT / 2);

			// Pictures stays open for the life of the form and is closed in QuarinoForm_Closed.
			// The three mouse-button images become the help icons.
			Pictures.Open();
			Bitmap leftmouse = Pictures.GetPicture("leftmouse.png");
			Bitmap rightmouse = Pictures.GetPicture("rightmouse.png");
			Bitmap middlemouse = Pictures.GetPicture("middlemouse.png");
			HelpIconManager.SetIcons(leftmouse, rightmouse, middlemouse);

			this.WindowState = FormWindowState.Maximized;
		}

		/// <summary>
		/// The current tool is always ended first. The toolbar's tool type then picks the tool and
		/// the visible side list, and any type without its own branch, such as NONE, falls back to
		/// a tool built for the selected draw operation.
		/// </summary>
		public void RefreshSelectedTool()
		{
			QuarinoDocument doc = this.QuarinoDocument;
			m_toolManager.EndTool();

			QuarinoModeToolbar.TOOL_TYPE type = toolModeToolbar.ToolType;
			// Placement edits the document's own Placement matrix, while the draw order list stays
			// visible.
			if (type == QuarinoModeToolbar.TOOL_TYPE.PLACING)
			{
				MatrixDrawingTool tool = new PlacementTool(doc, true);
				tool.Matrix = doc.Placement;
				m_toolManager.StartTool(tool);
				ShowToolControl(this.m_drawOrderControl);
			}
			else if (type == QuarinoModeToolbar.TOOL_TYPE.BONES)
			{
				// When the point control itself triggered this call, it is not redisplayed. Its
				// current selection is still read below to build the bone collection.
				if (!m_updatingtool)
				{
					m_pointControl.DisplayDocument(doc);
					ShowToolControl(m_pointControl);
				}

				// The bone collection combines the document's simulation manager with the
				// currently selected control points, so the bones act on that selection.
				ControlBoneCollection col = new ControlBoneCollection();
				col.BoneManager = doc.SimulationManager;
				col.ControlPoints = this.m_pointControl.SelectedPointsControl;
				col.Doc = doc;

				ControlBonesTool tool = new ControlBonesTool();
				tool.ControlBones = col;
				m_toolManager.StartTool(tool);
			}
			else if (type == QuarinoModeToolbar.TOOL_TYPE.CAMERA)
			{
				// The camera tool works on m_camera and not on the document, so camera moves never
				// change saved data.
				m_toolManager.StartTool(new CameraTool(this.m_camera));
				ShowToolControl(m_drawOrderControl);
			}
			else if (type == QuarinoModeToolbar.TOOL_TYPE.POSITION)
			{
				if (!m_updatingtool)
				{
					m_pointControl.DisplayDocument(doc);
					ShowToolControl(m_pointControl);
				}

				// The control points tool is given the point control's current selection, which
				// can be null if nothing is selected there.
				ControlPointsTool tool = new ControlPointsTool(doc);
				tool.ControlPoints = this.m_pointControl.SelectedPointsControl;
				m_toolManager.StartTool(tool);
			}
			else if (type == QuarinoModeToolbar.TOOL_TYPE.SWITCHORDER)
			{
				m_toolManager.EndTool();
				m_switchControl.DisplayDocument(doc);
				ShowToolControl(this.m_switchControl);
			}
			else
			{
				ShowToolControl(this.m_drawOrderControl);
				RefreshDrawOperationTool();
			}

			// Skeleton creation is offered only while the bone or control point tools are active.
			this.attachGraphicsToSkeletonMenuItem.Enabled = 
				type == QuarinoModeToolbar.TOOL_TYPE.BONES 
				|| type == QuarinoModeToolbar.TOOL_TYPE.POSITION;

			RefreshGraphics();
		}

		/// <summary>
		/// The title is rebuilt from scratch, which drops any undo or redo description that other
		/// handlers appended to it.
		/// </summary>
		public void RefreshTitle()
		{
			if (this.m_filename == null)
			{
				this.Text = "Quarino " + 24 + DemoProtection.ExpireText + " [" + Language.Common.UNTITLED + "]";
			}
			else
			{
				this.Text = "Quarino " + 24 + DemoProtection.ExpireText + " [" + Path.GetFileName(this.m_filename) + "]";
			}
		}

		/// <summary>
		/// Each paint builds a fresh graphics wrapper over the shared back buffer. It draws the
		/// reference document, the document, the exception state, the tool overlay and the mouse
		/// commands, in that order, and then copies the buffer to the control.
		/// </summary>
		private void renderBox_Paint(object sender, PaintEventArgs e)
		{
			long customStartTime = Environment.TickCount;

			QuarinoDocument document = this.QuarinoDocument;

			m_isPainting = true;

			// A clone of the control's transform is taken at the start of the paint.
			Matrix matrix = e.Graphics.Transform.Clone();
			int width = DocumentSettings.FIGURE_WIDTH;
			int height = DocumentSettings.FIGURE_HEIGHT;

			if (m_backBuffer == null)
			{
				m_backBuffer = new Bitmap(DocumentSettings.FIGURE_WIDTH, DocumentSettings.FIGURE_HEIGHT, PixelFormat.Format32bppArgb);
				m_maskBuffer = new Bitmap(DocumentSettings.FIGURE_WIDTH, DocumentSettings.FIGURE_HEIGHT, PixelFormat.Format32bppArgb);
			}

			if (m_useAntigrain)
			{
				m_agg = new Agg(DocumentSettings.FIGURE_WIDTH, DocumentSettings.FIGURE_HEIGHT);
			}

			// The camera transform moves the origin to the figure center. For a 640 by 480 figure,
			// drawing coordinate (0,0) lands at buffer pixel (320,240).
			Matrix cameraTransform = new Matrix();
			cameraTransform.Translate(width / 2f, height / 2f);

			IGraphics g = null;
			if (m_useAntigrain)
			{
				// Both paths receive the current time, the Draw Effects setting and the center
				// transform. Only the GDI+ path draws straight into m_backBuffer, while AntiGrain
				// is copied there afterward.
				g = new AggGraphics(m_agg, 1, document, false, (float)document.TimeServer.Time, this.drawEffectsMenuItem.Checked, cameraTransform);
			}
			else
			{
				g = new GDIGraphics(Graphics.FromImage(m_backBuffer), m_backBuffer, m_maskBuffer, 1, document, false, (float)document.TimeServer.Time, this.drawEffectsMenuItem.Checked, cameraTransform);
			}
			// The named push is matched by the PopTransform with the same name below. Everything
			// between the two is drawn through the camera matrix.
			g.PushTransform("Quarino");

			#region Set camera transform

			g.MultiplyTransform(this, m_camera.Matrix);

			#endregion

			if (this.drawTransparentBackgroundMenuItem.Checked)
			{
				// Clearing happens after the camera transform is set, so the whole buffer is reset
				// on every frame.
				g.Clear(this, Color.Transparent);
			}
			else
			{
				g.Clear(this, Color.White);
			}

			// The reference document is drawn before the document, so it always appears beneath
			// the figure.
			if (m_referenceDoc != null && this.showReferenceMenuItem.Checked)
			{
				m_referenceDoc.Draw(g, true);
			}

			document.Draw(g, true);

			// The calculator's exceptions are copied into the control on every paint that finds
			// any. Once none are found for more than 4000 ms, the list is replaced with an empty
			// one. A paint at 10000 ms with errors followed by clean paints therefore keeps them
			// shown until just after 14000 ms.
			if (document.Calculator.Exceptions.Count > 0)
			{
				m_exceptionTime = Environment.TickCount;
				m_exceptionControl.Exceptions = document.Calculator.Exceptions.Copy();
				m_exceptionControl.RefreshData();
			}
			else if (m_exceptionControl.Exceptions != null 
				&& m_exceptionControl.Exceptions.Count > 0 
				&& (Environment.TickCount - m_exceptionTime) > 4000)
			{
				m_exceptionControl.Exceptions = new ExpressionExceptionCollection();
				m_exceptionControl.RefreshData();
			}

			// The overlays drawn after this pop receive the camera matrix explicitly, through
			// DrawCameraReferencePoints and the tool setup helper, instead of through the pushed
			// transform.
			g.PopTransform("Quarino");

			//Draw cross on camera origo
			if (this.drawReferencePointsMenuItem.Checked)
			{
				Utils.DrawCameraReferencePoints(g, m_camera.Matrix, Color.Blue, this.m_renderBox, DocumentSettings.FIGURE_WIDTH, DocumentSettings.FIGURE_HEIGHT);
			}

			// The setup helper's numbered steps are called in their numeric order to give the tool
			// manager the control, tool, camera and work-area mapping before the tool draws.
			SetupToolManagerHelper setupHelper = new SetupToolManagerHelper();
			setupHelper.Step1_SetControl(this.m_renderBox);
			setupHelper.Step2_SetQuarinoTool(m_toolManager.Tool, cameraTransform);
			setupHelper.Step3_SetQuarino(this);
			setupHelper.Step4_SetCameraTransform(m_camera.Matrix);
			setupHelper.Step5_SetWorkAreaFitStandardSize();
			setupHelper.Step6_SetToolMatrix(m_toolManager);

			m_toolManager.Draw(g);

			// A white disc with a 3-pixel black outline is centered on the bottom-right corner of
			// the figure, so only its upper-left quarter, 85 pixels in radius, falls inside the
			// buffer. The mouse commands are drawn over it next.
			int radius = 85;
			g.FillEllipse(this, new QuarinoSolidBrush(Color.White), width - radius, height - radius, radius * 2, radius * 2);
			g.DrawEllipse(this, new Pen(Color.Black, 3), width - radius, height - radius, radius * 2, radius * 2);

			m_mouseCommands.Draw(g);


			if (m_useAntigrain)
			{
				// AntiGrain output reaches the back buffer only here, after all drawing calls, so
				// the render helper below always reads a finished bitmap.
				m_agg.Render(m_backBuffer);
			}

			// The render helper copies the buffer onto the control. A transparent background is
			// shown over a checkerboard, and otherwise the area around the figure is black.
			RenderPictureHelper renderHelper = new RenderPictureHelper();
			renderHelper.Step1_SetPicture(m_backBuffer);
			renderHelper.Step2_SetControl(this.m_renderBox);
			renderHelper.Step3_SetOutput(e.Graphics, false);
			if (drawTransparentBackgroundMenuItem.Checked)
			{
				renderHelper.Step4_SetCheckboardBackground();
			}
			else
			{
				renderHelper.Step4_SetBackColor(Color.Black);
			}
			renderHelper.Step5_Render();

			m_isPainting = false;
		}

		private void QuarinoForm_Closed(object sender, EventArgs e)
		{
			// This closes the picture store opened in QuarinoForm_Load.
			Pictures.Close();
		}

		#region Events

		/// <summary>
		/// The tool and variable selection follow the draw order only while that list is visible. A
		/// hidden list does not change the active tool, but the graphics are always repainted.
		/// </summary>
		private void drawOrderControl_SelectedDrawOperationChanged(object sender, EventArgs evt)
		{
			QuarinoDocument document = this.QuarinoDocument;
			IDrawOperation op = this.m_drawOrderControl.SelectedDrawOperation;
			if (this.m_drawOrderControl.Visible)
			{
				this.RefreshSelectedTool();

				if (op != null)
				{
					// The selected operation's tag name is used as the variable name, both for the
					// variable tree and for the actions control.
					this.m_variableSetControl.SelectVariable(op.Tag.Name, true);
					this.actionsControl.AddVariable(op.Tag.Name);
				}
				else
				{
					this.m_variableSetControl.RefreshSelectedVariable();
				}
			}

			RefreshGraphics();
		}

		/// <summary>
		/// Resets to an empty untitled document. Leaving RUN first restores the pre-run copy and
		/// stops the timer before everything is dropped, and the old document and undo manager are
		/// released before the new ones are created.
		/// </summary>
		public void InitDocument()
		{
			if (this.Modus == QUARINO_MODUS.RUN)
			{
				GotoModus(QUARINO_MODUS.DESIGN);
			}

			m_doc = null;
			m_originalData = null;
			m_undoManager = null;
			GC.Collect();

			// The new document shares the form's time server and render box. ChangeTool(NONE) then
			// returns the toolbar to selection mode.
			this.QuarinoDocument = new QuarinoDocument(m_timeServer, this.m_renderBox, null);
			m_toolManager.Control = this.m_renderBox;
			toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.NONE);

			// A new undo manager needs the title handler subscribed again, because the old
			// subscription belonged to the instance that was just discarded.
			m_undoManager = new UndoManager();
			m_undoManager.AddedUndoAction += new EventHandler(m_undoManager_AddedUndoAction);
			m_filename = null;
			m_variableSetControl.App = this;
			m_variableSetControl.RefreshData();
			m_drawOrderControl.App = this;
			this.actionsControl.RefreshData();

			RefreshTitle();
			RefreshSelectedTool();
		}

		/// <summary>
		/// The tool is chosen by the runtime type of the selected operation's tag. The checks run
		/// in order and the first match wins, so a tag that fits several interfaces gets the
		/// earliest tool. With nothing selected nothing happens, and an unmatched tag passes null
		/// to StartTool.
		/// </summary>
		private void RefreshDrawOperationTool()
		{
			if (this.m_drawOrderControl.SelectedDrawOperation == null)
			{
				return;
			}
			object tag = this.m_drawOrderControl.SelectedDrawOperation.Tag;
			QuarinoDocument doc = this.QuarinoDocument;

			ITool tool = null;
			if (tag is IRectangle)
			{
				RectangleTool t = new RectangleTool(m_toolManager);
				t.Rectangle = (IRectangle)tag;
				tool = t;
			}
			else if (tag is ILine)
			{
				LineTool t = new LineTool();
				t.Line = (ILine)tag;
				tool = t;
			}
			else if (tag is ICurve)
			{
				CurveTool t = new CurveTool(m_toolManager);
				tool = t;
				t.Curve = (ICurve)tag;
			}
			else if (tag is IPos)
			{
				PointTool t = new PointTool();
				tool = t;
				t.Point = (IPos)tag;
			}
			else if (tag is IxlaNex.MatrixElement)
			{
				MatrixDrawingTool t = new MatrixDrawingTool(doc, false);
				tool = t;
				t.Matrix = (IxlaNex.MatrixElement)tag;
			}
			else if (tag is ControlPointCollection)
			{
				ControlPointsTool t = new ControlPointsTool(doc);
				tool = t;
				t.ControlPoints = (ControlPointCollection)tag;
			}
			else if (tag is ControlBoneCollection)
			{
				ControlBonesTool t = new ControlBonesTool();
				tool = t;
				t.ControlBones = (ControlBoneCollection)tag;
			}
			else if (tag is SwitchElement)
			{
				SwitchTool t = new SwitchTool(doc);
				tool = t;
				t.Switch = (SwitchElement)tag;
			}
			else if (tag is SwitchCollection)
			{
				SwitchTool t = new SwitchTool(doc);
				tool = t;
				t.SwitchCollection = (SwitchCollection)tag;
			}

			m_toolManager.StartTool(tool);
		}

		/// <summary>
		/// Shows the selected exception in the variable set control.
		/// </summary>
		private void exceptionControl_GoToException(object sender, System.EventArgs evt)
		{
			ExpressionException ex = this.m_exceptionControl.SelectedException;
			this.m_variableSetControl.DisplayException(ex);
		}

		#endregion

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void saveMenuItem_Click(object sender, System.EventArgs e)
		{
			m_saveLogicManager.Required_Save();
		}

		/// <summary>
		/// Switches mode while keeping the draw order selection. The selected operation is stored
		/// as a path because, in DESIGN, the document object is swapped back to the pre-run copy,
		/// and the path is looked up again in whichever document is current afterward.
		/// </summary>
		public void GotoModus(QUARINO_MODUS modus)
		{
			string path = null;
			if (this.m_drawOrderControl.SelectedDrawOperation != null)
			{
				path = this.m_doc.DrawOrderManager.PathOf(this.m_drawOrderControl.SelectedDrawOperation);
			}

			if (modus == QUARINO_MODUS.DESIGN)
			{
				m_modus = QUARINO_MODUS.DESIGN;
				this.BackColor = Color.WhiteSmoke;
				this.ForeColor = Color.Black;
				// Restoring the copy discards everything changed while running. A null copy means
				// the form was not running, so the current document is kept.
				if (m_originalData != null)
				{
					this.QuarinoDocument = m_originalData;
					m_originalData = null;
				}
				this.m_exceptionControl.Exceptions = new ExpressionExceptionCollection();
				m_exceptionControl.Visible = false;
				this.actionsControl.Visible = true;
				timer.Enabled = false;
				// Zeroing the time server marks the clock as stopped. timer_Tick and
				// m_toolManager_RequestDrawing treat a Current of 0 as having no previous frame.
				m_timeServer.Start = 0;
				m_timeServer.Current = 0;
				m_variableSetControl.ChangeExpressions = true;
				this.toolModeToolbar.GotoDesign();
				this.runMenuItem.Text = Language.Quarino.RUN;
				this.importMenuItem.Enabled = true;
				this.importPhotoshopMenuItem.Enabled = true;
			}
			else if (modus == QUARINO_MODUS.RUN)
			{
				m_modus = QUARINO_MODUS.RUN;
				QuarinoDocument doc = this.QuarinoDocument;
				// The copy is taken before RunExpressions is enabled, so the saved and restored
				// state is the design state.
				m_originalData = doc.Copy();
				doc.RunExpressions = true;
				// When the expressions already report errors, running them is switched back off.
				// The mode still changes to RUN and the errors are listed.
				if (doc.Calculator.Exceptions.Count != 0)
				{
					doc.RunExpressions = false;
					m_exceptionControl.Exceptions = doc.Calculator.Exceptions;
					m_exceptionControl.RefreshData();
				}
				this.BackColor = Color.DarkGray;
				this.m_exceptionControl.Exceptions = doc.Calculator.Exceptions;
				m_exceptionControl.Visible = true;
				this.actionsControl.Visible = false;
				timer.Enabled = true;
				// All three clock values start at the same tick, so the first frame measures
				// elapsed time from the moment running began.
				long time = Environment.TickCount;
				m_timeServer.Previous = time;
				m_timeServer.Start = time;
				m_timeServer.Current = time;
				m_variableSetControl.ChangeExpressions = false;
				this.toolModeToolbar.GotoRun();
				this.runMenuItem.Text = Language.Quarino.STOP_RUNNING;
				this.importMenuItem.Enabled = false;
				this.importPhotoshopMenuItem.Enabled = false;
			}

			// Undo, redo and the other Edit commands are unavailable while running.
			this.editMenuItem.Enabled = modus == QUARINO_MODUS.DESIGN;

			m_variableSetControl.App = this;
			m_drawOrderControl.App = this;
			QuarinoHelper helper = new QuarinoHelper(this, null);
			helper.RefreshEverything();

			if (path != null)
			{
				this.m_drawOrderControl.SelectedDrawOperation = this.m_doc.DrawOrderManager.FindByPath(path);
			}

			this.RefreshSelectedTool();
		}

		/// <summary>
		/// Loads a file into a new document. The previous document and run copy are kept so that
		/// any exception puts them back unchanged and shows the message instead.
		/// </summary>
		public void Open(string file)
		{
			QuarinoDocument doc = this.QuarinoDocument;
			QuarinoDocument original = m_originalData;
			this.QuarinoDocument = new QuarinoDocument(m_timeServer, this.m_renderBox, null);
			QuarinoDocument document = this.QuarinoDocument;
			// The run copy is cleared before GotoModus(DESIGN) below, so that call cannot swap the
			// old pre-run document over the one just loaded.
			m_originalData = null;

			this.Cursor = Cursors.WaitCursor;

			bool stk = file.EndsWith(".stk");

			try
			{
				if (stk)
				{
					// A legacy .stk file is read by the Pivot reader and wrapped in a new document
					// that is assigned straight to m_doc. The empty document created above is then
					// dropped.
					QuarinoDocument legacyDocument = PivotLib.PivotReader.FromFile(file);
					m_doc = new QuarinoDocument(m_timeServer, this.m_renderBox, legacyDocument);
				}
				else
				{
					document.ReadFromFile(file);
				}

				// The undo history is cleared only after a successful read, because undo entries
				// refer to the old document's objects.
				this.m_undoManager.Clear();
				GC.Collect();

				this.m_filename = file;

				this.GotoModus(QUARINO_MODUS.DESIGN);
			}
			catch (Exception exc)
			{
				this.QuarinoDocument = doc;
				m_originalData = original;
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The save logic manager decides first whether unsaved changes allow opening another file.
		/// Only a confirmed dialog leads to Open.
		/// </summary>
		private void openMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueOpen())
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = FileFilter.CARTOON_FIGURE_FILTER;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Open(dlg.FileName);
				}
			}
		}

		/// <summary>
		/// Writes the design state of the document and returns true on success. In RUN mode the
		/// pre-run copy is written instead of the running document, and on failure the message is
		/// shown and false is returned.
		/// </summary>
		public bool SaveDocument(string filename)
		{
			QuarinoDocument doc = this.m_doc;
			bool status = false;
			if (this.Modus == QUARINO_MODUS.RUN)
			{
				doc = m_originalData;
			}
			Stream stream = null;
			try
			{
				doc.SaveToFile(filename);
				status = true;
				// A successful save also clears the undo history, so undo never reaches past the
				// last save.
				this.m_undoManager.Clear();
				GC.Collect();
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			return status;
		}

		private void saveAsMenuItem_Click(object sender, System.EventArgs e)
		{
			m_saveLogicManager.Required_SaveAs();
		}

		/// <summary>
		/// InitDocument runs before the skeleton dialog opens, so cancelling that dialog still
		/// leaves a new empty document in place.
		/// </summary>
		private void newMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueNew())
			{
				this.InitDocument();
				SkeletonizerForm f = new SkeletonizerForm();
				if (f.ShowDialog() == DialogResult.OK)
				{
					// On OK, the generator fills the new document, and the side controls and tool
					// are refreshed the same way InitDocument refreshes them.
					f.Manager.Generate(this.m_doc);
					m_variableSetControl.App = this;
					m_variableSetControl.RefreshData();
					m_drawOrderControl.App = this;
					this.actionsControl.RefreshData();
					RefreshTitle();
					RefreshSelectedTool();
				}
			}
		}

		private void aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm dlg = new AboutForm();
			dlg.ShowDialog();
		}

		/// <summary>
		/// Adds a new drawable element and its draw operation as one undoable step. The toolbar is
		/// set to selection mode first, so the new operation's own editing tool is started when it
		/// is selected.
		/// </summary>
		private void toolBar_NewElement(object sender, QuarinoToolbar.ElementEventargs evt)
		{
			IVariable variable = evt.Element;
			QuarinoDocument doc = this.QuarinoDocument;
			// The name is generated from the element type by the calculator, so it does not clash
			// with existing variables.
			variable.Name = doc.Calculator.GenerateNewName(evt.Type);

			UndoSubUndoListAction act = new UndoSubUndoListAction(Language.Stickman.ADD + " '" + variable.Name + "'");

			toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.NONE);
			QuarinoHelper helper = new QuarinoHelper(this, act);
			helper.AddVariable(variable);
			IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(variable);

			IDrawOperation selectedOp = this.m_drawOrderControl.SelectedDrawOperation;

			// Insertion after the selection places the operation in the selected operation's own
			// parent collection. Selected at index 2, the new operation goes to index 3. Without a
			// selection, or with the box unchecked, -1 is passed with the root collection.
			if (this.insertAfterCheckBox.Checked && selectedOp != null)
			{
				// A new gradient brush can be linked to the selected shape, but only if that shape
				// takes a fill and has no Brush reference yet, and only after the user confirms.
				if (variable is GradientBrushElement
					&& selectedOp.Tag is IFillShape
					&& m_doc.ReferenceManager.GetReference(selectedOp.Tag, "Brush") == null 
					&& MessageBox.Show(this, "Do you want to connect the gradient brush to '" + selectedOp.Tag.Name + "'?", "Connect Gradient Brush", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					Reference reference = new Reference(selectedOp.Tag, "Brush", variable, "Brush");
					helper.AddReference(reference);
				}

				DrawOperationCollection parentCollection = doc.DrawOrderManager.GetParent(selectedOp);
				int parentIndex = parentCollection.IndexOf(selectedOp);
				helper.AddDrawOperation(op, parentCollection, parentIndex + 1);
			}
			else
			{
				helper.AddDrawOperation(op, doc.DrawOrderManager, -1);
			}

			helper.SelectVariable(variable);
			helper.SelectDrawOperation(op);

			// A newly added curve starts its tool in "Add" mode, so clicks add points at once.
			ITool tool = m_toolManager.Tool;
			if (tool is CurveTool)
			{
				CurveTool ct = (CurveTool)tool;
				ct.Mode = "Add";
			}

			helper.Refresh();
			// The undo action is registered last, after all its sub-steps have been recorded
			// through the helper.
			m_undoManager.AddUndo(act);
		}

		/// <summary>
		/// Adds a non-drawing variable, with no draw operation. The only link offered is from a
		/// plain brush to the selected fillable shape that has no brush reference yet.
		/// </summary>
		private void toolBar_NewVariable(object sender, QuarinoToolbar.ElementEventargs evt)
		{
			IVariable variable = evt.Element;
			QuarinoDocument doc = this.QuarinoDocument;
			variable.Name = doc.Calculator.GenerateNewName(evt.Type);

			UndoSubUndoListAction act = new UndoSubUndoListAction(Language.Stickman.ADD + " '" + variable.Name + "'");

			QuarinoHelper helper = new QuarinoHelper(this, act);
			helper.AddVariable(variable);

			IDrawOperation selectedOp = this.DrawOrderControl.SelectedDrawOperation;

			if (selectedOp != null)
			{
				if (variable is BrushElement
					&& selectedOp.Tag is IFillShape
					&& m_doc.ReferenceManager.GetReference(selectedOp.Tag, "Brush") == null 
					&& MessageBox.Show(this, "Do you want to connect the brush to '" + selectedOp.Tag.Name + "'?", "Connect Brush", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					Reference reference = new Reference(selectedOp.Tag, "Brush", variable, "Brush");
					// The original is copied before the new brush takes over the shape's current
					// brush, so the shape looks the same after linking and the change can be
					// undone.
					IVariable original = variable.Copy();
					((BrushElement)variable).Brush = ((IFillShape)selectedOp.Tag).Brush;

					helper.ChangedVariable(original, variable);
					helper.AddReference(reference);
				}
			}

			helper.SelectVariable(variable);
			helper.Refresh();
			m_undoManager.AddUndo(act);
		}

		private void QuarinoForm_Closing(object sender, CancelEventArgs e)
		{
			// Closing is cancelled when the save logic reports that the user cancelled.
			if (m_saveLogicManager.Required_CancelClose())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Exactly one of the three overlapping side lists ends up visible. Passing any other
		/// control hides all three.
		/// </summary>
		private void ShowToolControl(Control control)
		{
			bool isVisible = control == this.m_pointControl;
			bool isDraw = control == this.m_drawOrderControl;
			bool isSwitch = control == this.m_switchControl;
			this.m_pointControl.Visible = isVisible;
			this.m_drawOrderControl.Visible = isDraw;
			this.m_switchControl.Visible = isSwitch;
		}

		/// <summary>
		/// Undo actions offered in RUN mode are dropped, because everything changed while running
		/// is discarded when GotoModus restores the pre-run copy.
		/// </summary>
		public void AddUndo(IUndoAction undoAction)
		{
			if (this.m_modus == QUARINO_MODUS.DESIGN)
			{
				m_undoManager.AddUndo(undoAction);
			}
		}

		private void toolBar_StartPointTool(object sender, EventArgs evt)
		{
			this.RefreshSelectedTool();
		}

		private void toolBar_StartSwitchTool(object sender, EventArgs evt)
		{
			this.RefreshSelectedTool();
		}

		private void toolBar_StartBonesTool(object sender, EventArgs evt)
		{
			this.RefreshSelectedTool();
		}

		/// <summary>
		/// The flag is set around the call so the tool is rebuilt with the new selection while the
		/// point control is not redisplayed in the middle of its own event.
		/// </summary>
		private void pointControl_SelectedControlPointCollectionChanged(object sender, ControlPointCollectionEventArgs evt)
		{
			m_updatingtool = true;
			RefreshSelectedTool();
			m_updatingtool = false;
		}

		private void toolBar_StartCameraTool(object sender, EventArgs evt)
		{
			this.RefreshSelectedTool();
		}

		/// <summary>
		/// Each 50 ms tick moves the clock forward. Previous becomes the last Current, or now if
		/// the clock was zeroed, and Current becomes now. For ticks at 1000 and 1050, the paint
		/// sees a 50 ms step.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			if (m_timeServer.Current == 0)
			{
				m_timeServer.Previous = Environment.TickCount;
			}
			else
			{
				m_timeServer.Previous = m_timeServer.Current;
			}

			m_timeServer.Current = Environment.TickCount;

			// While a tool is in use, painting is left to m_toolManager_RequestDrawing, which
			// advances the clock the same way.
			if (!m_toolManager.IsDoingSomething)
			{
				RefreshGraphics();
			}

			// After the frame, Previous is set equal to Current, so a paint that happens before
			// the next tick measures zero elapsed time.
			m_timeServer.Previous = m_timeServer.Current;
		}

		/// <summary>
		/// Reacts only in switch mode. A null collection starts no tool but still repaints.
		/// </summary>
		private void switchControl_SelectedSwitchCollectionChanged(object sender, SwitchCollectionEventArgs evt)
		{
			if (toolModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.SWITCHORDER)
			{
				if(evt.Switches != null)
				{
					SwitchTool tool = new SwitchTool(QuarinoDocument);
					tool.SwitchCollection = evt.Switches;
					m_toolManager.StartTool(tool);
				}
				RefreshGraphics();
			}
		}

		/// <summary>
		/// Toggles between the two modes. GotoModus updates the menu text.
		/// </summary>
		private void runMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_modus == QUARINO_MODUS.RUN)
			{
				GotoModus(QUARINO_MODUS.DESIGN);
			}
			else
			{
				if (m_modus == QUARINO_MODUS.DESIGN)
				{
					GotoModus(QUARINO_MODUS.RUN);
				}
			}
		}

		/// <summary>
		/// Sets fixed English texts for the run item, where GotoModus uses the localized ones.
		/// </summary>
		private void debugMenuItem_Popup(object sender, System.EventArgs e)
		{
			if (m_modus == QUARINO_MODUS.DESIGN)
			{
				this.runMenuItem.Text = "Run";
			}
			else
			{
				this.runMenuItem.Text = "Stop";
			}
		}

		/// <summary>
		/// The menu is rebuilt each time it opens from the manager's last and next actions. A last
		/// action described as "Add 'x'" shows as the undo text followed by "Add 'x'", and a
		/// missing action disables its item.
		/// </summary>
		private void editMenuItem_Popup(object sender, System.EventArgs e)
		{
			IUndoAction undoAction = this.m_undoManager.LastAction;
			IUndoAction redoAction = this.m_undoManager.NextAction;
			this.undoMenuItem.Enabled = (undoAction != null);
			this.redoMenuItem.Enabled = redoAction != null;
			if (undoAction != null)
			{
				undoMenuItem.Text = Language.Menu.UNDO + " " + undoAction.Description;
			}
			else
			{
				undoMenuItem.Text = Language.Menu.UNDO;
			}
			if (redoAction != null)
			{
				redoMenuItem.Text = Language.Menu.REDO + " " + redoAction.Description;
			}
			else
			{
				redoMenuItem.Text = Language.Menu.REDO;
			}
		}

		/// <summary>
		/// Undo is ignored while running. After an undo, the title is rebuilt and the undone step's
		/// description is appended to it.
		/// </summary>
		private void undoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (Modus == QUARINO_MODUS.DESIGN)
			{
				IUndoAction undo = this.m_undoManager.LastAction;
				if (undo != null)
				{
					m_undoManager.Undo();
					this.RefreshTitle();
					this.Text = this.Text + " - " + Language.Menu.UNDO + " " + undo.Description;
				}
			}
		}

		/// <summary>
		/// Mirrors undo. Redo is ignored while running, and the redone step's description is
		/// appended to the title.
		/// </summary>
		private void redoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (Modus == QUARINO_MODUS.DESIGN)
			{
				IUndoAction redo = this.m_undoManager.NextAction;
				if (redo != null)
				{
					m_undoManager.Redo();
					this.RefreshTitle();
					this.Text = this.Text + " - " + Language.Menu.REDO + " " + redo.Description;
				}
			}
		}

		/// <summary>
		/// Sets the camera back to its centered default with no rotation, unit scale and no shear.
		/// The previous camera is copied first so the helper can record the change for undo.
		/// </summary>
		private void resetCameraMenuItem_Click(object sender, System.EventArgs e)
		{
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Stickman.RESET_CAMERA_TOOL);
			QuarinoHelper helper = new QuarinoHelper(this, action);
			MatrixElement original = (MatrixElement)m_camera.Copy();
			m_camera.Offset = new PointF(DocumentSettings.FIGURE_WIDTH / 2, DocumentSettings.FIGURE_HEIGHT / 2);
			m_camera.Rotate = 0;
			m_camera.Scale = new PointF(1, 1);
			m_camera.Shear = new PointF(0, 0);

			helper.ChangedCamera(original, m_camera);
			helper.Refresh();
			m_undoManager.AddUndo(action);
		}

		/// <summary>
		/// Tool edits are recorded only in DESIGN mode. Each one gets an extra sub-action that
		/// refreshes the tool when it is undone or redone.
		/// </summary>
		private void m_toolManager_Changed(object sender, UndoActionEventArgs evt)
		{
			if (this.Modus == QUARINO_MODUS.DESIGN)
			{
				evt.UndoAction.AddSubAction(new RefreshToolSubAction(this));
				m_undoManager.AddUndo(evt.UndoAction);
			}
		}

		private void showReferenceMenuItem_Click(object sender, System.EventArgs e)
		{
			this.showReferenceMenuItem.Checked = !this.showReferenceMenuItem.Checked;
			RefreshGraphics();
		}

		/// <summary>
		/// Loads a reference that is shown but never edited. A .quarino file is read as a document,
		/// and any other picture is wrapped in a one-bitmap document. m_referenceDoc is assigned
		/// only after reading succeeds, so a failed load keeps the previous reference.
		/// </summary>
		private void referenceMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Quarino (*.quarino)|*.quarino|Picture|*.png;*.jpg;*.bmp;*.gif;*.tif;*.jpeg";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
					QuarinoDocument document = new QuarinoDocument(m_timeServer, this.m_renderBox, null);
					if (dlg.FileName.EndsWith(".quarino"))
					{
						document.ReadFromFile(dlg.FileName);
						this.m_referenceDoc = document;
					}
					else
					{
						BitmapElement bitmap = new BitmapElement();
						// The file bitmap is copied and the original disposed, so the picture file
						// is not kept open.
						Bitmap tmp = new Bitmap(dlg.FileName);
						int width = tmp.Width;
						int height = tmp.Height;
						bitmap.Image = new Bitmap(tmp);
						tmp.Dispose();
						bitmap.SourceRectangle = new RectangleF(0, 0, width, height);
						// The three destination points are upper-left, upper-right and lower-left,
						// which centers the image on the origin. A 200 by 100 picture maps to
						// (-100,-50), (100,-50) and (-100,50).
						bitmap.DestPoints = new PointCollection(new PointF[] {new PointF(-width / 2f, -height / 2f), new PointF(width / 2f, -height / 2f), new PointF(-width / 2f, height / 2f)});
						bitmap.Name = "bitmap1";

						document.Calculator.AddNew(bitmap);

						IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(bitmap);
						document.DrawOrderManager.AddChild(op);

						this.m_referenceDoc = document;
					}
					// Expressions are enabled so the reference is drawn with its evaluated values.
					this.m_referenceDoc.RunExpressions = true;
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				this.RefreshGraphics();
			}
		}

		/// <summary>
		/// Starts the placement tool directly, like the PLACING branch of RefreshSelectedTool but
		/// without changing the visible side list.
		/// </summary>
		private void toolBar_StartPlacingTool(object sender, EventArgs evt)
		{
			QuarinoDocument doc = this.QuarinoDocument;
			MatrixDrawingTool tool = new PlacementTool(doc, true);
			tool.Matrix = doc.Placement;
			m_toolManager.StartTool(tool);
			this.RefreshGraphics();
		}

		/// <summary>
		/// Edits key controls against the point control's path. On OK, a copy of the chosen manager
		/// replaces the document's manager and the point list is redisplayed.
		/// </summary>
		private void keyControlMenuItem_Click(object sender, System.EventArgs e)
		{
			QuarinoDocument doc = this.QuarinoDocument;

			KeyControlForm form = new KeyControlForm();
			form.ControlPointPath = this.m_pointControl.Path;
			form.Doc = doc;
			if (form.ShowDialog() == DialogResult.OK)
			{
				doc.KeyControlManager = form.SelectedKeyControlManager.Copy();
				this.m_pointControl.DisplayDocument(doc);
			}
		}

		/// <summary>
		/// Key control needs a visible point list with a selection.
		/// </summary>
		private void toolsMenuItem_Popup(object sender, System.EventArgs e)
		{
			this.keyControlMenuItem.Enabled = m_pointControl.Visible && this.m_pointControl.SelectedPointsControl != null;
		}

		/// <summary>
		/// In DESIGN every request repaints. In RUN a request repaints only while a tool is in use,
		/// advancing the clock exactly as timer_Tick does, because timer_Tick skips painting in
		/// that state.
		/// </summary>
		private void m_toolManager_RequestDrawing(object sender, EventArgs evt)
		{
			if (this.Modus == QUARINO_MODUS.DESIGN)
			{
				RefreshGraphics();
			}
			else
			{
				if (m_toolManager.IsDoingSomething)
				{
					if (m_timeServer.Current == 0)
					{
						m_timeServer.Previous = Environment.TickCount;
					}
					else
					{
						m_timeServer.Previous = m_timeServer.Current;
					}

					m_timeServer.Current = Environment.TickCount;
					RefreshGraphics();
					m_timeServer.Previous = m_timeServer.Current;
				}
			}
		}

		private void toolToolbar_SelectedModusChanged(object sender, EventArgs evt)
		{
			RefreshGraphics();
		}

		/// <summary>
		/// Selects the variable and moves keyboard focus to the variable tree.
		/// </summary>
		private void drawOrderControl_SelectVariable(object sender, DrawOrderControl.SelectVariableEventArgs evt)
		{
			this.m_variableSetControl.SelectVariable(evt.Name, true);
			this.m_variableSetControl.variableTree.Select();
		}

		/// <summary>
		/// Opens the local documentation file only if it exists, and otherwise does nothing.
		/// </summary>
		private void documentationMenuItem_Click(object sender, System.EventArgs e)
		{
			string file = Application.StartupPath + @"\quarinodoc\doc.html";
			if (File.Exists(file))
			{
				Process.Start(file);
			}
		}

		public void RefreshVariables()
		{
			this.m_variableSetControl.RefreshData();
		}

		private void drawEffectsMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawEffectsMenuItem.Checked = !this.drawEffectsMenuItem.Checked;
			this.RefreshGraphics();
		}

		/// <summary>
		/// Maps the cursor from screen coordinates to render box coordinates, then through the tool
		/// manager into drawing space, then through the inverse camera into document space. The
		/// result is hit tested there, and a hit switches to selection, selects the operation and
		/// its variable, and rebuilds the tool.
		/// </summary>
		private void m_toolManager_SelectElement(object sender, System.EventArgs e)
		{
			Point mousePosController = this.m_renderBox.PointToClient(Cursor.Position);
			PointF mousePos = new PointF((float)mousePosController.X, (float)mousePosController.Y);
			mousePos = this.m_toolManager.PointToDrawingFromControl(mousePos);
			mousePos = this.m_camera.PointToChild(mousePos);
			IDrawOperation hittest = this.QuarinoDocument.TestHit(mousePos.X, mousePos.Y);
			if (hittest != null)
			{
				toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.NONE);
				this.m_drawOrderControl.SelectedDrawOperation = hittest;
				this.m_variableSetControl.SelectVariable(hittest.Tag.Name, true);
				this.RefreshSelectedTool();
			}
		}

		/// <summary>
		/// The dialog works on a copy of the document. On OK only its attribute groups are written
		/// back, and the attribute drawing is refreshed.
		/// </summary>
		private void attributesMenuItem_Click(object sender, System.EventArgs e)
		{
			AttributesForm dlg = new AttributesForm();
			QuarinoDocument document = this.QuarinoDocument;
			dlg.Figure = document.Copy();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				document.AttributeGroups = dlg.AttributeGroupCollection;
				document.RefreshAttributeDrawing();
				this.RefreshGraphics();
			}
		}

		private void drawReferencePointsMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawReferencePointsMenuItem.Checked = !this.drawReferencePointsMenuItem.Checked;
			this.RefreshGraphics();
		}

		private void southPanel_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Returning to selection mode reloads the draw order list before the tool is rebuilt.
		/// </summary>
		private void toolModeToolbar_SwitchToolMode(object sender, EventArgs e)
		{
			if(toolModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.NONE)
			{
				this.m_drawOrderControl.RefreshData();
			}
			RefreshSelectedTool();
		}

		/// <summary>
		/// These toolbar handlers forward to the menu items, so the toolbar and the menu share one
		/// code path and its checks.
		/// </summary>
		private void toolModeToolbar_NewFile(object sender, EventArgs e)
		{
			this.newMenuItem.PerformClick();
		}

		private void toolModeToolbar_OpenFile(object sender, EventArgs e)
		{
			this.openMenuItem.PerformClick();
		}

		private void toolModeToolbar_SaveFile(object sender, EventArgs e)
		{
			this.saveMenuItem.PerformClick();
		}

		/// <summary>
		/// The web address is passed to Process.Start, which opens it in the default browser.
		/// Errors are reported, not thrown.
		/// </summary>
		private void helpHelpMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("http://www.braretra.example/tutorials.html");
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void websiteMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("http://www.braretra.example");
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void toolModeToolbar_RunDebug(object sender, EventArgs e)
		{
			this.runMenuItem.PerformClick();
		}

		private void toolModeToolbar_Undo(object sender, EventArgs e)
		{
			this.undoMenuItem.PerformClick();
		}

		private void toolModeToolbar_Redo(object sender, EventArgs e)
		{
			this.redoMenuItem.PerformClick();
		}

		private void toolModeToolbar_Help(object sender, EventArgs e)
		{
			this.helpHelpMenuItem.PerformClick();
		}

		private void toolModeToolbar_Website(object sender, EventArgs e)
		{
			this.websiteMenuItem.PerformClick();
		}

		private void QuarinoForm_Resize(object sender, EventArgs e)
		{
			RefreshGraphics();
		}

		private void drawTransparentBackgroundMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawTransparentBackgroundMenuItem.Checked = !this.drawTransparentBackgroundMenuItem.Checked;
			RefreshGraphics();
		}

		/// <summary>
		/// Each variable selected in the variable tree is also added to the actions control.
		/// </summary>
		private void m_variableSetControl_SelectedVariableChanged(object sender, EventArgs e)
		{
			if (m_variableSetControl.SelectedVariable != null)
			{
				this.actionsControl.AddVariable(m_variableSetControl.SelectedVariable);
			}
		}

		/// <summary>
		/// Shows file information for the current document.
		/// </summary>
		private void fileInfoMenuItem_Click(object sender, System.EventArgs e)
		{
			FileInfoForm f = new FileInfoForm();
			f.Doc = m_doc;
			f.ShowDialog();
		}

		/// <summary>
		/// Works only in DESIGN. The document's placement matrix is reset in place, and the undo
		/// step stores copies of the old and new matrices together with a graphics refresh.
		/// </summary>
		private void resetPlacementMenuItem_Click(object sender, System.EventArgs e)
		{
			if (this.Modus == QUARINO_MODUS.DESIGN)
			{
				UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.RESET_PLACEMENT_TOOL);
				MatrixElement placement = this.m_doc.Placement;
				MatrixElement original = (MatrixElement)placement.Copy();
				placement.Offset = new PointF(0, 0);
				placement.Rotate = 0;
				placement.Scale = new PointF(1, 1);
				placement.Shear = new PointF(0, 0);

				action.AddSubUndo(new ChangePlacementSubUndo(this, original, (MatrixElement)placement.Copy()));
				action.AddSubAction(new RefreshGraphicsSubAction(this));
				this.m_undoManager.AddUndo(action);
				this.RefreshGraphics();
			}
		}

		/// <summary>
		/// This is the common path for the Tools menu items. It changes the toolbar, reloads the
		/// draw order list when returning to selection mode, and rebuilds the tool.
		/// </summary>
		private void ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE toolType)
		{
			this.toolModeToolbar.ChangeTool(toolType);
			if(toolModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.NONE)
			{
				this.m_drawOrderControl.RefreshData();
			}
			RefreshSelectedTool();
		}

		private void selectionMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.NONE);
		}

		private void controlPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.POSITION);
		}

		private void boneToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.BONES);
		}

		private void switchesMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.SWITCHORDER);
		}

		private void cameraMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.CAMERA);
		}

		private void placementMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.PLACING);
		}

		private void deleteUnusedVariablesMenuItem_Click(object sender, EventArgs e)
		{
			DeleteUnusedVariablesAction.DeleteUnusedVariables(this);
		}

		/// <summary>
		/// After each new undo entry, the title is rebuilt and the entry's description is appended,
		/// so the title reflects the most recent edit.
		/// </summary>
		private void m_undoManager_AddedUndoAction(object sender, EventArgs e)
		{
			IUndoAction undoAction = this.m_undoManager.LastAction;
			if (undoAction != null)
			{
				RefreshTitle();
				this.Text = this.Text + " - " + undoAction.Description;
			}
		}

		private void centerPanel_Paint(object sender, PaintEventArgs e)
		{
		}

		private void m_renderBox_Resize(object sender, EventArgs e)
		{
			RefreshGraphics();
		}

		private void optimizeDrawingMenuItem_Click(object sender, EventArgs e)
		{
			OptimizeDrawingAction.OptimizeDrawing(this);
		}

		/// <summary>
		/// Imports each layer that has a bitmap as an ImageElement, and the whole import is one
		/// undo action. Layer positions are shifted so that the center of the Photoshop canvas
		/// becomes the origin.
		/// </summary>
		private void importPhotoshopMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Photoshop (*.psd)|*.psd";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				UndoSubUndoListAction action = new UndoSubUndoListAction("Import Photoshop Layers");
				QuarinoHelper helper = new QuarinoHelper(this, action);
				bool replace = false;
				bool hasQuestion = false;

				try
				{
					Document doc = new Document(dlg.FileName);
					int width = doc.Size.X;
					int height = doc.Size.Y;

					foreach (Layer layer in doc.Layers)
					{
						Bitmap bitmap = layer.Bitmap;
						if (bitmap != null)
						{
							// The layer name is made valid, given the Image suffix and reduced to
							// its base name. That base name is the key for finding an existing
							// image to replace.
							string baseString = Utils.GetValidName(layer.Name) + "Image";
							baseString = Utils.GetBaseName(baseString);

							bool hasVariableName = this.m_doc.Calculator[baseString] != null;
							bool hasVariableType = hasVariableName && this.m_doc.Calculator[baseString] is ImageElement;
							String name = baseString;
							// The replace question is asked at most once per import, at the first
							// layer whose base name matches an existing ImageElement, and the
							// answer applies to all later layers. A base name of "LayerImage"
							// never triggers the question.
							if (baseString != "LayerImage")
							{
								if (hasVariableName && hasVariableType && !hasQuestion)
								{
									if (MessageBox.Show("Do you want to replace the existing layers with the new layers?", "Import Photoshop Layers", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
									{
										replace = true;
									}
									else
									{
										replace = false;
									}
									hasQuestion = true;
								}
							}
							// Any clash gets a generated name, but that name is used only when a
							// new image is added. Replacing reuses the existing variable.
							if (hasVariableName)
							{
								name = this.m_doc.Calculator.GenerateNewName(baseString);
							}

							if (hasVariableName && hasVariableType && replace)
							{
								ImageElement image = (ImageElement)m_doc.Calculator[baseString];
								IVariable original = image.Copy();
								image.Image = bitmap;
								// Replaced images keep their variable but take the layer's bitmap
								// and offset. A layer at X 100 in an 800-wide canvas ends up at X
								// -300.
								image.X = layer.Rectangle.X - width / 2f;
								image.Y = layer.Rectangle.Y - height / 2f;

								helper.ChangedVariable(original, image);
							}
							else
							{
								ImageElement image = new ImageElement();
								image.Name = name;
								image.Image = bitmap;
								image.X = layer.Rectangle.X - width / 2f;
								image.Y = layer.Rectangle.Y - height / 2f;

								helper.AddVariable(image);

								IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(image);
								helper.AddDrawOperation(op, this.m_doc.DrawOrderManager, -1);
							}
						}
					}

					// Refresh and undo registration happen only after every layer has been
					// processed.
					helper.Refresh();
					m_undoManager.AddUndo(action);
				}
				catch (Exception exc)
				{
					// Undo structure changes if file read fails.
					action.Undo();
					MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Every drag entering the render box is offered Copy. DragOver then narrows that to text
		/// data.
		/// </summary>
		private void m_renderBox_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		private void m_renderBox_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text)) 
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void m_renderBox_DragDrop(object sender, DragEventArgs e)
		{
			// The dropped text is passed to the toolbar, which adds the element it names.
			if (e.Data.GetDataPresent(DataFormats.Text)) 
			{
				string type = (string)e.Data.GetData(DataFormats.Text);
				toolBar.AddFromToolBox(type);
			} 
		}

		private void attachGraphicsToSkeletonMenuItem_Click(object sender, EventArgs e)
		{
			CreateSkeletonAndAttachGraphicsAction.CreateSkeletonAndAttachGraphics(this);
		}

		/// <summary>
		/// The object browser opens without blocking, unlike the other dialogs here.
		/// </summary>
		private void objectBrowserMenuItem_Click(object sender, EventArgs e)
		{
			ObjectBrowserForm dlg = new ObjectBrowserForm();
			dlg.ObjectBrowserData = new QuarinoObjectBrowserData();
			dlg.Show();
		}

		private void cleanMatrixNodesMenuItem_Click(object sender, EventArgs e)
		{
			CleanMatrixNodesAction.CleanMatrixNodes(this);
		}

		private void createPensAndBrushes_Click(object sender, EventArgs e)
		{
			CreatePensAndBrushesAction.CreatePensAndBrushes(this);
		}

		private void m_renderBox_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void m_renderBox_MouseMove(object sender, MouseEventArgs e)
		{
		}

		private void m_renderBox_MouseUp(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// Keys that the tool manager reports as already down are ignored, so Shift and Ctrl reach
		/// the mouse commands only on a new press.
		/// </summary>
		private void QuarinoForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.m_toolManager.InputHelper.IsKeyDown(e.KeyCode))
			{
				return;
			}

			if (e.KeyCode == Keys.ShiftKey)
			{
				m_mouseCommands.ShiftDown();
			}
			else if (e.KeyCode == Keys.ControlKey)
			{
				m_mouseCommands.CtrlDown();
			}
		}

		private void QuarinoForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.ShiftKey)
			{
				m_mouseCommands.ShiftUp();
			}
			else if (e.KeyCode == Keys.ControlKey)
			{
				m_mouseCommands.CtrlUp();
			}
		}

		private void m_toolManager_BeforeMouseDown(object sender, ToolManager.BeforeMouseDownEventArgs e)
		{
		}

		/// <summary>
		/// Tests the walk tool on a copy of the current figure inside a temporary stickman
		/// document. An incompatible figure stops with a message. The figure's title comes from the
		/// file name, and the design camera is passed as a copy.
		/// </summary>
		private void walkToolMenuItem_Click(object sender, EventArgs e)
		{
			StickmanDocument doc = new StickmanDocument();
			QuarinoDocument figure = m_doc.Copy();
			if (!WalkAction.IsCompatible(figure))
			{
				MessageBox.Show(this, "This figure is not compatible with walk tool.\r\nSee 'Walk Requirements' at the tutorials page at BrareTra home site.", "Figure is not compatible with walk tool", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			string filename = this.m_filename;
			string title = Path.GetFileNameWithoutExtension(filename);
			AddFigureAction.AddStickman(doc, title, filename, figure);

			WalkForm dlg = new WalkForm();
			dlg.Testing = true;
			dlg.StartFrame = 0;
			dlg.Doc = doc;
			dlg.SelectedFigure = title;
			dlg.DesignCamera = this.m_camera.Copy() as IxlaNex.MatrixElement;
			dlg.ShowDialog();
		}

		/// <summary>
		/// The dialog receives a copy of the document, so nothing it changes reaches the edited
		/// document.
		/// </summary>
		private void editFontsAndColorsToolMenuItem_Click(object sender, EventArgs e)
		{
			EditStickmanForm dlg = new EditStickmanForm();
			dlg.Doc = this.m_doc.Copy();
			dlg.Testing = true;
			dlg.ShowDialog();
		}

		/// <summary>
		/// A new layer is a new MatrixElement added through the same path as toolbar elements, so
		/// it is undoable and respects Insert After Selection.
		/// </summary>
		private void m_drawOrderControl_CreateNewLayer(object sender, EventArgs e)
		{
			this.toolBar_NewElement(this, new QuarinoToolbar.ElementEventargs(new MatrixElement(), "matrix"));
		}

		/// <summary>
		/// Renames the selected operation's variable. Tags that are not calculator variables are
		/// skipped without a prompt, and blank input is ignored.
		/// </summary>
		private void m_drawOrderControl_RenameSelection(object sender, EventArgs e)
		{
			if (this.m_drawOrderControl.SelectedDrawOperation == null)
			{
				return;
			}
			string varName = this.m_drawOrderControl.SelectedDrawOperation.Tag.Name;
			if (m_doc.Calculator[varName] == null)
			{
				varName = null;
			}
			string name = varName;
			if (name != null)
			{
				string result = Microsoft.VisualBasic.Interaction.InputBox(Language.Quarino.NEW_NAME + ": ", Language.Quarino.RENAME, name, -1, -1);
				if (result != null && result.Trim() != "")
				{
					result = result.Trim();
					// The pattern requires letters followed only by optional digits. "arm2"
					// passes, while "2arm", "arm_2" and "a1b" are rejected.
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[a-zA-Z]+[0-9]*$");
					if (!regex.Match(result).Success)
					{
						MessageBox.Show(Language.Quarino.INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE, Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.RENAME + " '" + name + "'");
						QuarinoHelper helper = new QuarinoHelper(this, action);
						IVariable sourceVar = m_doc.Calculator[name];
						// The rename goes ahead only if no variable has the new name yet. AddUndo
						// records it only in DESIGN mode.
						if (m_doc.Calculator.Variable(result) == null)
						{
							helper.RenameVariable(sourceVar, result);
							helper.Refresh();
							AddUndo(action);
							this.ActionsControl.AddVariable(result);
						}
						else
						{
							MessageBox.Show(Language.Quarino.NAME_IS_ALREADY_TAKEN + ".", Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the active tool's how-to data in a modal browser titled with the tool's title, or
		/// a message when no tool is running.
		/// </summary>
		private void workAreaToolBox1_HowTo(object sender, EventArgs e)
		{
			if (this.ToolManager.Tool != null)
			{
				ObjectBrowserForm dlg = new ObjectBrowserForm();
				dlg.ObjectBrowserData = ToolManager.Tool.ObjectBrowserData();
				dlg.Text = ToolManager.Tool.Title;
				dlg.ShowDialog();
			}
			else
			{
				MessageBox.Show("There are no tool selected.", "Can't Show Tool Howtos", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Starts another instance of this executable with the -stickman argument. Any failure to
		/// start it is ignored.
		/// </summary>
		private void newSceneMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(Application.ExecutablePath, "-stickman");
			}
			catch
			{

			}
		}

		/// <summary>
		/// As with New, the document is reset before the dialog, so cancelling leaves an empty
		/// document. On OK, m_doc is replaced with one built from the chosen stickman, and the
		/// controls are refreshed.
		/// </summary>
		private void newBasedOnMenuItem_Click(object sender, EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueNew())
			{
				this.InitDocument();
				AddStickmanForm dlg = new AddStickmanForm();
				dlg.Package = "[Offline Library]";
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					m_doc = new QuarinoDocument(this.m_timeServer, this.m_renderBox, dlg.SelectedStickman);
					m_variableSetControl.App = this;
					m_variableSetControl.RefreshData();
					m_drawOrderControl.App = this;
					this.ActionsControl.RefreshData();

					RefreshTitle();
					RefreshSelectedTool();
				}
			}
		}

		/// <summary>
		/// Imports several PNG files as one undo action. Each name keeps only its letters, so "my
		/// arm 2.png" becomes "myarm", and a name with no letters becomes "image". The calculator
		/// then makes the name unique.
		/// </summary>
		private void importPNGImagesMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "PNG Image (*.png)|*.png";
			dlg.Multiselect = true;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string[] filenames = dlg.FileNames;
				UndoSubUndoListAction action = new UndoSubUndoListAction("Import PNG images");
				QuarinoHelper helper = new QuarinoHelper(this, action);
				string errors = "";
				foreach (string filename in filenames)
				{
					ImageElement image = new ImageElement();

					string name1 = Path.GetFileNameWithoutExtension(filename).Replace(" ", "");
					string name2 = "";
					for (int i = 0; i < name1.Length; i++)
					{
						if (char.IsLetter(name1[i]))
						{
							name2 += name1[i];
						}
					}

					if (name2 == "")
					{
						name2 = "image";
					}

					image.Name = this.QuarinoDocument.Calculator.GenerateNewName(name2);
					bool status = false;

					Bitmap bmp = null;
					try
					{
						// The file bitmap is set to 96 DPI, copied, and the original disposed so
						// the file is not kept open. Any load error only marks the file as failed.
						Bitmap tmp = new Bitmap(filename);
						tmp.SetResolution(96, 96);
						bmp = new Bitmap(tmp);
						tmp.Dispose();
						status = true;
					}
					catch
					{
					}

					if (!status)
					{
						errors += "Import failed: " + Path.GetFileNameWithoutExtension(filename) + "\r\n";
					}
					else
					{
						image.Image = bmp;
						// Each image is centered on the origin by offsetting it by half its size.
						image.X = -0.5f * image.Width;
						image.Y = -0.5f * image.Height;

						helper.AddVariable(image);

						IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(image);
						helper.AddDrawOperation(op, this.m_doc.DrawOrderManager, -1);
					}
				}
				// Images that loaded are kept and registered even when others failed. The failures
				// are listed together after the undo action is added.
				helper.Refresh();
				m_undoManager.AddUndo(action);

				if (errors != "")
				{
					MessageBox.Show(this, errors, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// The two engine items act as radio buttons. Each sets the flag that renderBox_Paint reads
		/// and then repaints.
		/// </summary>
		private void gdiMenuItem_Click(object sender, EventArgs e)
		{
			m_useAntigrain = false;
			gdiMenuItem.Checked = true;
			antigrainMenuItem.Checked = false;
			RefreshGraphics();
		}

		private void antigrainMenuItem_Click(object sender, EventArgs e)
		{
			m_useAntigrain = true;
			gdiMenuItem.Checked = false;
			antigrainMenuItem.Checked = true;
			RefreshGraphics();
		}

		private void toolModeToolbar_ObjectBrowser(object sender, EventArgs e)
		{
			this.objectBrowserMenuItem.PerformClick();
		}

		/// <summary>
		/// Writes an HTML page with a script that draws the document on a canvas the size of the
		/// figure. The operations returned by GetChildren are visited in order, each recognized
		/// element type becomes matching brush or pen and fill or stroke calls, and other types are
		/// skipped.
		/// </summary>
		private void html5MenuItem_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Html (*.html)|*.html";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				QuarinoDocument doc = this.m_doc;

				// The invariant culture keeps the script's numbers independent of the
				// comma-decimal culture set in QuarinoForm_Load.
				CultureInfo ci = CultureInfo.InvariantCulture;

				string filename = dlg.FileName;

				JavascriptTagWriter writer = new JavascriptTagWriter(filename);
				JavascriptHelper javascriptHelper = new JavascriptHelper(writer);

				writer.BeginTag("html");

				writer.BeginTag("script type='text/javascript'");

				// The helper functions are written before draw(), so the generated shape calls can
				// use them.
				javascriptHelper.LazyCatmullFunction();
				javascriptHelper.EllipseFunction();
				javascriptHelper.PolygonFunction();
				writer.WriteLine("function draw() {");
				writer.WriteLine("var canvas = document.getElementById(\"canvas\");");
				writer.WriteLine("var ctx = canvas.getContext(\"2d\");");
				writer.WriteLine("ctx.save();");
				writer.WriteLine("ctx.translate({0},{1});", (360).ToString(ci), (288).ToString(ci));

				DrawOperationCollection coll = doc.DrawOrderManager;
				IDrawOperation[] ops = coll.GetChildren();
				foreach (IDrawOperation op in ops)
				{
					if (op.Tag is RectangleElement)
					{
						RectangleElement rectangle = op.Tag as RectangleElement;
						javascriptHelper.Brush(rectangle.Brush);
						javascriptHelper.FillRectangle(rectangle.Rectangle);
					}
					else if (op.Tag is RectangleBorderElement)
					{
						RectangleBorderElement rectangle = op.Tag as RectangleBorderElement;
						javascriptHelper.Pen(rectangle.Pen);
						javascriptHelper.StrokeRectangle(rectangle.Rectangle);
					}
					else if (op.Tag is EllipseElement)
					{
						EllipseElement ellipse = op.Tag as EllipseElement;
						javascriptHelper.Brush(ellipse.Brush);
						javascriptHelper.FillEllipse(ellipse.Rectangle);
					}
					else if (op.Tag is EllipseBorderElement)
					{
						EllipseBorderElement ellipse = op.Tag as EllipseBorderElement;
						javascriptHelper.Pen(ellipse.Pen);
						javascriptHelper.StrokeEllipse(ellipse.Rectangle);
					}
					else if (op.Tag is CurveElement)
					{
						CurveElement curve = op.Tag as CurveElement;
						javascriptHelper.Brush(curve.Brush);
						javascriptHelper.FillCurve(curve.Points.GetPoints());
					}
					else if (op.Tag is CurveBorderElement)
					{
						CurveBorderElement curve = op.Tag as CurveBorderElement;
						javascriptHelper.Pen(curve.Pen);
						javascriptHelper.StrokeCurve(curve.Points.GetPoints());
					}
					else if (op.Tag is PolygonElement)
					{
						PolygonElement polygon = op.Tag as PolygonElement;
						javascriptHelper.Brush(polygon.Brush);
						javascriptHelper.FillPolygon(polygon.Points.GetPoints());
					}
					else if (op.Tag is PolygonBorderElement)
					{
						PolygonBorderElement polygon = op.Tag as PolygonBorderElement;
						javascriptHelper.Pen(polygon.Pen);
						javascriptHelper.StrokePolygon(polygon.Points.GetPoints());
					}
					else if (op.Tag is TextElement)
					{
						TextElement text = op.Tag as TextElement;
						javascriptHelper.Brush(text.Brush);
						javascriptHelper.FillTextPath(text.GetGraphicsPath());
					}
					else if (op.Tag is TextBorderElement)
					{
						TextBorderElement text = op.Tag as TextBorderElement;
						javascriptHelper.Pen(text.Pen);
						javascriptHelper.StrokeTextPath(text.GetGraphicsPath());
					}
					else if (op.Tag is LineElement)
					{
						LineElement line = op.Tag as LineElement;
						javascriptHelper.Pen(line.Pen);
						javascriptHelper.StrokeLine(line.FromPoint, line.ToPoint);
					}

				}
				writer.WriteLine("ctx.restore();");
				writer.WriteLine("}");
				writer.EndTag("script");

				// The page calls draw() on load, and the canvas is sized to the figure dimensions.
				writer.BeginTag("body onload=\"draw()\"");
				writer.WriteLine("<canvas id=\"canvas\" width=\"{0}\" height=\"{1}\"></canvas>", DocumentSettings.FIGURE_WIDTH, DocumentSettings.FIGURE_HEIGHT);
				writer.EndTag("body");

				writer.EndTag("html");
				writer.Close();
			}
		}

		private void importPivotMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Hands the chosen SVG file and the form to the SVG reader.
		/// </summary>
		private void importSVGMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "SVG (*.svg;*.xml)|*.svg;*.xml";
			if (dlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			string filename = dlg.FileName;

			SvgLib.SvgReader.Read(filename, this);
		}
	}
}
