/*
 * Builds the main Stickman editing window and connects its parts. The constructor lays out a side
 * toolbar, a row of Pririnia buttons, an offset bar, a time slider and three hidden alternate
 * timelines, all sized from designer controls such as renderBox and switchTimeLineButton. It
 * routes the events of these parts to the form's handlers, and the alternate timelines reuse the
 * slider's handlers. It then fills a RefreshGraph with named controllers and links between them,
 * and it loads packages and the document only after that graph is complete. Dispose releases the
 * designer component container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using IxlaNex;
using RefreshLib;
using Pririnia;
using UndoHandling;

namespace Stickman {
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp {
		private StickmanRenderInfo m_stickmanInfo = new StickmanRenderInfo();
		
		private bool m_preview = false;
		private UndoManager m_undoManager = new UndoManager();
		private string m_selectedPackage = null;
		private bool m_useOnlineLibrary = true;
		private bool m_isPainting = false;
		private SortedList m_copiedPoints = null;
		private bool m_isRendering = false;
		private KeyManager m_keyManager = new KeyManager();
		private bool m_render = false;
		private StickmanForm.VIEW m_view = StickmanForm.VIEW.ALL;
		private bool m_showMouse = false;
		private bool m_shiftDown = false;
		private bool m_ctrlDown = false;
		private string m_oldSelectedFigure = null;
		private AnimationInfoControl animationInfoControl = null;
		private OffsetControl offsetControl = null;
		private ControlPointsFrameControl controlPointsFrameControl = null;
		private SwitchFrameControl switchFrameControl = null;
		private CameraFrameControl cameraFrameControl = null;
		private bool m_showFrameControl = true;
		private float m_previewTime = 0f;
		private IColorTool m_oldColorTool = null;
		private DateTime m_lastClickTime = DateTime.Now;
		private bool m_runPreview = false;
		private Hashtable m_insideMenuContainers = new Hashtable();
		private Hashtable m_containerHash = new Hashtable();
		private bool m_isParentStart = false;


		/// <summary>
		/// InitializeComponent has to run first, because every layout step below reads positions
		/// and sizes from designer controls such as renderBox, renderPririniaBox, label4 to
		/// label12, switchTimeLineButton and the menus.
		/// </summary>
		public StickmanForm() {
			InitializeComponent();
			Utils.FixCulture();
			m_saveLogicManager = new SaveLogicManager(this);
			MainModule.UpdateUrl = "aHR0cDovL3d3dy5jdXRvdXRwcm8uY29tL1BRSzRCRi56aXA=";
			m_refreshGraph = new RefreshGraph();

			// 
			// toolbar
			// 
			this.stickmanToolbar = new IxlaNex.StickmanToolbar();
			// The toolbar fills the strip to the left of renderBox, with an 8 pixel margin on each
			// side: Left is 8 and Width is renderBox.Left - 16, so its right edge is 8 pixels
			// short of renderBox. Its height runs from the top of renderBox down to the top of
			// renderPririniaBox.
			this.stickmanToolbar.Left = 8;
			this.stickmanToolbar.Top = this.renderBox.Top;
			this.stickmanToolbar.Height = this.renderPririniaBox.Top - this.renderBox.Top;
			this.stickmanToolbar.Width = this.renderBox.Left - 16;
			// It is anchored top and bottom, so it stretches vertically with the form while its
			// width stays fixed.
			this.stickmanToolbar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Top;
			this.Controls.Add(this.stickmanToolbar);
			this.stickmanToolbar.App = this;
			this.StickmanToolbar.AnimationInfoControl.App = this;

			// The tool manager receives the form itself and has its selection and mouse-down
			// events wired here. It gets its drawing surface, renderBox, only near the end of the
			// constructor.
			m_toolManager = new ToolManager(this, true);
			m_toolManager.HandleSelection = true;
			m_toolManager.SelectElement += new EventHandler(m_toolManager_SelectElement);
			m_toolManager.BeforeMouseDown += new ToolManager.BeforeMouseDownEventHandler(m_toolManager_BeforeMouseDown);

			// The start and end frame inputs and the error provider are not created here. They are
			// taken from the toolbar's timeline control, and this form attaches its own
			// TextChanged handlers to them. They have to be assigned before RefreshStartEndFrame
			// is called further down.
			this.startFrameNumeric = this.stickmanToolbar.TimelineControl.StartFrameNumeric;
			this.startFrameNumeric.TextChanged += new EventHandler(startFrameNumeric_TextChanged);
			this.endFrameNumeric = this.stickmanToolbar.TimelineControl.EndFrameNumeric;
			this.endFrameNumeric.TextChanged += new EventHandler(endFrameNumeric_TextChanged);

			this.errorProvider = this.stickmanToolbar.TimelineControl.ErrorProvider;


			// 
			// FiguresListControl
			// 
			this.figuresListControl = stickmanToolbar.FiguresListControl;
			// The figure list reports add, local add, delete and selection changes back to this
			// form. The form holds no list of its own here.
			this.figuresListControl.AddFigure += new EventHandler(figuresListControl_AddFigure);
			this.figuresListControl.AddLocalFigure += new EventHandler(figuresListControl_AddLocalFigure);
			this.figuresListControl.DeleteFigure += new EventHandler(figuresListControl_DeleteFigure);
			this.figuresListControl.SelectedFigureChanged += new EventHandler(figuresListControl_SelectedFigureChanged);
			// stickmanMenu is used in two places: as the figure list's context menu and, further
			// down, merged into the tools menu.
			this.figuresListControl.ContextMenu = this.stickmanMenu;
			

			// 
			// soundListControl
			// 
			this.soundListControl = this.stickmanToolbar.SoundListControl;
			this.soundListControl.SelectedSoundChanged += new EventHandler(soundListControl_SelectedSoundChanged);

			this.stickmanToolbar.VolumeControl.VolumeKeyChanged += new System.EventHandler(this.VolumeControl_VolumeKeyChanged);
			
			// The Pririnia instance draws its controls inside renderPririniaBox. Every control
			// registered below is placed in that box's coordinates.
			this.m_renderButtonsPririnia = new Pririnia.Pririnia(this.renderPririniaBox);
			
			// Each Pririnia control takes its rectangle from a designer label, turned into coordinates
			// relative to renderPririniaBox. Moving a label in the designer moves its button.
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "previewButton", null,
			                                    this.label4.Left - this.renderPririniaBox.Left, this.label4.Top - this.renderPririniaBox.Top,
			                                    this.label4.Width, this.label4.Height);
			
			// Example of the offset: if label5 sits at Left 420 and renderPririniaBox at Left 400,
			// the button is placed at x = 20 inside the box and takes label5's width and height.
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderTimelineButton", null,
			                                    this.label5.Left - this.renderPririniaBox.Left, this.label5.Top - this.renderPririniaBox.Top,
		                                        this.label5.Width, this.label5.Height);
			
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderFromBeginningButton", null,
			                                    this.label6.Left - this.renderPririniaBox.Left, this.label6.Top - this.renderPririniaBox.Top,
                                                this.label6.Width, this.label6.Height);
			
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderAdvancedButton", null,
			                                    this.label7.Left - this.renderPririniaBox.Left, this.label7.Top - this.renderPririniaBox.Top,
                                                this.label7.Width, this.label7.Height);
			
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "renderEasyButton", null,
			                                    this.label8.Left - this.renderPririniaBox.Left, this.label8.Top - this.renderPririniaBox.Top,
                                                this.label8.Width, this.label8.Height);
			
			// This is the only entry registered as a LABEL and not a BUTTON. It is the text area
			// that the render buttons share.
			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.LABEL, "renderTooltipLabel", null,
			                                    this.label9.Left - this.renderPririniaBox.Left, this.label9.Top - this.renderPririniaBox.Top,
                                                this.label9.Width, this.label9.Height);

			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "nextFrameButton", null,
			                                    this.label10.Left - this.renderPririniaBox.Left, this.label10.Top - this.renderPririniaBox.Top,
                                                this.label10.Width, this.label10.Height);

			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "addKeyframeButton", null,
			                                    this.label11.Left - this.renderPririniaBox.Left, this.label11.Top - this.renderPririniaBox.Top,
                                                this.label11.Width, this.label11.Height);

			this.m_renderButtonsPririnia.AddControl(Pririnia.Pririnia.CONTROL_TYPE.BUTTON, "deleteKeyframeButton", null,
			                                    this.label12.Left - this.renderPririniaBox.Left, this.label12.Top - this.renderPririniaBox.Top,
                                                this.label12.Width, this.label12.Height);
			
			// Each control is fetched back by the same name string given to AddControl above and
			// cast to its Pririnia type. The two strings must match exactly.
			this.m_previewButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("previewButton");
			this.m_previewButton.Icon = Pririnia.Button.ICON_TYPE.PLAY;
			
			this.m_previewButton.Click += new EventHandler(m_previewButton_Click);

			this.m_renderTimelineButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("renderTimelineButton");
			this.m_renderTimelineButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			// Every button from here on sets OverrideBackColor together with an explicit
			// BackColor. The preview button above sets neither.
			this.m_renderTimelineButton.OverrideBackColor = true;
			this.m_renderTimelineButton.BackColor = Color.FromArgb(231,158,10);
			this.m_renderTimelineButton.Click += new EventHandler(m_renderTimelineButton_Click);

			this.m_renderFromBeginningButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("renderFromBeginningButton");
			this.m_renderFromBeginningButton.OverrideBackColor = true;
			this.m_renderFromBeginningButton.BackColor = Color.FromArgb(37, 175, 45);
			this.m_renderFromBeginningButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			this.m_renderFromBeginningButton.Click += new EventHandler(m_renderFromBeginningButton_Click);

			this.m_renderAdvancedButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("renderAdvancedButton");
			this.m_renderAdvancedButton.OverrideBackColor = true;
			this.m_renderAdvancedButton.BackColor = Color.DarkBlue;
			this.m_renderAdvancedButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			this.m_renderAdvancedButton.Click += new EventHandler(m_renderAdvancedButton_Click);

			this.m_renderEasyButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("renderEasyButton");
			this.m_renderEasyButton.OverrideBackColor = true;
			this.m_renderEasyButton.BackColor = Color.FromArgb(29, 181, 188);
			this.m_renderEasyButton.Icon = Pririnia.Button.ICON_TYPE.PREVIEW;
			this.m_renderEasyButton.Click += new EventHandler(m_renderEasyButton_Click);

			this.m_renderToolTipLabel = (Pririnia.Label) this.m_renderButtonsPririnia.ByName("renderTooltipLabel");
			this.m_renderToolTipLabel.Alignment = StringAlignment.Center;
			// The shared tooltip label starts with empty text.
			this.m_renderToolTipLabel.Text = "";

			this.m_nextFrameButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("nextFrameButton");
			this.m_nextFrameButton.OverrideBackColor = true;
			this.m_nextFrameButton.BackColor = Color.Black;
			this.m_nextFrameButton.Icon = Pririnia.Button.ICON_TYPE.NEXT;
			this.m_nextFrameButton.Click += new EventHandler(m_nextFrameButton_Click);

			this.m_addKeyframeButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("addKeyframeButton");
			this.m_addKeyframeButton.OverrideBackColor = true;
			this.m_addKeyframeButton.BackColor = Color.Black;
			this.m_addKeyframeButton.Icon = Pririnia.Button.ICON_TYPE.ADD_KEY;
			this.m_addKeyframeButton.Click += new EventHandler(m_addKeyFrameButton_Click);

			this.m_deleteKeyframeButton = (Pririnia.Button) this.m_renderButtonsPririnia.ByName("deleteKeyframeButton");
			this.m_deleteKeyframeButton.OverrideBackColor = true;
			this.m_deleteKeyframeButton.BackColor = Color.Black;
			this.m_deleteKeyframeButton.Icon = Pririnia.Button.ICON_TYPE.DELETE_KEY;
			this.m_deleteKeyframeButton.Click += new EventHandler(m_deleteKeyFrameButton_Click);

			// PrepareDrawing is wired once for the whole Pririnia row, not per button.
			this.m_renderButtonsPririnia.PrepareDrawing += new EventHandler(m_renderButtonsPririnia_PrepareDrawing);
			
			///////////////////////////
			// offsetControl
			///////////////////////////
			
			this.offsetControl = new OffsetControl();
			// The offset bar starts 6 pixels to the right of switchTimeLineButton and is 16 pixels
			// tall. Its width is renderBox.Width - 30, which matches the slider's width. Its top
			// is switchTimeLineButton.Top + 56, so with a button top of 500 it sits at y = 556.
			this.offsetControl.Left = this.switchTimeLineButton.Left + this.switchTimeLineButton.Width + 6;
			this.offsetControl.Height = 16;
			this.offsetControl.Width = this.renderBox.Width - 24 - 6;
			this.offsetControl.Top = this.switchTimeLineButton.Top + 32 + 32 - 8;
			this.offsetControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.offsetControl);
			this.offsetControl.OffsetChanged += new EventHandler(this.offsetControl_OffsetChanged);
			this.offsetControl.AfterOffsetChanged += new IxlaNex.OffsetControl.AfterOffsetChangedEventHandler(this.offsetControl_AfterOffsetChanged);
			
			//////////////////////////
			// slider
			//////////////////////////
			
			this.slider = new TimeSlider();
			this.slider.Left = this.switchTimeLineButton.Left + this.switchTimeLineButton.Width + 6;
			this.slider.Top = this.switchTimeLineButton.Top;
			// The slider's height depends on the offset bar's Top, so the offset bar must be
			// positioned first. Continuing the example, slider.Top is 500 and its height is 556 -
			// 500 - 4 = 52, leaving a 4 pixel gap above the offset bar.
			this.slider.Height = this.offsetControl.Top - this.slider.Top - 4;
			this.slider.Width = this.renderBox.Width - 30;
			this.slider.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.slider);
			
			// The slider reports frame changes in three stages: changing, changed and after
			// changed. It also reports key frame moves and copies, preview area changes and its
			// own offset changes.
			this.slider.AfterCurrentFrameChanged += new IxlaNex.TimeSlider.AfterCurrentFrameChangedEventHandler(this.slider_AfterCurrentFrameChanged);
			this.slider.CurrentFrameChanged += new EventHandler(this.slider_CurrentFrameChanged);
			this.slider.CurrentFrameChanging += new IxlaNex.TimeSlider.CurrentFrameChangingEventHandler(this.slider_CurrentFrameChanging);
			this.slider.DoubleClickedFrame += new IxlaNex.TimeSlider.DoubleClickedFrameEventHandler(this.slider_DoubleClickedFrame);
			this.slider.KeyFrameMoved += new IxlaNex.TimeSlider.KeyFrameMovedEventHandler(this.slider_KeyFrameMoved);
			this.slider.KeyFrameCopied += new IxlaNex.TimeSlider.KeyFrameCopiedEventHandler(this.slider_KeyFrameCopied);
			this.slider.PreviewAreaChanged += new IxlaNex.TimeSlider.PreviewAreaChangedEventHandler(this.slider_PreviewAreaChanged);
			this.slider.OffsetChanged += new EventHandler(this.slider_OffsetChanged);
			this.slider.AfterPreviewAreaChanged += new IxlaNex.TimeSlider.AfterPreviewAreaChangedEventHandler(this.slider_AfterPreviewAreaChanged);
			
			//////////////////////////////
			// controlPointsFrameControl
			//////////////////////////////
			int controlTimelineXStart = this.switchTimeLineButton.Left + this.switchTimeLineButton.Width+6;
			int controlTimelineWidth = this.renderBox.Width-30;
			int controlTimelineHeight = this.switchTimeLineButton.Height;
			int controlTimelineYStart = this.switchTimeLineButton.Top;
			
			this.controlPointsFrameControl = new IxlaNex.ControlPointsFrameControl();
			// Doc is read from StickmanDocument at this point, while InitDocument only runs at the
			// end of the constructor.
			this.controlPointsFrameControl.Doc = this.StickmanDocument;
			this.controlPointsFrameControl.Left = controlTimelineXStart;
			this.controlPointsFrameControl.Width = controlTimelineWidth;
			this.controlPointsFrameControl.Height = controlTimelineHeight;
			this.controlPointsFrameControl.Top = controlTimelineYStart;
			this.controlPointsFrameControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.controlPointsFrameControl);
			// Each alternate timeline is added hidden. Which one shows is decided outside this
			// constructor.
			this.controlPointsFrameControl.Visible = false;

			// Frame selection and key frame moves from this control go to the same handlers as the
			// main slider, so a frame change takes one path whichever timeline produced it.
			this.controlPointsFrameControl.SelectedFrameChanged += new EventHandler(this.slider_CurrentFrameChanged);
			this.controlPointsFrameControl.KeyFrameMoved += new TimeSlider.KeyFrameMovedEventHandler(slider_KeyFrameMoved);
			this.controlPointsFrameControl.DoubleClickedInEmptySpace += new EventHandler(controlPointsFrameControl_DoubleClickedInEmptySpace);

			//////////////////////////////
			// switchFrameControl
			//////////////////////////////
			
			this.switchFrameControl = new IxlaNex.SwitchFrameControl();
			this.switchFrameControl.Doc = this.StickmanDocument;
			this.switchFrameControl.Left = controlTimelineXStart;
			this.switchFrameControl.Width = controlTimelineWidth;
			this.switchFrameControl.Height = controlTimelineHeight;
			this.switchFrameControl.Top = controlTimelineYStart;
			this.switchFrameControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.switchFrameControl);
			this.switchFrameControl.Visible = false;

			this.switchFrameControl.SelectedFrameChanged += new EventHandler(this.slider_CurrentFrameChanged);
			this.switchFrameControl.KeyFrameMoved += new TimeSlider.KeyFrameMovedEventHandler(slider_KeyFrameMoved);
			// Double-clicks in empty space are the one event that each alternate timeline routes
			// to its own handler.
			this.switchFrameControl.DoubleClickedInEmptySpace += new EventHandler(switchFrameControl_DoubleClickedInEmptySpace);

			//////////////////////////////
			// cameraFrameControl
			//////////////////////////////
			
			this.cameraFrameControl = new IxlaNex.CameraFrameControl();
			this.cameraFrameControl.Doc = this.StickmanDocument;
			this.cameraFrameControl.Left = controlTimelineXStart;
			this.cameraFrameControl.Width = controlTimelineWidth;
			this.cameraFrameControl.Height = controlTimelineHeight;
			this.cameraFrameControl.Top = controlTimelineYStart;
			this.cameraFrameControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.cameraFrameControl);
			this.cameraFrameControl.Visible = false;

			this.cameraFrameControl.SelectedFrameChanged += new EventHandler(this.slider_CurrentFrameChanged);
			this.cameraFrameControl.KeyFrameMoved += new TimeSlider.KeyFrameMovedEventHandler(this.slider_KeyFrameMoved);
			// The camera timeline is the only alternate one that also forwards
			// AfterCurrentFrameChanged to the slider's handler.
			this.cameraFrameControl.AfterCurrentFrameChanged += new IxlaNex.TimeSlider.AfterCurrentFrameChangedEventHandler(this.slider_AfterCurrentFrameChanged);
			this.cameraFrameControl.DoubleClickedInEmptySpace += new EventHandler(cameraFrameControl_DoubleClickedInEmptySpace);

			
			//////////////////////////
			// InsideTab
			//////////////////////////

			this.drawOrderGraphControl = this.stickmanToolbar.DrawOrderGraphControl;
			// The draw order graph, parent control, animation info, camera, point and switch
			// controls are all owned by the side toolbar. This form only keeps references to them
			// and subscribes to their events.
			this.drawOrderGraphControl.ChangeDrawOrderClicked += new DrawOrderGraphControl.ChangeDrawOrderClickedEventHandler(drawOrderGraphControl_ChangeDrawOrderClicked);
			drawOrderGraphControl.MouseDown += new System.Windows.Forms.MouseEventHandler(drawOrderGraphControl_MouseDown);
			this.drawOrderGraphControl.MoveStartItems += new DrawOrderGraphControl.MoveStartItemsEventHandler(drawOrderGraphControl_MoveStartItem);

			this.parentControl = this.stickmanToolbar.ParentControl;
			this.parentControl.SelectParentStart += new EventHandler(parentControl_SelectParentStart);
			this.parentControl.UnparentStart += new EventHandler(parentControl_UnparentStart);
			this.parentControl.SelectParentAnimated += new EventHandler(parentControl_SelectParentAnimated);
			this.parentControl.UnparentAnimated += new EventHandler(parentControl_UnparentAnimated);
			
			this.animationInfoControl = this.stickmanToolbar.AnimationInfoControl;
			this.animationInfoControl.AnimationTypeChanged += new EventHandler(animationInfoControl_AnimationTypeChanged);
			
			cameraControl = stickmanToolbar.CameraControl;
			cameraControl.DeleteCamera += new IxlaNex.CameraControl.DeleteCameraEventHandler(cameraControl_DeleteCamera);
			cameraControl.NewCamera += new IxlaNex.CameraControl.NewCameraEventHandler(cameraControl_NewCamera);
			cameraControl.SelectedCameraChanged += new IxlaNex.CameraControl.SelectedCameraChangedEventHandler(cameraControl_SelectedCameraChanged);
			// The camera control receives App after its handlers are attached, like the toolbar
			// and sound list elsewhere in this constructor.
			cameraControl.App = this;
			
			this.pointControl = this.stickmanToolbar.PointControl;
			// The point and switch controls each report a change of the selected collection, which
			// the form handles separately.
			this.pointControl.SelectedControlPointCollectionChanged += new PointControl.SelectedControlPointCollectionChangedEventHandler(pointControl_SelectedControlPointCollectionChanged);
			this.switchControl = this.stickmanToolbar.SwitchControl;
			this.switchControl.SelectedSwitchCollectionChanged += new SwitchControl.SelectedSwitchCollectionChangedEventHandler(switchControl_SelectedSwitchCollectionChanged);

			///////////////////////////////////////
			// tool mode toolbar
			///////////////////////////////////////
			
			this.toolModeToolbar = new ToolModeToolbar();
			this.toolModeToolbar.App = this;
			this.toolModeToolbar.Top = 0;
			this.toolModeToolbar.Left = 0;
			// The mode toolbar sits at the top-left corner and reaches to the right edge of
			// renderBox. For example, with renderBox.Left at 200 and Width at 600, it is 800
			// pixels wide.
			this.toolModeToolbar.Width = this.renderBox.Width + this.renderBox.Left - this.toolModeToolbar.Left;
			this.Controls.Add(this.toolModeToolbar);
			
			// Each tool button raises its own start event, and so do undo, redo and the file
			// commands.
			this.toolModeToolbar.StartCameraTool += new EventHandler(toolModeToolbar_StartCameraTool);
			this.toolModeToolbar.StartControlPointsTool += new EventHandler(toolModeToolbar_StartControlPointsTool);
			this.toolModeToolbar.StartDesignCameraTool += new EventHandler(toolModeToolbar_StartDesignCameraTool);
			this.toolModeToolbar.StartMatrixTool += new EventHandler(toolModeToolbar_StartMatrixTool);
			this.toolModeToolbar.StartPathTool += new EventHandler(toolModeToolbar_StartPathTool);
			this.toolModeToolbar.StartSelectTool += new EventHandler(toolModeToolbar_StartSelectTool);
			this.toolModeToolbar.StartSwitchTool += new EventHandler(toolModeToolbar_StartSwitchTool);
			this.toolModeToolbar.StartColorTool += new EventHandler(toolModeToolbar_StartColorTool);
			this.toolModeToolbar.SelectControlPoints += new ToolModeToolbar.SelectControlPointsEventHandler(toolModeToolbar_SelectControlPoints);
			this.toolModeToolbar.SelectSwitch += new ToolModeToolbar.SelectSwitchEventHandler(toolModeToolbar_SelectSwitch);
			this.toolModeToolbar.StartSpeakerTool += new EventHandler(toolModeToolbar_StartSpeakerTool);
			this.toolModeToolbar.StartVolumeTool += new EventHandler(toolModeToolbar_StartVolumeTool);
			this.toolModeToolbar.Undo += new EventHandler(toolModeToolbar_Undo);
			this.toolModeToolbar.Redo += new EventHandler(toolModeToolbar_Redo);
			this.toolModeToolbar.NewFile += new EventHandler(toolModeToolbar_NewFile);
			this.toolModeToolbar.OpenFile += new EventHandler(toolModeToolbar_OpenFile);
			this.toolModeToolbar.SaveFile += new EventHandler(toolModeToolbar_SaveFile);


			// The tool manager's drawing surface is set only after all its events are connected.
			m_toolManager.Control = this.renderBox;

			
			// This call comes after startFrameNumeric and endFrameNumeric are assigned and their
			// TextChanged handlers attached.
			RefreshStartEndFrame(true);
			
			// The tools menu is rebuilt. Its existing items are copied into an array and the menu
			// is cleared, then stickmanMenu is merged in, a separator is added, and the saved
			// items are put back. CopyTo has to run before Clear, or the original items would be
			// lost. The result is that the stickmanMenu entries come first.
			MenuItem[] items = new MenuItem[toolsMenuItem.MenuItems.Count];
			toolsMenuItem.MenuItems.CopyTo(items, 0);
			toolsMenuItem.MenuItems.Clear();
			toolsMenuItem.MergeMenu(stickmanMenu);
			toolsMenuItem.MenuItems.Add("-");
			toolsMenuItem.MenuItems.AddRange(items);
			
			// Change notifications and drawing requests from the tool manager are wired after the
			// menu rebuild. They are the last tool manager events connected.
			m_toolManager.Changed += new IxlaNex.ChangedEventHandler(m_toolManager_Changed);
			m_toolManager.RequestDrawing += new IxlaNex.RequestDrawingEventHandler(m_toolManager_RequestDrawing);

			// CONTROLLERS

			SelectedToolController selectedToolController = new SelectedToolController(this);
			// Each controller is registered under a key constant. Most controllers receive the
			// form, but the selected figure, selected frame and draw operation controllers are
			// built without it.
			m_refreshGraph.AddRefreshController(SELECTED_TOOL, selectedToolController);

			SelectedKeyFramesController selectedKeyFramesController = new SelectedKeyFramesController(this);
			m_refreshGraph.AddRefreshController(SELECTED_KEY_FRAMES, selectedKeyFramesController);

			m_refreshGraph.AddRefreshController(KEY_FRAME_ENABLE, new KeyFrameEnableController(this));
			m_refreshGraph.AddRefreshController(FIGURES, new StickmanListBoxController(this));
			m_refreshGraph.AddRefreshController(PARENT_CONTROL, new ParentControlController(this));
			m_refreshGraph.AddRefreshController(CONTROL_DATA, new ControlDataController(this));
			m_refreshGraph.AddRefreshController(RELATION_INFO, new RelationInfoController(this));
			m_refreshGraph.AddRefreshController(SLIDER, new SliderController(this));
			m_refreshGraph.AddRefreshController(TITLE, new TitleController(this));
			m_refreshGraph.AddRefreshController(DRAW_ORDER, new DrawOrderController(this));
			m_refreshGraph.AddRefreshController(RENDER_BUTTON_TEXT, new RenderButtonTextController(this));
			m_refreshGraph.AddRefreshController(GRAPHICS, new GraphicsController(this));
			m_refreshGraph.AddRefreshController(SELECTED_FIGURE, new SelectedFigureController());
			m_refreshGraph.AddRefreshController(SELECTED_FRAME, new SelectedFrameController());
			m_refreshGraph.AddRefreshController(ANIMATION_INFO, new AnimationInfoController(this));
			m_refreshGraph.AddRefreshController(DRAW_OPERATION, new DrawOperationController());
			m_refreshGraph.AddRefreshController(UPDATE_KEY_FRAME, new UpdateKeyFrameController(this));

			// RELATIONS

			m_refreshGraph.AddRelation(FIGURES, SELECTED_FIGURE);
			m_refreshGraph.AddRelation(FIGURES, ANIMATION_INFO);	// This is needed in case a figure is animated from a package figure list

			m_refreshGraph.AddRelation(SELECTED_FIGURE, PARENT_CONTROL);
			m_refreshGraph.AddRelation(SELECTED_FIGURE, CONTROL_DATA);
			m_refreshGraph.AddRelation(CONTROL_DATA, SELECTED_KEY_FRAMES);

			m_refreshGraph.AddRelation(SELECTED_KEY_FRAMES, KEY_FRAME_ENABLE);
			m_refreshGraph.AddRelation(SELECTED_KEY_FRAMES, RELATION_INFO);
			m_refreshGraph.AddRelation(KEY_FRAME_ENABLE, SELECTED_TOOL);
			m_refreshGraph.AddRelation(KEY_FRAME_ENABLE, SLIDER);
			m_refreshGraph.AddRelation(RELATION_INFO, SLIDER);
			// TITLE is linked only to RENDER_BUTTON_TEXT, which ANIMATION_INFO also links to
			// below.
			m_refreshGraph.AddRelation(TITLE, RENDER_BUTTON_TEXT);

			m_refreshGraph.AddRelation(SELECTED_TOOL, GRAPHICS);

			// SELECTED_FRAME fans out to the tool, parent control, draw order and key frame enable
			// keys. Through KEY_FRAME_ENABLE it also reaches SLIDER.
			m_refreshGraph.AddRelation(SELECTED_FRAME, SELECTED_TOOL);
			m_refreshGraph.AddRelation(SELECTED_FRAME, PARENT_CONTROL);
			m_refreshGraph.AddRelation(SELECTED_FRAME, DRAW_ORDER);
			m_refreshGraph.AddRelation(SELECTED_FRAME, KEY_FRAME_ENABLE);

			m_refreshGraph.AddRelation(ANIMATION_INFO, RENDER_BUTTON_TEXT);
			m_refreshGraph.AddRelation(ANIMATION_INFO, GRAPHICS);
			// DRAW_OPERATION links to DRAW_ORDER, GRAPHICS and RELATION_INFO, and through
			// RELATION_INFO on to SLIDER.
			m_refreshGraph.AddRelation(DRAW_OPERATION, DRAW_ORDER);
			m_refreshGraph.AddRelation(DRAW_OPERATION, GRAPHICS);
			m_refreshGraph.AddRelation(DRAW_OPERATION, RELATION_INFO);
			
			// Packages are loaded and the document is initialized last, after the refresh graph is
			// complete. The sound list receives App between the two calls.
			RefreshPackages();
			
			this.soundListControl.App = this;
			InitDocument();
		}

		/// <summary>
		/// The designer component container is disposed only when disposing is true, that is, on an
		/// explicit Dispose and not during finalization. The base Form is disposed in both cases.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
