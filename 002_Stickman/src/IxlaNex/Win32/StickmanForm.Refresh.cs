/*
 * Exposes the editor's state through properties: the file name, the selected figure, sound and
 * camera, the current frame and the tool mode. A set of Refresh methods pushes document state into
 * the form's controls. The tool mode lives in the Checked state of menu items, with no separate
 * field. The ToolType getter reads those items in a fixed order; its setter checks one item,
 * presses the matching toolbar button, shows a toolbar panel and then refreshes the keyframes.
 * RefreshControlData calls RefreshSelectedKeyFrames, which binds the time slider to the frame
 * manager of SelectedPath and ends in RefreshSelectedTool. RefreshSelectedTool moves the document
 * to the current frame and starts a new editing tool on the ToolManager. CurrentCamera chooses the
 * view matrix from the active tool, the tool mode and the selected camera.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.CompilerServices;
using IxlaNex;
using static IxlaNex.Language;
using UndoHandling;

namespace IxlaNex.Win32
{
public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
{
	public string Filter
	{
		get { return FileFilter.STICKMAN_FILTER; }
	}
	
	public string Filename
	{
		get { return m_filename; }
		set { m_filename = value; }
	}
	
	/// <summary>
	/// Reads the menu item's Checked state directly, so it always matches the menu.
	/// </summary>
	public bool DrawEffects
	{
		get { return drawEffectsMenuItem.Checked; }
	}
	
	public MatrixElement DesignCamera
	{
		get { return m_designCamera; }
	}
	
	public ToolModeToolbar ToolModeToolbar
	{
		get { return toolModeToolbar; }
	}
	
	public Matrix CopiedMatrix
	{
		get { return m_copiedMatrix; }
		set { m_copiedMatrix = value; }
	}

	public SortedList CopiedPoints
	{
		get { return m_copiedPoints; }
		set { m_copiedPoints = value; }
	}

	/// <summary>
	/// Built on each read. With m_filename "C:\anims\walk.stk" it gives "Stickman 5.6" plus a
	/// space, the expire text and " 'walk'". With no file name, the localized untitled label takes
	/// the place of the file name.
	/// </summary>
	public string Title
	{
		get
		{
			string expireString = " " + DemoProtection.ExpireText;
		
			if (m_filename == (string)null)
				return "Stickman " + 5 + "." + 6 + expireString + " '" + Language.Common.UNTITLED + "'";
			else
				return "Stickman " + 5 + "." + 6 + expireString + " '" + Path.GetFileNameWithoutExtension(m_filename) + "'";
		}
	}
	
	/// <summary>
	/// Maps the current tool to the key used to look up its frame manager. SELECTING, COLOR_TOOL,
	/// CAMERA_DESIGN and NONE match no branch and yield null. SPEAKER and VOLUME share the selected
	/// sound, and MATRIX and PATH share the selected figure.
	/// </summary>
	public string SelectedPath
	{
		get
		{
			STICKMAN_TOOL_TYPE toolType = ToolType;
			string path = (string)null;
			
			if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				path = SelectedControlPointPath;
			}
			else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
			{
				path = SelectedSwitchPath;
			}
			else if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
			{
				path = SelectedCamera;
			}
			else if (toolType == STICKMAN_TOOL_TYPE.SPEAKER || toolType == STICKMAN_TOOL_TYPE.VOLUME)
			{
				path = SelectedSound;
			}
			else if (toolType == STICKMAN_TOOL_TYPE.MATRIX || toolType == STICKMAN_TOOL_TYPE.PATH)
			{
				path = SelectedFigure;
			}
			else if (toolType == STICKMAN_TOOL_TYPE.DRAWING)
			{
				path = ((DrawingToolControl)this.stickmanToolbar.drawingToolControl).SelectedDrawingPath;
			}
			
			return path;
		}
	}
	
	public bool IsPreviewing
	{
		get { return m_preview; }
	}
	
	/// <summary>
	/// Returns a new point (630, 556) on every read; each coordinate is the sum of the listed
	/// constants.
	/// </summary>
	public PointF SnapshotOffset
	{
		get { return new PointF(420f + 90f + 120f, 511f + 10f + 35f); }
	}
	
	/// <summary>
	/// The first checked item in this order wins. If several items were checked, the earlier test
	/// hides the later ones. When none is checked, the result is NONE.
	/// </summary>
	public STICKMAN_TOOL_TYPE ToolType
	{
		get
		{
			if (colorToolMenuItem.Checked)
				return STICKMAN_TOOL_TYPE.COLOR_TOOL;
		
			if (selectToolMenuItem.Checked)
				return STICKMAN_TOOL_TYPE.SELECTING;
		
			if (pathToolMenuItem.Checked)
				return STICKMAN_TOOL_TYPE.PATH;
		
			if (matrixToolButton.Checked)
				return STICKMAN_TOOL_TYPE.MATRIX;
		
			if (controlPointsToolButton.Checked)
				return STICKMAN_TOOL_TYPE.CONTROL_POINTS;
		
			if (switchToolMenuItem.Checked)
				return STICKMAN_TOOL_TYPE.SWITCH;
			
			if (designCameraToolMenuItem.Checked)
				return STICKMAN_TOOL_TYPE.CAMERA_DESIGN;
			
			if (cameraToolMenuItem.Checked)
        		return STICKMAN_TOOL_TYPE.CAMERA;
        		
        	if (speakerToolMenuItem.Checked)
        		return STICKMAN_TOOL_TYPE.SPEAKER;
        	
        	if (volumeToolMenuItem.Checked)
        		return STICKMAN_TOOL_TYPE.VOLUME;
        	
        	if (drawingToolMenuItem.Checked)
        		return STICKMAN_TOOL_TYPE.DRAWING;
			
			return STICKMAN_TOOL_TYPE.NONE;
		}
		
		// m_updatingToolType makes any nested assignment that happens during this update, for
		// example from a toolbar push or a panel change, return at once. That nested call is
		// dropped rather than queued.
		set
		{
			if (m_updatingToolType)
				return;
		
			m_updatingToolType = true;
		
			// Everything is unchecked before one item is checked. A value that matches no branch,
			// such as NONE, leaves every tool item unchecked but still runs the refresh calls
			// below.
			this.UncheckToolsMenuItems();
			
			if (value == STICKMAN_TOOL_TYPE.SELECTING)
			{
				selectToolMenuItem.Checked = true;
				toolModeToolbar.PushSelect();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.exportPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.DRAWING)
			{
				drawingToolMenuItem.Checked = true;
				toolModeToolbar.PushDrawing();
				stickmanToolbar.ShowPanel(stickmanToolbar.drawToolPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.COLOR_TOOL)
			{
				colorToolMenuItem.Checked = true;
				toolModeToolbar.PushColor();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.exportPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.PATH)
			{
				pathToolMenuItem.Checked = true;
				toolModeToolbar.PushPath();
				this.StickmanToolbar.ShowPanel(stickmanToolbar.containersPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.MATRIX)
			{
				matrixToolButton.Checked = true;
				toolModeToolbar.PushMatrix();
				this.StickmanToolbar.ShowPanel(stickmanToolbar.containersPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				controlPointsToolButton.Checked = true;
				toolModeToolbar.PushControlPoints();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.SWITCH)
			{
				switchToolMenuItem.Checked = true;
				toolModeToolbar.PushSwitch();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.animationPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
			{
				designCameraToolMenuItem.Checked = true;
				toolModeToolbar.PushDesignCamera();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.exportPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.CAMERA)
			{
				cameraToolMenuItem.Checked = true;
				toolModeToolbar.PushCamera();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.cameraPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.SPEAKER)
			{
				speakerToolMenuItem.Checked = true;
				toolModeToolbar.PushSpeaker();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.soundPanel);
			}
			else if (value == STICKMAN_TOOL_TYPE.VOLUME)
			{
				volumeToolMenuItem.Checked = true;
				toolModeToolbar.PushVolume();
				this.stickmanToolbar.ShowPanel(stickmanToolbar.soundPanel);
			}

			// These calls run after the menu item is checked, so they see the new value when they
			// read ToolType.
			this.stickmanToolbar.ShowActiveTool(value);
			this.RefreshSelectedKeyFrames();

			m_updatingToolType = false;
		}
	}
	
	/// <summary>
	/// Joins the figure and the point control's path with a backslash, so figure "bob" and path
	/// "arm" give "bob\arm". Returns null when either part is null.
	/// </summary>
	public string SelectedControlPointPath
	{
		get
		{
			if (SelectedFigure == (string)null || pointControl.Path == (string)null)
				return (string)null;
			
			string path = pointControl.Path;
			string newString = SelectedFigure + "\\" + path;
			return newString;
		}
	}
	
	/// <summary>
	/// Same joining rule as SelectedControlPointPath, but uses the switch control's path.
	/// </summary>
	public string SelectedSwitchPath
	{
		get
		{
			if (SelectedFigure == (string)null || switchControl.Path == (string)null)
				return (string)null;
			
			string path = switchControl.Path;
			string newString = SelectedFigure + "\\" + path;
			return newString;
		}
	}
	
	public StickmanRenderInfo StickmanInfo
	{
		get { return m_stickmanInfo; }
	}
	
	/// <summary>
	/// Unlike SelectedCamera, this is non-null only while the CAMERA tool is active.
	/// </summary>
	public string SelectedRenderCamera
	{
		get
		{
			STICKMAN_TOOL_TYPE toolType = ToolType;
			string path;
			
			if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
			{
				path = cameraControl.SelectedCamera;
			}
			else
			{
				path = (string)null;
			}
			
			return path;
		}
	}
	
	public int PreviewStart
	{
		get { return slider.StartFrame; }
	}
	
	public int PreviewLength
	{
		get { return slider.PreviewLength; }
	}
	
	/// <summary>
	/// While previewing, the float preview time is truncated toward zero, so 12.7 reads as frame
	/// 12.
	/// </summary>
	public int SelectedFrame
	{
		get
		{
			if (m_preview)
				return (int)m_previewTime;
			
			return slider.CurrentFrame;
		}
		
		// Moves the slider, scrolls it to the new frame, syncs the frame control's key selection
		// and repaints. It does not restart the active tool.
		set
		{
			slider.CurrentFrame = value;
			slider.NavigateToSelection();
			SelectFrame(false);
			this.RefreshSlider();
		}
	}
	
	public string SelectedPackage
	{
		get { return m_selectedPackage; }
	}
	
	public bool UseOnlineLibrary
	{
		get { return m_useOnlineLibrary; }
	}
	
	public TimeSlider TimeSlider
	{
		get { return slider; }
	}
	
	public StickmanToolbar StickmanToolbar
	{
		get { return stickmanToolbar; }
	}
	
	public FiguresListControl FiguresListControl
	{
		get { return figuresListControl; }
	}
	
	/// <summary>
	/// Looks the figure up again on every access; returns null when no figure is selected.
	/// </summary>
	public QuarinoDocument QuarinoDocument
	{
		get
		{
			string figureName = SelectedFigure;
		
			if (figureName == (string)null)
				return (QuarinoDocument)null;
		
			return this.StickmanDocument.GetFigure(figureName);
		}
	}
	
	public Control RenderBox
	{
		get { return renderBox; }
	}
	
	public string SelectedSound
	{
		get { return this.soundListControl.SelectedSound; }
		set { this.soundListControl.SelectedSound = value; }
	}
	
	public string SelectedFigure
	{
		// The list box holds plain figure-name strings, so the selected item is cast straight to
		// string.
		get { return (string)this.figuresListControl.StickmansListBox.SelectedItem; }
		set { this.figuresListControl.StickmansListBox.SelectedItem = value; }
	}
	
	public Color RenderBackColor
	{
		get { return this.renderBox.BackColor; }
	}
	
	public StickmanDocument StickmanDocument
	{
		get { return m_stickmanDocument; }
		set { m_stickmanDocument = value; }
	}
	
	public ToolManager ToolManager
	{
		get { return m_toolManager; }
	}
	
	public string SelectedCamera
	{
		get { return cameraControl.SelectedCamera; }
		set { cameraControl.SelectedCamera = value; }
	}
	
	/// <summary>
	/// Computed on every access from the current tool and SelectedPath. SelectedPath is null for
	/// tools that have no path.
	/// </summary>
	public IFrameManager SelectedFrameManager
	{
		get { return m_stickmanDocument.FrameManager(ToolType, SelectedPath, true); }
	}
	
	public ColorTool OldColorTool
	{
		get { return m_oldColorTool; }
		set { m_oldColorTool = value; }
	}
	
	public Button SwitchTimelineButton
	{
		get { return switchTimeLineButton; }
	}
	
	public SoundListControl SoundListControl
	{
		get { return soundListControl; }
	}
	
	public FrameControl FrameControl
	{
		get { return frameControl; }
	}
	
	public VolumeControl VolumeControl
	{
		get { return stickmanToolbar.VolumeControl; }
	}
	
	public OffsetControl OffsetControl
	{
		get { return offsetControl; }
	}
	
	public AnimationInfoControl AnimationInfoControl
	{
		get { return animationInfoControl; }
	}
	
	public bool IsPainting
	{
		get { return m_isPainting; }
	}
	
	public UndoManager UndoManager
	{
		get { return m_undoManager; }
	}
	
	/// <summary>
	/// Backed by a static field, so every instance of the form shares the value.
	/// </summary>
	public string LastAddLocalDirectory
	{
		get { return s_lastAddLocalDirectory; }
		set { s_lastAddLocalDirectory = value; }
	}
	
	/// <summary>
	/// When updateSlider is true, the text boxes are the source: int.Parse throws on text that is
	/// not a number, the start is clamped to 0..999999 and the end to 300..700. The text is then
	/// parsed again, so the clamped values are the ones applied. When it is false, the slider is
	/// the source and its values are copied into the text boxes.
	/// </summary>
	private void RefreshStartEndFrame(bool updateSlider)
	{
		if (updateSlider)
		{
			int start = int.Parse(startFrameNumeric.Text);
			int end = int.Parse(endFrameNumeric.Text);
			
			if (start < 0)
				startFrameNumeric.Text = "0";
			else if (start > 999999)
				startFrameNumeric.Text = "999999";
				
			if (end < 300)
				endFrameNumeric.Text = "300";
			else if (end > 700)
				endFrameNumeric.Text = "700";
				
			// The preview start keeps its distance from the offset. With Offset 100, StartFrame
			// 130 and a new start text of 200, diffTime is 30, so Offset becomes 200 and
			// StartFrame becomes 230.
			int diffTime = slider.StartFrame - slider.Offset;
			slider.Offset = int.Parse(startFrameNumeric.Text);
			slider.StartFrame = slider.Offset + diffTime;
			slider.FrameCount = int.Parse(endFrameNumeric.Text);
			
			RefreshSlider();
		}
		else
		{
			startFrameNumeric.Text = slider.Offset.ToString();
			endFrameNumeric.Text = slider.FrameCount.ToString();
		}
	}

	/// <summary>
	/// Also recomputes the render size, through RefreshRenderButtonText.
	/// </summary>
	public void RefreshTitle()
	{
		Text = Title;
		RefreshRenderButtonText();
	}

	/// <summary>
	/// Rebuilds the figure list from the document. Clearing the items also drops the list box
	/// selection, so the refreshes after the loop work with whatever selection is left afterwards.
	/// </summary>
	public void RefreshFigures()
	{
		StickmanDocument stickmanDocument = StickmanDocument;
		ListBox listBox = this.FiguresListControl.StickmansListBox;
		
		listBox.Items.Clear();
		
		string[] figures = stickmanDocument.GetFigures();
		
		foreach (string figure in figures)
			listBox.Items.Add(figure);
		
		this.SoundListControl.RefreshData();
		RefreshSelectedFigure();
		RefreshAnimationInfo();
		RefreshDrawOrder();
	}
	
	/// <summary>
	/// The menu is rebuilt as the import item, a separator and then one radio item for each
	/// library. Clicking the entry that matches m_selectedPackage runs PackageMenuItem_Click for
	/// it.
	/// </summary>
	public void RefreshPackages()
	{
		this.packageMenuItem.MenuItems.Clear();
		this.packageMenuItem.MenuItems.Add(this.importPackageMenuItem);
		this.packageMenuItem.MenuItems.Add(this.packageMenuSeperatorMenuItem);
		
		FigureLibrary figureLibrary = new FigureLibrary();
		
		string[] libraries = figureLibrary.ListLibraries();
		bool found = false;
		
		foreach (string package in libraries)
		{
			MenuItem packageMenuItem = new MenuItem(package);
			packageMenuItem.RadioCheck = true;
			packageMenuItem.Click += new EventHandler(PackageMenuItem_Click);
			
			this.packageMenuItem.MenuItems.Add(packageMenuItem);
			
			if (package == m_selectedPackage)
			{
				found = true;
				packageMenuItem.PerformClick();
			}
		}
		
		// Index 2 is the first library entry, right after the two fixed items. It is checked when
		// no entry matched the stored package.
		if (!found)
			this.packageMenuItem.MenuItems[2].Checked = true;
	}
	
	/// <summary>
	/// Order matters: the parent panel is filled first, then the point and switch controls and the
	/// keyframes (which restarts the tool), and last the drawing control.
	/// </summary>
	public void RefreshSelectedFigure()
	{
		this.RefreshParentControl();
		this.RefreshControlData();
		this.RefreshDrawing();
	}
	
	/// <summary>
	/// Control.Refresh paints synchronously. m_isPainting suppresses it while a paint is already in
	/// progress, so the paint is not entered again.
	/// </summary>
	public void RefreshGraphics()
	{
		if (!m_isPainting)
			renderBox.Refresh();
	}
	
	public void RefreshCameraControl()
	{
		cameraControl.RefreshData();
	}
		
	public void RefreshDrawOperation()
	{
		RefreshDrawOrder();
		RefreshGraphics();
		RefreshSlider();
	}

	/// <summary>
	/// Re-evaluates everything that depends on the current frame: the tool state at that time, the
	/// parent links, the draw order and the keyframe buttons.
	/// </summary>
	public void RefreshSelectedFrame()
	{
		RefreshSelectedTool();
		RefreshParentControl();
		RefreshDrawOrder();
		RefreshKeyFrameEnable();
	}
		
	/// <summary>
	/// This is the full rebind after the tool or the selection changes. It sets the visibility of
	/// the volume, point and switch controls for the current tool, points the slider at the
	/// selected path's keyframes, reloads the frame control, syncs the key selection, attaches the
	/// relation info and finally restarts the tool.
	/// </summary>
	public void RefreshSelectedKeyFrames()
	{
		string figureName = SelectedFigure;
		STICKMAN_TOOL_TYPE toolType = ToolType;
		StickmanDocument stickmanDocument = StickmanDocument;
		FrameControl frameControl = FrameControl;
		TimeSlider timeSlider = slider;
		PointControl pointControl = this.pointControl;
		SwitchControl switchControl = this.switchControl;
		VolumeControl volumeControl = this.VolumeControl;
		bool volumeControlVisibility = toolType == STICKMAN_TOOL_TYPE.VOLUME && SelectedSound != (string)null;
		
		// Visible is assigned only when it differs, which avoids a redundant layout change on the
		// volume control.
		if (volumeControl.Visible != volumeControlVisibility)
			volumeControl.Visible = volumeControlVisibility;
		
		if (toolType != STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			pointControl.Visible = false;
		else
			pointControl.Visible = true;
			
		if (toolType != STICKMAN_TOOL_TYPE.SWITCH)
			switchControl.Visible = false;
		else
			switchControl.Visible = true;
		
		string selectedPath = SelectedPath;

		if (selectedPath != (string)null)
		{
			// The slider shows the keyframes of whatever SelectedPath resolves to for the current
			// tool. A null path clears the slider's keys.
			IFrameManager frameManager = stickmanDocument.FrameManager(toolType, selectedPath, true);
			timeSlider.KeyFrames = frameManager.KeyFrames;
		}
		else
		{
			timeSlider.KeyFrames = (KeyFrameCollection)null;
		}

		frameControl.RefreshData(true);
		frameControl.Refresh();
		
		// Selects the key at the slider's current frame in the frame control, or clears the
		// selection if there is no key at that frame.
		SelectFrame(false);
		
		if (figureName != (string)null)
		{
			string mystr = figureName;
			// Relation info is built for the selected figure from the document's parent and
			// draw-order graphs; it is null when no figure is selected.
			timeSlider.RelationInfo = new RelationInfoCollection(mystr, stickmanDocument.ParentGraph, stickmanDocument.DrawOrderGraph);
		}
		else
		{
			timeSlider.RelationInfo = (RelationInfoCollection)null;
		}

		RefreshKeyFrameEnable();
		RefreshSlider();
		// This runs last. For the matrix, drawing, path and camera tools it can replace the
		// slider's keyframes again with those of the manager it opens.
		RefreshSelectedTool();
	}
	
	// a faster version of RefreshSelectedKeyFrames()
	public void RefreshSelectedKeyFramesFast()
	{
		// Skips the visibility changes, the frame-manager lookup, the relation info and the tool
		// restart that RefreshSelectedKeyFrames does. Unlike that method, it leaves the frame
		// control's selection as it is when the current frame holds no key.
		FrameControl frameControl = this.FrameControl;
				
		frameControl.RefreshData(false);
		
		int frameNumber = SelectedFrame;
		
		// The KeyFrames null check must come first, because the frame indexer is applied to the
		// same collection.
		if (this.TimeSlider.KeyFrames != (KeyFrameCollection)null
		&& this.TimeSlider.KeyFrames[frameNumber] != (KeyFrame)null)
		{
			SelectFrame(false);
			frameControl.RefreshFrame(frameNumber);
			frameControl.NavigateToSelection();
		}
		
		frameControl.Refresh();
		RefreshSlider();
	}

	public void RefreshSounds()
	{
		soundListControl.RefreshData();
	}
	
	/// <summary>
	/// All inputs are read once into locals. A ToolType change made by a tool constructor therefore
	/// cannot switch the branch taken during this call.
	/// </summary>
	public void RefreshSelectedTool()
	{
		int time = SelectedFrame;
		StickmanDocument stickmanDocument = StickmanDocument;
		bool preview = IsPreviewing;
		STICKMAN_TOOL_TYPE toolType = ToolType;
		KeyFrameCollection keyFrames = slider.KeyFrames;
		string path = SelectedFigure;
		ControlPointCollection controlPointControl = pointControl.SelectedPointsControl;
		ToolManager toolManager = this.ToolManager;
		SwitchCollection switchCollection = switchControl.SelectedSwitchCollection;
		TimeSlider timeSlider = slider;
		MatrixElement designCamera = DesignCamera;
		Control renderBox = this.renderBox;
		string cameraName = cameraControl.SelectedCamera;
		ColorTool colorTool = OldColorTool;
		bool isPainting = IsPainting;
		string speakerName = SelectedSound;
		
		// The document is moved to the current frame even while previewing. Only the tool restart
		// below is skipped in preview.
		if (stickmanDocument != (StickmanDocument)null)
			stickmanDocument.SetFrame((float)time);
		
		if (!preview)
		{
			if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				if (path != (string)null)
				{
					// Each call builds a new tool. The frame manager is looked up by the combined
					// figure-and-point path, not by the figure name alone.
					ControlPointsTool controlPointsTool = new ControlPointsTool(QuarinoDocument);
					controlPointsTool.ControlPoints = controlPointControl;
					
					ControlPointFrameManager controlPointFrameManager = (ControlPointFrameManager)stickmanDocument.FrameManager(toolType, SelectedControlPointPath, true);
					controlPointFrameManager.StartTempKey(time);
					
					toolManager.StartTool(controlPointsTool);
					renderBox.Focus();
				}
				else
				{
					toolManager.StartTool((ITool)null);
				}
			}
			else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
			{
				// Needs both a selected figure and a selected switch collection; otherwise no tool
				// runs.
				if (path != (string)null && switchCollection != (SwitchCollection)null)
				{
					SwitchTool switchTool = new SwitchTool(QuarinoDocument);
					switchTool.SwitchCollection = switchCollection;
					
					IFrameManager frameManager = stickmanDocument.FrameManager(toolType, SelectedSwitchPath, true);
					frameManager.StartTempKey(time);
					
					toolManager.StartTool(switchTool);
					renderBox.Focus();
				}
				else
				{
					toolManager.StartTool((ITool)null);
				}
			}
			else if (toolType == STICKMAN_TOOL_TYPE.MATRIX)
			{
				if (path != (string)null)
				{
					// The placement tool starts from the figure's matrix at the current frame, and
					// the slider switches to that figure's matrix keys.
					MatrixDrawingTool matrixDraw = new PlacementTool(QuarinoDocument,true);
					
					MatrixFrameManager matrixFrameManager = (MatrixFrameManager)stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, path, true);
					timeSlider.KeyFrames = matrixFrameManager.KeyFrames;
					matrixFrameManager.StartTempKey(time);
					matrixDraw.Matrix = matrixFrameManager.MatrixAt((float)time);
					
					toolManager.StartTool(matrixDraw);
					renderBox.Focus();
				}
				else
				{
					toolManager.StartTool((ITool)null);
				}
			}
			else if (toolType == STICKMAN_TOOL_TYPE.DRAWING)
			{
				// The key is the drawing control's selected path, not the selected figure. The
				// 'as' cast gives the DrawingTool a null canvas if the value at this frame is not
				// an InfinityCanvas.
				string path2 = ((DrawingToolControl)stickmanToolbar.drawingToolControl).SelectedDrawingPath;
					
				if (path2 != (string)null)
				{
					CanvasFrameManager canvasFrameManger = (CanvasFrameManager)stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, path2, true);
					timeSlider.KeyFrames = canvasFrameManger.KeyFrames;
					canvasFrameManger.StartTempKey(time);
					InfinityCanvas canvas = canvasFrameManger.VariableAt((float)time) as InfinityCanvas;

					DrawingTool paintTool = new DrawingTool(canvas,this);
					
					toolManager.StartTool(paintTool);
					renderBox.Focus();
						
				}
				else
				{
					toolManager.StartTool((ITool)null);
				}
				
				
			}
			else if (toolType == STICKMAN_TOOL_TYPE.PATH)
			{
				if (path != (string)null)
				{
					// The same matrix manager as in the MATRIX branch, but here any temporary key
					// is ended before PathTool receives the manager, where the MATRIX branch
					// starts one.
					MatrixFrameManager mData = (MatrixFrameManager)stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, path, true);
					mData.EndTempKey(); // end it just in case...
					PathTool pathTool = new PathTool(mData, timeSlider, stickmanDocument, path);
					timeSlider.KeyFrames = mData.KeyFrames;

					toolManager.StartTool(pathTool);
					renderBox.Focus();
				}
				else
				{
					toolManager.StartTool((ITool)null);
				}
			}			
			else if (toolType == STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
			{
				// Edits the form's own design camera directly. No frame manager or keys are
				// involved, so the slider's keys stay as they were.
				CameraTool cameraTool = new CameraTool(designCamera);
				toolManager.StartTool(cameraTool);
				renderBox.Focus();
			}
			else if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
			{
				if (cameraName != (string)null)
				{
					// The CameraTool works on the camera value the manager returns for the current
					// frame.
					CameraFrameManager cFrames = (CameraFrameManager)stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, cameraName, true);
					timeSlider.KeyFrames = cFrames.KeyFrames;
					cFrames.StartTempKey(time);
					
					CameraTool cameraTool = new CameraTool(cFrames.CameraAt((float)time));
					toolManager.StartTool(cameraTool);
					renderBox.Focus();
				}
				else
				{
					// With no camera selected, this branch ends the tool, where the figure
					// branches start a null tool instead.
					toolManager.EndTool();
				}
			}
			else if (toolType == STICKMAN_TOOL_TYPE.VOLUME)
			{
				// Volume editing has no render-box tool. The current tool is ended, and the
				// sound's volume key at this frame is handed to the volume control.
				toolManager.EndTool();
				
				if (speakerName != (string)null)
				{
					SoundTrackManager mData = stickmanDocument.GetSoundTrackManager(speakerName);
					mData.StartTempVolumeKey(time);
					
					VolumeControl volumeControl = this.VolumeControl;
					volumeControl.VolumeKey = mData.VolumeAt((float)time);
				}
			}
			else if (toolType == STICKMAN_TOOL_TYPE.SELECTING)
			{
				ITool selectTool = new SelectTool(this);
				toolManager.StartTool(selectTool);
				renderBox.Focus();
			}
			else if (toolType == STICKMAN_TOOL_TYPE.COLOR_TOOL)
			{
				// The new color tool copies its settings from the previous one and is then stored
				// as OldColorTool, so the settings carry over each time the tool is re-entered.
				ColorTool colorToolNew = new ColorTool(this);
				
				if (colorTool != (ColorTool)null)
					colorToolNew.CopyFrom(colorTool);
				
				OldColorTool = colorToolNew;
				toolManager.StartTool(colorToolNew);
				renderBox.Focus();
			}
			else
			{
				// Reached for SPEAKER and NONE.
				toolManager.EndTool();
			}
		}
		
		// Repaints in every case, including preview, where no tool was changed.
		RefreshGraphics();
	}
	
	public void RefreshSlider()
	{
		slider.Refresh();
		OffsetControl.Refresh();
	}

	/// <summary>
	/// Despite its name, this touches no button text; it only writes the render size into
	/// StickmanInfo. It does nothing when no document is loaded.
	/// </summary>
	public void RefreshRenderButtonText()
	{
		StickmanDocument document = StickmanDocument;
		StickmanRenderInfo renderInfo = StickmanInfo;

		if (document != (StickmanDocument)null)
		{
			AnimationInfo animationInfo = document.AnimationInfo;

			// A small movie renders at 400x300 (4:3) and cinema at 640x360 (16:9); web content leaves the current
			// render size as it is.
			if (animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE)
			{
				renderInfo.RenderWidth = 400;
				renderInfo.RenderHeight = 300;
			}
			else if (animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.CINEMA)
			{
				renderInfo.RenderWidth = 640;
				renderInfo.RenderHeight = 360;
			}
			else if (animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.WEB_CONTENT)
			{
				
			}
		}
	}
	
	public void RefreshDrawing()
	{
		stickmanToolbar.drawingToolControl.RefreshData();
	}
	
	/// <summary>
	/// With no figure selected, every field is cleared and the control is refreshed before
	/// returning.
	/// </summary>
	public void RefreshParentControl()
	{
		string stickmanName = SelectedFigure;
	
		ParentControl parentUsage = parentControl;
		StickmanDocument stickmanDocument = StickmanDocument;

		if (stickmanName == (string)null)
		{
			parentUsage.ItemName = (string)null;
			parentUsage.StartParentName = (string)null;
			parentUsage.StartContainerName = (string)null;
			parentUsage.AnimatedParentName = (string)null;
			parentUsage.AnimatedContainerName = (string)null;
			parentUsage.Children = (string[])null;
			parentUsage.RefreshData();
			return;
		}

		StickmanListItem item = stickmanDocument.GetStickmanListItem(stickmanName);
		parentUsage.ItemName = item.Name;

		int currentTime = SelectedFrame;
		// The connection at time -1 fills the start-parent fields, separately from the connection
		// active at the current frame.
		ParentConnection startConnection = stickmanDocument.ParentGraph.GetActiveConnection(item.Name, -1);
		ParentConnection animationConnection = stickmanDocument.ParentGraph.GetActiveConnection(item.Name, currentTime);

		if (startConnection == (ParentConnection)null)
		{
			parentUsage.StartParentName = (string)null;
			parentUsage.StartContainerName = (string)null;
		}
		else
		{
			parentUsage.StartParentName = startConnection.Parent;
			parentUsage.StartContainerName = startConnection.Container;
		}

		if (animationConnection == (ParentConnection)null)
		{
			parentUsage.AnimatedParentName = (string)null;
			parentUsage.AnimatedContainerName = (string)null;
		}
		else
		{
			parentUsage.AnimatedParentName = animationConnection.Parent;
			parentUsage.AnimatedContainerName = animationConnection.Container;
			// AnimatedFrameStart is set only when a connection exists; otherwise it keeps its
			// previous value.
			parentUsage.AnimatedFrameStart = animationConnection.StartTime;
		}

		parentUsage.Frame = currentTime;

		ArrayList nameList = new ArrayList();

		// Collects the children by scanning every node of the parent graph for a connection,
		// active at this frame, whose parent is this figure. A child "hat" in container "head"
		// becomes the easy name of "head" followed by "\hat".
		foreach (DictionaryEntry entry in stickmanDocument.ParentGraph.Nodes)
		{
			ParentGraphNode node = (ParentGraphNode)entry.Value;
			ParentConnection activeNodeConnection = node.GetActiveConnection(currentTime);

			if (activeNodeConnection != (ParentConnection)null && activeNodeConnection.Parent == item.Name)
			{
				nameList.Add(Utils.ToEasyName(activeNodeConnection.Container) + "\\" + (string)entry.Key);
			}
		}

		string[] nameArray = new string[nameList.Count];
		nameList.CopyTo(nameArray);
		parentUsage.Children = nameArray;

		parentUsage.RefreshData();
	}
	
	public void RefreshDrawOrder()
	{
		int frame = SelectedFrame;
		// Passes the form itself along with the graph, so the draw-order control can call back
		// into it.
		drawOrderGraphControl.RefreshData(this, StickmanDocument.DrawOrderGraph, frame);
	}
	
	/// <summary>
	/// Delete is enabled exactly when a key sits at the current frame. Add is enabled only when
	/// there is no key there and the current tool has a target. With keys at 10 and 20, frame 10
	/// enables delete and disables add, while frame 15 does the reverse if a target is selected.
	/// </summary>
	public void RefreshKeyFrameEnable()
	{
		int time = SelectedFrame;
		bool enableDeleteKeyFrame = slider.KeyFrames != (KeyFrameCollection)null && slider.KeyFrames.KeyFrameAt(time) != (KeyFrame)null;
		this.m_deleteKeyframeButton.Enabled = enableDeleteKeyFrame;

		STICKMAN_TOOL_TYPE toolType = ToolType;
		// Point keys also need at least one point in the selected collection, so an empty
		// collection disables add.
		bool enablePointKeyframes = SelectedControlPointPath != (string)null && toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS && pointControl.SelectedPointsControl != (ControlPointCollection)null
		&& pointControl.SelectedPointsControl.GetPoints().Length > 0;
		bool enableSwitchKeyframes = SelectedSwitchPath != (string)null && toolType == STICKMAN_TOOL_TYPE.SWITCH && switchControl.SelectedSwitchCollection != (SwitchCollection)null
		&& switchControl.SelectedSwitchCollection.Switch != (SwitchElement)null;
		bool enableCameraKeyFrames = toolType == STICKMAN_TOOL_TYPE.CAMERA && cameraControl.SelectedCamera != (string)null;
		bool enableMatrixKeyFrames = toolType == STICKMAN_TOOL_TYPE.MATRIX && SelectedFigure != (string)null;
		bool enableSpeakerKeyFrames = toolType == STICKMAN_TOOL_TYPE.SPEAKER && SelectedSound != (string)null;
		bool enableVolumeKeyFrames = toolType == STICKMAN_TOOL_TYPE.VOLUME && SelectedSound != (string)null;
		bool enableDrawingKeyFrames = toolType == STICKMAN_TOOL_TYPE.DRAWING && stickmanToolbar.drawingToolControl.SelectedDrawingPath != (string)null;
		
		KeyFrame keyFrame = slider.KeyFrames == (KeyFrameCollection)null ? (KeyFrame)null : slider.KeyFrames.KeyFrameAt(time);
		KeyFrame nextKeyFrame = slider.KeyFrames == (KeyFrameCollection)null ? (KeyFrame)null : slider.KeyFrames.NextFrameAt(time);
		bool oneFrame = slider.KeyFrames != (KeyFrameCollection)null && keyFrame != (KeyFrame)null
				&& (nextKeyFrame == (KeyFrame)null || nextKeyFrame.Time - keyFrame.Time == 0 || nextKeyFrame.Time - keyFrame.Time > 1);
		
		// In PATH mode a selected figure is enough to enable add.
		bool enableCopyFrame = toolType == STICKMAN_TOOL_TYPE.PATH && SelectedFigure != (string)null;

		this.m_addKeyframeButton.Enabled = !enableDeleteKeyFrame
				&& (
				enablePointKeyframes || enableCameraKeyFrames
				|| enableMatrixKeyFrames || enableSwitchKeyframes
				|| enableCopyFrame || enableSpeakerKeyFrames
				|| enableVolumeKeyFrames || enableDrawingKeyFrames
				);
				
		bool enableOneNav = toolType != STICKMAN_TOOL_TYPE.CONTROL_POINTS
			&& toolType != STICKMAN_TOOL_TYPE.SWITCH
			&& toolType != STICKMAN_TOOL_TYPE.CAMERA
			&& toolType != STICKMAN_TOOL_TYPE.DRAWING;
		
		// Next is enabled when NextFrameAt returns a key whose time differs from the current
		// frame.
		this.m_nextFrameButton.Enabled = (nextKeyFrame != (KeyFrame)null) && (nextKeyFrame.Time != (float)time);
		
		RefreshSlider();
	}

	/// <summary>
	/// Hands the selected figure's document, or null, to the point and switch controls. It then
	/// rebinds the keyframes, because the controls' paths feed SelectedPath.
	/// </summary>
	public void RefreshControlData()
	{
		string figureName = SelectedFigure;

		if (figureName != (string)null)
		{
			QuarinoDocument document = QuarinoDocument;
			pointControl.DisplayDocument(document);
			switchControl.DisplayDocument(document);
		}
		else
		{
			pointControl.DisplayDocument((QuarinoDocument)null);
			switchControl.DisplayDocument((QuarinoDocument)null);
		}

		RefreshSelectedKeyFrames();
	}

	public void RefreshAnimationInfo()
	{
		AnimationInfoControl.UpdateAnimationInfo(true);
		
		RefreshRenderButtonText();
		RefreshGraphics();
	}
	
	public void RefreshToolbar()
	{
		toolModeToolbar.RefreshFigure();
	}
	
	/// <summary>
	/// The bool selects the direction. true copies the frame control's selection to the slider.
	/// false selects the slider's current frame in the frame control when a key is there, for
	/// example frame 40 with a key at 40, and otherwise clears it with -1.
	/// </summary>
	public void SelectFrame(bool frameControl)
	{
		bool keyFramesSelected = !frameControl && slider.KeyFrames != (KeyFrameCollection)null && slider.KeyFrames[slider.CurrentFrame] != (KeyFrame)null;
			
		if (keyFramesSelected)
		{
			this.FrameControl.SelectedFrame = slider.CurrentFrame;
			this.FrameControl.NavigateToSelection();
			FrameControl.Refresh();
		}
		else if (frameControl)
		{
			slider.CurrentFrame = FrameControl.SelectedFrame;
			slider.NavigateToSelection();
			RefreshSlider();
		}
		else if (!frameControl && !keyFramesSelected)
		{
			FrameControl.SelectedFrame = -1;
			FrameControl.Refresh();
		}
	}
	
	public QuarinoDocument CreateDocument(QuarinoDocument @base)
	{
		// The new figure document shares this document's time server and the render box.
		return new QuarinoDocument(this.StickmanDocument.TimeServer, this.renderBox, @base);
	}
	
	public Matrix CurrentCamera(float time)
	{
		// Priority order: outside preview, a running CameraTool supplies its live camera, so edits
		// show before they are keyed. Any non-camera mode uses the design camera. Camera mode with
		// no camera selected gets a new translated matrix. Otherwise the selected camera's keyed
		// value at time is used, and only this last case reads the time argument.
		STICKMAN_TOOL_TYPE toolType = ToolType;

		if (!m_preview && m_toolManager.Tool is CameraTool)
			return ((CameraTool)m_toolManager.Tool).Camera.Matrix;
		else if (toolType != STICKMAN_TOOL_TYPE.CAMERA)
			return m_designCamera.Matrix;
		else if (cameraControl.SelectedCamera == (string)null)
		{
			Matrix matrix = new Matrix();
			matrix.Translate(360f,288f);
			return matrix;
		}
		else
		{
			CameraFrameManager cameraFrameManager = (CameraFrameManager)m_stickmanDocument.FrameManager(toolType, cameraControl.SelectedCamera, true);
			return cameraFrameManager.CameraAt(time).Matrix;
		}
	}
}

}
