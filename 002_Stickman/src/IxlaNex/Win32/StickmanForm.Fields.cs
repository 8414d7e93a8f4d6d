/*
 * Builds the editor's main window in code and wires it to the form's own handler methods. The
 * constructor lays out the toolbars, the figure list, the draw-order graph, a strip of
 * custom-drawn buttons and the timeline controls, placing each relative to designer controls such
 * as renderBox, renderPririniaBox, the placeholder labels and switchTimeLineButton. The fields
 * hold editor flags (preview, rendering, painting), the undo manager, copied points and references
 * to child controls that the event handlers share. Order matters: InitializeComponent must run
 * first because every position is read from designer controls, and InitDocument runs last, once
 * every control and handler exists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;
using IxlaNex;

namespace IxlaNex.Win32
{
	public partial class StickmanForm : System.Windows.Forms.Form, IStickman, IBaseApp, IFileApp
	{
		/// <summary>
		/// Created together with the form rather than on first use.
		/// </summary>
		private StickmanRenderInfo m_stickmanInfo = new StickmanRenderInfo();
		private bool m_preview = false;

		/// <summary>
		/// Created with the form, so an undo manager exists before any tool or handler is attached
		/// in the constructor.
		/// </summary>
		private UndoHandling.UndoManager m_undoManager = new UndoHandling.UndoManager();
		private bool m_useAntigrain = false;
		/// <summary>
		/// Field initializers run before the constructor body, so this starting label is already
		/// set when RefreshPackages runs near the end of the constructor.
		/// </summary>
		private string m_selectedPackage = "[Offline Library]";
		private bool m_useOnlineLibrary = true;

		private bool m_isPainting = false;
		/// <summary>
		/// Starts null: no point set is held when the form is created.
		/// </summary>
		private System.Collections.SortedList m_copiedPoints = null;
		private bool m_isRendering = false;
		private bool m_render = false;
		/// <summary>
		/// Starts null, so no figure counts as previously selected at startup.
		/// </summary>
		private string m_oldSelectedFigure = null;

		/// <summary>
		/// These three start null and are assigned in the constructor: offsetControl and
		/// frameControl are created there, and animationInfoControl is taken from stickmanToolbar.
		/// </summary>
		private AnimationInfoControl animationInfoControl = null;
		private IxlaNex.OffsetControl offsetControl = null;
		private FrameControl frameControl = null;
		private bool m_showFrameControl = true;
		private float m_previewTime = 0.0f;
		private ColorTool m_oldColorTool = null;
		private bool m_updatingToolType = false;
		/// <summary>
		/// Starts at the form's creation time, so any interval measured against it before a click
		/// is recorded counts from construction.
		/// </summary>
		private DateTime m_lastClickTime = DateTime.Now;
		private bool m_runPreview = false;
		/// <summary>
		/// Both tables start empty rather than null.
		/// </summary>
		private System.Collections.Hashtable m_insideMenuContainers = new Hashtable();

		private System.Collections.Hashtable m_containerHash = new Hashtable();
		private bool m_isParentStart = false;

		public StickmanForm()
		{
			InitializeComponent();
			Utils.FixCulture(); //In some configurations the CurrentThread.CurrentCulture incorrectly replaces "," by "." in single decimal numbers (ex: 2,1)!

			// The save logic gets a reference back to this form.
			m_saveLogicManager = new SaveLogicManager(this);

			workAreaToolBox1 = new WorkAreaToolBox();

			workAreaToolBox1.Left = renderBox.Left;
			workAreaToolBox1.Width = renderBox.Width;
			// Places the tool box directly above renderBox: with renderBox.Top at 100 and a tool
			// box 30 px high, Top becomes 70.
			workAreaToolBox1.Top = renderBox.Top - workAreaToolBox1.Height;
			// Anchored left and right, so it stretches with the form's width while keeping its
			// height.
			workAreaToolBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			workAreaToolBox1.HowTo += new EventHandler(workAreaToolBox1_HowTo);

			Controls.Add(workAreaToolBox1);

			// Captured after the tool box is placed; the figure list and stickmanToolbar both use
			// it as their top so all three top edges line up.
			int toolboxPosY = workAreaToolBox1.Top;

			//creaccion del panel de modos de herramientas

			toolModeToolbar = new ToolModeToolbar();
			toolModeToolbar.App = this;
			toolModeToolbar.Top = 0;
			toolModeToolbar.Left = 0;
			toolModeToolbar.Width = this.Width;
			this.Controls.Add(toolModeToolbar);
			// Each toolbar command is routed to a matching handler on this form; the toolbar
			// itself does not act on the document.
			toolModeToolbar.StartCameraTool += new EventHandler(toolModeToolbar_StartCameraTool);
			toolModeToolbar.StartControlPointsTool += new EventHandler(toolModeToolbar_StartControlPointsTool);
			toolModeToolbar.StartDesignCameraTool += new EventHandler(toolModeToolbar_StartDesignCameraTool);
			toolModeToolbar.StartMatrixTool += new EventHandler(toolModeToolbar_StartMatrixTool);
			toolModeToolbar.StartPathTool += new EventHandler(toolModeToolbar_StartPathTool);
			toolModeToolbar.StartSelectTool += new EventHandler(toolModeToolbar_StartSelectTool);
			toolModeToolbar.StartSwitchTool += new EventHandler(toolModeToolbar_StartSwitchTool);
			toolModeToolbar.StartColorTool += new System.EventHandler(this.toolModeToolbar_StartColorTool);
			toolModeToolbar.StartDrawingTool += new System.EventHandler(this.toolModeToolbar_StartDrawingTool);
			toolModeToolbar.SelectControlPoints += new IxlaNex.ToolModeToolbar.SelectControlPointsEventHandler(this.toolModeToolbar_SelectControlPoints);
			toolModeToolbar.SelectSwitch += new IxlaNex.ToolModeToolbar.SelectSwitchEventHandler(this.toolModeToolbar_SelectSwitch);
			toolModeToolbar.StartSpeakerTool += new EventHandler(toolModeToolbar_StartSpeakerTool);
			toolModeToolbar.StartVolumeTool += new EventHandler(toolModeToolbar_StartVolumeTool);
			toolModeToolbar.Undo += new EventHandler(toolModeToolbar_Undo);
			toolModeToolbar.Redo += new EventHandler(toolModeToolbar_Redo);
			toolModeToolbar.NewFile += new EventHandler(toolModeToolbar_NewFile);
			toolModeToolbar.OpenFile += new EventHandler(toolModeToolbar_OpenFile);
			toolModeToolbar.SaveFile += new EventHandler(toolModeToolbar_SaveFile);

			//creacion del panel de listado de figuras

			FiguresListControl figures = new FiguresListControl();
			
			// The figure list sits 8 px right of renderBox, and its width leaves that gap plus a
			// 16 px margin: with the form 1000 wide and renderBox at Left 200, Width 600, it gets
			// Left 808 and Width 176.
			figures.Left = renderBox.Left + renderBox.Width + 8;
			figures.Top = toolboxPosY;
			figures.Width = this.Width - renderBox.Left - renderBox.Width - 24;
			figures.Height = 300;
			figures.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.Controls.Add(figures);

			//Create draw order graph controlt
			DrawOrderGraphControl drawOrderGraph = new DrawOrderGraphControl();

			drawOrderGraph.Left = renderBox.Left + renderBox.Width + 8;
			// Stacked 8 px below the figure list and sized to end 64 px above the form's bottom
			// edge: with the form 700 high and the list at Top 70, Height 300, it gets Top 378 and
			// Height 266.
			drawOrderGraph.Top = figures.Top + figures.Height + 8;
			drawOrderGraph.Width = this.Width - renderBox.Left - renderBox.Width - 24;
			drawOrderGraph.Height = this.Height - figures.Top - figures.Height - 64;
			// Unlike the figure list, it is also anchored to the bottom, so it absorbs vertical
			// resizing.
			drawOrderGraph.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			this.Controls.Add(drawOrderGraph);

			// Create the StickmanToolbar

			stickmanToolbar = new StickmanToolbar();

			stickmanToolbar.Left = 8;
			stickmanToolbar.Top = toolboxPosY;
			stickmanToolbar.Height = renderPririniaBox.Top - toolboxPosY;
			// Leaves 8 px on each side: the toolbar starts at 8 and ends 8 px before
			// renderBox.Left. Its height ends where renderPririniaBox begins.
			stickmanToolbar.Width = renderBox.Left - 16;
			// Anchored top and bottom, so the left column grows with the form's height.
			stickmanToolbar.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
			this.Controls.Add(stickmanToolbar);

			stickmanToolbar.App = this;
			StickmanToolbar.AnimationInfoControl.App = this;

			// create the ToolManager

			m_toolManager = new ToolManager(this, true);
			// The tool manager handles selection itself and reports it through SelectElement;
			// BeforeMouseDown lets the form act before a tool sees the click.
			m_toolManager.HandleSelection = true;
			m_toolManager.SelectElement += new EventHandler(m_toolManager_SelectElement);
			m_toolManager.BeforeMouseDown += new ToolManager.BeforeMouseDownEventHandler(m_toolManager_BeforeMouseDown);

			// connect some controls

			startFrameNumeric = stickmanToolbar.TimelineControl.StartFrameNumeric;
			startFrameNumeric.TextChanged += new EventHandler(startFrameNumeric_TextChanged);

			endFrameNumeric = stickmanToolbar.TimelineControl.EndFrameNumeric;
			endFrameNumeric.TextChanged += new EventHandler(endFrameNumeric_TextChanged);

			errorProvider = stickmanToolbar.TimelineControl.ErrorProvider;
			
			figuresListControl = figures;
			figuresListControl.AddFigure += new EventHandler(figuresListControl_AddFigure);
			figuresListControl.AddLocalFigure += new EventHandler(figuresListControl_AddLocalFigure);
			figuresListControl.DeleteFigure += new EventHandler(figuresListControl_DeleteFigure);
			figuresListControl.SelectedFigureChanged += new EventHandler(figuresListControl_SelectedFigureChanged);

			// The list's right-click menu is built from actionsFigureMenuItem, so it offers that
			// menu's figure actions.
			ContextMenu listContext = new ContextMenu();
			listContext.MergeMenu(actionsFigureMenuItem);
			figuresListControl.ContextMenu = listContext;

			soundListControl = stickmanToolbar.SoundListControl;
			soundListControl.SelectedSoundChanged += new EventHandler(soundListControl_SelectedSoundChanged);

			stickmanToolbar.VolumeControl.VolumeKeyChanged += new EventHandler(VolumeControl_VolumeKeyChanged);

			//creacion de botones en la parte inferior 
			m_renderButtonsPririnia = new Pririnia.Pririnia(renderPririniaBox);
			
			// Each button takes the bounds of a label placeholder, moved into renderPririniaBox
			// coordinates by subtracting the box's Left and Top; a label at 120,500 in a box at
			// 100,480 becomes 20,20.
			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "previewButton", null,
				label4.Left - renderPririniaBox.Left, label4.Top - renderPririniaBox.Top,
				label4.Width, label4.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderAdvancedButton", null,
				label7.Left - renderPririniaBox.Left, label7.Top - renderPririniaBox.Top,
				label7.Width, label7.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderEasyButton", null,
				label8.Left - renderPririniaBox.Left, label8.Top - renderPririniaBox.Top,
				label8.Width, label8.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "renderTooltipLabel", null,
				label9.Left - renderPririniaBox.Left, label9.Top - renderPririniaBox.Top,
				label9.Width, label9.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "nextFrameButton", null,
				label10.Left - renderPririniaBox.Left, label10.Top - renderPririniaBox.Top,
				label10.Width, label10.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "addKeyframeButton", null,
				label11.Left - renderPririniaBox.Left, label11.Top - renderPririniaBox.Top,
				label11.Width, label11.Height);

			m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "deleteKeyframeButton", null,
				label12.Left - renderPririniaBox.Left, label12.Top - renderPririniaBox.Top,
				label12.Width, label12.Height);

			// ByName looks controls up by the names given to AddControl above, so a renamed entry
			// must change in both places.
			m_previewButton = ((Pririnia.Button)m_renderButtonsPririnia.ByName("previewButton"));
			m_previewButton.Icon = Pririnia.Button.ICON_TYPE.PLAY;
			// OverrideBackColor is set on each button so that the BackColor given next is used.
			m_previewButton.OverrideBackColor = true;
			m_previewButton.BackColor = Color.Black;		
			m_previewButton.Click += new System.EventHandler(this.m_previewButton_Click);
			
			m_renderAdvancedButton = ((Pririnia.Button)(m_renderButtonsPririnia.ByName("renderAdvancedButton")));
			m_renderAdvancedButton.OverrideBackColor = true;
			m_renderAdvancedButton.BackColor = Color.DarkBlue;
			m_renderAdvancedButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			m_renderAdvancedButton.Click += new System.EventHandler(this.m_renderAdvancedButton_Click);
			
			m_renderEasyButton = ((Pririnia.Button)(m_renderButtonsPririnia.ByName("renderEasyButton")));
			m_renderEasyButton.OverrideBackColor = true;
			m_renderEasyButton.BackColor = Color.Green;
			m_renderEasyButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			m_renderEasyButton.Click += new System.EventHandler(this.m_renderEasyButton_Click);

			m_renderToolTipLabel = ((Pririnia.Label)(m_renderButtonsPririnia.ByName("renderTooltipLabel")));
			m_renderToolTipLabel.Alignment = StringAlignment.Center;
			// The tooltip label starts empty.
			m_renderToolTipLabel.Text = "";
			
			m_nextFrameButton = ((Pririnia.Button)(m_renderButtonsPririnia.ByName("nextFrameButton")));
			m_nextFrameButton.OverrideBackColor = true;
			m_nextFrameButton.BackColor = Color.Black;
			m_nextFrameButton.Icon = Pririnia.Button.ICON_TYPE.NEXT;
			m_nextFrameButton.Click += new EventHandler(m_nextFrameButton_Click);

			m_addKeyframeButton = ((Pririnia.Button)(m_renderButtonsPririnia.ByName("addKeyframeButton")));
			m_addKeyframeButton.OverrideBackColor = true;
			m_addKeyframeButton.BackColor = Color.Black;
			m_addKeyframeButton.Icon = Pririnia.Button.ICON_TYPE.ADD_KEY;
			m_addKeyframeButton.Click += new EventHandler(m_addKeyFrameButton_Click);

			m_deleteKeyframeButton = ((Pririnia.Button)(m_renderButtonsPririnia.ByName("deleteKeyframeButton")));
			m_deleteKeyframeButton.OverrideBackColor = true;
			m_deleteKeyframeButton.BackColor = Color.Black;
			m_deleteKeyframeButton.Icon = Pririnia.Button.ICON_TYPE.DELETE_KEY;
			m_deleteKeyframeButton.Click += new EventHandler(m_deleteKeyFrameButton_Click);

			// PrepareDrawing is raised by the button strip before it draws, giving the form a
			// chance to update button state.
			m_renderButtonsPririnia.PrepareDrawing += new System.EventHandler(this.m_renderButtonsPririnia_PrepareDrawing);

			//timeline

			int left = SwitchTimelineButton.Left;
			int width = renderBox.Width;
			int timeLineHeight = switchTimeLineButton.Height;
			int timePosY = switchTimeLineButton.Top;

			// create the offset control
			offsetControl = new OffsetControl();
			offsetControl.App = this;
			offsetControl.Left = left;
			offsetControl.Width = renderBox.Width;
			// The offset strip is placed from the timeline button's top and height; its height of
			// 16 is set after it is added.
			offsetControl.Top = switchTimeLineButton.Top - timeLineHeight + 32 + 32 - 8;
			offsetControl.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.Controls.Add(offsetControl);
			offsetControl.Height = 16;

			// create the timeline

			slider = new TimeSlider();
			slider.App = this;
			slider.Left = left;
			slider.Top = timePosY - timeLineHeight;
			// Because the slider's top is one button height above switchTimeLineButton and its
			// bottom stops 4 px above the offset strip, its height works out to 56 - 4 = 52 px
			// whatever the button's position or height.
			slider.Height = offsetControl.Top - slider.Top - 4;
			slider.Width = renderBox.Width;
			slider.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.Controls.Add(slider);
			slider.AfterCurrentFrameChanged += new IxlaNex.TimeSlider.AfterCurrentFrameChangedEventHandler(this.slider_AfterCurrentFrameChanged);
			slider.CurrentFrameChanged += new EventHandler(this.slider_CurrentFrameChanged);
			slider.CurrentFrameChanging += new IxlaNex.TimeSlider.CurrentFrameChangingEventHandler(this.slider_CurrentFrameChanging);
			slider.DoubleClickedFrame += new IxlaNex.TimeSlider.DoubleClickedFrameEventHandler(this.slider_DoubleClickedFrame);
			slider.KeyFrameMoved += new IxlaNex.TimeSlider.KeyFrameMovedEventHandler(this.slider_KeyFrameMoved);
			slider.KeyFrameCopied += new IxlaNex.TimeSlider.KeyFrameCopiedEventHandler(this.slider_KeyFrameCopied);
			slider.PreviewAreaChanged += new IxlaNex.TimeSlider.PreviewAreaChangedEventHandler(this.slider_PreviewAreaChanged);
			slider.OffsetChanged += new EventHandler(this.slider_OffsetChanged);

			// AfterPreviewAreaChanged is subscribed separately from PreviewAreaChanged, so the
			// form can react both during and after a change of the preview range.
			slider.AfterPreviewAreaChanged += new IxlaNex.TimeSlider.AfterPreviewAreaChangedEventHandler(this.slider_AfterPreviewAreaChanged);

			// create the frame control

			frameControl = new FrameControl();
			frameControl.App = this;
			frameControl.Left = left;
			frameControl.Width = width;
			frameControl.Height = timeLineHeight;
			// The frame control takes the timeline button's own top and height.
			frameControl.Top = timePosY;
			frameControl.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.Controls.Add(frameControl);

			// Frame selection and key moves from the frame control go to the same handlers as the
			// slider's, so both timeline views share one code path.
			frameControl.SelectedFrameChanged += new EventHandler(slider_CurrentFrameChanged);
			frameControl.KeyFrameMoved += new TimeSlider.KeyFrameMovedEventHandler(slider_KeyFrameMoved);
			frameControl.ClickedInEmptySpace += new EventHandler(frameControl_DoubleClickedInEmptySpace);

			// connect some controls

			drawOrderGraphControl = drawOrderGraph;
			// The graph reports draw-order changes and moves of start items through its own
			// events; MouseDown is also handled by the form.
			drawOrderGraphControl.ChangeDrawOrderClicked += new DrawOrderGraphControl.ChangeDrawOrderClickedEventHandler(drawOrderGraphControl_ChangeDrawOrderClicked);
			drawOrderGraphControl.MouseDown += new MouseEventHandler(drawOrderGraphControl_MouseDown);
			drawOrderGraphControl.MoveStartItems += new DrawOrderGraphControl.MoveStartItemsEventHandler(drawOrderGraphControl_MoveStartItem);

			//animation inspector controls
			parentControl = stickmanToolbar.ParentControl;
			// Parenting at the start pose and animated parenting have separate select and unparent
			// events.
			parentControl.SelectParentStart += new EventHandler(parentControl_SelectParentStart);
			parentControl.UnparentStart += new EventHandler(parentControl_UnparentStart);
			parentControl.SelectParentAnimated += new EventHandler(parentControl_SelectParentAnimated);
			parentControl.UnparentAnimated += new EventHandler(parentControl_UnparentAnimated);
			parentControl.SelectChildRelation += new EventHandler(parentControl_SelectChildRelation);

			animationInfoControl = stickmanToolbar.AnimationInfoControl;
			animationInfoControl.AnimationTypeChanged += new EventHandler(animationInfoControl_AnimationTypeChanged);

			cameraControl = stickmanToolbar.CameraControl;
			cameraControl.DeleteCamera += new CameraControl.DeleteCameraEventHandler(cameraControl_DeleteCamera);
			cameraControl.NewCamera += new CameraControl.NewCameraEventHandler(cameraControl_NewCamera);
			cameraControl.SelectedCameraChanged += new CameraControl.SelectedCameraChangedEventHandler(cameraControl_SelectedCameraChanged);
			// The camera control is given the form as App after its events are wired.
			cameraControl.App = this;

			pointControl = stickmanToolbar.PointControl;
			pointControl.SelectedControlPointCollectionChanged += new PointControl.SelectedControlPointCollectionChangedEventHandler(pointControl_SelectedControlPointCollectionChanged);

			switchControl = stickmanToolbar.SwitchControl;
			switchControl.SelectedSwitchCollectionChanged += new SwitchControl.SelectedSwitchCollectionChangedEventHandler(switchControl_SelectedSwitchCollectionChanged);

			// The drawing tool control reports layer changes for the selected figure.
			stickmanToolbar.drawingToolControl.App = this;
			stickmanToolbar.drawingToolControl.SelectedFigureLayerChanged +=new EventHandler(drawingToolControl_SelectedFigureLayerChanged);

			// Binds the tool manager to renderBox only after all controls and handlers are in
			// place.
			m_toolManager.Control = renderBox;

			//by default, the start & end frames are automatically changed,
			//unless they were set by the user before adding resources or elements
			RefreshStartEndFrame(true);

			// Merge the menus
			MenuItem[] copiedItems = new MenuItem[toolsMenuItem.MenuItems.Count];
			// Saves the existing Tools items, clears the menu, merges in stickmanMenu, then adds a
			// separator and the saved items, so the result reads: stickman items, separator,
			// original Tools items.
			toolsMenuItem.MenuItems.CopyTo(copiedItems, 0);
			toolsMenuItem.MenuItems.Clear();
			toolsMenuItem.MergeMenu(stickmanMenu);
			toolsMenuItem.MenuItems.Add("-");
			toolsMenuItem.MenuItems.AddRange(copiedItems);

			// Register a changed on the manager
			m_toolManager.Changed += new ChangedEventHandler(m_toolManager_Changed);
			// Changed and RequestDrawing let the tool manager tell the form about edits and ask it
			// to redraw.
			m_toolManager.RequestDrawing += new RequestDrawingEventHandler(m_toolManager_RequestDrawing);

			// The mouse command helper is given a reference to this form.
			m_mouseCommands = new MouseCommands(this);

			// Fills the package choices.
			RefreshPackages();

			soundListControl.App = this;
			
			// Runs after every control and handler exists, so document setup can reach all of
			// them.
			InitDocument();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only when disposing is true are the designer components released; components is null
			// if the designer created none.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form is disposed in both cases.
			base.Dispose( disposing );
		}
	}
}
