/*
 * Exposes the editor form's state through properties and turns refresh requests into updates of
 * its controls. Most frame-related getters and setters pick their source by checking, in a fixed
 * order, whether the control-points, switch or camera timeline is visible, and fall back to the
 * time slider when none is. Most Refresh methods only hand a key to m_refreshGraph, and
 * InitDocument batches several of them between BeginRefresh and EndRefresh after it builds a fresh
 * StickmanDocument. The ToolType setter keeps the menu items, toolbars and panels in step, and
 * CurrentCamera reads ToolType to choose which matrix to draw with. The tool matrices scale
 * between a fixed 720x576 space and the current size of renderBox.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IxlaNex;
using ExpressionLib;
using Language = IxlaNex.Language;
using RefreshLib;
using SvenLib;
using ToolLib;
using AppsLib;

namespace Stickman
{
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
	{
		#region Interface implementations and properties
		public string Filename { get { return m_filename; } set { m_filename = value; } }
		public string Filter { get { return STICKMAN_FILTER; } }
		public MatrixElement DesignCamera { get { return m_designCamera; } }
		public ToolModeToolbar ToolModeToolbar { get { return this.toolModeToolbar; } }
		public Matrix CopiedMatrix { get { return m_copiedMatrix; } set { m_copiedMatrix = value; } }
		public SortedList CopiedPoints { get { return m_copiedPoints; } set { m_copiedPoints = value; } }
		/// <summary>
		/// The version digits are joined into "4.9", and the separator plus " '" leaves two spaces
		/// before the quoted name. For example, a file named dance.stk gives "Stickman 4.9
		/// 'dance'", with the directory and extension stripped.
		/// </summary>
		public string Title
		{
			get
			{
				string separator = " ";
				if (m_filename == null)
				{
					return "Stickman " + 4 + "." + 9 + separator + " '" + Language.Common.UNTITLED + "'";
				}
				return "Stickman " + 4 + "." + 9 + separator + " '" + Path.GetFileNameWithoutExtension(m_filename) + "'";
			}
		}
		public KeyManager KeyManager { get { return m_keyManager; } }
		public bool IsPreviewing { get { return m_preview; } }
		/// <summary>
		/// Only the x value depends on m_showMouse; y is 556 in both cases.
		/// </summary>
		public PointF SnapshotOffset
		{
			get
			{
				if (m_showMouse)
					return new PointF(630.0f, 556.0f);
				else
					return new PointF(695.0f, 556.0f);
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// The first checked item in this order wins. If nothing is checked, ONION_SKIN_TOOL comes
		/// back as the fallback, so this getter returns a value in every case.
		/// </summary>
		public STICKMAN_TOOL_TYPE ToolType
		{
			get
			{
				if (colorToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.COLOR_TOOL;
				else if (selectToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.SELECT_TOOL;
				else if (pathToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.PATH_TOOL;
				else if (matrixToolButton.Checked)
					return STICKMAN_TOOL_TYPE.MATRIX_TOOL;
				else if (controlPointsToolButton.Checked)
					return STICKMAN_TOOL_TYPE.CONTROL_POINT_TOOL;
				else if (switchToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.SWITCH_TOOL;
				else if (designCameraToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.DESIGN_CAMERA_TOOL;
				else if (cameraToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.RENDER_CAMERA_TOOL;
				else if (speakerToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.SPEAKER_TOOL;
				else if (volumeToolMenuItem.Checked)
					return STICKMAN_TOOL_TYPE.VOLUME_TOOL;
				else
					return STICKMAN_TOOL_TYPE.ONION_SKIN_TOOL;
			}
			set
			{
				// Clearing every item first is what keeps at most one tool checked.
				// ONION_SKIN_TOOL, or any value not listed below, matches no branch, so nothing is
				// checked and the getter falls back to ONION_SKIN_TOOL.
				UncheckToolsMenuItems();
				if (value == STICKMAN_TOOL_TYPE.SELECT_TOOL)
				{
					selectToolMenuItem.Checked = true;
					toolModeToolbar.PushSelect();
					stickmanToolbar.ShowPanel(stickmanToolbar.figuresPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.COLOR_TOOL)
				{
					colorToolMenuItem.Checked = true;
					// The color tool is the only listed tool that leaves the visible toolbar panel
					// unchanged.
					toolModeToolbar.PushColor();
				}
				else if (value == STICKMAN_TOOL_TYPE.PATH_TOOL)
				{
					pathToolMenuItem.Checked = true;
					toolModeToolbar.PushPath();
					stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.MATRIX_TOOL)
				{
					matrixToolButton.Checked = true;
					toolModeToolbar.PushMatrix();
					stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.CONTROL_POINT_TOOL)
				{
					controlPointsToolButton.Checked = true;
					toolModeToolbar.PushControlPoints();
					stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.SWITCH_TOOL)
				{
					switchToolMenuItem.Checked = true;
					toolModeToolbar.PushSwitch();
					stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.DESIGN_CAMERA_TOOL)
				{
					designCameraToolMenuItem.Checked = true;
					toolModeToolbar.PushDesignCamera();
					stickmanToolbar.ShowPanel(stickmanToolbar.cameraPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.RENDER_CAMERA_TOOL)
				{
					cameraToolMenuItem.Checked = true;
					toolModeToolbar.PushCamera();
					stickmanToolbar.ShowPanel(stickmanToolbar.cameraPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.SPEAKER_TOOL)
				{
					speakerToolMenuItem.Checked = true;
					toolModeToolbar.PushSpeaker();
					stickmanToolbar.ShowPanel(stickmanToolbar.soundPanel);
				}
				else if (value == STICKMAN_TOOL_TYPE.VOLUME_TOOL)
				{
					volumeToolMenuItem.Checked = true;
					toolModeToolbar.PushVolume();
					stickmanToolbar.ShowPanel(stickmanToolbar.soundPanel);
				}

				// These two calls run for every value, including ones that matched no branch.
				stickmanToolbar.ShowActiveTool(value);
				RefreshSelectedKeyFrames();
			}
		}
		/// <summary>
		/// Joins the figure name and the point path with a backslash; for example, figure "bob" and
		/// path "arm" give "bob\arm". It returns null if either part is missing.
		/// </summary>
		public string SelectedControlPointPath
		{
			get
			{
				if (SelectedFigure == null || pointControl.Path == null)
					return null;
				string path = pointControl.Path;
				return SelectedFigure + "\\" + path;
			}
		}
		public string SelectedSwitchPath
		{
			get
			{
				if (SelectedFigure == null || switchControl.Path == null)
					return null;
				string path = switchControl.Path;
				return SelectedFigure + "\\" + path;
			}
		}
		public StickmanRenderInfo StickmanInfo { get { return m_stickmanInfo; } }
		/// <summary>
		/// Unlike SelectedCamera, this returns null unless the render camera tool is active.
		/// </summary>
		public string SelectedRenderCamera
		{
			get
			{
				if (ToolType == STICKMAN_TOOL_TYPE.RENDER_CAMERA_TOOL)
					return cameraControl.SelectedCamera;
				return null;
			}
		}
		public int PreviewStart
		{
			get
			{
				if (controlPointsFrameControl.Visible)
					return controlPointsFrameControl.ViewStartFrame;
				else if (switchFrameControl.Visible)
					return switchFrameControl.ViewStartFrame;
				else if (cameraFrameControl.Visible)
					return cameraFrameControl.ViewStartFrame;
				else
					return slider.StartFrame;
			}
		}
		/// <summary>
		/// The visible timeline's range is inclusive, so ViewStartFrame 10 and ViewEndFrame 40 give
		/// a length of 31. Without a timeline, the slider supplies its own length.
		/// </summary>
		public int PreviewLength
		{
			get
			{
				int start = PreviewStart;

				if (controlPointsFrameControl.Visible)
					return controlPointsFrameControl.ViewEndFrame - start + 1;

				else if (switchFrameControl.Visible)
					return switchFrameControl.ViewEndFrame - start + 1;

				else if (cameraFrameControl.Visible)
					return cameraFrameControl.ViewEndFrame - start + 1;
				
				else
					return slider.PreviewLength;
			}
		}
		public int SelectedFrame
		{
			get
			{
				// During preview the float time is cast to int, which truncates; a time of 12.7
				// reports frame 12. The setter has no preview branch and always writes to the
				// visible control or the slider.
				if (m_preview)
					return (int)m_previewTime;
				else if (controlPointsFrameControl.Visible)
					return controlPointsFrameControl.SelectedFrame;
				else if (switchFrameControl.Visible)
					return switchFrameControl.SelectedFrame;
				else if (cameraFrameControl.Visible)
					return cameraFrameControl.SelectedFrame;
				else
					return slider.CurrentFrame;
			}
			set
			{
				if (controlPointsFrameControl.Visible)
					controlPointsFrameControl.SelectedFrame = value;
				else if (switchFrameControl.Visible)
					switchFrameControl.SelectedFrame = value;
				else if (cameraFrameControl.Visible)
					cameraFrameControl.SelectedFrame = value;
				else
					slider.CurrentFrame = value;
			}
		}
		public string SelectedPackage { get { return m_selectedPackage; } }
		public bool UseOnlineLibrary { get { return m_useOnlineLibrary; } }
		public TimeSlider TimeSlider { get { return slider; } }
		public StickmanToolbar StickmanToolbar { get { return stickmanToolbar; } }
		public QuarinoDocument QuarinoDocument
		{
			get
			{
				string selectedFigure = this.SelectedFigure;
				if (selectedFigure == null)
					return null;

				// Looks up the selected figure's name in StickmanListItems and casts the entry. It
				// returns null only when no figure is selected.
				StickmanListItem item = (StickmanListItem)StickmanDocument.StickmanListItems[selectedFigure];
				return item.Doc;
			}
		}
		public Control RenderBox { get { return renderBox; } }
		public string SelectedSound
		{
			get { return soundListControl.SelectedSound; }
			set { soundListControl.SelectedSound = value; }
		}
		public string SelectedFigure
		{
			get { return (string)figuresListControl.StickmansListBox.SelectedItem; }
			set { figuresListControl.StickmansListBox.SelectedItem = value; }
		}
		public Color RenderBackColor { get { return renderBox.BackColor; } }
		public StickmanDocument StickmanDocument
		{
			get { return m_stickmanDocument; }
			set { m_stickmanDocument = value; }
		}
		public ToolManager ToolManager { get { return m_toolManager; } }
		public string SelectedCamera
		{
			get { return cameraControl.SelectedCamera; }
			set { cameraControl.SelectedCamera = value; }
		}
		public IColorTool OldColorTool
		{
			get { return m_oldColorTool; }
			set { m_oldColorTool = value; }
		}
		public bool ShowFrameControl
		{
			get { return m_showFrameControl; }
			set { m_showFrameControl = value; }
		}
		public Button SwitchTimelineButton { get { return switchTimeLineButton; } }
		public SoundListControl SoundListControl { get { return soundListControl; } }
		public ControlPointsFrameControl ControlPointsFrameControl { get { return controlPointsFrameControl; } }
		public SwitchFrameControl SwitchFrameControl { get { return switchFrameControl; } }
		public FiguresListControl FiguresListControl { get { return figuresListControl; } }
		public CameraFrameControl CameraFrameControl { get { return cameraFrameControl; } }
		public VolumeControl VolumeControl { get { return stickmanToolbar.VolumeControl; } }
		public OffsetControl OffsetControl { get { return offsetControl; } }
		public AnimationInfoControl AnimationInfoControl { get { return animationInfoControl; } }
		public bool IsPainting { get { return m_isPainting; } }
		public VIEW ViewSelection { get { return m_view; } }
		public UndoHandling.UndoManager UndoManager { get { return m_undoManager; } }
		public string LastAddLocalDirectory { get { return s_lastAddLocalDirectory; } set { s_lastAddLocalDirectory = value; } }
		#endregion
		#region Refresh
		/// <summary>
		/// When updateSlider is true, the text fields are pushed into the slider; when it is false,
		/// the slider's values are copied back into them. int.Parse throws if either field holds
		/// non-numeric text.
		/// </summary>
		void RefreshStartEndFrame(bool updateSlider)
		{
			if (updateSlider)
			{
				int startFrame = int.Parse(startFrameNumeric.Text);
				int endFrame = int.Parse(endFrameNumeric.Text);

				if (startFrame < 0)
					startFrameNumeric.Text = "0";
				else if (startFrame > 999999)
					startFrameNumeric.Text = "999999";

				// Clamping rewrites the text rather than the locals, and the slider below reads
				// the text again, so the clamped value is the one applied; an end of 250 becomes
				// 300.
				if (endFrame < 300)
					endFrameNumeric.Text = "300";
				else if (endFrame > 700)
					endFrameNumeric.Text = "700";

				// The view start is kept relative to the offset. It must be read before Offset
				// changes: with StartFrame 120 and Offset 100, toRootStart is 20, so a new offset
				// of 50 gives StartFrame 70.
				int toRootStart = slider.StartFrame - slider.Offset;
				slider.Offset = int.Parse(startFrameNumeric.Text);
				slider.StartFrame = slider.Offset + toRootStart;
				slider.FrameCount = int.Parse(endFrameNumeric.Text);
				offsetControl.Offset = int.Parse(startFrameNumeric.Text);
				slider.Refresh();
				offsetControl.Refresh();
			}
			else
			{
				startFrameNumeric.Text = slider.Offset.ToString();
				endFrameNumeric.Text = slider.FrameCount.ToString();
			}
		}

		/// <summary>
		/// Most Refresh methods here only pass a key to m_refreshGraph. RefreshCameraControl,
		/// RefreshSounds and RefreshPackages update their controls directly.
		/// </summary>
		public void RefreshTitle() { m_refreshGraph.Refresh(TITLE); }
		public void RefreshFigures() { m_refreshGraph.Refresh(FIGURES); }
		public void RefreshPackages()
		{
			// The menu is rebuilt from scratch on every call: the three fixed items go first, then
			// one radio item per installed package, each wired to PackageMenuItem_Click.
			packageMenuItem.MenuItems.Clear();
			packageMenuItem.MenuItems.Add(importPackageMenuItem);
			packageMenuItem.MenuItems.Add(packageMenuSeperatorMenuItem);
			packageMenuItem.MenuItems.Add(packageOnlineLibraryMenuItem);

			PackageManager packageManager = new PackageManager();
			string[] packages = packageManager.GetPackages();

			MenuItem menuItem;
			foreach (string name in packages)
			{
				menuItem = new MenuItem(name);
				menuItem.RadioCheck = true;
				menuItem.Click += new EventHandler(PackageMenuItem_Click);
				packageMenuItem.MenuItems.Add(menuItem);
				// When no package is selected yet, the "Offline Library" package is clicked at once;
				// otherwise the selected package stays checked after a menu rebuild.
				if (name == "Offline Library" && m_selectedPackage == null)
					menuItem.PerformClick();
				else if (name == m_selectedPackage && !m_useOnlineLibrary)
					menuItem.Checked = true;
			}
		}
		public void RefreshSelectedFigure() { m_refreshGraph.Refresh(SELECTED_FIGURE); }
		public void RefreshGraphics() { m_refreshGraph.Refresh(GRAPHICS); }
		public void RefreshCameraControl() { cameraControl.RefreshData(); }
		public void RefreshDrawOperation() { m_refreshGraph.Refresh(DRAW_OPERATION); }
		public void RefreshSelectedFrame() { m_refreshGraph.Refresh(SELECTED_FRAME); }
		public void RefreshSelectedKeyFrames() { m_refreshGraph.Refresh(SELECTED_KEY_FRAMES); }
		public void RefreshSounds() { soundListControl.RefreshData(); }
		public void RefreshSelectedTool() { m_refreshGraph.Refresh(SELECTED_TOOL); }
		public void RefreshSlider() { m_refreshGraph.Refresh(SLIDER); }
		public void RefreshRenderButtonText() { m_refreshGraph.Refresh(RENDER_BUTTON_TEXT); }
		public void RefreshRelationInfo() { m_refreshGraph.Refresh(RELATION_INFO); }
		public void RefreshParentControl() { m_refreshGraph.Refresh(PARENT_CONTROL); }
		public void RefreshDrawOrder() { m_refreshGraph.Refresh(DRAW_ORDER); }
		public void RefreshKeyFrameEnable() { m_refreshGraph.Refresh(KEY_FRAME_ENABLE); }
		public void RefreshControlData() { m_refreshGraph.Refresh(CONTROL_DATA); }
		public void RefreshAnimationInfo() { m_refreshGraph.Refresh(ANIMATION_INFO); }

		public void SelectFrame(int frame)
		{
			// A visible timeline takes the selected frame; the slider moves only when no
			// timeline is visible.
			if (controlPointsFrameControl.Visible)
			{
				controlPointsFrameControl.SelectedFrame = frame;
				controlPointsFrameControl.Refresh();
			}
			else if (switchFrameControl.Visible)
			{
				switchFrameControl.SelectedFrame = frame;
				switchFrameControl.Refresh();
			}
			else if (cameraFrameControl.Visible)
			{
				cameraFrameControl.SelectedFrame = frame;
				cameraFrameControl.Refresh();
			}
			else
			{
				slider.CurrentFrame = frame;
				slider.Refresh();
			}
		}
		#endregion

		public QuarinoDocument CreateDocument(QuarinoDocument @base)
		{
			return new QuarinoDocument(StickmanDocument.TimeServer, renderBox, @base);
		}
		public void UpdateKeyFrame() { m_refreshGraph.Refresh(UPDATE_KEY_FRAME); }

		/// <summary>
		/// Priority order: an active CameraTool outside preview wins. Next, any tool other than the
		/// render camera uses the design camera. A render camera with no camera managers or no
		/// selection gets a plain translation by (360, 288), which is half of 720x576. Only the
		/// last branch uses time, through the selected camera's CameraAt.
		/// </summary>
		public Matrix CurrentCamera(float time)
		{
			STICKMAN_TOOL_TYPE toolType = ToolType;
			
			if (!m_preview && m_toolManager.Tool is CameraTool)
				return ((CameraTool)m_toolManager.Tool).Camera.Matrix;

			else if (toolType != STICKMAN_TOOL_TYPE.RENDER_CAMERA_TOOL)
				return m_designCamera.Matrix;
			
			else if (StickmanDocument.CameraFrameManagers.Count == 0 || cameraControl.SelectedCamera == null)
			{
				Matrix temp = new Matrix();
				temp.Translate(360f, 288f);
				return temp;
			}
			else
			{
				CameraFrameManager cameraFrameManager =
					((CameraFrameManager)StickmanDocument.CameraFrameManagers[cameraControl.SelectedCamera]);

				return cameraFrameManager.CameraAt(time).Matrix;
			}
		}
		/// <summary>
		/// Each block runs only when the calculator has no element with that name, so repeated
		/// calls add nothing once both exist.
		/// </summary>
		public void AddUtilsToFigure(QuarinoDocument doc)
		{
			// Add the rootmatrix and the visibility switch if missing
			string rootName = "rootMatrix";
			MatrixElement root = new MatrixElement();
			if ((doc.Calculator[rootName]) == null)
			{
				root.Name = rootName;
				doc.Calculator.AddNew(root);
				IDrawOperation rootOp = DrawOrderManager.GetStandardDrawOperation(root);
				doc.DrawOrderManager.AddChild(rootOp);
			}

			string switchName = "visibilitySwitch";
			if ((doc.Calculator[switchName]) == null)
			{
				SwitchElement visibilitySwitch = new SwitchElement();
				visibilitySwitch.Name = switchName;
				doc.Calculator.AddNew(visibilitySwitch);

				// The children are captured before removal, so both loops walk a fixed array. If
				// both elements were missing, the rootMatrix operation added above is among them.
				IDrawOperation[] rootOp = doc.DrawOrderManager.GetChildren();

				string base0 = "empty";
				// The "empty" base name goes through GenerateNewName before the design element
				// takes it.
				base0 = doc.Calculator.GenerateNewName(base0);
				DesignElement emptyDesign = new DesignElement();
				emptyDesign.Name = base0;
				doc.Calculator.AddNew(emptyDesign);

				// Every top-level operation is detached and then replaced by its own switch
				// operation holding a copy of it plus an empty design. For example, top-level ops
				// A and B become two switch ops, [copy of A, empty] and [copy of B, empty], which
				// share the same visibilitySwitch and empty design element.
				foreach (IDrawOperation op in rootOp)
					doc.DrawOrderManager.RemoveChild(op);

				foreach (IDrawOperation op in rootOp)
				{
					IDrawOperation newSwitchOp = DrawOrderManager.GetStandardDrawOperation(visibilitySwitch);
					DrawOperationCollection newSwitchColl = (DrawOperationCollection)newSwitchOp;
					IDrawOperation newEmptyOp = DrawOrderManager.GetStandardDrawOperation(emptyDesign);

					doc.DrawOrderManager.AddChild(newSwitchOp);
					newSwitchColl.AddChild(op.Copy(doc.Calculator));
					newSwitchColl.AddChild(newEmptyOp);
				}
			}
		}
		public void SwitchControlTool(Control control)
		{
			// Both known tool panels are hidden first, so only the passed control stays visible;
			// passing another control leaves both hidden.
			pointControl.Visible = false;
			switchControl.Visible = false;
			control.Visible = true;
		}

		//Create a new document
		public void InitDocument()
		{
			// Clear the figures list
			figuresListControl.StickmansListBox.Items.Clear();

			//Clear the pointControl
			pointControl.DisplayDocument(null);

			//Clear the switchControl
			switchControl.DisplayDocument(null);

			//Clear the toolModeToolbar's figure colllection
			toolModeToolbar.RefreshFigure();

			//Set design camera to default
			m_designCamera = new MatrixElement();
			// The design camera starts at (360, 288), the same point CurrentCamera falls back to
			// for the render camera.
			m_designCamera.Offset = new PointF(360f, 288f);

			// The old document is cleaned up before it is replaced.
			if (StickmanDocument != null)
				StickmanDocument.CleanUp();

			StickmanDocument = new StickmanDocument();

			// A new undo manager means the new document starts with an empty undo history.
			m_undoManager = new UndoHandling.UndoManager();

			// All three timelines are pointed at the new document and their selections cleared, so
			// none of them keeps referring to the old one.
			controlPointsFrameControl.Doc = this.StickmanDocument;
			controlPointsFrameControl.SelectedFigure = null;
			controlPointsFrameControl.SelectedControlPointsCollection = null;

			switchFrameControl.Doc = this.StickmanDocument;
			switchFrameControl.SelectedFigure = null;
			switchFrameControl.SelectedSwitchCollection = null;

			cameraFrameControl.Doc = this.StickmanDocument;
			cameraFrameControl.SelectedCamera = null;
			// One 720x576 camera manager is registered under "cam", so CameraFrameManagers is
			// never empty right after init.
			CameraFrameManager cameraFrameManager = new CameraFrameManager(720, 576);

			StickmanDocument.CameraFrameManagers.Add("cam", cameraFrameManager);

			m_oldSelectedFigure = null;
			
			// The refresh calls are grouped between BeginRefresh and EndRefresh.
			// RefreshCameraControl reloads the camera control directly rather than through the
			// graph.
			m_refreshGraph.BeginRefresh();
			RefreshFigures();
			RefreshCameraControl();
			RefreshTitle();
			m_refreshGraph.EndRefresh();

			// Runs after the camera control has been reloaded, so "cam" can be picked when nothing
			// is selected.
			if (cameraControl.SelectedCamera == null)
				cameraControl.SelectFirstOne();
		}

		/// <summary>
		/// Scales from the on-screen render rectangle up to 720x576 space; a 360x288 rectangle
		/// gives a scale of (2, 2). The matrix has no translation, so the rectangle's position is
		/// not included.
		/// </summary>
		public Matrix ComputeToolBaseMatrix()
		{
			RectangleF renderRect = Utils.ComputeRenderRect(720, 576, renderBox.Width, renderBox.Height);
			Matrix ret = new Matrix();
			ret.Scale(720f / renderRect.Width, 576f / renderRect.Height);
			return ret;
		} 
		/// <summary>
		/// This is the reverse scaling of ComputeToolBaseMatrix; the same 360x288 rectangle gives
		/// (0.5, 0.5).
		/// </summary>
		public Matrix ComputeToolStartMatrix()
		{
			RectangleF renderRect = Utils.ComputeRenderRect(720, 576, renderBox.Width, renderBox.Height);
			Matrix ret = new Matrix();
			ret.Scale(renderRect.Width / 720f, renderRect.Height / 576f);
			return ret;
		}
	}
}
