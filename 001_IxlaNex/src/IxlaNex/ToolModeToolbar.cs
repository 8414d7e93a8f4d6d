/*
 * A user control that hosts one toolbar and turns its buttons into events for file commands,
 * undo/redo and switching editing tools. The host subscribes to those events, sets App, and then
 * calls RefreshFigure to rebuild the figure, control-point and switch drop-down menus from the
 * App's documents. The control-point and switch menus keep a label-to-path table, which their
 * click and popup handlers use to turn a menu item's text back into a path. The host calls the
 * Push* methods to show which tool is active. The Enable* properties mark a tool as available or
 * not by swapping its image. App must be set before RefreshFigure runs or a menu opens, because
 * those paths read m_app with no null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IxlaNex
{
	public class ToolModeToolbar : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.ToolBar toolBar;
		internal System.Windows.Forms.ImageList ImageList1;
		internal System.Windows.Forms.ToolBarButton matrixButton;
		internal System.Windows.Forms.ToolBarButton switchButton;
		internal System.Windows.Forms.ToolBarButton designCameraButton;
		internal System.Windows.Forms.ToolBarButton cameraButton;
		internal System.Windows.Forms.ToolBarButton controlPointsButton;
		internal System.Windows.Forms.ToolBarButton selectButton;
		private System.Windows.Forms.ToolBarButton colorToolButton;
		private System.Windows.Forms.ContextMenu controlPointsMenu;
		private System.Windows.Forms.ContextMenu switchMenu;
		private System.Windows.Forms.ToolBarButton speakerButton;
		private System.Windows.Forms.ToolBarButton toolBarButton6;
		private System.Windows.Forms.ToolBarButton volumeButton;
		private System.Windows.Forms.ToolBarButton undoButton;
		private System.Windows.Forms.ToolBarButton redoButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton newButton;
		private System.Windows.Forms.ToolBarButton openButton;
		private System.Windows.Forms.ToolBarButton saveButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton wwwButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton helpButton;
		private System.Windows.Forms.ContextMenu figuresMenu;
		private System.Windows.Forms.ToolBarButton drawToolButton;
		internal System.Windows.Forms.ToolBarButton pathButton;
		/// <summary>
		/// Maps each control-point menu label (an easy name, made unique with "I" suffixes) to its
		/// backslash-separated path. It is cleared and refilled together with controlPointsMenu, so
		/// every item's Text is a key here.
		/// </summary>
		private Hashtable m_controlPointsMapping = new System.Collections.Hashtable();
		/// <summary>
		/// Same label-to-path table for switchMenu, kept in step with that menu's items by
		/// RefreshFigure.
		/// </summary>
		private Hashtable m_switchMapping = new System.Collections.Hashtable();
		private IStickman m_app;

		public ToolModeToolbar()
		{
			InitializeComponent();

			// One handler serves every button; toolBar_ButtonClick works out which button was
			// clicked by comparing references.
			toolBar.ButtonClick += new ToolBarButtonClickEventHandler(toolBar_ButtonClick);

			// These run after InitializeComponent so the localized tooltips replace the designer's
			// fixed strings. The other tool buttons keep the designer text until the host uses the
			// *Text setters.
			newButton.ToolTipText =	Language.Menu.NEW;
			openButton.ToolTipText = Language.Menu.OPEN;
			saveButton.ToolTipText = Language.Menu.SAVE;
			undoButton.ToolTipText = Language.Menu.UNDO;
			redoButton.ToolTipText = Language.Menu.REDO;
			speakerButton.ToolTipText = Language.Stickman.SPEAKER_TOOL;
			volumeButton.ToolTipText = Language.Stickman.VOLUME_TOOL;
			helpButton.ToolTipText = Language.Menu.HELP;
			wwwButton.ToolTipText = Language.RequiredFields(Language.Menu.CUTOUT_PRO_WEB, new string[] { "Brightframe Studio" });
		}

		/// <summary>
		/// ImageList1 was created with this.components, so disposing the container also releases
		/// the image list. The toolbar is a child control and is disposed by the base class.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ToolModeToolbar));
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.newButton = new System.Windows.Forms.ToolBarButton();
			this.openButton = new System.Windows.Forms.ToolBarButton();
			this.saveButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.undoButton = new System.Windows.Forms.ToolBarButton();
			this.redoButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.designCameraButton = new System.Windows.Forms.ToolBarButton();
			this.selectButton = new System.Windows.Forms.ToolBarButton();
			this.figuresMenu = new System.Windows.Forms.ContextMenu();
			this.colorToolButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
			this.controlPointsButton = new System.Windows.Forms.ToolBarButton();
			this.controlPointsMenu = new System.Windows.Forms.ContextMenu();
			this.switchButton = new System.Windows.Forms.ToolBarButton();
			this.switchMenu = new System.Windows.Forms.ContextMenu();
			this.matrixButton = new System.Windows.Forms.ToolBarButton();
			this.pathButton = new System.Windows.Forms.ToolBarButton();
			this.cameraButton = new System.Windows.Forms.ToolBarButton();
			this.speakerButton = new System.Windows.Forms.ToolBarButton();
			this.volumeButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.helpButton = new System.Windows.Forms.ToolBarButton();
			this.wwwButton = new System.Windows.Forms.ToolBarButton();
			this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
			this.drawToolButton = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.newButton,
			this.openButton,
			this.saveButton,
			this.toolBarButton2,
			this.undoButton,
			this.redoButton,
			this.toolBarButton1,
			this.drawToolButton,
			this.designCameraButton,
			this.selectButton,
			this.colorToolButton,
			this.toolBarButton6,
			this.controlPointsButton,
			this.switchButton,
			this.matrixButton,
			this.pathButton,
			this.cameraButton,
			this.speakerButton,
			this.volumeButton,
			this.toolBarButton3,
			this.helpButton,
			this.wwwButton});
			this.toolBar.Divider = false;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.ImageList1;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(720, 48);
			this.toolBar.TabIndex = 0;
			// 
			// newButton
			// 
			this.newButton.ImageIndex = 22;
			this.newButton.Text = "New";
			this.newButton.ToolTipText = "New Scene";
			// 
			// openButton
			// 
			this.openButton.ImageIndex = 23;
			this.openButton.Text = "Open";
			this.openButton.ToolTipText = "Open Scene";
			// 
			// saveButton
			// 
			this.saveButton.ImageIndex = 24;
			this.saveButton.Text = "Save";
			this.saveButton.ToolTipText = "Save";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// undoButton
			// 
			this.undoButton.ImageIndex = 20;
			this.undoButton.Text = "Undo";
			this.undoButton.ToolTipText = "Undo";
			// 
			// redoButton
			// 
			this.redoButton.ImageIndex = 21;
			this.redoButton.Text = "Redo";
			this.redoButton.ToolTipText = "Redo";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// designCameraButton
			// 
			this.designCameraButton.ImageIndex = 3;
			this.designCameraButton.Text = "F1";
			this.designCameraButton.ToolTipText = "Design Camera Tool";
			// 
			// selectButton
			// 
			this.selectButton.DropDownMenu = this.figuresMenu;
			this.selectButton.ImageIndex = 5;
			this.selectButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.selectButton.Text = "F2";
			this.selectButton.ToolTipText = "Select Tool";
			// 
			// colorToolButton
			// 
			this.colorToolButton.ImageIndex = 7;
			this.colorToolButton.Text = "F3";
			this.colorToolButton.ToolTipText = "Color Tool";
			// 
			// toolBarButton6
			// 
			this.toolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// controlPointsButton
			// 
			this.controlPointsButton.DropDownMenu = this.controlPointsMenu;
			this.controlPointsButton.ImageIndex = 1;
			this.controlPointsButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.controlPointsButton.Text = "F4";
			this.controlPointsButton.ToolTipText = "Control Points Tool";
			this.controlPointsMenu.Popup += new System.EventHandler(this.controlPointsMenu_Popup);
			// 
			// switchButton
			// 
			this.switchButton.DropDownMenu = this.switchMenu;
			this.switchButton.ImageIndex = 2;
			this.switchButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.switchButton.Text = "F5";
			this.switchButton.ToolTipText = "Switch Tool";
			this.switchMenu.Popup += new System.EventHandler(this.switchMenu_Popup);
			// 
			// matrixButton
			// 
			this.matrixButton.ImageIndex = 0;
			this.matrixButton.Text = "F6";
			this.matrixButton.ToolTipText = "Matrix Tool";
			// 
			// pathButton
			// 
			this.pathButton.ImageIndex = 6;
			this.pathButton.Text = "F7";
			this.pathButton.ToolTipText = "Path Tool";
			// 
			// cameraButton
			// 
			this.cameraButton.ImageIndex = 4;
			this.cameraButton.Text = "F8";
			this.cameraButton.ToolTipText = "Camera Tool";
			// 
			// speakerButton
			// 
			this.speakerButton.ImageIndex = 10;
			this.speakerButton.Text = "F9";
			this.speakerButton.ToolTipText = "Speaker Tool";
			// 
			// volumeButton
			// 
			this.volumeButton.ImageIndex = 11;
			this.volumeButton.Text = "F10";
			this.volumeButton.ToolTipText = "Volume Tool";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// helpButton
			// 
			this.helpButton.ImageIndex = 25;
			this.helpButton.Text = "Help";
			this.helpButton.ToolTipText = "Help";
			// 
			// wwwButton
			// 
			this.wwwButton.ImageIndex = 26;
			this.wwwButton.Text = "Web";
			this.wwwButton.ToolTipText = "Cutout Pro Web";
			// 
			// ImageList1
			// 
			this.ImageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ImageList1.ImageSize = new System.Drawing.Size(24, 24);
			this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
			this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// drawToolButton
			// 
			this.drawToolButton.ImageIndex = 27;
			this.drawToolButton.Text = "Draw";
			this.drawToolButton.ToolTipText = "Drawing Tool";
			// 
			// ToolModeToolbar
			// 
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.toolBar);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ToolModeToolbar";
			this.Size = new System.Drawing.Size(720, 48);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		/// <summary>
		/// Raised when a control-point menu item is chosen. The payload is the mapped path, not the
		/// label shown in the menu.
		/// </summary>
		public delegate void SelectControlPointsEventHandler(object sender, SelectControlPointsEventArgs e);
		public class SelectControlPointsEventArgs
		{
			private string m_path;
			public string Path
			{
				get
				{
					return m_path;
				}
			}
			public SelectControlPointsEventArgs(string path)
			{
				m_path = path;
			}
		}

		/// <summary>
		/// Raised when a switch menu item is chosen. Path carries the value from m_switchMapping
		/// for the clicked label.
		/// </summary>
		public delegate void SelectSwitchEventHandler(object sender, SelectSwitchEventArgs e);
		public class SelectSwitchEventArgs
		{
			private string m_path;
			public string Path
			{
				get
				{
					return m_path;
				}
			}
			public SelectSwitchEventArgs(string path)
			{
				m_path = path;
			}
		}

		/// <summary>
		/// Each of these plain events is raised by toolBar_ButtonClick with this as sender and an
		/// empty EventArgs. An event with no subscribers is skipped by a null check.
		/// </summary>
		public event System.EventHandler StartSelectTool = null;
		public event System.EventHandler StartMatrixTool = null;
		public event System.EventHandler StartControlPointsTool = null;
		public event System.EventHandler StartSwitchTool = null;
		public event System.EventHandler StartDesignCameraTool = null;
		public event System.EventHandler StartCameraTool = null;
		public event System.EventHandler StartPathTool = null;

		public event System.EventHandler StartColorTool = null;

		public event System.EventHandler StartSpeakerTool = null;
		public event System.EventHandler StartVolumeTool = null;

		public event System.EventHandler StartDrawingTool = null;

		public event System.EventHandler Undo = null;
		public event System.EventHandler Redo = null;
		public event System.EventHandler NewFile = null;
		public event System.EventHandler OpenFile = null;
		public event System.EventHandler SaveFile = null;
		/// <summary>
		/// Unlike the events above, these two are raised with the clicked MenuItem as sender.
		/// </summary>
		public event SelectControlPointsEventHandler SelectControlPoints = null;
		public event SelectSwitchEventHandler SelectSwitch = null;
		#endregion

		#region Public Properties
		public IStickman App
		{
			get
			{
				return m_app;
			}
			set
			{
				m_app = value;
			}
		}

		/// <summary>
		/// Clears Pushed on every button, separators included, and then sets it on one button, so a
		/// single button looks pressed. Clicks do not call this; the host must call it when the
		/// active tool changes.
		/// </summary>
		public void PushSelect()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.selectButton.Pushed = true;
		}

		/// <summary>
		/// Same clear-all-then-push pattern as PushSelect, for the color tool.
		/// </summary>
		public void PushColor()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.colorToolButton.Pushed = true;
		}

		public void PushPath()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.pathButton.Pushed = true;
		}
		public void PushMatrix()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.matrixButton.Pushed = true;
		}
		public void PushControlPoints()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.controlPointsButton.Pushed = true;
		}
		public void PushSwitch()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.switchButton.Pushed = true;
		}
		public void PushDesignCamera()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.designCameraButton.Pushed = true;
		}
		public void PushCamera()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.cameraButton.Pushed = true;
		}

		public void PushSpeaker()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.speakerButton.Pushed = true;
		}
		public void PushVolume()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.volumeButton.Pushed = true;
		}

		/// <summary>
		/// Drawing-tool counterpart of the Push* family; like the others it only changes how the
		/// buttons look.
		/// </summary>
		public void PushDrawing()
		{
			foreach (ToolBarButton button in this.toolBar.Buttons) 
			{
				button.Pushed = false;
			}

			this.drawToolButton.Pushed = true;
		}


		/// <summary>
		/// Write-only setters that replace a button's tooltip. The host can use them to change the
		/// text shown for a tool after construction.
		/// </summary>
		public string ColorToolText
		{
			set
			{
				this.colorToolButton.ToolTipText = value;
			}
		}

		public string SelectToolText
		{
			set
			{
				this.selectButton.ToolTipText = value;
			}
		}

		public string PathToolText
		{
			set
			{
				this.pathButton.ToolTipText = value;
			}
		}

		public string MatrixToolText
		{
			set
			{
				this.matrixButton.ToolTipText = value;
			}
		}
		public string ControlPointsText
		{
			set
			{
				this.controlPointsButton.ToolTipText = value;
			}
		}
		public string SwitchToolText
		{
			set
			{
				this.switchButton.ToolTipText = value;
			}
		}
		public string DesignCameraToolText
		{
			set
			{
				this.designCameraButton.ToolTipText = value;
			}
		}
		public string CameraToolText
		{
			set
			{
				this.cameraButton.ToolTipText = value;
			}
		}
		public string SpeakerToolText
		{
			set
			{
				this.speakerButton.ToolTipText = value;
			}
		}
		public string VolumeToolText
		{
			set
			{
				this.volumeButton.ToolTipText = value;
			}
		}

		/// <summary>
		/// Availability is stored only in the image index: 5 is the enabled image and 13 the
		/// disabled one. The getter is true only when the index is exactly 5. Button.Enabled is
		/// left alone, so clicks still raise StartSelectTool.
		/// </summary>
		public bool EnableSelectTool
		{
			get
			{
				return (this.selectButton.ImageIndex == 5);
			}
			set
			{
				if (value)
					this.selectButton.ImageIndex = 5;
				else
					this.selectButton.ImageIndex = 13;
			}
		}
		/// <summary>
		/// Same image-as-state scheme for the color tool: image 7 means enabled and 12 means
		/// disabled.
		/// </summary>
		public bool EnableColorTool
		{
			get
			{
				return (this.colorToolButton.ImageIndex == 7);
			}
			set
			{
				if (value)
					this.colorToolButton.ImageIndex = 7;
				else
					this.colorToolButton.ImageIndex = 12;
			}
		}
		/// <summary>
		/// Speaker tool: image 10 means enabled and 18 means disabled.
		/// </summary>
		public bool EnableSpeakerTool
		{
			get
			{
				return (this.speakerButton.ImageIndex == 10);
			}
			set
			{
				if (value)
					this.speakerButton.ImageIndex = 10;
				else
					this.speakerButton.ImageIndex = 18;
			}
		}
		/// <summary>
		/// Volume tool: image 11 means enabled and 19 means disabled.
		/// </summary>
		public bool EnableVolumeTool
		{
			get
			{
				return (this.volumeButton.ImageIndex == 11);
			}
			set
			{
				if (value)
					this.volumeButton.ImageIndex = 11;
				else
					this.volumeButton.ImageIndex = 19;
			}
		}
		#endregion

		/// <summary>
		/// Walks an if/else chain and acts on the first button matching e.Button. ToolBarButton has
		/// no == overload, so == and ReferenceEquals both compare references here. Separators match
		/// no branch and do nothing. On drop-down buttons, the arrow opens the menu instead of
		/// raising ButtonClick.
		/// </summary>
		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == this.newButton)
			{
				if (NewFile != null)
					NewFile(this, new System.EventArgs());
			}
			else if (e.Button == this.openButton)
			{
				if (OpenFile != null)
					OpenFile(this, new System.EventArgs());
			}
			else if (e.Button == this.saveButton)
			{
				if (SaveFile != null)
					SaveFile(this, new System.EventArgs());
			}
			else if (e.Button == this.undoButton)
			{
				if (Undo != null)
					Undo(this, new System.EventArgs());
			}
			else if (e.Button == this.redoButton)
			{
				if (Redo != null)
					Redo(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.selectButton))
			{
				if (StartSelectTool != null)
					StartSelectTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.matrixButton))
			{
				if (StartMatrixTool != null)
					StartMatrixTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.controlPointsButton))
			{
				if (StartControlPointsTool != null)
					StartControlPointsTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.switchButton))
			{
				if (StartSwitchTool != null)
					StartSwitchTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.designCameraButton))
			{
				if (StartDesignCameraTool != null)
					StartDesignCameraTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.cameraButton))
			{
				if (StartCameraTool != null)
					StartCameraTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.pathButton))
			{
				if (StartPathTool != null)
					StartPathTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.colorToolButton))
			{
				if (StartColorTool != null)
					StartColorTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.speakerButton))
			{
				if (StartSpeakerTool != null)
					StartSpeakerTool(this, new System.EventArgs());
			}
			else if (object.ReferenceEquals(e.Button, this.volumeButton))
			{
				if (StartVolumeTool != null)
					StartVolumeTool(this, new System.EventArgs());
			}

			else if (object.ReferenceEquals(e.Button, this.drawToolButton))
			{
				if (StartDrawingTool != null)
					StartDrawingTool(this, new System.EventArgs());
			}


			else if (e.Button == this.helpButton)
			{
				// Process.Start hands the address to the shell's default handler. Any exception is
				// swallowed, so a failed launch simply does nothing.
				try { System.Diagnostics.Process.Start("http://www.figure-animator.example/tutorials.html");	} catch { }
			}
			else if (e.Button == this.wwwButton)
			{
				try { System.Diagnostics.Process.Start("http://www.figure-animator.example/"); } catch { }
			}
		}

		/// <summary>
		/// Rebuilds all three drop-down menus and updates the button images from the current App
		/// state; call it after the documents or the figure selection change. Each menu is cleared
		/// first, so repeated calls do not pile up items.
		/// </summary>
		public void RefreshFigure()
		{
			// Figures ...
			this.figuresMenu.MenuItems.Clear();
			// With no StickmanDocument the figure menu stays empty. Figure items need no mapping
			// table because an item's text is the figure name itself.
			StickmanDocument sdoc = this.m_app.StickmanDocument;
			if (sdoc != null)
			{
				string[] figures = sdoc.GetFigures();

				string cur = this.m_app.SelectedFigure;
				foreach (string name in figures)
				{

					MenuItem mi = new MenuItem(name);
					if (cur == name)
						mi.Checked = true;
					mi.Click += new System.EventHandler(this.selectFigureMenuItem_Click);
					this.figuresMenu.MenuItems.Add(mi);
				}
			}

			// ControlPoints ...
			QuarinoDocument doc = this.m_app.QuarinoDocument;
			// The table and the menu are cleared together; otherwise stale labels would be looked
			// up by the click and popup handlers.
			this.m_controlPointsMapping.Clear();
			this.controlPointsMenu.MenuItems.Clear();
			if (doc != null)
			{
				// The root's label is its easy name while its path is the raw name, so nested
				// labels and paths grow in parallel.
				ControlPointCollection root = ControlPointCollection.FromDocument(doc);
				SubListControlPoints(root, Utils.ToEasyName(root.Name), root.Name);
			}
			
			// Image 14 marks a control-points button with nothing to pick, either because there is
			// no document or because no node has points. Image 1 restores the designer's default.
			if (m_controlPointsMapping.Count == 0)
				this.controlPointsButton.ImageIndex = 14;
			else
				this.controlPointsButton.ImageIndex = 1;

			// Switches
			this.m_switchMapping.Clear();
			this.switchMenu.MenuItems.Clear();
			if (doc != null)
			{
				SwitchCollection root = SwitchCollection.FromDocument(doc);
				// The switch tree starts with an empty label. SubListSwitch gives switchless nodes
				// fresh labels, so this empty prefix never reaches a menu item text unless the
				// root itself has a switch.
				SubListSwitch(root, "", root.Name);
			}
			if (m_switchMapping.Count == 0)
				this.switchButton.ImageIndex = 15;
			else
				this.switchButton.ImageIndex = 2;

			// Matrix
			if (doc == null)
				this.matrixButton.ImageIndex = 16;
			else
				this.matrixButton.ImageIndex = 0;

			// Path
			if (doc == null)
				this.pathButton.ImageIndex = 17;
			else
				this.pathButton.ImageIndex = 6;

		}

		/// <summary>
		/// Depth-first, pre-order walk of the tree. A node gets a menu item only if it has points,
		/// but its children are always visited and extend its label and path. A repeated label gets
		/// "I" appended until it is unique. For example, two siblings that both simplify to "Arm"
		/// under "Body" become "Body\Arm" and "Body\ArmI".
		/// </summary>
		private void SubListControlPoints(ControlPointCollection coll, string easyPath, string path)
		{
			if (coll.GetPoints().Length > 0)
			{
				if (this.m_controlPointsMapping.Contains(easyPath))
				{
					do 
					{
						// The suffixed label is the one passed to the children below, so a child
						// "Hand" of the second sibling becomes "Body\ArmI\Hand".
						easyPath += "I";
					} while (this.m_controlPointsMapping.Contains(easyPath));
				}
				this.m_controlPointsMapping.Add(easyPath, path);
				MenuItem menuItem = new MenuItem(easyPath);
				menuItem.Click += new System.EventHandler(this.ControlPointsMenu_Click);
				this.controlPointsMenu.MenuItems.Add(menuItem);
			}

			// A null child array is treated as a leaf.
			ControlPointCollection[] colls = coll.GetChildren();
			if (colls != null)
			{
				foreach (ControlPointCollection c in colls)
				{
					SubListControlPoints(c, easyPath + "\\" + Utils.ToEasyName(c.Name), path + "\\" + c.Name);
				}
			}
		}

		/// <summary>
		/// Nodes with a Switch add a menu item and hand their label and path on to their children.
		/// A node without one restarts each child's label and path from the child's own name. For
		/// example, switchless root R with child "Head" gives "Head", not "R\Head". The same "I"
		/// suffixing keeps labels unique.
		/// </summary>
		private void SubListSwitch(SwitchCollection coll, string easyPath, string path)
		{
			if (coll.Switch != null)
			{
				if (this.m_switchMapping.Contains(easyPath))
				{
					do 
					{
						easyPath += "I";
					} while (this.m_switchMapping.Contains(easyPath));
				}
				this.m_switchMapping.Add(easyPath, path);
				MenuItem menuItem = new MenuItem(easyPath);
				menuItem.Click += new System.EventHandler(this.SwitchMenu_Click);
				this.switchMenu.MenuItems.Add(menuItem);

				SwitchCollection[] colls = coll.GetChildren();
				if (colls != null)
				{
					foreach (SwitchCollection c in colls)
					{
						SubListSwitch(c, easyPath + "\\" + Utils.ToEasyName(c.Name), path + "\\" + c.Name);
					}
				}
			}
			else
			{
				SwitchCollection[] colls = coll.GetChildren();
				if (colls != null)
				{
					foreach (SwitchCollection c in colls)
					{
						SubListSwitch(c, Utils.ToEasyName(c.Name), c.Name);
					}
				}
			}
		}

		/// <summary>
		/// Reads the path back through the item's text; this works because the labels in
		/// m_controlPointsMapping are unique.
		/// </summary>
		private void ControlPointsMenu_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			string key = (string)this.m_controlPointsMapping[menuItem.Text];

			if (SelectControlPoints != null)
				SelectControlPoints(sender, new SelectControlPointsEventArgs(key));
		}

		private void SwitchMenu_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			string key = (string)this.m_switchMapping[menuItem.Text];

			if (SelectSwitch != null)
				SelectSwitch(sender, new SelectSwitchEventArgs(key));
		}

		/// <summary>
		/// Only updates App; the check marks in the figure menu stay as they are until the next
		/// RefreshFigure.
		/// </summary>
		private void selectFigureMenuItem_Click(object sender, System.EventArgs e)
		{
			string  name = ((MenuItem)sender).Text;
			this.m_app.SelectedFigure = name;
		}

		/// <summary>
		/// Before each display, removes everything up to and including the first backslash of App's
		/// current path, so "A\B\C" becomes "B\C". It then checks only the items whose mapped path
		/// equals the result. A path with no backslash is compared whole, and a null path leaves
		/// every item unchecked.
		/// </summary>
		private void controlPointsMenu_Popup(object sender, EventArgs e)
		{
			// Control points
			string controlPointsValue = this.m_app.SelectedControlPointPath;
			if ((controlPointsValue != null) && (controlPointsValue.IndexOf("\\") != -1))
				controlPointsValue = controlPointsValue.Substring(controlPointsValue.IndexOf("\\") + 1);

			foreach (MenuItem menuItem in this.controlPointsMenu.MenuItems)
			{
				string path = (string)this.m_controlPointsMapping[menuItem.Text];
				menuItem.Checked = (path == controlPointsValue);
			}

		}

		/// <summary>
		/// Same check-mark logic for the switch menu, comparing against App.SelectedSwitchPath with
		/// its first segment removed.
		/// </summary>
		private void switchMenu_Popup(object sender, EventArgs e)
		{
			// Switch
			string switchValue = this.m_app.SelectedSwitchPath;
			if ((switchValue != null) && (switchValue.IndexOf("\\") != -1))
				switchValue = switchValue.Substring(switchValue.IndexOf("\\") + 1);

			foreach (MenuItem menuItem in this.switchMenu.MenuItems)
			{
				string path = (string)this.m_switchMapping[menuItem.Text];
				menuItem.Checked = (path == switchValue);
			}
		}
	}
}
