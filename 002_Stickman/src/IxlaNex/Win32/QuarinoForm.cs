/*
 * Main editor window for building animated figure documents. It assembles the menus and the left,
 * right and bottom panels around a render box, and owns the working QuarinoDocument, the undo
 * manager, the tool manager and the design camera. Menu, toolbar and panel events change the
 * document, usually inside one undo action built with QuarinoHelper, and then call
 * RefreshGraphics. The render box's paint handler then draws the reference document, the document
 * and the current tool's overlay into a back buffer. GotoModus switches between DESIGN, where
 * editing is allowed, and TEST, where a copy of the document is kept aside and a timer drives the
 * time server. RefreshSelectedTool reads the mode toolbar's tool type and replaces the tool
 * manager's active tool.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using ExpressionLib;
using PivotLib;
using GLib;
using ImageLib;
using IxlaNex;
using IxlaNex.Win32;
using PsdLib;
using System.Text.RegularExpressions;
using SvgLib;
using UndoHandling;
using HelpLib;
using AntiGrain;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Implements the three application interfaces, so tools, helper classes and panels reach the
	/// document, undo manager, controls and camera through the public properties further down
	/// rather than through fields.
	/// </summary>
	public class QuarinoForm : System.Windows.Forms.Form, IxlaNex.IQuarino, IxlaNex.IBaseApp, IxlaNex.IFileApp
	{
		delegate void RefreshDelegate();

		// Constants
		const string GRAPHICS = "Graphics";
		
		// Forms
		private WorkAreaToolBox workAreaToolBox1;
		// Timing 
		private QuarinoTimeServer m_timeServer = new QuarinoTimeServer();
		/// <summary>
		/// Created in the constructor. RefreshSelectedTool and the selection handlers replace its
		/// active tool, and renderBox_Paint gives it the current viewport on every frame before it
		/// draws the tool overlay.
		/// </summary>
		private ToolManager m_toolManager; // controls tool work
		/// <summary>
		/// Only GotoModus assigns this; AddUndo, the undo and redo handlers and the tool-change
		/// handler ignore edits unless it is DESIGN.
		/// </summary>
		private QUARINO_MODUS m_modus = QUARINO_MODUS.DESIGN;
		// Data
		private QuarinoDocument m_originalData; // De-serialized original data of Quarino object data model
		/// <summary>
		/// The one document that painting, tools and every edit handler work on; InitDocument,
		/// Open, newBasedOnMenuItem_Click and GotoModus replace the object, so read it through the
		/// property each time instead of keeping it.
		/// </summary>
		private QuarinoDocument m_doc;  // Working copy of document with a new ImageManager (used for undo/redo)
		private System.Windows.Forms.MenuItem logPerformanceMenuItem;
		private System.Windows.Forms.MenuItem shakeModeMenuItem;
		// Graphics
		private Agg m_agg;
		/// <summary>
		/// Picks the renderer inside renderBox_Paint; only the two radio-checked View items change
		/// it, and each of them repaints at once.
		/// </summary>
		private bool m_useAntigrain = false;
		// File
		private string m_filename;
		/// <summary>
		/// Built in the constructor with this form; the New, Open, Close and Save paths all ask it
		/// first whether they may go ahead.
		/// </summary>
		private SaveLogicManager m_saveLogicManager;
		public System.Windows.Forms.MenuItem skeletonizerMenuItem;
		// Reference document
		private QuarinoDocument m_referenceDoc;
		// Undo/Redo
		private UndoManager m_undoManager = new UndoManager();
		// Movable layers in choose color
		private System.Windows.Forms.MenuItem assignColorMenuItem;
		private System.Windows.Forms.MenuItem importGIFMenuItem;
		/// <summary>
		/// Design-view transform applied on top of the standard-to-screen mapping when painting and
		/// inverted again for hit testing; QuarinoForm_Load centres it at (360,288), half of the
		/// 720 by 576 standard area.
		/// </summary>
		private MatrixElement m_camera = new MatrixElement();
		// Variables for flicker free drawing - time of exceptions
		private bool m_isPainting = false;
		/// <summary>
		/// Back and mask buffers are always rebuilt together at the same size, whenever the
		/// viewport's back-buffer size differs from the current bitmap.
		/// </summary>
		private Bodyguard<Bitmap> m_backBuffer = new Bodyguard<Bitmap>(true);
		private Bodyguard<Bitmap> m_maskBuffer = new Bodyguard<Bitmap>(true);
		/// <summary>
		/// Tick count of the last paint that found calculator exceptions; renderBox_Paint clears
		/// the exception list once 4000 ms have passed since then.
		/// </summary>
		private long m_exceptionTime = 0;
		/// <summary>
		/// Set only while pointControl_SelectedControlPointCollectionChanged runs, so
		/// RefreshSelectedTool skips redisplaying and re-showing the point control that raised the
		/// event and just rebuilds the tool on the new selection.
		/// </summary>
		private bool m_updatingtool = false;

		// Controls
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The drawing surface; renderBox_Paint renders into m_backBuffer and then hands the bitmap
		/// to it, and its drag events feed new elements to the toolbar.
		/// </summary>
		public GLib.RenderGLControl m_renderBox;
		public System.Windows.Forms.Panel rightPanel;
		public VariableSetControl m_variableSetControl;
		public IxlaNex.DrawOrderControl m_drawOrderControl;
		public System.Windows.Forms.Panel southPanel;
		public ExceptionControl m_exceptionControl;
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
		/// <summary>
		/// Ticks every 50 ms and is enabled only in TEST mode by GotoModus; each tick advances the
		/// time server and repaints.
		/// </summary>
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
		/// <summary>
		/// Checked by default; when checked and a draw operation is selected, NewElement inserts
		/// the new operation right after it instead of at the top level.
		/// </summary>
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
		private System.Windows.Forms.MenuItem colorToolMenuItem;

		/// <summary>
		/// Constructor
		/// </summary>
		public QuarinoForm()
		{
			// Designer setup must run first: everything below adds items to designer menus or
			// places controls relative to designer panels and sizes.
			InitializeComponent();

			// Built in code rather than in the designer; its click hands the whole import to
			// ImportGIFAction with this form.
			importGIFMenuItem = new System.Windows.Forms.MenuItem("GIF Animation...");
			// The Import submenu is searched for the Photoshop item so the GIF item lands directly
			// after it, whatever position the designer gave that item.
			importGIFMenuItem.Click += delegate
			{
				ImportGIFAction.ImportGIF(this);
			};
			
			// Import GIF animation - placed after Photoshop layers
			importMenuItem.MenuItems.Add(importMenuItem.MenuItems.IndexOf(importPhotoshopMenuItem) + 1, importGIFMenuItem);
			
			// Choose color menu
			assignColorMenuItem = new System.Windows.Forms.MenuItem("Assign Color...");
			// Changes the document's assigned color directly, without an undo action; the dialog
			// opens on the current color and a cancelled dialog changes nothing.
			assignColorMenuItem.Click += delegate
			{
				ColorEditorForm dlg = new ColorEditorForm();
				dlg.SelectedColor = this.m_doc.AssignedColor;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.m_doc.AssignedColor = dlg.SelectedColor;
				}
			};
			
			// A separator and the new item are appended to the end of the Edit menu, after the
			// designer items.
			editMenuItem.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			editMenuItem.MenuItems.Add(assignColorMenuItem);

			// Add skeletonizer after the New MenuItem
			int index = fileMenuItem.MenuItems.IndexOf(newMenuItem);
			// Inserted at the index after New, so it sits second in the File menu and pushes the
			// designer items down by one.
			skeletonizerMenuItem = new System.Windows.Forms.MenuItem("New Skeletonizer");
			fileMenuItem.MenuItems.Add(index + 1, skeletonizerMenuItem);
			// The save check runs first; InitDocument then replaces the document before the dialog
			// is shown, so cancelling the dialog still leaves a new empty document. On OK the
			// generator fills m_doc, and the panels are refreshed in the same order InitDocument
			// uses.
			skeletonizerMenuItem.Click += delegate
			{
				if (this.m_saveLogicManager.Required_ContinueNew())
				{
					this.InitDocument();
					SkeletonizerForm frm = new SkeletonizerForm();
					if (frm.ShowDialog() == DialogResult.OK)
					{
						frm.Manager.Generate(this.m_doc);

						this.m_variableSetControl.App = this;
						this.m_variableSetControl.RefreshData();
						this.m_drawOrderControl.App = this;
						this.actionsControl.RefreshData();
						this.RefreshTitle();
						this.RefreshSelectedTool();
					}
				}
			};
			// Toggles performance timing; switching it off writes the gathered log at once. It is
			// inserted at the top of the Help menu, above the designer items.
			logPerformanceMenuItem = new System.Windows.Forms.MenuItem("Log Performance");
			logPerformanceMenuItem.Click += delegate
			{
				Development.TakeTime = !Development.TakeTime;
				logPerformanceMenuItem.Checked = Development.TakeTime;   
				if (! Development.TakeTime)
				{
					Development.WriteLog();
				}
			};
			helpMenuItem.MenuItems.Add(0, logPerformanceMenuItem);

			// Inserted at index 1, so it follows Log Performance, which was put at index 0 just
			// before.
			shakeModeMenuItem = new System.Windows.Forms.MenuItem("Shake Mode");
			shakeModeMenuItem.Click += delegate
			{
				Development.ActivateShakeMode = !Development.ActivateShakeMode;
				shakeModeMenuItem.Checked = Development.ActivateShakeMode;
			};
			helpMenuItem.MenuItems.Add(1, shakeModeMenuItem);
			
			m_saveLogicManager = new SaveLogicManager(this);

			#region Tool Mode Toolbar
			// The mode toolbar is built in code and docked left in the middle panel; its events
			// are routed to the handlers below, most of which forward to menu items with
			// PerformClick.
			toolModeToolbar = new QuarinoModeToolbar();
			middlePanel.Controls.Add(toolModeToolbar);
			toolModeToolbar.Dock = DockStyle.Left;
			toolModeToolbar.Height = 48;
			this.toolModeToolbar.Help += new System.EventHandler(this.toolModeToolbar_Help);
			this.toolModeToolbar.NewFile += new System.EventHandler(this.toolModeToolbar_NewFile);
			this.toolModeToolbar.OpenFile += new System.EventHandler(this.toolModeToolbar_OpenFile);
			this.toolModeToolbar.Redo += new System.EventHandler(this.toolModeToolbar_Redo);
			this.toolModeToolbar.RunDebug += new System.EventHandler(this.toolModeToolbar_RunDebug);
			this.toolModeToolbar.SaveFile += new System.EventHandler(this.toolModeToolbar_SaveFile);
			this.toolModeToolbar.SwitchToolMode += new System.EventHandler(this.toolModeToolbar_SwitchToolMode);
			this.toolModeToolbar.Undo += new System.EventHandler(this.toolModeToolbar_Undo);
			this.toolModeToolbar.ObjectBrowser += new System.EventHandler(this.toolModeToolbar_ObjectBrowser);
			toolModeToolbar.toolModeControl1.App = this;
			#endregion
			
			// Strip docked at the top of the middle panel; RefreshWorkAreaTitle writes the active
			// tool's name into it, and its HowTo event opens the tool's help browser.
			workAreaToolBox1 = new WorkAreaToolBox();
			workAreaToolBox1.Left = m_renderBox.Left;
			workAreaToolBox1.Top = 0;
			workAreaToolBox1.Width = m_renderBox.Width;
			workAreaToolBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			workAreaToolBox1.Dock = DockStyle.Top;
			workAreaToolBox1.HowTo += new System.EventHandler(this.workAreaToolBox1_HowTo);
			middlePanel.Controls.Add(workAreaToolBox1);
			// Each SetChildIndex(x, 0) moves x to the front, so after the three calls the order is
			// workAreaToolBox1, m_renderBox, toolModeToolbar; WinForms docks children by this
			// z-order, which decides how the top strip, left toolbar and fill area share the
			// panel.
			middlePanel.Controls.SetChildIndex(toolModeToolbar, 0);
			middlePanel.Controls.SetChildIndex(m_renderBox, 0);
			middlePanel.Controls.SetChildIndex(workAreaToolBox1, 0);

			#region Actions Control
			// Shares the south panel with the exception control; GotoModus shows the actions
			// control in DESIGN and the exception control in TEST.
			this.actionsControl = new IxlaNex.QuarinoActionsControl();
			this.southPanel.Controls.Add(this.actionsControl);
			this.actionsControl.Dock = DockStyle.Fill;
			this.actionsControl.App = this;
			#endregion

			#region Right panel controls
			// Layout origin and the left panel's designer size, 184 by 626, used to place the
			// left-panel controls by hand.
			int letfToolbox = 0;
			int operationGroup = 0;
			int width = this.leftPanel.Width;
			int height = this.leftPanel.Height;
			
			//QuarinoRightToolbox
			this.toolBar = new IxlaNex.QuarinoToolbar();
			// Toolbar sits at the top of the left panel, 250 pixels high, and sends new elements
			// and new variables to the handlers below.
			this.toolBar.Left = letfToolbox + 8;
			this.toolBar.Top = operationGroup;
			this.toolBar.Width = width;
			this.toolBar.Height = 250;
			this.toolBar.NewElement += new QuarinoToolbar.NewElementEventHandler(this.toolBar_NewElement);
			this.toolBar.NewVariable += new QuarinoToolbar.NewVariableEventHandler(this.toolBar_NewVariable);
			this.toolBar.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			leftPanel.Controls.Add(toolBar);

			// The check box is placed directly under the toolbar, so its top is 0 + 250 = 250.
			this.insertAfterCheckBox.Left = this.toolBar.Left + 8;
			this.insertAfterCheckBox.Top = this.toolBar.Top + this.toolBar.Height;

			//DrawOrderControl
			this.m_drawOrderControl = new IxlaNex.DrawOrderControl();
			// Fills the rest of the left panel with an 8 pixel margin: with the check box at 250
			// and 24 high, top = 250 + 24 + 8 = 282 and height = 626 - 282 - 8 = 336.
			this.m_drawOrderControl.Top = this.insertAfterCheckBox.Top + this.insertAfterCheckBox.Height + 8;
			this.m_drawOrderControl.Left = letfToolbox + 8;
			this.m_drawOrderControl.Height = height - this.m_drawOrderControl.Top - 8;
			this.m_drawOrderControl.Width = width - 8;
			leftPanel.Controls.Add(m_drawOrderControl);
			this.m_drawOrderControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right);
			this.m_drawOrderControl.SelectedDrawOperationChanged += new DrawOrderControl.SelectedDrawOperationChangedEventHandler(this.drawOrderControl_SelectedDrawOperationChanged);
			this.m_drawOrderControl.SelectVariable += new DrawOrderControl.SelectVariableEventHandler(this.drawOrderControl_SelectVariable);
			this.m_drawOrderControl.CreateNewLayer += new EventHandler(m_drawOrderControl_CreateNewLayer);
			this.m_drawOrderControl.RenameSelection += new EventHandler(m_drawOrderControl_RenameSelection);
			//ControlPointsControl
			this.m_pointControl = new IxlaNex.PointControl();
			// Point and switch controls take exactly the draw order control's bounds and anchors;
			// ShowToolControl keeps only one of the three visible at a time.
			this.m_pointControl.Left = this.m_drawOrderControl.Left;
			this.m_pointControl.Top = this.m_drawOrderControl.Top;
			this.m_pointControl.Width = this.m_drawOrderControl.Width;
			this.m_pointControl.Height = this.m_drawOrderControl.Height;
			leftPanel.Controls.Add(m_pointControl);
			this.m_pointControl.Anchor = this.m_drawOrderControl.Anchor;
			this.m_pointControl.SelectedControlPointCollectionChanged += new PointControl.SelectedControlPointCollectionChangedEventHandler(this.pointControl_SelectedControlPointCollectionChanged);
			//SwitchControl
			this.m_switchControl = new IxlaNex.SwitchControl();
			this.m_switchControl.Left = this.m_drawOrderControl.Left;
			this.m_switchControl.Top = this.m_drawOrderControl.Top;
			this.m_switchControl.Width = this.m_drawOrderControl.Width;
			this.m_switchControl.Height = this.m_drawOrderControl.Height;
			leftPanel.Controls.Add(m_switchControl);
			this.m_switchControl.Anchor = this.m_drawOrderControl.Anchor;
			this.m_switchControl.SelectedSwitchCollectionChanged += new SwitchControl.SelectedSwitchCollectionChangedEventHandler(this.switchControl_SelectedSwitchCollectionChanged);
			
			//VariableTabControl
			this.m_variableSetControl = new VariableSetControl();
			// Fills the right panel, leaving 8 pixels on the right, and tells the actions control
			// about every newly selected variable.
			this.m_variableSetControl.Top = 0;
			this.m_variableSetControl.Left = 0;
			this.m_variableSetControl.Width = this.rightPanel.Width - 8;
			this.m_variableSetControl.Height = this.rightPanel.Height;
			this.m_variableSetControl.SelectedVariableChanged += new EventHandler(m_variableSetControl_SelectedVariableChanged);
			this.rightPanel.Controls.Add(this.m_variableSetControl);
			this.m_variableSetControl.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom);
			#endregion Right panel controls

			#region South panel controls
			//ExceptionControl
			this.m_exceptionControl = new ExceptionControl();
			// Fills the south panel from an 8 pixel left inset; GoToException shows the chosen
			// exception in the variable set control.
			this.m_exceptionControl.Top = 0;
			this.m_exceptionControl.Left = 8;
			this.m_exceptionControl.Width = this.southPanel.Width - 8;
			this.m_exceptionControl.Height = this.southPanel.Height;
			this.southPanel.Controls.Add(this.m_exceptionControl);
			this.m_exceptionControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
			this.m_exceptionControl.GoToException += new ExceptionControl.GoToExceptionEventHandler(this.exceptionControl_GoToException);
			#endregion South panel controls

			// Manager of tools
			m_toolManager = new ToolManager(this, false, false);
			m_toolManager.Changed +=new ChangedEventHandler(m_toolManager_Changed);
			m_toolManager.RequestDrawing +=new RequestDrawingEventHandler(m_toolManager_RequestDrawing);
			m_toolManager.SelectElement +=new EventHandler(m_toolManager_SelectElement);
			m_toolManager.BeforeMouseDown +=new ToolManager.BeforeMouseDownEventHandler(m_toolManager_BeforeMouseDown);
			m_toolManager.HandleSelection = true;

			// Copies the variable set control's menu items into the Tools menu after the designer
			// items.
			this.toolsMenuItem.MergeMenu(m_variableSetControl.variableMenu);

			this.Icon = IxlaNex.AppIcon.StickmanIcon;
			// Initialize document
			InitDocument();

			// Allow drag and drop
			this.m_renderBox.AllowDrop = true;
		}


		/// <summary>
		/// Standard form disposal: the designer container disposes the main menu, timer and tool
		/// tip it was given in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_renderBox = new GLib.RenderGLControl();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.southPanel = new System.Windows.Forms.Panel();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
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
			this.importSVGMenuItem = new System.Windows.Forms.MenuItem();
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
			this.colorToolMenuItem = new System.Windows.Forms.MenuItem();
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
			this.centerPanel.SuspendLayout();
			this.middlePanel.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// renderBox
			// 
			this.m_renderBox.BackColor = System.Drawing.Color.Black;
			this.m_renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_renderBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_renderBox.Location = new System.Drawing.Point(0, 0);
			this.m_renderBox.Name = "m_renderBox";
			this.m_renderBox.Size = new System.Drawing.Size(524, 458);
			this.m_renderBox.TabIndex = 0;
			this.m_renderBox.TabStop = false;
			this.m_renderBox.VSync = true;
			this.m_renderBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragDrop);
			this.m_renderBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragEnter);
			this.m_renderBox.DragOver += new System.Windows.Forms.DragEventHandler(this.m_renderBox_DragOver);
			this.m_renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
			this.m_renderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseDown);
			this.m_renderBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseMove);
			this.m_renderBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_renderBox_MouseUp);
			this.m_renderBox.Resize += new System.EventHandler(this.m_renderBox_Resize);
			// 
			// rightPanel
			// 
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Location = new System.Drawing.Point(712, 0);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(200, 626);
			this.rightPanel.TabIndex = 2;
			// 
			// southPanel
			// 
			this.southPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.southPanel.Location = new System.Drawing.Point(0, 458);
			this.southPanel.Name = "southPanel";
			this.southPanel.Size = new System.Drawing.Size(524, 168);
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
			// importSVGMenuItem
			// 
			this.importSVGMenuItem.Index = 2;
			this.importSVGMenuItem.Text = "SVG Vector Graphics...";
			this.importSVGMenuItem.Click += new System.EventHandler(this.importSVGMenuItem_Click);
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
			this.runMenuItem.Shortcut = System.Windows.Forms.Shortcut.F8;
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
            this.colorToolMenuItem,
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
			this.toolsMenuItem.Popup += new System.EventHandler(this.toolsMenuItem_Popup);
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
			// colorToolMenuItem
			// 
			this.colorToolMenuItem.Index = 6;
			this.colorToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.colorToolMenuItem.Text = "Color";
			this.colorToolMenuItem.Click += new System.EventHandler(this.colorToolMenuItem_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 7;
			this.menuItem10.Text = "-";
			// 
			// resetCameraMenuItem
			// 
			this.resetCameraMenuItem.Index = 8;
			this.resetCameraMenuItem.Text = "Reset Camera";
			this.resetCameraMenuItem.Click += new System.EventHandler(this.resetCameraMenuItem_Click);
			// 
			// resetPlacementMenuItem
			// 
			this.resetPlacementMenuItem.Index = 9;
			this.resetPlacementMenuItem.Text = "Reset Placement";
			this.resetPlacementMenuItem.Click += new System.EventHandler(this.resetPlacementMenuItem_Click);
			// 
			// MenuItem6
			// 
			this.MenuItem6.Index = 10;
			this.MenuItem6.Text = "-";
			// 
			// keyControlMenuItem
			// 
			this.keyControlMenuItem.Index = 11;
			this.keyControlMenuItem.Text = "Key Control...";
			this.keyControlMenuItem.Click += new System.EventHandler(this.keyControlMenuItem_Click);
			// 
			// editFontsAndColorsToolMenuItem
			// 
			this.editFontsAndColorsToolMenuItem.Index = 12;
			this.editFontsAndColorsToolMenuItem.Text = "Edit Fonts and Colors Testing...";
			this.editFontsAndColorsToolMenuItem.Click += new System.EventHandler(this.editFontsAndColorsToolMenuItem_Click);
			// 
			// walkToolMenuItem
			// 
			this.walkToolMenuItem.Index = 13;
			this.walkToolMenuItem.Text = "Walk Tool Testing...";
			this.walkToolMenuItem.Click += new System.EventHandler(this.walkToolMenuItem_Click);
			// 
			// attributesMenuItem
			// 
			this.attributesMenuItem.Index = 14;
			this.attributesMenuItem.Text = "Attributes...";
			this.attributesMenuItem.Visible = false;
			// 
			// MenuItem4
			// 
			this.MenuItem4.Index = 15;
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
			this.websiteMenuItem.Text = "Figureworks Website...";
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
			this.insertAfterCheckBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
			this.centerPanel.Size = new System.Drawing.Size(912, 626);
			this.centerPanel.TabIndex = 7;
			this.centerPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.centerPanel_Paint);
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(184, 0);
			this.splitter2.MinSize = 184;
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(4, 626);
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
			this.middlePanel.Size = new System.Drawing.Size(524, 626);
			this.middlePanel.TabIndex = 6;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(708, 0);
			this.splitter1.MinSize = 200;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(4, 626);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add(this.insertAfterCheckBox);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Location = new System.Drawing.Point(0, 0);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(184, 626);
			this.leftPanel.TabIndex = 5;
			// 
			// QuarinoForm
			// 
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(912, 626);
			this.Controls.Add(this.centerPanel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "QuarinoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Quarino";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.QuarinoForm_Closing);
			this.Closed += new System.EventHandler(this.QuarinoForm_Closed);
			this.Load += new System.EventHandler(this.QuarinoForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QuarinoForm_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.QuarinoForm_KeyUp);
			this.Resize += new System.EventHandler(this.QuarinoForm_Resize);
			this.centerPanel.ResumeLayout(false);
			this.middlePanel.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns the same object as the Camera property, so changes through either are shared.
		/// </summary>
		public MatrixElement DesignCamera
		{
			get { return m_camera; }
		}

        public string Filename
        {
            // Names ending in ".stk" come back as null, so a figure opened from that format
            // reports no file name here, while RefreshTitle and the walk tool, which read the
            // field directly, still see it.
            get { if (m_filename != null && m_filename.EndsWith(".stk")) return null; else return m_filename; }
            set { m_filename = value; }
        }

		
		/// <summary>
		/// The renderinfo to use for rendering.
		/// Contract: Is a back buffer.
		/// </summary>
		public Bitmap BackBuffer
		{
			// Null until the first paint and replaced whenever the render box changes size, so
			// callers should read it again each time rather than keep the bitmap.
			get { return m_backBuffer.Item; }
		}
		/// <summary>
		/// Returns the file filter.
		/// </summary>
		public string Filter
		{
			get
			{
				return FileFilter.QUARINO_FILTER;
			}
		}

		/// <summary>
		/// InitDocument replaces this instance and its event subscription, so code that keeps the
		/// returned object stops reaching the live undo history after a New.
		/// </summary>
		public UndoHandling.UndoManager UndoManager
		{
			get { return m_undoManager; }
		}

		public VariableSetControl VariableSetControl
		{
			get
			{
				return m_variableSetControl;
			}
		}

		public IxlaNex.QuarinoActionsControl ActionsControl
		{
			get
			{
				return actionsControl;
			}
		}

		/// <summary>
		/// The setter only swaps the object; the callers shown here refresh the panels and tool
		/// themselves afterwards.
		/// </summary>
		public QuarinoDocument QuarinoDocument 
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}

		}

		public QUARINO_MODUS Modus
		{
			get
			{
				return m_modus;
			}
		}
		
		public ToolManager ToolManager
		{
			get { return m_toolManager; }
		}
		
		public QuarinoModeToolbar QuarinoModeToolbar
		{
			get { return this.toolModeToolbar; }
		}
		
		public DrawOrderControl DrawOrderControl
		{
			get { return m_drawOrderControl; }
		}
		
		public PointControl PointControl
		{
			get { return m_pointControl; }
		}
		
		public SwitchControl SwitchControl
		{
			get { return m_switchControl; }
		}
		
		public ExceptionControl ExceptionControl
		{
			get { return this.m_exceptionControl; }
		}
		
		public QuarinoActionsControl QuarinoActionsControl
		{
			get { return actionsControl; }
			
		}

		/// <summary>
		/// Refreshing the render box runs renderBox_Paint at once; the m_isPainting check prevents
		/// that from happening from within a paint already running. The mode toolbar's control is
		/// refreshed in both cases.
		/// </summary>
		public void RefreshGraphics()
		{
			if (! m_isPainting)
				m_renderBox.Refresh();
			toolModeToolbar.toolModeControl1.Refresh();
		}

		public Control RenderBox
		{
			get { return m_renderBox; }
		}

		/// <summary>
		/// Runs once when the form first loads, after the constructor has built the document.
		/// </summary>
		private void QuarinoForm_Load(object sender, System.EventArgs e)
		{
			// Use comma as decimal separator and no group separators
			CultureInfo ci = (CultureInfo) Application.CurrentCulture.Clone();
			// Replaces the culture for the UI thread with a comma decimal separator and no group
			// separators, so "1.5" typed into expressions is not read as one and a half; code that
			// needs dots, such as the HTML export, has to pass the invariant culture.
			ci.NumberFormat.CurrencyDecimalSeparator = ",";
			ci.NumberFormat.NumberDecimalSeparator = ",";
			ci.NumberFormat.NumberGroupSeparator = "";
			ci.NumberFormat.CurrencyGroupSeparator = "";
			Application.CurrentCulture = ci;

			// Menu texts are replaced by localized strings here, after the designer's English
			// texts were set.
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
			deleteUnusedVariablesMenuItem.Text = Language.Quarino.DELETE_UNUSED_VARIABLES;
			optimizeDrawingMenuItem.Text = Language.Quarino.OPTIMIZE_DRAWING;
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
			websiteMenuItem.Text = Language.RequiredFields(Language.Menu.CUTOUT_PRO_WEB, new string[] { "Brightframe Studio" });
			
			selectionMenuItem.Text = Language.Quarino.SELECTION;
			controlPointsMenuItem.Text = Language.Stickman.CONTROL_POINTS;
			boneToolMenuItem.Text = Language.Quarino.BONES;
			switchesMenuItem.Text = Language.Stickman.SWITCHES;
			cameraMenuItem.Text = Language.Common.CAMERA;
			placementMenuItem.Text = Language.Quarino.PLACEMENT;
			insertAfterCheckBox.Text = Language.Quarino.INSERT_AFTER_SELECTION;

			// Centres the camera at (360,288), the middle of the 720 by 576 standard area that the
			// viewport maps to the screen.
			m_camera.Offset = new PointF(360,288); 

			// Pictures must be opened before the three cursor images are fetched;
			// QuarinoForm_Closed closes it again.
			Pictures.Open();
			Bitmap leftMouseCursor = Pictures.GetPicture("leftmouse.png");
			Bitmap rightMouseCursor = Pictures.GetPicture("rightmouse.png");
			Bitmap middleMouseCursor = Pictures.GetPicture("middlemouse.png");
			HelpLib.HelpIconManager.SetIcons(leftMouseCursor, rightMouseCursor, middleMouseCursor);
			
			this.WindowState = FormWindowState.Maximized;
		}
		
		/// <summary>
		/// Changes the toolbar's tool type first, because RefreshSelectedTool reads the tool type
		/// from the toolbar rather than taking it as an argument.
		/// </summary>
		public void SelectTool(QuarinoModeToolbar.TOOL_TYPE toolType)
		{
			toolModeToolbar.ChangeTool(toolType);
			RefreshSelectedTool();
		}

		/// <summary>
		/// Update tool from the state of the toolbox.
		/// </summary>
		public void RefreshSelectedTool()
		{
			// Ends the current tool before any branch so two tools are never active together; the
			// SWITCH branch ends it again and starts no tool, leaving that to
			// switchControl_SelectedSwitchCollectionChanged.
			QuarinoDocument doc = this.QuarinoDocument;
			this.m_toolManager.EndTool();
			QuarinoModeToolbar.TOOL_TYPE toolType = toolModeToolbar.ToolType;
			if (toolType == QuarinoModeToolbar.TOOL_TYPE.PLACING)
			{
				// Placement edits the document's own Placement matrix, not a copy, so drags change
				// the document directly.
				MatrixDrawingTool placementTool = new PlacementTool(doc, true);
				placementTool.Matrix = doc.Placement;
				this.m_toolManager.StartTool(placementTool);
				ShowToolControl(this.m_drawOrderControl);
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.COLOR)
			{
				ColorTool colorTool = new ColorTool(this);
				this.m_toolManager.StartTool(colorTool);
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.BONES)
			{
				// Bones and points share the point control; when m_updatingtool is set the control
				// has just changed its own selection, so it is not redisplayed.
				if (! m_updatingtool)
				{
					m_pointControl.DisplayDocument(doc);
					ShowToolControl(m_pointControl);
				}
				// Bones act on the point collection currently selected in the point control, with
				// the simulation manager as bone manager; with no selection the collection gets
				// null points.
				ControlBoneCollection bones = new ControlBoneCollection();
				bones.BoneManager = doc.SimulationManager;
				bones.ControlPoints = m_pointControl.SelectedPointsControl;
				bones.Doc = doc;
				ControlBonesTool tool = new ControlBonesTool();
				tool.ControlBones = bones;
				this.m_toolManager.StartTool(tool);
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.CAMERA)
			{
				// Camera tool works on m_camera itself, so moving it changes the design view and
				// not the document.
				this.m_toolManager.StartTool(new CameraTool(this.m_camera));
				ShowToolControl(this.m_drawOrderControl);
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.POINTS)
			{
				if (! m_updatingtool)
				{
					m_pointControl.DisplayDocument(doc);
					ShowToolControl(m_pointControl);
				}
				ControlPointsTool tool = new ControlPointsTool(doc);
				tool.ControlPoints = m_pointControl.SelectedPointsControl;
				this.m_toolManager.StartTool(tool);
				
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.SWITCH)
			{
				m_toolManager.EndTool();
				m_switchControl.DisplayDocument(doc);
				ShowToolControl(this.m_switchControl);
			}
			else
			{
				// Selection mode, and any type without its own branch, shows the draw order list
				// and picks a tool from the type of the selected draw operation.
				ShowToolControl(m_drawOrderControl);
				RefreshDrawOperationTool();
			}
			// Attaching graphics to a skeleton is only offered by the bone and control point
			// tools, once a point collection is chosen: the action works on its points.
			attachGraphicsToSkeletonMenuItem.Enabled = (toolType == QuarinoModeToolbar.TOOL_TYPE.BONES || toolType == QuarinoModeToolbar.TOOL_TYPE.POINTS) && m_pointControl.SelectedPointsControl != null;
			// Title and repaint come last so they show the tool just started.
			RefreshWorkAreaTitle();
			RefreshGraphics();
		}
		
		/// <summary>
		/// Sets the name in the work area strip from the toolbar's tool type; the COLOR type has no
		/// branch here and keeps whatever name was shown before.
		/// </summary>
		public void RefreshWorkAreaTitle()
		{
			QuarinoModeToolbar.TOOL_TYPE toolType = toolModeToolbar.ToolType;
			if (toolType == QuarinoModeToolbar.TOOL_TYPE.SELECTION)
				this.workAreaToolBox1.ToolName = "Selection";
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.POINTS)
			{
				// With the points tool active the name gains the pose the tool estimates, for
				// example "Control Points " followed by the estimate, or stays plain when the
				// estimate is null.
				ControlPointsTool cpTool = m_toolManager.Tool as ControlPointsTool;
				
				if (cpTool == null)
				{
					workAreaToolBox1.ToolName = "Control Points";
				}
				else
				{
					String pose = cpTool.EstimatePose();
					if (pose == null)
						workAreaToolBox1.ToolName = "Control Points";
					else
						workAreaToolBox1.ToolName = "Control Points " + pose;
				}
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.SWITCH)
			{
				// Shows the index of the switch element the tool manager is manipulating, or just
				// "Switch" when it manipulates something else or nothing.
				SwitchElement element = m_toolManager.Manipulated as SwitchElement;
				if (element != null)
					this.workAreaToolBox1.ToolName = "Switch " + element.ShowIndex.ToString();
				else
					this.workAreaToolBox1.ToolName = "Switch";
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.CAMERA)
			{
				this.workAreaToolBox1.ToolName = "Move Tool Camera";
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.BONES)
			{
				this.workAreaToolBox1.ToolName = "Bones";
			}
			else if (toolType == QuarinoModeToolbar.TOOL_TYPE.PLACING)
			{
				this.workAreaToolBox1.ToolName = "Placement";
			}
		}

		/// <summary>
		/// Rebuilds the window title from scratch; the undo, redo and undo-added handlers call this
		/// first and then append the undo position and action text.
		/// </summary>
		public void RefreshTitle()
		{
			if (this.m_filename == null)
			{
                Text = "Quarino " + 27 + " [" + Language.Common.UNTITLED + "]";
			}
			else
			{
                Text = "Quarino " + 27.ToString() + " [" + Path.GetFileName(m_filename) + "]";
			}
		}

		/// <summary>
		/// Scales drawing so that 720 standard units span the render rectangle's width, for example
		/// a 1440 pixel wide rectangle gives a factor of 2 on both axes.
		/// </summary>
		private void ScaleToRenderRectWidth(IGraphics renderInfo, RectangleF renderRect)
		{
			float factor = renderRect.Width / 720f;
			renderInfo.ScaleTransform(this, factor, factor);
		}

		/// <summary>
		/// Renders one frame: the document is drawn into an off-screen bitmap through GDI+ or
		/// AntiGrain, and the bitmap is then copied to the render box.
		/// </summary>
		private void renderBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Start tick of this paint.
			long start = Environment.TickCount;
			
			QuarinoDocument doc = this.QuarinoDocument;
			m_isPainting = true;

			// Graphics
			Matrix oldTransform = e.Graphics.Transform.Clone();
			
			// Maps the render box's size onto the 720 by 576 standard area and gives the
			// back-buffer size and screen transform derived from it.
			Viewport viewport = new Viewport(new Size(m_renderBox.Width, m_renderBox.Height), new Size(720, 576));
			
			int backBufferWidth = viewport.BackBufferWidth;
			int backBufferHeight = viewport.BackBufferHeight;
			
			// A minimized or collapsed render box gives a zero size, and a bitmap cannot be
			// created with a zero dimension.
			if (backBufferWidth == 0 || backBufferHeight == 0) return;

			// Buffers are reused between frames and only rebuilt when the size changes, so most
			// paints allocate no bitmaps.
			if (m_backBuffer.Item == null || m_backBuffer.Item.Width != backBufferWidth || m_backBuffer.Item.Height != backBufferHeight)
			{
				m_backBuffer.Item = new Bitmap(backBufferWidth, backBufferHeight, PixelFormat.Format32bppArgb);
				m_maskBuffer.Item = new Bitmap(backBufferWidth, backBufferHeight, PixelFormat.Format32bppArgb);
			}
			// A new AntiGrain surface is built every frame at the back-buffer size and rendered
			// into the back buffer near the end of this method.
			if (m_useAntigrain)
				m_agg = new Agg(backBufferWidth, backBufferHeight, false);

			Matrix screenTransform = viewport.ScreenTransform;

			IGraphics renderInfo = null;
			// Both renderers receive the document, the current time from the time server, whether
			// effects are drawn, and the screen transform, so a frame looks the same in either
			// engine up to rasterizing.
			if (m_useAntigrain)
				renderInfo = new AggGraphics(m_agg, 1.0f, doc, false, (float)doc.TimeServer.Time, drawEffectsMenuItem.Checked, screenTransform);
			else
				renderInfo = new GDIGraphics(
					Graphics.FromImage(m_backBuffer.Item), m_backBuffer.Item, m_maskBuffer.Item, 1.0f, doc, false, (float)doc.TimeServer.Time, drawEffectsMenuItem.Checked,
					screenTransform);
			// Order matters here: first standard-to-screen, then a pushed "Quarino" scope, then
			// the camera. The reference and document are drawn inside that scope. The reference
			// points and tool overlays are drawn after the pop.
			renderInfo.MultiplyTransform(this, viewport.ConnectToStandardMatrix);
			renderInfo.PushTransform("Quarino");
			
			renderInfo.MultiplyTransform(this, m_camera.Matrix);
			// The clear happens after the camera transform is applied, inside the pushed scope.
			if (drawTransparentBackgroundMenuItem.Checked)
				renderInfo.Clear(this, Color.Transparent);
			else
				renderInfo.Clear(this, Color.White);
			
			// The reference is drawn before the document, so the document always paints over it.
			if (m_referenceDoc != null && showReferenceMenuItem.Checked)
			{
				m_referenceDoc.Draw(renderInfo, true);
			}
			
			doc.Draw(renderInfo, true);
			
			// Has exceptions changed - then update exception controls.
			if (doc.Calculator.Exceptions.Count > 0)
			{
				// Every frame that has exceptions restamps the time and copies them into the
				// control, so the list stays current while errors keep happening.
				m_exceptionTime = Environment.TickCount;
				this.m_exceptionControl.Exceptions = doc.Calculator.Exceptions.Copy();
				m_exceptionControl.RefreshData();
			}
			// Clear exception timer after 4 seconds
			else if (this.m_exceptionControl.Exceptions != null && this.m_exceptionControl.Exceptions.Count > 0)
			{
				// Cleared only after 4000 ms without any exception: if one was last seen at tick
				// 10000, the list stays until the first paint after tick 14000.
				if (Environment.TickCount - m_exceptionTime > 4000)
				{
					this.m_exceptionControl.Exceptions = new ExpressionExceptionCollection();
					this.m_exceptionControl.RefreshData();
				}
			}
			renderInfo.PopTransform("Quarino");

			if (drawReferencePointsMenuItem.Checked)
			{
                Utils.DrawCameraReferencePoints(renderInfo, m_camera.Matrix, Color.Blue, this.m_renderBox, this.m_toolManager.Viewport);
			}

			// Quickfixes to setup tool manager
			m_toolManager.Viewport = viewport;
			SetupToolManagerHelper toolSetup = new SetupToolManagerHelper();
			toolSetup.Step1_SetControl(m_renderBox);
			toolSetup.Step2_SetQuarinoTool(m_toolManager.Tool, new Matrix());
			toolSetup.Step3_SetQuarino(this);
			toolSetup.Step4_SetCameraTransform(m_camera.Matrix);
			toolSetup.Step5_SetWorkAreaFitStandardSize();
			toolSetup.Step6_SetToolMatrix(m_toolManager);
			// Tool overlay is drawn last so handles appear on top of the figure.
			this.m_toolManager.Draw(renderInfo);

			// AntiGrain draws into its own surface, which is copied into the back buffer here
			// before the buffer is shown.
			if (m_useAntigrain)
				m_agg.Render(m_backBuffer.Item);

			Control renderControl = m_renderBox;
			// The GL control gets the bitmap directly; any other control goes through the helper,
			// which shows a checkerboard behind transparent pixels when that view option is on.
			if (renderControl is RenderGLControl)
			{
				((RenderGLControl) renderControl).DrawBuffer(m_backBuffer.Item);
			}
			else
			{
				// Flicker free drawing technique - draw everything in a bitmap, then draw the bitmap on screen
				RenderPictureHelper renderPicture = new RenderPictureHelper();
				
				renderPicture.Step1_SetPicture(m_backBuffer.Item);
				renderPicture.Step2_SetControl(this.m_renderBox);
				renderPicture.Step3_SetOutput(e.Graphics, false);
				if (drawTransparentBackgroundMenuItem.Checked)
					renderPicture.Step4_SetCheckboardBackground();
				else
					renderPicture.Step4_SetBackColor(Color.Black);
				renderPicture.Step5_Render();
			}
			m_isPainting = false;
		}

		/// <summary>
		/// The setter swaps the object that painting, hit testing and the camera tool use.
		/// </summary>
		public MatrixElement Camera
		{
			get
			{
				return m_camera;
			}
			set
			{
				m_camera = value;
			}
		}

		/// <summary>
		/// Pairs with Pictures.Open in QuarinoForm_Load.
		/// </summary>
		private void QuarinoForm_Closed(object sender, System.EventArgs e)
		{
			Pictures.Close();
		}

		/// <summary>
		/// When the point or switch control is showing, the draw order list is hidden, so the tool
		/// and the variable selection are left alone and only a repaint happens.
		/// </summary>
		private void drawOrderControl_SelectedDrawOperationChanged(object sender, System.EventArgs evt)
		{
			QuarinoDocument doc = this.QuarinoDocument;
			IDrawOperation op = m_drawOrderControl.SelectedDrawOperation;
			if (this.m_drawOrderControl.Visible)
			{
				RefreshSelectedTool();
				if (op != null)
				{
					// Selecting a draw operation also selects its variable and offers it to the
					// actions control; a cleared selection only refreshes the variable display.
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
		/// Replaces the document with a new empty one and resets the file name, undo history and
		/// tool; called for New, Skeletonizer and New Based On, and at the end of the constructor.
		/// </summary>
		public void InitDocument()
		{
			// Switch to design modus
			if (Modus == QUARINO_MODUS.TEST)
				GotoModus(QUARINO_MODUS.DESIGN);
			
			// First null document
			m_doc = null;
			// Fields are cleared before the collection so the old document and undo history are no
			// longer referenced when it runs.
			m_originalData = null;
			m_undoManager = null;
			
			// Force garbage collection to clean up
			System.GC.Collect();
			
			// Then create new document
			QuarinoDocument = new QuarinoDocument(this.m_timeServer, this.m_renderBox, null);
			// The new document is bound to the render box, and the tool manager is pointed at the
			// same control.
			m_toolManager.Control = this.m_renderBox;

			// Update state
			this.toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.SELECTION);
			// A new undo manager needs its event handler attached again, or the title would stop
			// showing undo positions.
			this.m_undoManager = new UndoManager();
			this.m_undoManager.AddedUndoAction += new EventHandler(m_undoManager_AddedUndoAction);
			// A null file name makes RefreshTitle show the untitled caption.
			this.m_filename = null;
			this.m_variableSetControl.App = this;
			this.m_variableSetControl.RefreshData();
			this.m_drawOrderControl.App = this;
			this.actionsControl.RefreshData();
			// Tool is set to SELECTION above and RefreshSelectedTool then starts the matching tool
			// on the new document.
			RefreshTitle();
			RefreshSelectedTool();
		}
		
		/// <summary>
		/// Chooses an editing tool from the type of the selected draw operation's Tag; the first
		/// matching test wins, so an object implementing several interfaces gets the earliest tool
		/// listed.
		/// </summary>
		private void RefreshDrawOperationTool()
		{
			// Nothing is started with no selection; RefreshSelectedTool has already ended the
			// previous tool, so no tool is active then.
			if (this.m_drawOrderControl.SelectedDrawOperation == null)
				return;
			object element = this.m_drawOrderControl.SelectedDrawOperation.Tag;
			QuarinoDocument doc = this.QuarinoDocument;
			ITool tool = null;
			
			
			if (element is IRectangle)
			{
				tool = new RectangleTool(this.m_toolManager) {Rectangle = (IRectangle) element};
			}
			else if (element is ILine)
			{
				tool = new LineTool() {Line = (ILine) element};
			}
			else if (element is ICurve)
			{
				tool = new CurveTool(this.m_toolManager) {Curve = (ICurve) element};
			}
			else if (element is IPos)
			{
				tool = new PointTool() {Point = (IPos) element};
			}
			else if (element is MatrixElement)
			{
				tool = new MatrixDrawingTool(doc, false) {Matrix = (MatrixElement) element};
			}
			else if (element is ControlPointCollection)
			{
				tool = new ControlPointsTool(doc) {ControlPoints = (ControlPointCollection) element};
			}
			else if (element is ControlBoneCollection)
			{
				tool = new ControlBonesTool() {ControlBones = (ControlBoneCollection) element};
			}
			else if (element is SwitchElement)
			{
				tool = new SwitchTool(doc) {Switch = (SwitchElement) element};
			}
			else if (element is SwitchCollection)
			{
				tool = new SwitchTool(doc) {SwitchCollection = ((SwitchCollection) element) };
			}
			
			// A Tag of any type not listed leaves tool null, and null is what StartTool then
			// receives.
			this.m_toolManager.StartTool(tool);
		}
		
		/// <summary>
		/// Shows the exception picked in the exception list inside the variable set control.
		/// </summary>
		private void exceptionControl_GoToException(object sender, System.EventArgs evt)
		{
			ExpressionException expression = m_exceptionControl.SelectedException;
			this.m_variableSetControl.DisplayException(expression);
		}
		
		/// <summary>
		/// Close raises the Closing event, where the save logic can still cancel it.
		/// </summary>
		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		
		private void saveMenuItem_Click(object sender, System.EventArgs e)
		{
			m_saveLogicManager.Required_Save();
		}
		
		/// <summary>
		/// Switches between editing and running. The selected draw operation is remembered by its
		/// path because the document object is swapped, and the same path is looked up again in the
		/// new document at the end.
		/// </summary>
		public void GotoModus(QUARINO_MODUS modus)
		{
			string selectedOpPath = null;
			if (this.m_drawOrderControl.SelectedDrawOperation != null)
				selectedOpPath = this.m_doc.DrawOrderManager.PathOf(m_drawOrderControl.SelectedDrawOperation);
			
			if (modus == QUARINO_MODUS.DESIGN)
			{
				// Leaving a run stops the webcam and restores the copy taken when the run started;
				// calling this while already in DESIGN finds m_originalData null and keeps the
				// current document.
				WebcamFunction.Stop();
				m_modus = QUARINO_MODUS.DESIGN;
				this.BackColor = Color.WhiteSmoke;
				this.ForeColor = Color.Black;
				if (m_originalData != null)
				{
					this.QuarinoDocument = m_originalData;
					m_originalData = null;
				}
				
				this.m_exceptionControl.Exceptions = new ExpressionExceptionCollection();
				this.m_exceptionControl.Visible = false;
				this.actionsControl.Visible = true;
				// Time is stopped and reset to zero, and expressions become editable again.
				this.timer.Enabled = false;
				// Disable time
				m_timeServer.Start = 0;
				m_timeServer.Current = 0;
				this.m_variableSetControl.ChangeExpressions = true;
				this.toolModeToolbar.GotoDesign();
				this.runMenuItem.Text = Language.Quarino.RUN;
				this.importMenuItem.Enabled = true;
				this.importPhotoshopMenuItem.Enabled = true;
			}
			else if (modus == QUARINO_MODUS.TEST)
			{
				m_modus = QUARINO_MODUS.TEST;
				QuarinoDocument doc = this.QuarinoDocument;
				// Copy document to original data
				m_originalData = (QuarinoDocument) doc.Copy();
				
				// Run document in order to show any exceptions
				doc.RunExpressions = true; 
				// With exceptions the document falls back to not running expressions, and the
				// errors go straight to the exception control.
				if (doc.Calculator.Exceptions.Count != 0)
				{
					doc.RunExpressions = false; // set back to false
					m_exceptionControl.Exceptions = doc.Calculator.Exceptions;
					m_exceptionControl.RefreshData();
				}
				
				// Will disable editing
				this.BackColor = Color.DarkGray;
				
				this.m_exceptionControl.Exceptions = doc.Calculator.Exceptions;
				this.m_exceptionControl.Visible = true;
				this.actionsControl.Visible = false;
				this.timer.Enabled = true;
				// Enable Time
				long startTime = Environment.TickCount;
				this.m_timeServer.Previous = startTime;
				m_timeServer.Start = startTime;
				this.m_timeServer.Current = startTime;
				this.m_variableSetControl.ChangeExpressions = false;
				this.toolModeToolbar.GotoRun();
				this.runMenuItem.Text = Language.Quarino.STOP_RUNNING;
				this.importMenuItem.Enabled = false;
				this.importPhotoshopMenuItem.Enabled = false;
			}
			// Editing commands are only available in DESIGN.
			this.editMenuItem.Enabled = modus == QUARINO_MODUS.DESIGN;

			// Change apps to IQuarino, so textboxes will become
			// color changing textboxes.
			this.m_variableSetControl.App = this;
			this.m_drawOrderControl.App = this;
			
			// Refresh apps
			QuarinoHelper helper = new QuarinoHelper(this, null);
			// Refreshes every panel against the current document, which may just have been
			// swapped.
			helper.RefreshEverything();

			if (selectedOpPath != null)
				this.m_drawOrderControl.SelectedDrawOperation = this.m_doc.DrawOrderManager.FindByPath(selectedOpPath);
			RefreshSelectedTool();
		}
		
		/// <summary>
		/// Loads a file into a new document; if reading throws, the previous document and run copy
		/// are put back and the error is shown in a message box.
		/// </summary>
		public void Open(string file)
		{
			// Backup data while testing data
			QuarinoDocument oldDoc = this.QuarinoDocument;
			QuarinoDocument oldOriginal = m_originalData;
			// Test file
			this.QuarinoDocument = new QuarinoDocument(this.m_timeServer, this.m_renderBox, null);
			QuarinoDocument newDoc = this.QuarinoDocument;
			// m_originalData is cleared so the GotoModus call below keeps the loaded document
			// instead of swapping back a copy from an earlier run.
			m_originalData = null;
			
			this.Cursor = Cursors.WaitCursor;
			// The extension alone decides the format: names ending in ".stk" go through the Pivot
			// reader, everything else through the document's own reader.
			bool isPivotFormat = file.EndsWith(".stk");
			try
			{
                if (isPivotFormat) // Load an Pivot model
                {
                    QuarinoDocument dataFile = PivotReader.FromFile(file);

                    // The Pivot data is wrapped in a new document bound to the time server and
                    // render box, which replaces the one created above.
                    this.m_doc = new QuarinoDocument(this.m_timeServer, this.m_renderBox, dataFile);
                }
                else // Load an Quarino model
                {
                    newDoc.ReadFromFile(file);
                }
				
				// Force garbage collection to clean up
                m_undoManager.Clear();
                System.GC.Collect();

                // If it was sucessful update data
                m_filename = file;
				GotoModus(QUARINO_MODUS.DESIGN);
			}
			catch (Exception e)
			{
				// Restore old values if file was reading unsuccessfull.
				this.QuarinoDocument = oldDoc;
				m_originalData = oldOriginal;
				MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			this.Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// The save logic may refuse, for example when the user cancels; then no dialog is shown.
		/// </summary>
		private void openMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueOpen())
			{
				OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = FileFilter.CARTOON_FIGURE_FILTER;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					Open(dialog.FileName);
				}
			}
		}

		/// <summary>
		/// Writes the document to the given name and returns whether it worked; failures are shown
		/// in a message box and give false.
		/// </summary>
		public bool SaveDocument(string filename)
		{
			QuarinoDocument doc = m_doc;

			bool success = false;

			// During a run the copy from before the run is saved, not the running document.
			if (Modus == QUARINO_MODUS.TEST) doc = m_originalData;

			FileStream fileStream = null;
			try
			{
				doc.SaveToFile(filename);
				success = true;

				// A successful save also empties the undo history.
				m_undoManager.Clear();
				System.GC.Collect();
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return success;
		}
		
		private void saveAsMenuItem_Click(object sender, System.EventArgs e)
		{
			m_saveLogicManager.Required_SaveAs();
		}
		
		/// <summary>
		/// InitDocument only runs if the save logic allows discarding the current document.
		/// </summary>
		private void newMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueNew())
			{
				InitDocument();
			}
		}
		
		
		private void aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			global::Stickman.AboutForm dialog = new global::Stickman.AboutForm();
			dialog.ShowDialog();
		}
		
		/// <summary>
		/// Adds one new element as a single undoable step: it gets a fresh name from the calculator
		/// for its type, is added as a variable, gets its standard draw operation, and is selected.
		/// </summary>
		public void NewElement(IVariable var, string type)
		{
			// Perform the action
			QuarinoDocument doc = this.QuarinoDocument;

			var.Name = doc.Calculator.GenerateNewName(type);
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Stickman.ADD + " '" + var.Name + "'");
			
			// The tool is switched to SELECTION before the element is added, so the new element
			// can be selected in the draw order list.
			this.toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.SELECTION);
			
			QuarinoHelper helper = new QuarinoHelper(this, action);
			helper.AddVariable(var);
			IDrawOperation drawOp = DrawOrderManager.GetStandardDrawOperation(var);

			// Insert after selection
			IDrawOperation selOp = this.m_drawOrderControl.SelectedDrawOperation;
			// With Insert After checked, the new operation goes into the selected operation's
			// parent collection at index + 1, so if the selection is third in its group the new
			// one becomes fourth; otherwise it goes to the document's draw order with index -1.
			if (this.insertAfterCheckBox.Checked && selOp != null)
			{
				// Add brush reference if possible
				if (var is GradientBrushElement && selOp.Tag is IFillShape && (m_doc.ReferenceManager.GetReference(selOp.Tag, "Brush") == null))
				{
					// Only offered for a gradient brush when the selected shape has a fill and no
					// Brush reference yet; saying yes adds both the reference and the expression
					// linking the two Brush properties to the same undo action.
					if (MessageBox.Show(this, "Do you want to connect the gradient brush to '" + selOp.Tag.Name + "'?", "Connect Gradient Brush", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						Reference reference = new Reference(selOp.Tag, "Brush", var, "Brush");
						helper.AddReference(reference);
						helper.AddExpression(selOp.Tag.Name + ".Brush", var.Name + ".Brush");
					}
				}

				DrawOperationCollection coll = doc.DrawOrderManager.GetParent(selOp);
				int index = coll.IndexOf(selOp);
				helper.AddDrawOperation(drawOp, coll, index + 1);
			}
			else
			{
				helper.AddDrawOperation(drawOp, doc.DrawOrderManager, -1);
			}
			
			helper.SelectVariable(var);
			helper.SelectDrawOperation(drawOp);
			helper.Refresh();
			// The action is recorded only after helper.Refresh, once all sub-steps are in it.
			this.m_undoManager.AddUndo(action);
		}
		
		private void toolBar_NewElement(object sender, QuarinoToolbar.ElementEventargs evt)
		{
			IVariable element = evt.Element;
			NewElement(element, evt.Type);
		}
		
		/// <summary>
		/// Adds a variable from the toolbar with no draw operation, unlike NewElement, and without
		/// changing the tool.
		/// </summary>
		private void toolBar_NewVariable(object sender, QuarinoToolbar.ElementEventargs evt)
		{
			IVariable element = evt.Element;
			QuarinoDocument doc = this.QuarinoDocument;
			element.Name = doc.Calculator.GenerateNewName(evt.Type);
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Stickman.ADD + " '" + element.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(this, action);
			helper.AddVariable(element);
			
			if (this.DrawOrderControl.SelectedDrawOperation != null)
			{
				// Add brush reference if possible
				if (element is BrushElement && this.DrawOrderControl.SelectedDrawOperation.Tag is IFillShape && (m_doc.ReferenceManager.GetReference(DrawOrderControl.SelectedDrawOperation.Tag, "Brush") == null))
				{
					// Offered only when the selected shape has a fill and no Brush reference yet;
					// on yes the new brush takes over the shape's current brush.
					if (MessageBox.Show(this, "Do you want to connect the brush to '" + DrawOrderControl.SelectedDrawOperation.Tag.Name + "'?", "Connect Brush", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						Reference reference = new Reference(DrawOrderControl.SelectedDrawOperation.Tag, "Brush", element, "Brush");
						// Reset brush and recalculate
						IVariable newElement = element.Copy();
						((BrushElement) element).Brush = ((IFillShape) DrawOrderControl.SelectedDrawOperation.Tag).Brush;
						helper.ChangedVariable(newElement, element);
						helper.AddReference(reference);
					}
				}
			}
			helper.SelectVariable(element);
			helper.Refresh();
			m_undoManager.AddUndo(action);
		}
		
		private void QuarinoForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The save logic decides whether closing goes ahead; for example a cancelled save
			// prompt cancels the close.
			if (m_saveLogicManager.Required_CancelClose())
				e.Cancel = true;
		}
		
		/// <summary>
		/// Exactly one of the three left-panel tool controls becomes visible; passing any other
		/// control hides all three.
		/// </summary>
		private void ShowToolControl(Control control)
		{
			bool v1 = control == m_pointControl;
			bool v2 = control == m_drawOrderControl;
			bool v3 = control == m_switchControl;
			this.m_pointControl.Visible = v1;
			this.m_drawOrderControl.Visible = v2;
			this.m_switchControl.Visible = v3;
		}
		
		/// <summary>
		/// Edits made during a run are not recorded, since GotoModus(DESIGN) throws the running
		/// document away.
		/// </summary>
		public void AddUndo(IUndoAction undoAction)
		{
			if (m_modus == QUARINO_MODUS.DESIGN)
				m_undoManager.AddUndo(undoAction);
		}
		
		private void toolBar_StartPointTool(object sender, System.EventArgs evt)
		{
			RefreshSelectedTool();
		}
		
		private void toolBar_StartSwitchTool(object sender, System.EventArgs evt)
		{
			RefreshSelectedTool();
		}
		
		
		
		private void toolBar_StartBonesTool(object sender, System.EventArgs evt)
		{
			RefreshSelectedTool();
		}
		
		/// <summary>
		/// The flag tells RefreshSelectedTool that the point control changed itself, so it rebuilds
		/// only the tool.
		/// </summary>
		private void pointControl_SelectedControlPointCollectionChanged(object sender, ControlPointCollectionEventArgs evt)
		{
			m_updatingtool = true;
			RefreshSelectedTool();
			m_updatingtool = false;
		}
		
		private void toolBar_StartCameraTool(object sender, System.EventArgs evt)
		{
			RefreshSelectedTool();
		}
		
		/// <summary>
		/// Advances the time server once per tick during a run. The first tick after a reset to
		/// zero measures from now; otherwise from the previous Current. For example, with all
		/// values set to tick 5000 by GotoModus, a tick at 5050 gives Previous 5000 and Current
		/// 5050, a 50 ms step for this frame.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			if (m_timeServer.Current == 0)
			{
				this.m_timeServer.Previous = Environment.TickCount;
			}
			else
			{
				this.m_timeServer.Previous = this.m_timeServer.Current;
			}
			m_timeServer.Current = Environment.TickCount;
			
			// Do not disable when doing tool operation - disable when doing calculations
			if (! m_toolManager.IsDoingSomething)
				RefreshGraphics();

			// Previous is made equal to Current after the frame, so any other repaint before the
			// next tick sees no time step.
			m_timeServer.Previous = this.m_timeServer.Current;
		}
		
		/// <summary>
		/// Only in switch mode, and only for a non-null collection, does a new switch tool start; a
		/// repaint follows in switch mode either way.
		/// </summary>
		private void switchControl_SelectedSwitchCollectionChanged(object sender, SwitchCollectionEventArgs evt)
		{
			if (this.toolModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.SWITCH)
			{
				if (evt.Switches != null)
				{
					SwitchTool tool = new SwitchTool(this.QuarinoDocument);
					tool.SwitchCollection = evt.Switches;
					this.m_toolManager.StartTool(tool);
				}
				RefreshGraphics();
			}
		}
		
		/// <summary>
		/// Toggles between running and editing.
		/// </summary>
		private void runMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_modus == QUARINO_MODUS.TEST)
			{
				GotoModus(QUARINO_MODUS.DESIGN);
			}
			else if (m_modus == QUARINO_MODUS.DESIGN)
			{
				GotoModus(QUARINO_MODUS.TEST);
			}
		}
		
		/// <summary>
		/// Sets fixed English texts, while GotoModus sets the localized run and stop texts.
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
		/// Enables Undo and Redo only when the manager has an action in that direction and puts the
		/// action's description into the item text.
		/// </summary>
		private void editMenuItem_Popup(object sender, System.EventArgs e)
		{
			IUndoAction lastUndoAction = m_undoManager.LastAction;
			IUndoAction nextUndoAction = m_undoManager.NextAction;
			undoMenuItem.Enabled = lastUndoAction != null;
			redoMenuItem.Enabled = nextUndoAction != null;
			if (lastUndoAction != null)
				undoMenuItem.Text = Language.Menu.UNDO + " " + lastUndoAction.Description;
			else 
				undoMenuItem.Text = Language.Menu.UNDO;
				
			if (nextUndoAction != null)
				redoMenuItem.Text = Language.Menu.REDO + " " + nextUndoAction.Description;
			else 
				redoMenuItem.Text = Language.Menu.REDO;
			
		}
		
		/// <summary>
		/// Only in DESIGN; after undoing, the title is rebuilt and the undo position and the undone
		/// action's description are appended.
		/// </summary>
		private void undoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (Modus == QUARINO_MODUS.DESIGN) 
			{
				IUndoAction action = m_undoManager.LastAction;
				if (action != null)
				{
					m_undoManager.Undo();
					RefreshTitle();
					Text += " - " + m_undoManager.PositionText + " - " + Language.Menu.UNDO + " " + action.Description;
				}
			}
		}
		
		private void redoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (Modus == QUARINO_MODUS.DESIGN) 
			{
				IUndoAction action = this.m_undoManager.NextAction;
				if (action != null)
				{
					m_undoManager.Redo();
					RefreshTitle();
					Text += " - " + m_undoManager.PositionText + " - " + Language.Menu.REDO + " " + action.Description;
				}
			}
		}
		
		

		
		/// <summary>
		/// The old camera is copied before the reset, so the action can bring back the previous
		/// view on undo.
		/// </summary>
		private void resetCameraMenuItem_Click(object sender, System.EventArgs e)
		{
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Stickman.RESET_CAMERA_TOOL);
			QuarinoHelper helper = new QuarinoHelper(this, action);
			MatrixElement oldCamera = (MatrixElement) m_camera.Copy();
			// The reset uses the same (360,288) center as QuarinoForm_Load. The prior camera copy
			// lets undo bring back the old view.
			m_camera.Offset = new PointF(360.0f,288.0f);
			m_camera.Rotate = 0.0f;
			m_camera.Scale = new PointF(1.0f, 1.0f);
			m_camera.Shear = new PointF(0.0f, 0.0f);
			helper.ChangedCamera(oldCamera, m_camera);
			helper.Refresh();
			m_undoManager.AddUndo(action);
		}
		
		
		/// <summary>
		/// Every tool edit in DESIGN gets a sub-action that refreshes the selected tool, so undoing
		/// or redoing it also brings the tool back in line with the document; edits during a run
		/// are dropped.
		/// </summary>
		private void m_toolManager_Changed(object sender, UndoActionEventArgs evt)
		{
			if (m_modus == QUARINO_MODUS.DESIGN)
			{
				// Add update selected tool.
				evt.UndoAction.AddSubAction(new RefreshToolSubAction(this));
				m_undoManager.AddUndo(evt.UndoAction);
			}
		}
		
		private void showReferenceMenuItem_Click(object sender, System.EventArgs e)
		{
			this.showReferenceMenuItem.Checked = ! this.showReferenceMenuItem.Checked;
			RefreshGraphics();
		}
		
		/// <summary>
		/// Loads a reference drawn behind the document: a ".quarino" file is read as a document,
		/// and any other file is loaded as an image wrapped in a new document with one bitmap. A
		/// failure is logged and the previous reference stays.
		/// </summary>
		private void referenceMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Quarino (*.quarino)|*.quarino|Picture|*.png;*.jpg;*.bmp;*.gif;*.tif;*.jpeg";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				try 
				{
					QuarinoDocument doc = new QuarinoDocument(this.m_timeServer, this.m_renderBox, null);
					if (dialog.FileName.EndsWith(".quarino"))
					{
						doc.ReadFromFile(dialog.FileName);

						m_referenceDoc = doc;
					}
					else
					{
						
						// Import image as new bitmap
						BitmapElement bitmap = new BitmapElement();
						// The image is copied into a new Bitmap and the file-backed one is
						// disposed, because a GDI+ Bitmap made from a file keeps that file open
						// while it exists.
						Bitmap tempBitmap = new Bitmap(dialog.FileName);
						int width = tempBitmap.Width;
						int height = tempBitmap.Height;
						bitmap.Image = new Bitmap(tempBitmap);
						tempBitmap.Dispose();
						bitmap.SourceRectangle = new RectangleF(0, 0, width, height);
						// Destination points are top-left, top-right and bottom-left corners
						// centred on the origin; for a 200 by 100 image they are (-100,-50),
						// (100,-50) and (-100,50).
						bitmap.DestPoints = new PointCollection(new PointF[] { new PointF(-width / 2.0f, -height / 2.0f), new PointF(width / 2.0f, -height / 2.0f), new PointF(-width / 2.0f, height / 2.0f) }); 
						bitmap.Name = "bitmap1";
						doc.Calculator.AddNew(bitmap);
						
						// Add new 'bitmap1' variable
						IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(bitmap);
						doc.DrawOrderManager.AddChild(op);
						
						// Set current reference document
						m_referenceDoc = doc;
					}
					// Expressions are switched on for whichever document was just built.
					m_referenceDoc.RunExpressions = true;
				}
				catch (Exception exc)
				{
					Development.Error(exc);
				}
				RefreshGraphics();
			}
		}
		
		
		/// <summary>
		/// Starts the placement tool on the document's Placement matrix, as the PLACING branch of
		/// RefreshSelectedTool does, but without changing the visible tool control.
		/// </summary>
		private void toolBar_StartPlacingTool(object sender, System.EventArgs evt)
		{
			QuarinoDocument doc = this.QuarinoDocument;
			MatrixDrawingTool but = new PlacementTool(doc,true);
			but.Matrix = doc.Placement;
			this.m_toolManager.StartTool(but);
			RefreshGraphics();

		}
		
		/// <summary>
		/// The dialog works on the document and the current point path; on OK the chosen key
		/// control manager is copied into the document and the point control is redrawn.
		/// </summary>
		private void keyControlMenuItem_Click(object sender, System.EventArgs e)
		{
			QuarinoDocument doc = this.QuarinoDocument;
			KeyControlForm frm = new KeyControlForm();
			frm.ControlPointPath = m_pointControl.Path;
			frm.Doc = doc;
			if (frm.ShowDialog() == DialogResult.OK)
			{
				doc.KeyControlManager = frm.SelectedKeyControlManager.Copy();
				m_pointControl.DisplayDocument(doc);
			}
		}
		
		/// <summary>
		/// Key Control is only enabled while the point control is showing and has a point
		/// collection selected.
		/// </summary>
		private void toolsMenuItem_Popup(object sender, System.EventArgs e)
		{
			keyControlMenuItem.Enabled = this.m_pointControl.Visible && this.m_pointControl.SelectedPointsControl != null;
		}
		
		/// <summary>
		/// In DESIGN every request repaints. During a run repaint only happens while a tool is
		/// busy, because timer_Tick skips repainting then; time is advanced here in the same way as
		/// in timer_Tick.
		/// </summary>
		private void m_toolManager_RequestDrawing(object sender, System.EventArgs evt)
		{
			if (Modus == QUARINO_MODUS.DESIGN)
				RefreshGraphics();
			else if(m_toolManager.IsDoingSomething)
			{
				if (m_timeServer.Current == 0)
				{
					this.m_timeServer.Previous = Environment.TickCount;
				}
				else
				{
					this.m_timeServer.Previous = this.m_timeServer.Current;
				}
				
				m_timeServer.Current = Environment.TickCount;
				RefreshGraphics();
				this.m_timeServer.Previous = this.m_timeServer.Current;
			}
		}

		private void toolToolbar_SelectedModusChanged(object sender, System.EventArgs evt)
		{
			RefreshGraphics();
		}
		
		private void drawOrderControl_SelectVariable(object sender, DrawOrderControl.SelectVariableEventArgs evt)
		{
			this.m_variableSetControl.SelectVariable(evt.Name, true);
		}
		
		/// <summary>
		/// Opens the documentation page under the program folder if that file exists, and does
		/// nothing otherwise.
		/// </summary>
		private void documentationMenuItem_Click(object sender, System.EventArgs e)
		{
			string file = Application.StartupPath +  @"\quarinodoc\doc.html";
			if (File.Exists(file))
			{
				Process.Start(file);
			}
		}
		
		public void RefreshVariables()
		{
			m_variableSetControl.RefreshData();
		}
		
		private void drawEffectsMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawEffectsMenuItem.Checked = ! this.drawEffectsMenuItem.Checked;
			RefreshGraphics();
		}
		
		/// <summary>
		/// Selects whatever was clicked: the cursor position is converted from control to drawing
		/// coordinates and then through the camera into document coordinates before the hit test.
		/// </summary>
		private void m_toolManager_SelectElement(object sender, System.EventArgs e)
		{
			Point p = m_renderBox.PointToClient(Cursor.Position);
			PointF pf = new PointF(p.X,p.Y);
			// Convert to standard coordinate (center in 360,288) before converting to drawing points.
			PointF stpf = m_toolManager.PointToStandardCenterFromControl(pf);
			pf = m_toolManager.PointToDrawingFromControl(pf);
			// Correct with camera
			pf = m_camera.PointToChild(pf);
			
			IDrawOperation hit = this.QuarinoDocument.TestHit(pf.X,pf.Y);
			// A click on empty space keeps the current tool and selection.
			if (hit == null)
				return;
			
			// A hit switches to SELECTION and selects both the draw operation and its variable
			// before the tool is rebuilt for it.
			toolModeToolbar.ChangeTool(QuarinoModeToolbar.TOOL_TYPE.SELECTION);
			m_drawOrderControl.SelectedDrawOperation = hit;
			m_variableSetControl.SelectVariable(hit.Tag.Name, true);
			
			RefreshSelectedTool();
		}
		
		private void drawReferencePointsMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawReferencePointsMenuItem.Checked = ! this.drawReferencePointsMenuItem.Checked;
			RefreshGraphics();
		}
		
		private void southPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		/// <summary>
		/// The toolbar has already changed its tool type; ChangeToolMode sets it again and
		/// refreshes the selection.
		/// </summary>
		private void toolModeToolbar_SwitchToolMode(object sender, System.EventArgs e)
		{
			ChangeToolMode(toolModeToolbar.ToolType);
		}

		private void toolModeToolbar_NewFile(object sender, System.EventArgs e)
		{
			// Toolbar buttons go through the menu items' PerformClick, so the same handlers and
			// save checks run as for the menu.
			this.newMenuItem.PerformClick();
		}

		private void toolModeToolbar_OpenFile(object sender, System.EventArgs e)
		{
			this.openMenuItem.PerformClick();
		}

		private void toolModeToolbar_SaveFile(object sender, System.EventArgs e)
		{
			this.saveMenuItem.PerformClick();
		}

		/// <summary>
		/// Failures to start the browser are logged rather than shown.
		/// </summary>
		private void helpHelpMenuItem_Click(object sender, System.EventArgs e)
		{
			try 
			{
				Process.Start("http://www.figureworks.example/tutorials.html");
			}
			catch (Exception exception)
			{
				Development.Error(exception);
			}
		}

		private void websiteMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("http://www.figureworks.example");
			}
			catch (Exception exception)
			{
				Development.Error(exception);
			}
		}

		private void toolModeToolbar_RunDebug(object sender, System.EventArgs e)
		{
			this.runMenuItem.PerformClick();
		}

		private void toolModeToolbar_Undo(object sender, System.EventArgs e)
		{
			this.undoMenuItem.PerformClick();
		}

		private void toolModeToolbar_Redo(object sender, System.EventArgs e)
		{
			this.redoMenuItem.PerformClick();
		}

		private void toolModeToolbar_Help(object sender, System.EventArgs e)
		{
			this.helpHelpMenuItem.PerformClick();
		}

		private void toolModeToolbar_Website(object sender, System.EventArgs e)
		{
			this.websiteMenuItem.PerformClick();
		}
		
		private void QuarinoForm_Resize(object sender, System.EventArgs e)
		{
			RefreshGraphics();
		}
		
		private void drawTransparentBackgroundMenuItem_Click(object sender, System.EventArgs e)
		{
			this.drawTransparentBackgroundMenuItem.Checked = ! this.drawTransparentBackgroundMenuItem.Checked;
			RefreshGraphics();
		}
		
		private void m_variableSetControl_SelectedVariableChanged(object sender, System.EventArgs e)
		{
			if (this.m_variableSetControl.SelectedVariable != null)
				this.actionsControl.AddVariable(m_variableSetControl.SelectedVariable);
		}
		
		/// <summary>
		/// Shows file information for the working document; during a run that is the running
		/// document, not the saved copy.
		/// </summary>
		private void fileInfoMenuItem_Click(object sender, System.EventArgs e)
		{
			FileInfoForm frm = new FileInfoForm();
			frm.Doc = m_doc;
			frm.ShowDialog();
		}
		
		/// <summary>
		/// Resets the document's Placement matrix to the identity as one undo action; the sub-undo
		/// keeps copies of the old and the new matrix, and a refresh sub-action repaints on undo
		/// and redo. Does nothing during a run.
		/// </summary>
		private void resetPlacementMenuItem_Click(object sender, System.EventArgs e)
		{
			if (Modus == QUARINO_MODUS.DESIGN)
			{
				UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.RESET_PLACEMENT_TOOL);
				MatrixElement camera = m_doc.Placement;
				MatrixElement oldCamera = (MatrixElement) camera.Copy();
				camera.Offset = new PointF(0.0f,0.0f);
				camera.Rotate = 0.0f;
				camera.Scale = new PointF(1.0f, 1.0f);
				camera.Shear = new PointF(0.0f, 0.0f);
				action.AddSubUndo(new ChangePlacementSubUndo(this, oldCamera, (MatrixElement) camera.Copy()));
				action.AddSubAction(new RefreshGraphicsSubAction(this));
				m_undoManager.AddUndo(action);
				RefreshGraphics();
			}
		}
		
		/// <summary>
		/// Changes the tool mode; in SELECTION the draw order list is reloaded and the variable of
		/// the still selected operation is selected again before the tool is rebuilt.
		/// </summary>
		private void ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE toolType)
		{
			toolModeToolbar.ChangeTool(toolType);
			if (toolModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.SELECTION)
			{
				m_drawOrderControl.RefreshData();
				IDrawOperation op = this.DrawOrderControl.SelectedDrawOperation;
				if (op != null)
				{
					m_variableSetControl.SelectVariable(op.Tag.Name, true);
				}
			}
			RefreshSelectedTool();
		}
		
		private void selectionMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.SELECTION);
		}
		
		private void controlPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.POINTS);
		}
		
		private void boneToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.BONES);
		}
		
		private void switchesMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.SWITCH);
		}
		
		private void cameraMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.CAMERA);
		}
		
		private void placementMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.PLACING);
		}

		private void colorToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeToolMode(QuarinoModeToolbar.TOOL_TYPE.COLOR);
		}

		private void deleteUnusedVariablesMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteUnusedVariablesAction.DeleteUnusedVariables(this);
		}

		/// <summary>
		/// Each new undo action is shown in the title together with the manager's position text.
		/// </summary>
		private void m_undoManager_AddedUndoAction(object sender, System.EventArgs e)
		{
			IUndoAction action = m_undoManager.LastAction;
			if (action != null)
			{
				RefreshTitle();
				Text += " - " + m_undoManager.PositionText + " - " + action.Description;
			}
		}

		private void centerPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void m_renderBox_Resize(object sender, System.EventArgs e)
		{
			RefreshGraphics();
		}

		private void optimizeDrawingMenuItem_Click(object sender, System.EventArgs e)
		{
			OptimizeDrawingAction.OptimizeDrawing(this);
		}

		/// <summary>
		/// Imports each Photoshop layer that has a bitmap as an image element, all inside one undo
		/// action that is rolled back if anything throws.
		/// </summary>
		private void importPhotoshopMenuItem_Click(object sender, System.EventArgs e)
		{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "Photoshop (*.psd)|*.psd";
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					UndoSubUndoListAction action = new UndoSubUndoListAction("Import Photoshop Layers");
					QuarinoHelper helper = new QuarinoHelper(this, action);
					
					bool replaceLayers = false;
					bool hasBeenAsked = false;
					
					try
					{
						Document doc = new Document(dialog.FileName);
						int width = doc.Size.X;
						int height = doc.Size.Y;
						foreach (Layer layer in doc.Layers)
						{
							Bitmap image = layer.Bitmap;
							if (image != null)
							{
								// Element names come from the layer name plus "Image", checked by
								// GetValidName and then reduced by GetBaseName.
								string name = Utils.GetValidName(layer.Name) + "Image";
								name = Utils.GetBaseName(name);
								bool nameIsUsed = ! (m_doc.Calculator[name] == null);
								bool nameIsUsedByBitmap = nameIsUsed && m_doc.Calculator[name] is ImageElement;
								string newName = name;
								
								// The replace question is asked at most once per import, on the
								// first name that already belongs to an image element, and never
								// for the name "LayerImage"; the answer then applies to all later
								// clashes.
								if (name != "LayerImage" && (nameIsUsed == true && hasBeenAsked == false && nameIsUsedByBitmap == true))
								{
									if (MessageBox.Show("Do you want to replace the existing layers with the new layers?", "Import Photoshop Layers", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
										replaceLayers = true;
									else
										replaceLayers = false;
									hasBeenAsked = true;
								}
								
								// A used name gets a new generated name, which is only needed when
								// the new element is added rather than replacing the old one.
								if (nameIsUsed) 
									newName = m_doc.Calculator.GenerateNewName(name);
								
								if (nameIsUsed && nameIsUsedByBitmap != false && replaceLayers == true)
								{
									ImageElement bitmap = (ImageElement) m_doc.Calculator[name];
									IVariable element = bitmap.Copy();
									bitmap.Image = image;
									// Layers are placed relative to the canvas centre: in an 800
									// by 600 file a layer at (100,50) gets X = 100 - 400 = -300
									// and Y = 50 - 300 = -250.
									bitmap.X = layer.Rectangle.X - (width / 2.0f);
									bitmap.Y = layer.Rectangle.Y - (height / 2.0f);
									// The copy taken before the change lets undo restore the
									// previous image and position.
									helper.ChangedVariable(element, bitmap);
								}
								else
								{
									ImageElement bitmap = new ImageElement();
									bitmap.Name = newName;
									bitmap.Image = image;
									bitmap.X = layer.Rectangle.X - (width / 2.0f);
									bitmap.Y = layer.Rectangle.Y - (height / 2.0f);
									helper.AddVariable(bitmap);
									IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(bitmap);
									helper.AddDrawOperation(op, m_doc.DrawOrderManager, -1);
								}
							}
						}
						helper.Refresh();
						m_undoManager.AddUndo(action);
					}
					catch (Exception exc)
					{
						// Undoes the sub-steps already recorded, so a failed import leaves no
						// partial layers behind.
						action.Undo();
						Development.Error(exc);
					}
				}
		}

		private void m_renderBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Any drag entering the render box is accepted as a move; DragOver then keeps the move
			// effect only when the data is text.
			e.Effect = DragDropEffects.Move;
		}

		private void m_renderBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Move;
		}

		private void m_renderBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text))
			{
				string text = (string) e.Data.GetData(DataFormats.Text);
				// The dropped text goes to the toolbar, which creates the element it names.
				this.toolBar.AddFromToolBox(text);
			}
		}

		private void attachGraphicsToSkeletonMenuItem_Click(object sender, System.EventArgs e)
		{
			CreateSkeletonAndAttachGraphicsAction.CreateSkeletonAndAttachGraphics(this);
		}

		/// <summary>
		/// Opened without a modal dialog, so several browsers can stay open next to the editor.
		/// </summary>
		private void objectBrowserMenuItem_Click(object sender, System.EventArgs e)
		{
			Form frm = new ObjectBrowserForm() {ObjectBrowserData = new QuarinoObjectBrowserData()};
			frm.Show();
		}

		private void cleanMatrixNodesMenuItem_Click(object sender, System.EventArgs e)
		{
			CleanMatrixNodesAction.CleanMatrixNodes(this);
		}

		private void createPensAndBrushes_Click(object sender, System.EventArgs e)
		{
			CreatePensAndBrushesAction.CreatePensAndBrushes(this);
		}

		private void m_renderBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void m_renderBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void m_renderBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void QuarinoForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_drawOrderControl.Focused)
			{}
			else if (m_toolManager.InputHelper.IsKeyDown(e.KeyCode))
			{}
		}

		private void QuarinoForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void m_toolManager_BeforeMouseDown(object sender, ToolManager.BeforeMouseDownEventArgs e)
		{
		}

		/// <summary>
		/// Tests the current figure in the walk form without touching the editor: a copy of the
		/// document is checked for walk compatibility and, if it passes, added to a temporary scene
		/// under the file's base name, or "untitled".
		/// </summary>
		private void walkToolMenuItem_Click(object sender, System.EventArgs e)
		{
            StickmanDocument tempDoc = new StickmanDocument();
			QuarinoDocument currentModel = (QuarinoDocument) this.QuarinoDocument.Copy();

			bool isCompatible = WalkAction.IsCompatible(currentModel);
			if (!isCompatible)
			{
				MessageBox.Show(this, "This figure is not compatible with walk tool.\r\nSee 'Walk Requirements' at the tutorials page at Figureworks home site.", "Figure is not compatible with walk tool", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				string filename = this.m_filename;
				string selectedFigure = "untitled";
				if (filename != null)
					selectedFigure = Path.GetFileNameWithoutExtension(filename);
					
				AddFigureAction.AddStickman(tempDoc, selectedFigure, filename, currentModel);
			
				WalkForm form = new WalkForm();
				form.Testing = true;
				form.StartFrame = 0;
				form.Doc = tempDoc;
				form.SelectedFigure = selectedFigure;
				// The walk form gets a copy of the design camera, so changes there do not move the
				// editor view.
				form.DesignCamera = this.m_camera.Copy() as MatrixElement;
				form.ShowDialog();
			}
		}

		/// <summary>
		/// The font and color editor works on a copy of the document in testing mode; nothing is
		/// written back.
		/// </summary>
		private void editFontsAndColorsToolMenuItem_Click(object sender, System.EventArgs e)
		{
			EditStickmanForm frm = new EditStickmanForm();
			frm.Doc = m_doc.Copy();
			frm.Testing = true;
			frm.ShowDialog();
		}

		private void m_drawOrderControl_CreateNewLayer(object sender, System.EventArgs e)
		{
			// A new layer is a new matrix element added through the same path as the toolbar, so
			// it also gets a generated name, an undo action and the Insert After rule.
			this.toolBar_NewElement(this, new QuarinoToolbar.ElementEventargs(new MatrixElement(), "matrix"));
		}

		/// <summary>
		/// Renames the variable behind the selected draw operation after asking for a new name;
		/// nothing happens when there is no selection or its name is not a calculator variable.
		/// </summary>
		private void m_drawOrderControl_RenameSelection(object sender, System.EventArgs e)
		{
			if (m_drawOrderControl.SelectedDrawOperation == null)
				return;
			
			string variable = m_drawOrderControl.SelectedDrawOperation.Tag.Name;
			
            if (m_doc.Calculator[variable] == null)
            {
                variable = null;
            }
			
			if (variable == null)
				return;

			IDrawOperation selectedOp = m_drawOrderControl.SelectedDrawOperation;
			string newName = InputBoxForm.InputBox(Language.Quarino.NEW_NAME + ": ", Language.Quarino.RENAME, variable);
			if (newName != null && newName.Trim() != "")
			{
				newName = newName.Trim();

				// Names must be letters followed by optional digits: "arm2" passes, while "2arm",
				// "left_arm" and "arm2b" are refused with a message.
				Regex r = new Regex("^[a-zA-Z]+[0-9]*$");
			
				if (! r.Match(newName).Success)
				{
					MessageBox.Show(Language.Quarino.INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE, Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else 
					Rename(selectedOp, variable, newName, this);
			}
		}

		/// <summary>
		/// Delegates to VariableSetControl.Rename with the selected operation, old name, new name
		/// and this form.
		/// </summary>
		private static void Rename(IDrawOperation selectedOp, string variable, string newName, IQuarino app)
		{
			VariableSetControl.Rename(selectedOp, variable, newName, app);
		}

		/// <summary>
		/// Opens the active tool's help browser as a dialog, titled with the tool's title, or tells
		/// the user that no tool is active.
		/// </summary>
		private void workAreaToolBox1_HowTo(object sender, System.EventArgs e)
		{
			if (this.m_toolManager.Tool != null)
			{
				Form frm = new ObjectBrowserForm() {ObjectBrowserData = this.m_toolManager.Tool.ObjectBrowserData(), Text = this.m_toolManager.Tool.Title};
				frm.ShowDialog();
			}
			else
			{
				MessageBox.Show("There are no tool selected.", "Can't Show Tool Howtos", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		
		private void newSceneMenuItem_Click(object sender, System.EventArgs e)
		{
			// Starts a second copy of this program with the "-stickman" argument; a failure to
			// start it is ignored.
			try
			{
				// -stickman stops a 10 second wait, because of sharing resources with stickman online 
				Process.Start(Application.ExecutablePath, "-stickman");
			}
			catch
			{
			}
		}

		/// <summary>
		/// Starts a new document from a library figure; as with the skeletonizer, InitDocument runs
		/// before the dialog, so cancelling leaves a new empty document.
		/// </summary>
		private void newBasedOnMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueNew())
			{
				this.InitDocument();

				AddStickmanForm frm = new AddStickmanForm();
				frm.Package = "[Offline Library]";
				if (frm.ShowDialog() == DialogResult.OK)
				{
					// The chosen figure is wrapped in a new document bound to the shared time
					// server and render box, and the panels are refreshed in the same order
					// InitDocument uses.
					this.m_doc = new QuarinoDocument(this.m_timeServer, this.m_renderBox, frm.SelectedStickman);

					// Change apps to IQuarino, so textboxes will become
					// color changing textboxes.
					this.m_variableSetControl.App = this;
					this.m_variableSetControl.RefreshData();
					this.m_drawOrderControl.App = this;
					this.actionsControl.RefreshData();
					RefreshTitle();
					RefreshSelectedTool();
				}
			}
		}

		/// <summary>
		/// Imports the chosen PNG files as image elements centred on the origin, all in one undo
		/// action; files that fail to load are listed in one message at the end.
		/// </summary>
		private void importPNGImagesMenuItem_Click(object sender, System.EventArgs e)
		{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "PNG Image (*.png)|*.png";
				dialog.Multiselect = true;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					string[] files = dialog.FileNames;

					UndoSubUndoListAction action = new UndoSubUndoListAction("Import PNG images");
					QuarinoHelper helper = new QuarinoHelper(this, action);

					string errorMsg = "";

					foreach (string file in files)
					{
						ImageElement element = new ImageElement();

						// Names keep only the letters of the file name: "My Arm 2.png" becomes
						// "MyArm", a name with no letters becomes "image", and GenerateNewName
						// then keeps it unique.
						string fileName = Path.GetFileNameWithoutExtension(file).Replace(" ", "");
						string name = "";
						for (int i = 0; i < fileName.Length; i ++)
						{
							if (Char.IsLetter(fileName[i])) name += fileName[i];
						}
						if (name == "") name = "image";
						element.Name = m_doc.Calculator.GenerateNewName(name);
						bool success = false;
						Bitmap image = null;
						try 
						{
							Bitmap tmp = new Bitmap(file);
							// The resolution is forced to 96 dpi before copying, and the copy lets
							// the file-backed bitmap be disposed, which closes the file.
							tmp.SetResolution(96, 96);
							image = new Bitmap(tmp);
							tmp.Dispose();
							success = true;
						}
						catch 
						{
						}
						if (! success)
						{
							errorMsg += "Import failed: " + Path.GetFileNameWithoutExtension(file) + "\r\n";
						}
						else 
						{
							element.Image = image;
							// Centring uses the element's size: a 200 by 100 image gets X = -100
							// and Y = -50.
							element.X = -0.5f * element.Width;
							element.Y = -0.5f * element.Height;
							helper.AddVariable(element);
							IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(element);
							helper.AddDrawOperation(op, m_doc.DrawOrderManager, -1);
						}
					}
					helper.Refresh();
					// The action is added even when every file failed.
					m_undoManager.AddUndo(action);

					if (errorMsg != "")
						MessageBox.Show(this, errorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
		}

		/// <summary>
		/// Switches to GDI+ drawing; the two items act as a radio pair.
		/// </summary>
		private void gdiMenuItem_Click(object sender, System.EventArgs e)
		{
			this.m_useAntigrain = false;
			this.gdiMenuItem.Checked = true;
			this.antigrainMenuItem.Checked = false;
			RefreshGraphics();
		}

		private void antigrainMenuItem_Click(object sender, System.EventArgs e)
		{
			this.m_useAntigrain = true;
			this.gdiMenuItem.Checked = false;
			this.antigrainMenuItem.Checked = true;
			RefreshGraphics();
		}

		private void toolModeToolbar_ObjectBrowser(object sender, System.EventArgs e)
		{
			objectBrowserMenuItem.PerformClick();
		}

		/// <summary>
		/// Writes the working document as an HTML page whose script draws it onto a 720 by 576
		/// canvas.
		/// </summary>
		private void html5MenuItem_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Html (*.html)|*.html";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				QuarinoDocument model = this.m_doc;
				
				// Numbers are written with the invariant culture, so the script gets "."
				// separators even though QuarinoForm_Load sets a comma culture.
				CultureInfo invariant = CultureInfo.InvariantCulture;
				string filename = dialog.FileName;
				
				JavascriptTagWriter writer = new JavascriptTagWriter(filename);
				JavascriptHelper helper = new JavascriptHelper(writer);
				
				writer.BeginTag("html");
				
				writer.BeginTag("script type='text/javascript'");
				helper.LazyCatmullFunction();
				helper.EllipseFunction();
				helper.PolygonFunction();
				writer.WriteLine("function draw() {");
				writer.WriteLine("var canvas = document.getElementById(\"canvas\");");
				writer.WriteLine("var ctx = canvas.getContext(\"2d\");");
				writer.WriteLine("ctx.save();");
				// Translating by (360,288) puts the document origin at the canvas centre, matching
				// the design camera's default offset.
				writer.WriteLine("ctx.translate({0},{1});", 360.ToString(invariant), 288.ToString(invariant));
				
				DrawOperationCollection drawOperationCollection = m_doc.DrawOrderManager;
				IDrawOperation[] operations = drawOperationCollection.GetChildren();
				
				IDrawOperation op;
				RectangleElement rect;
				RectangleBorderElement rectborder;
				EllipseElement ellipse;
				EllipseBorderElement ellipseborder;
				CurveElement curve;
				CurveBorderElement curveborder;
				PolygonElement polygon;
				PolygonBorderElement polygonborder;
				TextElement text;
				TextBorderElement textborder;
				LineElement line;
				
				// Each draw operation is mapped by its Tag type to a brush and fill call or a pen
				// and stroke call; tags of any other type write nothing.
				for (int i = 0; i < operations.Length; i ++)
				{
					op = operations[i];
					if (op.Tag is RectangleElement) {
						rect = op.Tag as RectangleElement;
						helper.Brush(rect.Brush);
						helper.FillRectangle(rect.Rectangle);
					}
					else if (op.Tag is RectangleBorderElement) {
						rectborder = op.Tag as RectangleBorderElement;
						helper.Pen(rectborder.Pen);
						helper.StrokeRectangle(rectborder.Rectangle);
					}
					else if (op.Tag is EllipseElement) {
						ellipse = op.Tag as EllipseElement;
						helper.Brush(ellipse.Brush);
						helper.FillEllipse(ellipse.Rectangle);
					}
					else if (op.Tag is EllipseBorderElement) {
						ellipseborder = op.Tag as EllipseBorderElement;
						helper.Pen(ellipseborder.Pen);
						helper.StrokeEllipse(ellipseborder.Rectangle);
					}
					else if (op.Tag is CurveElement) {
						curve = op.Tag as CurveElement;
						helper.Brush(curve.Brush);
						helper.FillCurve(curve.Points.GetPoints());
					}
					else if (op.Tag is CurveBorderElement) {
						curveborder = op.Tag as CurveBorderElement;
						helper.Pen(curveborder.Pen);
						helper.StrokeCurve(curveborder.Points.GetPoints());
					}
					else if (op.Tag is PolygonElement) {
						polygon = op.Tag as PolygonElement;
						helper.Brush(polygon.Brush);
						helper.FillPolygon(polygon.Points.GetPoints());
					}
					else if (op.Tag is PolygonBorderElement) {
						polygonborder = op.Tag as PolygonBorderElement;
						helper.Pen(polygonborder.Pen);
						helper.StrokePolygon(polygonborder.Points.GetPoints());
					}
					else if (op.Tag is TextElement) {
						text = op.Tag as TextElement;
						helper.Brush(text.Brush);
						helper.FillTextPath(text.GetGraphicsPath());
					}
					else if (op.Tag is TextBorderElement) {
						textborder = op.Tag as TextBorderElement;
						helper.Pen(textborder.Pen);
						helper.StrokeTextPath(textborder.GetGraphicsPath());
					}
					else if (op.Tag is LineElement) {
						line = op.Tag as LineElement;
						helper.Pen(line.Pen);
						helper.StrokeLine(line.FromPoint, line.ToPoint);
					}
					
				}
				writer.WriteLine("ctx.restore();");
				writer.WriteLine("}");
				
				writer.EndTag("script");
			
				writer.BeginTag("body onload=\"draw()\"");
				// Canvas size matches the 720 by 576 standard area used by the viewport.
				writer.WriteLine("<canvas id=\"canvas\" width=\"{0}\" height=\"{1}\"></canvas>", 720, 576);
				writer.EndTag("body");

				writer.EndTag("html");
				
				writer.Close();
			}
		}

		private void importPivotMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Hands the chosen file and this form to the SVG reader; read errors are logged and the
		/// document is left as the reader left it.
		/// </summary>
		private void importSVGMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "SVG (*.svg;*.xml)|*.svg;*.xml";
			
			if (dialog.ShowDialog() != DialogResult.OK) return;
			
			string file = dialog.FileName;
			
			try {
				SvgReader.Read(file, this);
			}
			catch (Exception exc)
			{
				Development.Error(exc);
			}
		}
	}
}
