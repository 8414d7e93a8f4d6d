/*
 * A side toolbar for a stickman animation editor. It stacks six full-size panels at the same
 * origin (animation, containers, camera, sound, export and drawing tool), and ShowPanel keeps at
 * most one of them visible. The constructor first runs the designer's InitializeComponent. It then
 * builds white or tip-coloured boxes of link labels whose positions are computed from the
 * designer's child sizes, so that order cannot be swapped. ShowActiveTool chooses which action box
 * inside the animation panel is shown for the current tool. The wired link handlers pass the App
 * value, unchanged, to static action methods, so App should be set before the links are used.
 */
namespace IxlaNex
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Platform = IxlaNex;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Tasks usercontrol in the toolbox of the animation editor (tasks).
    /// </summary>
    public class StickmanToolbar : UserControl
	{
        /// <summary>
        /// Holds the switch and control-point lists, both at (0,0), and the three action boxes the
        /// constructor adds below them. ShowActiveTool decides which action box appears.
        /// </summary>
        public Panel animationPanel;
        /// <summary>
        /// Null until the App setter runs; every handler below forwards this value as it stands.
        /// </summary>
        private IStickman m_app = null;
		public Panel containersPanel;
		public Panel cameraPanel;
        public Panel soundPanel;
        private PointControl pointControl;
        private SwitchControl switchControl;
        private ParentControl parentControl;
        private CameraControl cameraControl;
        private SoundListControl soundListControl;
        public Panel exportPanel;
        private AnimationInfoControl animationInfoControl;
        private TimelineControl timelineControl;
        private VolumeControl volumeControl;
        private Label speakerTipsLabel;
        private Panel soundTipGroupBox;
        private Label parentTipLabel;
        public Panel drawToolPanel;
        public DrawingToolControl drawingToolControl;
		private Label label1;
		private LinkLabel createDrawingCanvasLinkLabel;
		
		private Panel cameraActionsGroupBox;
		private Panel parentTipGroupBox;
		private Panel switchTasksGroupBox;
		private Panel controlPointsTasksGroupBox;
		private Panel matrixTasksGroupBox;

        private LinkLabel viewSelectedFigureLink;
        private LinkLabel resetCameraLink;
        private LinkLabel switchInsertKeySpaceLink;
        private LinkLabel switchDeleteKeySpaceLink;
        private LinkLabel lockSelectedPointsLink;
        private LinkLabel unlockPointsLink;
        private LinkLabel walkLink;
        private LinkLabel flipHorizontalLink;
        private LinkLabel flipVerticalLink;
        private LinkLabel resetMatrixLink;
		
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Set for the duration of ShowPanel so that a call arriving while one is already running
        /// returns without changing visibility.
        /// </summary>
        private bool m_updatingPanels = false;

        /// <summary>
        /// initialize tasks usercontrol.
        /// </summary>
        public StickmanToolbar()

		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // camera design group box
            cameraActionsGroupBox = new Panel();
            cameraActionsGroupBox.BackColor = Color.White;
            cameraActionsGroupBox.BorderStyle = BorderStyle.FixedSingle;
            // Places the box 8 pixels under the camera list. With the designer values, 0 + 464 + 8
            // = 472, and the next line's width is 160.
            cameraActionsGroupBox.Top = this.cameraControl.Top + cameraControl.Height + 8;
            cameraActionsGroupBox.Width = this.cameraPanel.Width;
            // Fills the rest of the camera panel less an 8-pixel margin: 536 - 472 - 8 = 56 pixels
            // with the designer sizes.
            cameraActionsGroupBox.Height = this.cameraPanel.Height - cameraActionsGroupBox.Top - 8;
			// No Top anchor, so when the toolbar grows the box stays the same height and keeps its
			// distance from the bottom edge.
			cameraActionsGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            // view selected figure link
            viewSelectedFigureLink = new LinkLabel();
            viewSelectedFigureLink.LinkClicked += new LinkLabelLinkClickedEventHandler(viewSelectedFigureLink_LinkClicked);
            viewSelectedFigureLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            viewSelectedFigureLink.LinkColor = System.Drawing.Color.Navy;
            viewSelectedFigureLink.Left = 8;
            viewSelectedFigureLink.Top = 8;
            viewSelectedFigureLink.Height = 16;
            // Leaves 8 pixels on each side of the box: 160 - 16 = 144 pixels wide.
            viewSelectedFigureLink.Width = cameraActionsGroupBox.Width - 16;

            cameraActionsGroupBox.Controls.Add(viewSelectedFigureLink);

            // reset camera link
            resetCameraLink = new LinkLabel();
            resetCameraLink.LinkClicked += new LinkLabelLinkClickedEventHandler(resetCameraLink_LinkClicked);
            resetCameraLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            resetCameraLink.LinkColor = System.Drawing.Color.Navy;
            resetCameraLink.Left = 8;
            // Stacks directly under the first link with no gap: 8 + 16 = 24.
            resetCameraLink.Top = viewSelectedFigureLink.Top + viewSelectedFigureLink.Height;
            resetCameraLink.Width = cameraActionsGroupBox.Width - 16;
            resetCameraLink.Height = 16;

			cameraActionsGroupBox.Controls.Add(resetCameraLink);

			// add action group to camera panel
			cameraPanel.Controls.Add(cameraActionsGroupBox);

			// parent tip group box
			parentTipGroupBox = new Panel();
			// Sits under the parent list: 0 + 464 + 8 = 472, giving a height of 536 - 472 - 8 = 56
			// on the next lines.
			parentTipGroupBox.Top = this.parentControl.Top + this.parentControl.Height + 8;
			parentTipGroupBox.Width = this.parentControl.Width;
			parentTipGroupBox.Height = this.containersPanel.Height - parentTipGroupBox.Top - 8;
			parentTipGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            parentTipGroupBox.BackColor = SystemColors.Info;
            parentTipGroupBox.BorderStyle = BorderStyle.FixedSingle;

			// parent tip label
			parentTipLabel.Top = 8;
			parentTipLabel.Left = 8;
			// The width depends on parentTipGroupBox.Width, which was just copied from
			// parentControl (160), so it comes to 144.
			parentTipLabel.Width = parentTipGroupBox.Width - 16;
			parentTipLabel.Height = 32;
			parentTipLabel.Text = "Use '/' to select a parent container";
            parentTipLabel.BackColor = SystemColors.Info;

			parentTipGroupBox.Controls.Add(parentTipLabel);

			// add parent tip group box to container panel
			this.containersPanel.Controls.Add(parentTipGroupBox);

			// switch tasks group box
			switchTasksGroupBox = new Panel();
			switchTasksGroupBox.BackColor = Color.White;
			switchTasksGroupBox.BorderStyle = BorderStyle.FixedSingle;
			// The switch list is 440 high, so this box starts at 448 and the next lines give it
			// 536 - 448 - 8 = 80 pixels.
			switchTasksGroupBox.Top = this.switchControl.Top + this.switchControl.Height + 8;
			switchTasksGroupBox.Width = this.animationPanel.Width;
			switchTasksGroupBox.Height = this.animationPanel.Height - switchTasksGroupBox.Top - 8;
			switchTasksGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            // insert key space link
            switchInsertKeySpaceLink = new LinkLabel();
            switchInsertKeySpaceLink.LinkClicked += new LinkLabelLinkClickedEventHandler(switchInsertKeySpaceLink_LinkClicked);
            switchInsertKeySpaceLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            switchInsertKeySpaceLink.LinkColor = System.Drawing.Color.Navy;
            switchInsertKeySpaceLink.Top = 8;
            switchInsertKeySpaceLink.Left = 8;
            switchInsertKeySpaceLink.Height = 16;
            switchInsertKeySpaceLink.Width = switchTasksGroupBox.Width - 16;

			switchTasksGroupBox.Controls.Add(switchInsertKeySpaceLink);

            // delete key space link
            switchDeleteKeySpaceLink = new LinkLabel();
            switchDeleteKeySpaceLink.LinkClicked += new LinkLabelLinkClickedEventHandler(switchDeleteKeySpaceLink_LinkClicked);
            switchDeleteKeySpaceLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            switchDeleteKeySpaceLink.LinkColor = System.Drawing.Color.Navy;
            // The second link goes at 8 + 16 = 24 inside the switch box.
            switchDeleteKeySpaceLink.Top = switchInsertKeySpaceLink.Top + switchInsertKeySpaceLink.Height;
            switchDeleteKeySpaceLink.Height = 16;
            switchDeleteKeySpaceLink.Left = 8;
            switchDeleteKeySpaceLink.Width = switchTasksGroupBox.Width - 16;

			switchTasksGroupBox.Controls.Add(switchDeleteKeySpaceLink);

			// Added to the animation panel, where it occupies the same rectangle as the
			// control-point and matrix boxes. ShowActiveTool keeps only one of the three visible.
			this.animationPanel.Controls.Add(switchTasksGroupBox);

			// control point tasks group box
			controlPointsTasksGroupBox = new Panel();
			controlPointsTasksGroupBox.BackColor = Color.White;
			controlPointsTasksGroupBox.BorderStyle = BorderStyle.FixedSingle;
			// Measured from pointControl, which has the same position and size as switchControl,
			// so this box also starts at 448 with height 80.
			controlPointsTasksGroupBox.Top = this.pointControl.Top + this.pointControl.Height + 8;
            controlPointsTasksGroupBox.Width = this.animationPanel.Width;
			controlPointsTasksGroupBox.Height = this.animationPanel.Height - controlPointsTasksGroupBox.Top - 8;
			controlPointsTasksGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            // lock selected points link
            lockSelectedPointsLink = new LinkLabel();
            lockSelectedPointsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(lockSelectedPointsLink_LinkClicked);
            lockSelectedPointsLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lockSelectedPointsLink.LinkColor = System.Drawing.Color.Navy;
            lockSelectedPointsLink.Width = controlPointsTasksGroupBox.Width - 16;
            lockSelectedPointsLink.Top = 8;
            lockSelectedPointsLink.Left = 8;
            lockSelectedPointsLink.Height = 16;
            
            controlPointsTasksGroupBox.Controls.Add(lockSelectedPointsLink);

            // unlock points link
            unlockPointsLink = new LinkLabel();
            unlockPointsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(unlockPointsLink_LinkClicked);
            unlockPointsLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            unlockPointsLink.LinkColor = System.Drawing.Color.Navy;
            unlockPointsLink.Left = 8;
            unlockPointsLink.Height = 16;
            unlockPointsLink.Width = controlPointsTasksGroupBox.Width - 16;
            // Set last, after lockSelectedPointsLink's Top and Height were already assigned, so
            // the value is 8 + 16 = 24.
            unlockPointsLink.Top = lockSelectedPointsLink.Top + lockSelectedPointsLink.Height;

            controlPointsTasksGroupBox.Controls.Add(unlockPointsLink);

            // walk link
            walkLink = new LinkLabel();
            walkLink.LinkClicked += new LinkLabelLinkClickedEventHandler(walkLink_LinkClicked);
            walkLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            walkLink.LinkColor = System.Drawing.Color.Navy;
            walkLink.Left = 8;
            // The third link follows at 24 + 16 = 40, which fits inside the 80-pixel box with room
            // to spare.
            walkLink.Top = unlockPointsLink.Top + unlockPointsLink.Height;
            walkLink.Height = 16;
            walkLink.Width = controlPointsTasksGroupBox.Width - 16;

            controlPointsTasksGroupBox.Controls.Add(walkLink);

			this.animationPanel.Controls.Add(controlPointsTasksGroupBox);

			// matrix tasks group box
			matrixTasksGroupBox = new Panel();
			matrixTasksGroupBox.BackColor = Color.White;
			matrixTasksGroupBox.BorderStyle = BorderStyle.FixedSingle;
			// Also anchored under pointControl, so the matrix box lies exactly over the
			// control-point box at 448.
			matrixTasksGroupBox.Top = this.pointControl.Top + this.pointControl.Height + 8;
			matrixTasksGroupBox.Height = this.animationPanel.Height - matrixTasksGroupBox.Top - 8;
			matrixTasksGroupBox.Width = this.animationPanel.Width;
			matrixTasksGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            // flip horizontal link
            flipHorizontalLink = new LinkLabel();
            flipHorizontalLink.LinkClicked += new LinkLabelLinkClickedEventHandler(flipHorizontalLink_LinkClicked);
            flipHorizontalLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            flipHorizontalLink.LinkColor = System.Drawing.Color.Navy;
            flipHorizontalLink.Top = 8;
            flipHorizontalLink.Left = 8;
            flipHorizontalLink.Width = matrixTasksGroupBox.Width - 16;
            flipHorizontalLink.Height = 16;

			matrixTasksGroupBox.Controls.Add(flipHorizontalLink);

            // flip vertical link
            flipVerticalLink = new LinkLabel();
            flipVerticalLink.LinkClicked += new LinkLabelLinkClickedEventHandler(flipVerticalLink_LinkClicked);
            flipVerticalLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            flipVerticalLink.LinkColor = System.Drawing.Color.Navy;
            // Flip links and the reset link stack at 8, 24 and 40, the same rows as the
            // control-point links they share space with.
            flipVerticalLink.Top = flipHorizontalLink.Top + flipHorizontalLink.Height;
            flipVerticalLink.Width = matrixTasksGroupBox.Width - 16;
            flipVerticalLink.Height = 16;
            flipVerticalLink.Left = 8;

			matrixTasksGroupBox.Controls.Add(flipVerticalLink);

            // reset matrix link
            resetMatrixLink = new LinkLabel();
            resetMatrixLink.LinkClicked += new LinkLabelLinkClickedEventHandler(resetMatrixLink_LinkClicked);
            resetMatrixLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            resetMatrixLink.LinkColor = System.Drawing.Color.Navy;
            resetMatrixLink.Top = flipVerticalLink.Top + flipVerticalLink.Height;
            resetMatrixLink.Width = matrixTasksGroupBox.Width - 16;
            resetMatrixLink.Height = 16;
            resetMatrixLink.Left = 8;

            matrixTasksGroupBox.Controls.Add(resetMatrixLink);

			// Last of the three boxes added to the animation panel, which puts it first in that
			// panel's z-order. That matters only if more than one box is visible.
			this.animationPanel.Controls.Add(matrixTasksGroupBox);

			// initialize labels
			lockSelectedPointsLink.Text = Language.Stickman.LOCK_SELECTED_POINTS;
			unlockPointsLink.Text = Language.Stickman.UNLOCK_POINTS;
			walkLink.Text = Language.Stickman.WALK;
			switchTasksGroupBox.Text = Language.Stickman.ACTIONS;
			controlPointsTasksGroupBox.Text = Language.Stickman.ACTIONS;
			matrixTasksGroupBox.Text = Language.Stickman.ACTIONS;
			cameraActionsGroupBox.Text = Language.Stickman.ACTIONS;
			switchInsertKeySpaceLink.Text = Language.Stickman.INSERT_KEY_SPACE;
			switchDeleteKeySpaceLink.Text = Language.Stickman.DELETE_KEY_SPACE;
			flipHorizontalLink.Text = Language.Stickman.FLIP_HORIZONTAL;
			flipVerticalLink.Text = Language.Stickman.FLIP_VERTICAL;
			resetMatrixLink.Text = Language.Stickman.RESET_MATRIX_TOOL;
			resetCameraLink.Text = Language.Stickman.RESET_CAMERA_TOOL;
			viewSelectedFigureLink.Text = Language.Stickman.GOTO_SELECTED_FIGURE;

            soundTipGroupBox.Text = Language.Stickman.TIP;
            // Overwrites the literal English tip that InitializeComponent assigned to
            // speakerTipsLabel.
            speakerTipsLabel.Text = Language.Stickman.ADD_A_KEY_FRAME_WITH_SPEAKER_TOOL_TO_START_SOUND;

			// show export panel
            ShowPanel(exportPanel);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The managed container is released only on an explicit dispose, not from a finalizer.
            // base.Dispose runs in both cases.
            if (disposing)
            {
                // components is never assigned in this class, so this check normally skips the
                // call.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.animationPanel = new System.Windows.Forms.Panel();
            this.switchControl = new SwitchControl();
            this.pointControl = new PointControl();
            this.containersPanel = new System.Windows.Forms.Panel();
            this.parentControl = new ParentControl();
            this.cameraPanel = new System.Windows.Forms.Panel();
            this.cameraControl = new CameraControl();
            this.soundPanel = new System.Windows.Forms.Panel();
            this.soundListControl = new SoundListControl();
            this.volumeControl = new VolumeControl();
            this.soundTipGroupBox = new System.Windows.Forms.Panel();
            this.speakerTipsLabel = new System.Windows.Forms.Label();
            this.exportPanel = new System.Windows.Forms.Panel();
            this.timelineControl = new TimelineControl();
            this.animationInfoControl = new AnimationInfoControl();
            this.parentTipLabel = new System.Windows.Forms.Label();
            this.drawToolPanel = new System.Windows.Forms.Panel();
            this.createDrawingCanvasLinkLabel = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.drawingToolControl = new DrawingToolControl();
            this.animationPanel.SuspendLayout();
            this.containersPanel.SuspendLayout();
            this.cameraPanel.SuspendLayout();
            this.soundPanel.SuspendLayout();
            this.soundTipGroupBox.SuspendLayout();
            this.exportPanel.SuspendLayout();
            this.drawToolPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // animationPanel
            // 
            this.animationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.animationPanel.Controls.Add(this.switchControl);
            this.animationPanel.Controls.Add(this.pointControl);
            this.animationPanel.Location = new System.Drawing.Point(0, 0);
            this.animationPanel.Name = "animationPanel";
            this.animationPanel.Size = new System.Drawing.Size(160, 536);
            this.animationPanel.TabIndex = 56;
            // 
            // switchControl
            // 
            this.switchControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.switchControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.switchControl.LabelText = "Switches";
            this.switchControl.Location = new System.Drawing.Point(0, 0);
            this.switchControl.Name = "switchControl";
            this.switchControl.Path = null;
            this.switchControl.Size = new System.Drawing.Size(160, 440);
            this.switchControl.Switches = null;
            this.switchControl.SwitchesText = "Switches";
            this.switchControl.TabIndex = 5;
            // 
            // pointControl
            // 
            this.pointControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pointControl.ControlPoints = null;
            this.pointControl.ControlPointsText = "Control Points";
            this.pointControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pointControl.LabelText = "Control Points";
            this.pointControl.Location = new System.Drawing.Point(0, 0);
            this.pointControl.Name = "pointControl";
            this.pointControl.Path = null;
            this.pointControl.Size = new System.Drawing.Size(160, 440);
            this.pointControl.TabIndex = 4;
            // 
            // containersPanel
            // 
            this.containersPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.containersPanel.Controls.Add(this.parentControl);
            this.containersPanel.Location = new System.Drawing.Point(0, 0);
            this.containersPanel.Name = "containersPanel";
            this.containersPanel.Size = new System.Drawing.Size(160, 536);
            this.containersPanel.TabIndex = 58;
            // 
            // parentControl
            // 
            this.parentControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.parentControl.AnimatedContainerName = null;
            this.parentControl.AnimatedFrameStart = 0;
            this.parentControl.AnimatedParentName = null;
            this.parentControl.Children = null;
            this.parentControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentControl.Frame = 0;
            this.parentControl.ItemName = null;
            this.parentControl.Location = new System.Drawing.Point(0, 0);
            this.parentControl.Name = "parentControl";
            this.parentControl.Size = new System.Drawing.Size(160, 464);
            this.parentControl.StartContainerName = null;
            this.parentControl.StartParentName = null;
            this.parentControl.TabIndex = 0;
            // 
            // cameraPanel
            // 
            this.cameraPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraPanel.Controls.Add(this.cameraControl);
            this.cameraPanel.Location = new System.Drawing.Point(0, 0);
            this.cameraPanel.Name = "cameraPanel";
            this.cameraPanel.Size = new System.Drawing.Size(160, 536);
            this.cameraPanel.TabIndex = 59;
            // 
            // cameraControl
            // 
            this.cameraControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraControl.App = null;
            this.cameraControl.CameraesText = "Cameraes";
            this.cameraControl.DeleteText = "Delete";
            this.cameraControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cameraControl.Location = new System.Drawing.Point(0, 0);
            this.cameraControl.Name = "cameraControl";
            this.cameraControl.NewText = "New";
            this.cameraControl.SelectedCamera = null;
            this.cameraControl.Size = new System.Drawing.Size(160, 464);
            this.cameraControl.TabIndex = 0;
            // 
            // soundPanel
            // 
            this.soundPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.soundPanel.Controls.Add(this.soundListControl);
            this.soundPanel.Controls.Add(this.volumeControl);
            this.soundPanel.Controls.Add(this.soundTipGroupBox);
            this.soundPanel.Location = new System.Drawing.Point(0, 0);
            this.soundPanel.Name = "soundPanel";
            this.soundPanel.Size = new System.Drawing.Size(160, 536);
            this.soundPanel.TabIndex = 60;
            // 
            // soundListControl
            // 
            this.soundListControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.soundListControl.App = null;
            this.soundListControl.Location = new System.Drawing.Point(0, 0);
            this.soundListControl.Name = "soundListControl";
            this.soundListControl.SelectedSound = null;
            this.soundListControl.Size = new System.Drawing.Size(161, 424);
            this.soundListControl.TabIndex = 0;
            // 
            // volumeControl
            // 
            this.volumeControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.volumeControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.volumeControl.Location = new System.Drawing.Point(0, 432);
            this.volumeControl.Name = "volumeControl";
            this.volumeControl.Size = new System.Drawing.Size(160, 104);
            this.volumeControl.TabIndex = 3;
            this.volumeControl.Visible = false;
            // 
            // soundTipGroupBox
            // 
            this.soundTipGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.soundTipGroupBox.BackColor = System.Drawing.SystemColors.Info;
            this.soundTipGroupBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.soundTipGroupBox.Controls.Add(this.speakerTipsLabel);
            this.soundTipGroupBox.Location = new System.Drawing.Point(0, 432);
            this.soundTipGroupBox.Name = "soundTipGroupBox";
            this.soundTipGroupBox.Size = new System.Drawing.Size(160, 96);
            this.soundTipGroupBox.TabIndex = 8;
            // 
            // speakerTipsLabel
            // 
            this.speakerTipsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.speakerTipsLabel.Location = new System.Drawing.Point(8, 8);
            this.speakerTipsLabel.Name = "speakerTipsLabel";
            this.speakerTipsLabel.Size = new System.Drawing.Size(142, 72);
            this.speakerTipsLabel.TabIndex = 4;
            this.speakerTipsLabel.Text = "Add a key frame with Speaker Tool to start sound";
            // 
            // exportPanel
            // 
            this.exportPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.exportPanel.Controls.Add(this.timelineControl);
            this.exportPanel.Controls.Add(this.animationInfoControl);
            this.exportPanel.Location = new System.Drawing.Point(0, 0);
            this.exportPanel.Name = "exportPanel";
            this.exportPanel.Size = new System.Drawing.Size(160, 536);
            this.exportPanel.TabIndex = 62;
            // 
            // timelineControl
            // 
            this.timelineControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.timelineControl.BackColor = System.Drawing.Color.WhiteSmoke;
            this.timelineControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.timelineControl.Location = new System.Drawing.Point(0, 176);
            this.timelineControl.Name = "timelineControl";
            this.timelineControl.Size = new System.Drawing.Size(160, 72);
            this.timelineControl.TabIndex = 1;
            // 
            // animationInfoControl
            // 
            this.animationInfoControl.App = null;
            this.animationInfoControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.animationInfoControl.Location = new System.Drawing.Point(0, 0);
            this.animationInfoControl.Name = "animationInfoControl";
            this.animationInfoControl.Size = new System.Drawing.Size(160, 176);
            this.animationInfoControl.TabIndex = 0;
            this.animationInfoControl.WebContentEnable = false;


            // parentTipLabel
            // 
            this.parentTipLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.parentTipLabel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.parentTipLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentTipLabel.Location = new System.Drawing.Point(8, 16);
            this.parentTipLabel.Name = "parentTipLabel";
            this.parentTipLabel.Size = new System.Drawing.Size(144, 32);
            this.parentTipLabel.TabIndex = 0;
            this.parentTipLabel.Text = "Use the \'/\' button to choose a container.";
            // 
            // drawToolPanel
            // 
            this.drawToolPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.drawToolPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.drawToolPanel.Controls.Add(this.createDrawingCanvasLinkLabel);
            this.drawToolPanel.Controls.Add(this.label1);
            this.drawToolPanel.Controls.Add(this.drawingToolControl);
            this.drawToolPanel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.drawToolPanel.Location = new System.Drawing.Point(0, 0);
            this.drawToolPanel.Name = "drawToolPanel";
            this.drawToolPanel.Size = new System.Drawing.Size(160, 536);
            this.drawToolPanel.TabIndex = 63;
            // 
            // createDrawingCanvasLinkLabel
            // 
            this.createDrawingCanvasLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.createDrawingCanvasLinkLabel.BackColor = System.Drawing.SystemColors.Info;
            this.createDrawingCanvasLinkLabel.LinkColor = System.Drawing.Color.Navy;
            this.createDrawingCanvasLinkLabel.Location = new System.Drawing.Point(8, 488);
            this.createDrawingCanvasLinkLabel.Name = "createDrawingCanvasLinkLabel";
            this.createDrawingCanvasLinkLabel.Size = new System.Drawing.Size(144, 23);
            this.createDrawingCanvasLinkLabel.TabIndex = 2;
            this.createDrawingCanvasLinkLabel.TabStop = true;
            this.createDrawingCanvasLinkLabel.Text = "Create Drawing Canvas";
            this.createDrawingCanvasLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.createDrawingCanvasLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.createDrawingCanvasLinkLabel_LinkClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.SystemColors.Info;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(0, 472);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 56);
            this.label1.TabIndex = 1;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // drawingToolControl
            // 
            this.drawingToolControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.drawingToolControl.App = null;
            this.drawingToolControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.drawingToolControl.Location = new System.Drawing.Point(0, 0);
            this.drawingToolControl.Name = "drawingToolControl";
            this.drawingToolControl.SelectedColor = System.Drawing.Color.Black;
            this.drawingToolControl.Size = new System.Drawing.Size(160, 464);
            this.drawingToolControl.TabIndex = 0;
            // 
            // StickmanToolbar
            // 
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.drawToolPanel);
            this.Controls.Add(this.animationPanel);
            this.Controls.Add(this.exportPanel);
            this.Controls.Add(this.soundPanel);
            this.Controls.Add(this.cameraPanel);
            this.Controls.Add(this.containersPanel);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StickmanToolbar";
            this.Size = new System.Drawing.Size(160, 536);
            this.animationPanel.ResumeLayout(false);
            this.containersPanel.ResumeLayout(false);
            this.cameraPanel.ResumeLayout(false);
            this.soundPanel.ResumeLayout(false);
            this.soundTipGroupBox.ResumeLayout(false);
            this.exportPanel.ResumeLayout(false);
            this.drawToolPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Gets or sets the application.
		/// </summary>
		/// <value>The application.</value>
		public IStickman App
		{
			get
			{
				return m_app;
			}
			set
			{
				// No check is made, so null is accepted; the action methods then receive null when
				// a link is clicked.
				m_app = value;
			}
		}

        /// <summary>
        /// Shows the panel.
        /// </summary>
        /// <param name="panel">The panel.</param>
        public void ShowPanel(Panel panel)
        {
            Color activeButtonBackcolor = Color.Black;
            Color activeButtonTextColor = Color.White;

            // Returning here also skips the flag reset below, leaving it to the outer call to
            // clear.
            if (m_updatingPanels)
            {
                return;
            }

            m_updatingPanels = true;

            // Each of the six checks shows its panel on a reference match and hides it otherwise.
            // For example, passing soundPanel leaves only soundPanel visible. A panel not among
            // the six, or null, hides all of them.
            if (panel == animationPanel)
            {
                panel.Visible = true;
            }
            else
            {
                this.animationPanel.Visible = false;
            }

            if (panel == containersPanel)
            {
                panel.Visible = true;
            }
            else
            {
                this.containersPanel.Visible = false;
            }

            if (panel == cameraPanel)
            {
                panel.Visible = true;
            }
            else
            {
                this.cameraPanel.Visible = false;
            }

            if (panel == soundPanel)
            {
                this.soundPanel.Visible = true;
            }
            else
            {
                this.soundPanel.Visible = false;
            }

            // export page
            if (panel == exportPanel)
            {
                this.exportPanel.Visible = true;
            }
            else
            {
                this.exportPanel.Visible = false;
            }

            // Last check. Its placement does not matter, because each block touches only its own
            // panel.
            if (panel == this.drawToolPanel)
            {
                this.drawToolPanel.Visible = true;
            }
            else
            {
                this.drawToolPanel.Visible = false;
            }

            // Cleared only on the normal path, after every Visible assignment has completed.
            m_updatingPanels = false;
        }

        /// <summary>
        /// Gets the point control.
        /// </summary>
        /// <value>The point control.</value>
        public PointControl PointControl
        {
            get
            {
                // Returns the designer-created instance, not a copy, so callers changing its
                // properties change what the toolbar shows.
                return pointControl;
            }

        }

        /// <summary>
        /// Gets the switch control.
        /// </summary>
        /// <value>The switch control.</value>
        public SwitchControl SwitchControl
        {
            get
            {
                return switchControl;
            }
        }

        /// <summary>
        /// Gets the parent control.
        /// </summary>
        /// <value>The parent control.</value>
        public ParentControl ParentControl
        {
            get
            {
                return parentControl;
            }
        }

        /// <summary>
        /// Gets the camera control.
        /// </summary>
        /// <value>The camera control.</value>
        public CameraControl CameraControl
        {
            get
            {
                return cameraControl;
            }
        }

        /// <summary>
        /// Gets the sound list control.
        /// </summary>
        /// <value>The sound list control.</value>
        public SoundListControl SoundListControl
        {
            get
            {
                return soundListControl;
            }
        }
        
        /// <summary>
        /// Gets the animation info control.
        /// </summary>
        /// <value>The animation info control.</value>
        public AnimationInfoControl AnimationInfoControl
        {
            get
            {
                return animationInfoControl;
            }
        }

        /// <summary>
        /// Gets the timeline control.
        /// </summary>
        /// <value>The timeline control.</value>
        public TimelineControl TimelineControl
        {
            get
            {
                return timelineControl;
            }
        }

        /// <summary>
        /// The three action boxes follow one rule each. CONTROL_POINTS, MATRIX and SWITCH show
        /// their own box and hide the other two, and any other tool type hides all three. For
        /// example, MATRIX leaves only the flip and reset links visible under the lists.
        /// </summary>
        public void ShowActiveTool(STICKMAN_TOOL_TYPE toolType)
        {
            if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
            {
                this.controlPointsTasksGroupBox.Visible = true;
            }
            else
            {
                this.controlPointsTasksGroupBox.Visible = false;
            }

            if (toolType == STICKMAN_TOOL_TYPE.MATRIX)
            {
                this.matrixTasksGroupBox.Visible = true;
            }
            else
            {
                this.matrixTasksGroupBox.Visible = false;
            }

            if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
            {
                this.switchTasksGroupBox.Visible = true;
            }
            else
            {
                this.switchTasksGroupBox.Visible = false;
            }

            // The camera cases are one-way switches. CAMERA_DESIGN only hides the camera list and
            // CAMERA only shows it. Other tool types leave its visibility as it was.
            if (toolType == STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
            {
                this.cameraControl.Visible = false;
            }

            if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
            {
                this.cameraControl.Visible = true;
            }

            // SPEAKER changes nothing here beyond the three action boxes already hidden above.
            if (toolType == STICKMAN_TOOL_TYPE.SPEAKER)
            {
                // nop
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the editFontsAndColorsLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void editFontsAndColorsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EditFontsAndColorsAction.EditFontsAndColors(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the reloadFigureLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void reloadFigureLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ReloadFigureAction.ReloadFigure(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the resetCameraLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void resetCameraLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Wired in the constructor to the second link of the camera actions box.
            ResetCameraAction.ResetSelectedCamera(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the viewSelectedFigureLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void viewSelectedFigureLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Wired in the constructor to the first link of the camera actions box.
            ViewFigureAction.ViewFigure(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the lockSelectedPointsLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void lockSelectedPointsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // First link of the control-point box, wired in the constructor.
            LockPointsAction.LockSelectedPoints(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the unlockPointsLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void unlockPointsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UnlockPointsAction.UnlockPoints(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the walkLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void walkLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Third link of the control-point box; the figure selection is left to the called
            // action.
            FigureWalkAction.Walk(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the switchInsertKeySpaceLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void switchInsertKeySpaceLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs from the switch box, which is visible only while the SWITCH tool is active.
            InsertKeySpaceAction.InsertKeySpace(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the switchDeleteKeySpaceLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void switchDeleteKeySpaceLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Second link of the switch box.
            DeleteKeySpaceAction.DeleteKeySpace(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the resetMatrixLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void resetMatrixLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Third link of the matrix box.
            ResetMatrixAction.ResetMatrix(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the flipHorizontalLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void flipHorizontalLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both flip links share the FlipAction class and differ only in the method called.
            FlipAction.FlipHorizontalMatrix(m_app);
        }

        /// <summary>
        /// Handles the LinkClicked event of the flipVerticalLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void flipVerticalLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FlipAction.FlipVerticalMatrix(m_app);
        }

        /// <summary>
        /// The volume control starts hidden at (0,432) in the sound panel, the same spot as the
        /// sound tip box, so callers decide which of the two shows there.
        /// </summary>
        public VolumeControl VolumeControl
        {
            get
            {
                return volumeControl;
            }
        }

		private void addPictureLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            AddFigureAction.AddPicture(m_app);
		}

		private void createDrawingCanvasLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Wired in InitializeComponent to the link at the bottom of the drawing tool panel,
            // which lies over the tip label at (0,472).
            CreateCanvasAction.CreateCanvas(m_app);
		}
    }
}
