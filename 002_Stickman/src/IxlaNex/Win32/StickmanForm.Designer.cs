using IxlaNex;
using System;

namespace IxlaNex.Win32
{
    public partial class StickmanForm : System.Windows.Forms.Form, IStickman, IBaseApp, IFileApp
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StickmanForm));
            this.renderBox = new System.Windows.Forms.PictureBox();
            this.MainMenu1 = new System.Windows.Forms.MainMenu();
            this.fileMenuItem = new System.Windows.Forms.MenuItem();
            this.newMenuItem = new System.Windows.Forms.MenuItem();
            this.newFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.openMenuItem = new System.Windows.Forms.MenuItem();
            this.MenuItem9 = new System.Windows.Forms.MenuItem();
            this.importMenuItem = new System.Windows.Forms.MenuItem();
            this.addPictureMenuItem = new System.Windows.Forms.MenuItem();
            this.addDeformedPictureMenuItem = new System.Windows.Forms.MenuItem();
            this.importPackageFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.importLocalFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.exportMenuItem = new System.Windows.Forms.MenuItem();
            this.easyRenderingMenuItem = new System.Windows.Forms.MenuItem();
            this.advancedRenderingMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.spriteSheetMenuItem = new System.Windows.Forms.MenuItem();
            this.exportSingleFramesMenuItem = new System.Windows.Forms.MenuItem();
            this.exportAnimationDataMenuItem = new System.Windows.Forms.MenuItem();
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.saveMenuItem = new System.Windows.Forms.MenuItem();
            this.saveAsMenuItem = new System.Windows.Forms.MenuItem();
            this.MenuItem3 = new System.Windows.Forms.MenuItem();
            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.editMenuItem = new System.Windows.Forms.MenuItem();
            this.undoMenuItem = new System.Windows.Forms.MenuItem();
            this.redoMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.copyMenuItem = new System.Windows.Forms.MenuItem();
            this.editCopyControlPointsMenuItem = new System.Windows.Forms.MenuItem();
            this.editCopyMatrixMenuItem = new System.Windows.Forms.MenuItem();
            this.pasteMenuItem = new System.Windows.Forms.MenuItem();
            this.editPasteControlPointsMenuItem = new System.Windows.Forms.MenuItem();
            this.editPasteMatrixMenuItem = new System.Windows.Forms.MenuItem();
            this.duplicateMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.insertMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertPackageFigure = new System.Windows.Forms.MenuItem();
            this.editInsertLocalFigure = new System.Windows.Forms.MenuItem();
            this.editInsertPictureMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertDeformedPictureMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertCameraMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertSoundMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertKeyFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.editInsertKeySpaceMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.editDeleteFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.editDeleteCameraMenuItem = new System.Windows.Forms.MenuItem();
            this.editDeleteSoundMenuItem = new System.Windows.Forms.MenuItem();
            this.editDeleteKeyFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.editDeleteKeySpaceMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteKeySpacesMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.gotoFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.copyShortcutMenuItem = new System.Windows.Forms.MenuItem();
            this.pasteShortcutMenuItem = new System.Windows.Forms.MenuItem();
            this.insertShortcutMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteShortcutMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.preferencesMenuItem = new System.Windows.Forms.MenuItem();
            this.viewMenuItem = new System.Windows.Forms.MenuItem();
            this.drawEffectsMenuItem = new System.Windows.Forms.MenuItem();
            this.drawReferencePointsMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.previewAnimationMenuItem = new System.Windows.Forms.MenuItem();
            this.previewTimeLineMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.gdiMenuItem = new System.Windows.Forms.MenuItem();
            this.antigrainMenuItem = new System.Windows.Forms.MenuItem();
            this.actionsTimeLineMenuItem = new System.Windows.Forms.MenuItem();
            this.addKeyFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteKeyFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.nextFrameMenuItem = new System.Windows.Forms.MenuItem();
            this.actionsFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.addPackageFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.addLocalFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.deleteSelectedFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.editStickmanMenuItem = new System.Windows.Forms.MenuItem();
            this.keyboardControlMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.refreshStickmanMenuItem = new System.Windows.Forms.MenuItem();
            this.replaceFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.figureMixerMenuItem = new System.Windows.Forms.MenuItem();
            this.speechBubbleMenuItem = new System.Windows.Forms.MenuItem();
            this.drawingMenuItem = new System.Windows.Forms.MenuItem();
            this.createCanvasMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.linkPhotoshopMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.clearDrawingMenuItem = new System.Windows.Forms.MenuItem();
            this.actionsAnimationMenuItem = new System.Windows.Forms.MenuItem();
            this.lockPointsMenuItem = new System.Windows.Forms.MenuItem();
            this.unlockSelectedPoints = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.insertKeySpaceMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteKeySpaceMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.flipHorizontalMenuItem = new System.Windows.Forms.MenuItem();
            this.flipVerticalMenuItem = new System.Windows.Forms.MenuItem();
            this.resetMatrixToolMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.walkMenuItem = new System.Windows.Forms.MenuItem();
            this.slideMenuItem = new System.Windows.Forms.MenuItem();
            this.actionsCameraMenuItem = new System.Windows.Forms.MenuItem();
            this.viewFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.resetCameraMenuItem = new System.Windows.Forms.MenuItem();
            this.packageMenuItem = new System.Windows.Forms.MenuItem();
            this.importPackageMenuItem = new System.Windows.Forms.MenuItem();
            this.packageMenuSeperatorMenuItem = new System.Windows.Forms.MenuItem();
            this.packageOnlineLibraryMenuItem = new System.Windows.Forms.MenuItem();
            this.toolsMenuItem = new System.Windows.Forms.MenuItem();
            this.optionsMenuItem = new System.Windows.Forms.MenuItem();
            this.helpMenuItem = new System.Windows.Forms.MenuItem();
            this.helpHelpMenuItem = new System.Windows.Forms.MenuItem();
            this.websiteMenuItem = new System.Windows.Forms.MenuItem();
            this.MenuItem8 = new System.Windows.Forms.MenuItem();
            this.aboutMenuItem = new System.Windows.Forms.MenuItem();
            this.stickmanMenu = new System.Windows.Forms.ContextMenu();
            this.drawingToolMenuItem = new System.Windows.Forms.MenuItem();
            this.designCameraToolMenuItem = new System.Windows.Forms.MenuItem();
            this.selectToolMenuItem = new System.Windows.Forms.MenuItem();
            this.colorToolMenuItem = new System.Windows.Forms.MenuItem();
            this.controlPointsToolButton = new System.Windows.Forms.MenuItem();
            this.switchToolMenuItem = new System.Windows.Forms.MenuItem();
            this.matrixToolButton = new System.Windows.Forms.MenuItem();
            this.pathToolMenuItem = new System.Windows.Forms.MenuItem();
            this.cameraToolMenuItem = new System.Windows.Forms.MenuItem();
            this.speakerToolMenuItem = new System.Windows.Forms.MenuItem();
            this.volumeToolMenuItem = new System.Windows.Forms.MenuItem();
            this.drawOrderMenu = new System.Windows.Forms.ContextMenu();
            this.helpToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.parentMenu = new System.Windows.Forms.ContextMenu();
            this.renderPririniaBox = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.switchTimeLineButton = new System.Windows.Forms.Button();
            this.lightboardMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            //
            // renderBox
            //
            this.renderBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.renderBox.BackColor = System.Drawing.Color.White;
            this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.renderBox.Location = new System.Drawing.Point(176, 64);
            this.renderBox.Name = "renderBox";
            this.renderBox.Size = new System.Drawing.Size(456, 344);
            this.renderBox.TabIndex = 3;
            this.renderBox.TabStop = false;
            this.renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
            this.renderBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseUp);
            this.renderBox.DoubleClick += new System.EventHandler(this.renderBox_DoubleClick);
            this.renderBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseMove);
            this.renderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseDown);
            //
            // MainMenu1
            //
            this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.fileMenuItem,
                this.editMenuItem,
                this.viewMenuItem,
                this.actionsTimeLineMenuItem,
                this.actionsFigureMenuItem,
                this.drawingMenuItem,
                this.actionsAnimationMenuItem,
                this.actionsCameraMenuItem,
                this.packageMenuItem,
                this.toolsMenuItem,
                this.helpMenuItem});
            //
            // fileMenuItem
            //
            this.fileMenuItem.Index = 0;
            this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.newMenuItem,
                this.newFigureMenuItem,
                this.openMenuItem,
                this.MenuItem9,
                this.importMenuItem,
                this.exportMenuItem,
                this.MenuItem1,
                this.saveMenuItem,
                this.saveAsMenuItem,
                this.MenuItem3,
                this.exitMenuItem});
            this.fileMenuItem.Text = "&File";
            //
            // newMenuItem
            //
            this.newMenuItem.Index = 0;
            this.newMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.newMenuItem.Text = "&New";
            this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
            //
            // newFigureMenuItem
            //
            this.newFigureMenuItem.Index = 1;
            this.newFigureMenuItem.Text = "New Figure...";
            this.newFigureMenuItem.Click += new System.EventHandler(this.newFigureMenuItem_Click);
            //
            // openMenuItem
            //
            this.openMenuItem.Index = 2;
            this.openMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            //
            // MenuItem9
            //
            this.MenuItem9.Index = 3;
            this.MenuItem9.Text = "-";
            //
            // importMenuItem
            //
            this.importMenuItem.Index = 4;
            this.importMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.addPictureMenuItem,
                this.addDeformedPictureMenuItem,
                this.importPackageFigureMenuItem,
                this.importLocalFigureMenuItem});
            this.importMenuItem.Text = "Import";
            //
            // addPictureMenuItem
            //
            this.addPictureMenuItem.Index = 0;
            this.addPictureMenuItem.Text = "Add Picture...";
            this.addPictureMenuItem.Click += new System.EventHandler(this.addPictureMenuItem_Click);
            //
            // addDeformedPictureMenuItem
            //
            this.addDeformedPictureMenuItem.Index = 1;
            this.addDeformedPictureMenuItem.Text = "Add Deformed Picture...";
            this.addDeformedPictureMenuItem.Click += new System.EventHandler(this.addDeformedPictureMenuItem_Click);
            //
            // importPackageFigureMenuItem
            //
            this.importPackageFigureMenuItem.Index = 2;
            this.importPackageFigureMenuItem.Text = "Package Figure...";
            this.importPackageFigureMenuItem.Click += new System.EventHandler(this.importPackageFigureMenuItem_Click);
            //
            // importLocalFigureMenuItem
            //
            this.importLocalFigureMenuItem.Index = 3;
            this.importLocalFigureMenuItem.Text = "Local Figure...";
            this.importLocalFigureMenuItem.Click += new System.EventHandler(this.importLocalFigureMenuItem_Click);
            //
            // exportMenuItem
            //
            this.exportMenuItem.Index = 5;
            this.exportMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.easyRenderingMenuItem,
                this.advancedRenderingMenuItem,
                this.menuItem11,
                this.spriteSheetMenuItem,
                this.exportSingleFramesMenuItem,
                this.exportAnimationDataMenuItem});
            this.exportMenuItem.Text = "Export";
            //
            // easyRenderingMenuItem
            //
            this.easyRenderingMenuItem.Index = 0;
            this.easyRenderingMenuItem.Text = "Easy Rendering...";
            this.easyRenderingMenuItem.Click += new System.EventHandler(this.easyRenderingMenuItem_Click);
            //
            // advancedRenderingMenuItem
            //
            this.advancedRenderingMenuItem.Index = 1;
            this.advancedRenderingMenuItem.Text = "Advanced Rendering...";
            this.advancedRenderingMenuItem.Click += new System.EventHandler(this.advancedRenderingMenuItem_Click);
            //
            // menuItem11
            //
            this.menuItem11.Index = 2;
            this.menuItem11.Text = "-";
            //
            // spriteSheetMenuItem
            //
            this.spriteSheetMenuItem.Index = 3;
            this.spriteSheetMenuItem.Text = "Sprite Sheet...";
            this.spriteSheetMenuItem.Click += new System.EventHandler(this.spriteSheetMenuItem_Click);
            //
            // exportSingleFramesMenuItem
            //
            this.exportSingleFramesMenuItem.Index = 4;
            this.exportSingleFramesMenuItem.Text = "Single Frames...";
            this.exportSingleFramesMenuItem.Click += new System.EventHandler(this.exportSingleFramesMenuItem_Click);
            //
            // exportAnimationDataMenuItem
            //
            this.exportAnimationDataMenuItem.Index = 5;
            this.exportAnimationDataMenuItem.Text = "Animation Data...";
            this.exportAnimationDataMenuItem.Click += new System.EventHandler(this.exportAnimationDataMenuItem_Click);
            //
            // MenuItem1
            //
            this.MenuItem1.Index = 6;
            this.MenuItem1.Text = "-";
            //
            // saveMenuItem
            //
            this.saveMenuItem.Index = 7;
            this.saveMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.saveMenuItem.Text = "Save";
            this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
            //
            // saveAsMenuItem
            //
            this.saveAsMenuItem.Index = 8;
            this.saveAsMenuItem.Text = "Save &As...";
            this.saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
            //
            // MenuItem3
            //
            this.MenuItem3.Index = 9;
            this.MenuItem3.Text = "-";
            //
            // exitMenuItem
            //
            this.exitMenuItem.Index = 10;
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
                this.menuItem2,
                this.copyMenuItem,
                this.pasteMenuItem,
                this.duplicateMenuItem,
                this.menuItem20,
                this.insertMenuItem,
                this.deleteMenuItem,
                this.menuItem16,
                this.gotoFrameMenuItem,
                this.copyShortcutMenuItem,
                this.pasteShortcutMenuItem,
                this.insertShortcutMenuItem,
                this.deleteShortcutMenuItem,
                this.menuItem10,
                this.preferencesMenuItem});
            this.editMenuItem.Text = "Edit";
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
            // menuItem2
            //
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            //
            // copyMenuItem
            //
            this.copyMenuItem.Index = 3;
            this.copyMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.editCopyControlPointsMenuItem,
                this.editCopyMatrixMenuItem});
            this.copyMenuItem.Text = "Copy";
            //
            // editCopyControlPointsMenuItem
            //
            this.editCopyControlPointsMenuItem.Index = 0;
            this.editCopyControlPointsMenuItem.Text = "Selected Control Points";
            this.editCopyControlPointsMenuItem.Click += new System.EventHandler(this.editCopyControlPointsMenuItem_Click);
            //
            // editCopyMatrixMenuItem
            //
            this.editCopyMatrixMenuItem.Index = 1;
            this.editCopyMatrixMenuItem.Text = "Matrix";
            this.editCopyMatrixMenuItem.Click += new System.EventHandler(this.editCopyMatrixMenuItem_Click);
            //
            // pasteMenuItem
            //
            this.pasteMenuItem.Index = 4;
            this.pasteMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.editPasteControlPointsMenuItem,
                this.editPasteMatrixMenuItem});
            this.pasteMenuItem.Text = "Paste";
            //
            // editPasteControlPointsMenuItem
            //
            this.editPasteControlPointsMenuItem.Index = 0;
            this.editPasteControlPointsMenuItem.Text = "Selected Control Points";
            this.editPasteControlPointsMenuItem.Click += new System.EventHandler(this.editPasteControlPointsMenuItem_Click);
            //
            // editPasteMatrixMenuItem
            //
            this.editPasteMatrixMenuItem.Index = 1;
            this.editPasteMatrixMenuItem.Text = "Matrix";
            this.editPasteMatrixMenuItem.Click += new System.EventHandler(this.editPasteMatrixMenuItem_Click);
            //
            // duplicateMenuItem
            //
            this.duplicateMenuItem.Index = 5;
            this.duplicateMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.duplicateMenuItem.Text = "Duplicate";
            this.duplicateMenuItem.Click += new System.EventHandler(this.duplicateMenuItem_Click);
            //
            // menuItem20
            //
            this.menuItem20.Index = 6;
            this.menuItem20.Text = "-";
            //
            // insertMenuItem
            //
            this.insertMenuItem.Index = 7;
            this.insertMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.editInsertPackageFigure,
                this.editInsertLocalFigure,
                this.editInsertPictureMenuItem,
                this.editInsertDeformedPictureMenuItem,
                this.editInsertCameraMenuItem,
                this.editInsertSoundMenuItem,
                this.editInsertKeyFrameMenuItem,
                this.editInsertKeySpaceMenuItem});
            this.insertMenuItem.Text = "Insert";
            //
            // editInsertPackageFigure
            //
            this.editInsertPackageFigure.Index = 0;
            this.editInsertPackageFigure.Text = "Package Figure...";
            this.editInsertPackageFigure.Click += new System.EventHandler(this.editInsertPackageFigure_Click);
            //
            // editInsertLocalFigure
            //
            this.editInsertLocalFigure.Index = 1;
            this.editInsertLocalFigure.Text = "Local Figure...";
            this.editInsertLocalFigure.Click += new System.EventHandler(this.editInsertLocalFigure_Click);
            //
            // editInsertPictureMenuItem
            //
            this.editInsertPictureMenuItem.Index = 2;
            this.editInsertPictureMenuItem.Text = "Picture...";
            this.editInsertPictureMenuItem.Click += new System.EventHandler(this.editInsertPictureMenuItem_Click);
            //
            // editInsertDeformedPictureMenuItem
            //
            this.editInsertDeformedPictureMenuItem.Index = 3;
            this.editInsertDeformedPictureMenuItem.Text = "Deformed Picture...";
            this.editInsertDeformedPictureMenuItem.Click += new System.EventHandler(this.editInsertDeformedPictureMenuItem_Click);
            //
            // editInsertCameraMenuItem
            //
            this.editInsertCameraMenuItem.Index = 4;
            this.editInsertCameraMenuItem.Text = "Camera...";
            this.editInsertCameraMenuItem.Click += new System.EventHandler(this.editInsertCameraMenuItem_Click);
            //
            // editInsertSoundMenuItem
            //
            this.editInsertSoundMenuItem.Index = 5;
            this.editInsertSoundMenuItem.Text = "Sound...";
            this.editInsertSoundMenuItem.Click += new System.EventHandler(this.editInsertSoundMenuItem_Click);
            //
            // editInsertKeyFrameMenuItem
            //
            this.editInsertKeyFrameMenuItem.Index = 6;
            this.editInsertKeyFrameMenuItem.Text = "Key Frame";
            this.editInsertKeyFrameMenuItem.Click += new System.EventHandler(this.editInsertKeyFrameMenuItem_Click);
            //
            // editInsertKeySpaceMenuItem
            //
            this.editInsertKeySpaceMenuItem.Index = 7;
            this.editInsertKeySpaceMenuItem.Text = "Key Space";
            this.editInsertKeySpaceMenuItem.Click += new System.EventHandler(this.editInsertKeySpaceMenuItem_Click);
            //
            // deleteMenuItem
            //
            this.deleteMenuItem.Index = 8;
            this.deleteMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.editDeleteFigureMenuItem,
                this.editDeleteCameraMenuItem,
                this.editDeleteSoundMenuItem,
                this.editDeleteKeyFrameMenuItem,
                this.editDeleteKeySpaceMenuItem,
                this.deleteKeySpacesMenuItem});
            this.deleteMenuItem.Text = "Delete";
            //
            // editDeleteFigureMenuItem
            //
            this.editDeleteFigureMenuItem.Index = 0;
            this.editDeleteFigureMenuItem.Text = SELECTED_FIGURE;
            this.editDeleteFigureMenuItem.Click += new System.EventHandler(this.editDeleteFigureMenuItem_Click);
            //
            // editDeleteCameraMenuItem
            //
            this.editDeleteCameraMenuItem.Index = 1;
            this.editDeleteCameraMenuItem.Text = "Selected Camera";
            this.editDeleteCameraMenuItem.Click += new System.EventHandler(this.editDeleteCameraMenuItem_Click);
            //
            // editDeleteSoundMenuItem
            //
            this.editDeleteSoundMenuItem.Index = 2;
            this.editDeleteSoundMenuItem.Text = "Selected Sound";
            this.editDeleteSoundMenuItem.Click += new System.EventHandler(this.editDeleteSoundMenuItem_Click);
            //
            // editDeleteKeyFrameMenuItem
            //
            this.editDeleteKeyFrameMenuItem.Index = 3;
            this.editDeleteKeyFrameMenuItem.Text = "Key Frame";
            this.editDeleteKeyFrameMenuItem.Click += new System.EventHandler(this.editDeleteKeyFrameMenuItem_Click);
            //
            // editDeleteKeySpaceMenuItem
            //
            this.editDeleteKeySpaceMenuItem.Index = 4;
            this.editDeleteKeySpaceMenuItem.Text = "Key Space";
            this.editDeleteKeySpaceMenuItem.Click += new System.EventHandler(this.editDeleteKeySpaceMenuItem_Click);
            //
            // deleteKeySpacesMenuItem
            //
            this.deleteKeySpacesMenuItem.Index = 5;
            this.deleteKeySpacesMenuItem.Text = "Following Key Spaces";
            this.deleteKeySpacesMenuItem.Click += new System.EventHandler(this.deleteKeySpacesMenuItem_Click);
            //
            // menuItem16
            //
            this.menuItem16.Index = 9;
            this.menuItem16.Text = "-";
            //
            // gotoFrameMenuItem
            //
            this.gotoFrameMenuItem.Index = 10;
            this.gotoFrameMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
            this.gotoFrameMenuItem.Text = "Goto Frame...";
            this.gotoFrameMenuItem.Click += new System.EventHandler(this.gotoFrameMenuItem_Click);
            //
            // copyShortcutMenuItem
            //
            this.copyShortcutMenuItem.Index = 11;
            this.copyShortcutMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.copyShortcutMenuItem.Text = "copyShortcut";
            this.copyShortcutMenuItem.Visible = false;
            this.copyShortcutMenuItem.Click += new System.EventHandler(this.copyShortcutMenuItem_Click);
            //
            // pasteShortcutMenuItem
            //
            this.pasteShortcutMenuItem.Index = 12;
            this.pasteShortcutMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.pasteShortcutMenuItem.Text = "pasteShortcut";
            this.pasteShortcutMenuItem.Visible = false;
            this.pasteShortcutMenuItem.Click += new System.EventHandler(this.pasteShortcutMenuItem_Click);
            //
            // insertShortcutMenuItem
            //
            this.insertShortcutMenuItem.Index = 13;
            this.insertShortcutMenuItem.Shortcut = System.Windows.Forms.Shortcut.Ins;
            this.insertShortcutMenuItem.Text = "insertShortcut";
            this.insertShortcutMenuItem.Visible = false;
            this.insertShortcutMenuItem.Click += new System.EventHandler(this.insertShortcutMenuItem_Click);
            //
            // deleteShortcutMenuItem
            //
            this.deleteShortcutMenuItem.Index = 14;
            this.deleteShortcutMenuItem.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.deleteShortcutMenuItem.Text = "deleteShortcut";
            this.deleteShortcutMenuItem.Visible = false;
            this.deleteShortcutMenuItem.Click += new System.EventHandler(this.deleteShortcutMenuItem_Click);
            //
            // menuItem10
            //
            this.menuItem10.Index = 15;
            this.menuItem10.Text = "-";
            this.menuItem10.Visible = false;
            //
            // preferencesMenuItem
            //
            this.preferencesMenuItem.Index = 16;
            this.preferencesMenuItem.Text = "Computer Lab Preferences...";
            this.preferencesMenuItem.Visible = false;
            this.preferencesMenuItem.Click += new System.EventHandler(this.preferencesMenuItem_Click);
            //
            // viewMenuItem
            //
            this.viewMenuItem.Index = 2;
            this.viewMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.drawEffectsMenuItem,
                this.drawReferencePointsMenuItem,
                this.lightboardMenuItem,
                this.menuItem4,
                this.previewAnimationMenuItem,
                this.previewTimeLineMenuItem,
                this.menuItem13,
                this.gdiMenuItem,
                this.antigrainMenuItem});
            this.viewMenuItem.Text = "View";
            //
            // drawEffectsMenuItem
            //
            this.drawEffectsMenuItem.Checked = true;
            this.drawEffectsMenuItem.Index = 0;
            this.drawEffectsMenuItem.Text = "Draw Effects";
            this.drawEffectsMenuItem.Click += new System.EventHandler(this.drawEffectsMenuItem_Click);
            //
            // drawReferencePointsMenuItem
            //
            this.drawReferencePointsMenuItem.Index = 1;
            this.drawReferencePointsMenuItem.Text = "Draw Reference Points";
            this.drawReferencePointsMenuItem.Click += new System.EventHandler(this.drawReferencePointsMenuItem_Click);
            //
            // menuItem4
            //
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "-";
            //
            // previewAnimationMenuItem
            //
            this.previewAnimationMenuItem.Checked = true;
            this.previewAnimationMenuItem.Index = 4;
            this.previewAnimationMenuItem.RadioCheck = true;
            this.previewAnimationMenuItem.Text = "Preview Animation";
            this.previewAnimationMenuItem.Click += new System.EventHandler(this.previewAnimationMenuItem_Click);
            //
            // previewTimeLineMenuItem
            //
            this.previewTimeLineMenuItem.Index = 5;
            this.previewTimeLineMenuItem.RadioCheck = true;
            this.previewTimeLineMenuItem.Text = "Preview Time Line";
            this.previewTimeLineMenuItem.Click += new System.EventHandler(this.previewTimeLineMenuItem_Click);
            //
            // menuItem13
            //
            this.menuItem13.Index = 6;
            this.menuItem13.Text = "-";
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
            // actionsTimeLineMenuItem
            //
            this.actionsTimeLineMenuItem.Index = 3;
            this.actionsTimeLineMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.addKeyFrameMenuItem,
                this.deleteKeyFrameMenuItem,
                this.nextFrameMenuItem});
            this.actionsTimeLineMenuItem.Text = "Time &Line";
            //
            // addKeyFrameMenuItem
            //
            this.addKeyFrameMenuItem.Index = 0;
            this.addKeyFrameMenuItem.Text = "Add Key Frame";
            this.addKeyFrameMenuItem.Click += new System.EventHandler(this.addKeyMenuItem_Click);
            //
            // deleteKeyFrameMenuItem
            //
            this.deleteKeyFrameMenuItem.Index = 1;
            this.deleteKeyFrameMenuItem.Text = "Delete Key Frame";
            this.deleteKeyFrameMenuItem.Click += new System.EventHandler(this.deleteKeyMenuItem_Click);
            //
            // nextFrameMenuItem
            //
            this.nextFrameMenuItem.Index = 2;
            this.nextFrameMenuItem.Text = "Next Frame";
            this.nextFrameMenuItem.Click += new System.EventHandler(this.nextFrameMenuItem_Click);
            //
            // actionsFigureMenuItem
            //
            this.actionsFigureMenuItem.Index = 4;
            this.actionsFigureMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.addPackageFigureMenuItem,
                this.addLocalFigureMenuItem,
                this.menuItem22,
                this.deleteSelectedFigureMenuItem,
                this.menuItem21,
                this.editStickmanMenuItem,
                this.keyboardControlMenuItem,
                this.menuItem12,
                this.refreshStickmanMenuItem,
                this.replaceFigureMenuItem,
                this.menuItem14,
                this.figureMixerMenuItem,
                this.speechBubbleMenuItem});
            this.actionsFigureMenuItem.Text = "Figure";
            //
            // addPackageFigureMenuItem
            //
            this.addPackageFigureMenuItem.Index = 0;
            this.addPackageFigureMenuItem.Text = "Add From Package...";
            this.addPackageFigureMenuItem.Click += new System.EventHandler(this.addPackageFigureMenuItem_Click);
            //
            // addLocalFigureMenuItem
            //
            this.addLocalFigureMenuItem.Index = 1;
            this.addLocalFigureMenuItem.Text = "Add From File...";
            this.addLocalFigureMenuItem.Click += new System.EventHandler(this.addLocalFigureMenuItem_Click);
            //
            // menuItem22
            //
            this.menuItem22.Index = 2;
            this.menuItem22.Text = "-";
            //
            // deleteSelectedFigureMenuItem
            //
            this.deleteSelectedFigureMenuItem.Index = 3;
            this.deleteSelectedFigureMenuItem.Text = "Delete Selected Figure";
            this.deleteSelectedFigureMenuItem.Click += new System.EventHandler(this.deleteSelectedFigureMenuItem_Click);
            //
            // menuItem21
            //
            this.menuItem21.Index = 4;
            this.menuItem21.Text = "-";
            //
            // editStickmanMenuItem
            //
            this.editStickmanMenuItem.Index = 5;
            this.editStickmanMenuItem.Text = "Edit Fonts and Colors...";
            this.editStickmanMenuItem.Click += new System.EventHandler(this.editStickmanMenuItem_Click);
            //
            // keyboardControlMenuItem
            //
            this.keyboardControlMenuItem.Index = 6;
            this.keyboardControlMenuItem.Text = "Keyboard Control...";
            this.keyboardControlMenuItem.Click += new System.EventHandler(this.keyboardControlMenuItem_Click);
            //
            // menuItem12
            //
            this.menuItem12.Index = 7;
            this.menuItem12.Text = "-";
            //
            // refreshStickmanMenuItem
            //
            this.refreshStickmanMenuItem.Index = 8;
            this.refreshStickmanMenuItem.Text = "Reload Figure";
            this.refreshStickmanMenuItem.Click += new System.EventHandler(this.refreshStickmanMenuItem_Click);
            //
            // replaceFigureMenuItem
            //
            this.replaceFigureMenuItem.Index = 9;
            this.replaceFigureMenuItem.Text = "Replace Figure...";
            this.replaceFigureMenuItem.Click += new System.EventHandler(this.replaceFigureMenuItem_Click);
            //
            // menuItem14
            //
            this.menuItem14.Index = 10;
            this.menuItem14.Text = "-";
            //
            // figureMixerMenuItem
            //
            this.figureMixerMenuItem.Index = 11;
            this.figureMixerMenuItem.Text = "Figure Mixer...";
            this.figureMixerMenuItem.Click += new System.EventHandler(this.figureMixerMenuItem_Click);
            //
            // speechBubbleMenuItem
            //
            this.speechBubbleMenuItem.Index = 12;
            this.speechBubbleMenuItem.Text = "Speech Bubble...";
            this.speechBubbleMenuItem.Click += new System.EventHandler(this.speechBubbleMenuItem_Click);
            //
            // drawingMenuItem
            //
            this.drawingMenuItem.Index = 5;
            this.drawingMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.createCanvasMenuItem,
                this.menuItem17,
                this.linkPhotoshopMenuItem,
                this.menuItem15,
                this.clearDrawingMenuItem});
            this.drawingMenuItem.Text = "Drawing";
            //
            // createCanvasMenuItem
            //
            this.createCanvasMenuItem.Index = 0;
            this.createCanvasMenuItem.Text = "Create Canvas...";
            this.createCanvasMenuItem.Click += new System.EventHandler(this.createCanvasMenuItem_Click);
            //
            // menuItem17
            //
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "-";
            //
            // linkPhotoshopMenuItem
            //
            this.linkPhotoshopMenuItem.Index = 2;
            this.linkPhotoshopMenuItem.Text = "Link Photoshop/GIMP...";
            this.linkPhotoshopMenuItem.Click += new System.EventHandler(this.linkPhotoshopMenuItem_Click);
            //
            // menuItem15
            //
            this.menuItem15.Index = 3;
            this.menuItem15.Text = "-";
            //
            // clearDrawingMenuItem
            //
            this.clearDrawingMenuItem.Index = 4;
            this.clearDrawingMenuItem.Text = "Clear Drawing";
            this.clearDrawingMenuItem.Click += new System.EventHandler(this.clearDrawingMenuItem_Click);
            //
            // actionsAnimationMenuItem
            //
            this.actionsAnimationMenuItem.Index = 6;
            this.actionsAnimationMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.lockPointsMenuItem,
                this.unlockSelectedPoints,
                this.menuItem7,
                this.insertKeySpaceMenuItem,
                this.deleteKeySpaceMenuItem,
                this.menuItem5,
                this.flipHorizontalMenuItem,
                this.flipVerticalMenuItem,
                this.resetMatrixToolMenuItem,
                this.menuItem6,
                this.walkMenuItem,
                this.slideMenuItem});
            this.actionsAnimationMenuItem.Text = "Animation";
            this.actionsAnimationMenuItem.Popup += new System.EventHandler(this.actionsAnimationMenuItem_Popup);
            //
            // lockPointsMenuItem
            //
            this.lockPointsMenuItem.Index = 0;
            this.lockPointsMenuItem.Text = "Lock Selected Points";
            this.lockPointsMenuItem.Click += new System.EventHandler(this.lockPointsMenuItem_Click);
            //
            // unlockSelectedPoints
            //
            this.unlockSelectedPoints.Index = 1;
            this.unlockSelectedPoints.Text = "Unlock Points";
            this.unlockSelectedPoints.Click += new System.EventHandler(this.unlockSelectedPoints_Click);
            //
            // menuItem7
            //
            this.menuItem7.Index = 2;
            this.menuItem7.Text = "-";
            //
            // insertKeySpaceMenuItem
            //
            this.insertKeySpaceMenuItem.Index = 3;
            this.insertKeySpaceMenuItem.Text = "Insert Key Space";
            this.insertKeySpaceMenuItem.Click += new System.EventHandler(this.insertKeySpaceMenuItem_Click);
            //
            // deleteKeySpaceMenuItem
            //
            this.deleteKeySpaceMenuItem.Index = 4;
            this.deleteKeySpaceMenuItem.Text = "Delete Key Space";
            this.deleteKeySpaceMenuItem.Click += new System.EventHandler(this.deleteKeySpaceMenuItem_Click);
            //
            // menuItem5
            //
            this.menuItem5.Index = 5;
            this.menuItem5.Text = "-";
            //
            // flipHorizontalMenuItem
            //
            this.flipHorizontalMenuItem.Index = 6;
            this.flipHorizontalMenuItem.Text = "Flip Horizontal";
            this.flipHorizontalMenuItem.Click += new System.EventHandler(this.flipHorizontalMenuItem_Click);
            //
            // flipVerticalMenuItem
            //
            this.flipVerticalMenuItem.Index = 7;
            this.flipVerticalMenuItem.Text = "Flip Vertical";
            this.flipVerticalMenuItem.Click += new System.EventHandler(this.flipVerticalMenuItem_Click);
            //
            // resetMatrixToolMenuItem
            //
            this.resetMatrixToolMenuItem.Index = 8;
            this.resetMatrixToolMenuItem.Text = "Reset Matrix Tool";
            this.resetMatrixToolMenuItem.Click += new System.EventHandler(this.resetMatrixToolMenuItem_Click);
            //
            // menuItem6
            //
            this.menuItem6.Index = 9;
            this.menuItem6.Text = "-";
            //
            // walkMenuItem
            //
            this.walkMenuItem.Index = 10;
            this.walkMenuItem.Text = "Walk...";
            this.walkMenuItem.Click += new System.EventHandler(this.walkMenuItem_Click);
            //
            // slideMenuItem
            //
            this.slideMenuItem.Index = 11;
            this.slideMenuItem.Text = "Slide...";
            this.slideMenuItem.Click += new System.EventHandler(this.slideMenuItem_Click);
            //
            // actionsCameraMenuItem
            //
            this.actionsCameraMenuItem.Index = 7;
            this.actionsCameraMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.viewFigureMenuItem,
                this.resetCameraMenuItem});
            this.actionsCameraMenuItem.Text = "Camera";
            //
            // viewFigureMenuItem
            //
            this.viewFigureMenuItem.Index = 0;
            this.viewFigureMenuItem.Text = "View Figure";
            this.viewFigureMenuItem.Click += new System.EventHandler(this.viewFigureMenuItem_Click);
            //
            // resetCameraMenuItem
            //
            this.resetCameraMenuItem.Index = 1;
            this.resetCameraMenuItem.Text = "Reset Camera";
            this.resetCameraMenuItem.Click += new System.EventHandler(this.resetCameraMenuItem_Click);
            //
            // packageMenuItem
            //
            this.packageMenuItem.Index = 8;
            this.packageMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.importPackageMenuItem,
                this.packageMenuSeperatorMenuItem,
                this.packageOnlineLibraryMenuItem});
            this.packageMenuItem.Text = "Package";
            this.packageMenuItem.Popup += new System.EventHandler(this.packageMenuItem_Popup);
            //
            // importPackageMenuItem
            //
            this.importPackageMenuItem.Index = 0;
            this.importPackageMenuItem.Text = "Import Package...";
            this.importPackageMenuItem.Click += new System.EventHandler(this.importPackageMenuItem_Click);
            //
            // packageMenuSeperatorMenuItem
            //
            this.packageMenuSeperatorMenuItem.Index = 1;
            this.packageMenuSeperatorMenuItem.Text = "-";
            //
            // packageOnlineLibraryMenuItem
            //
            this.packageOnlineLibraryMenuItem.Checked = true;
            this.packageOnlineLibraryMenuItem.Index = 2;
            this.packageOnlineLibraryMenuItem.RadioCheck = true;
            this.packageOnlineLibraryMenuItem.Text = "Online Library";
            this.packageOnlineLibraryMenuItem.Click += new System.EventHandler(this.packageOnlineLibraryMenuItem_Click);
            //
            // toolsMenuItem
            //
            this.toolsMenuItem.Index = 9;
            this.toolsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.optionsMenuItem});
            this.toolsMenuItem.Text = "&Tools";
            //
            // optionsMenuItem
            //
            this.optionsMenuItem.Index = 0;
            this.optionsMenuItem.Text = "Options...";
            this.optionsMenuItem.Click += new System.EventHandler(this.optionsMenuItem_Click);
            //
            // helpMenuItem
            //
            this.helpMenuItem.Index = 10;
            this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.helpHelpMenuItem,
                this.websiteMenuItem,
                this.MenuItem8,
                this.aboutMenuItem});
            this.helpMenuItem.Text = "&Help";
            //
            // helpHelpMenuItem
            //
            this.helpHelpMenuItem.Index = 0;
            this.helpHelpMenuItem.Shortcut = System.Windows.Forms.Shortcut.F11;
            this.helpHelpMenuItem.Text = "Help...";
            this.helpHelpMenuItem.Click += new System.EventHandler(this.helpHelpMenuItem_Click);
            //
            // websiteMenuItem
            //
            this.websiteMenuItem.Index = 1;
            this.websiteMenuItem.Shortcut = System.Windows.Forms.Shortcut.F12;
            this.websiteMenuItem.Text = "Cutout Pro Website...";
            this.websiteMenuItem.Click += new System.EventHandler(this.websiteMenuItem_Click);
            //
            // MenuItem8
            //
            this.MenuItem8.Index = 2;
            this.MenuItem8.Text = "-";
            //
            // aboutMenuItem
            //
            this.aboutMenuItem.Index = 3;
            this.aboutMenuItem.Text = "&About Stickman...";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            //
            // stickmanMenu
            //
            this.stickmanMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.drawingToolMenuItem,
                this.designCameraToolMenuItem,
                this.selectToolMenuItem,
                this.colorToolMenuItem,
                this.controlPointsToolButton,
                this.switchToolMenuItem,
                this.matrixToolButton,
                this.pathToolMenuItem,
                this.cameraToolMenuItem,
                this.speakerToolMenuItem,
                this.volumeToolMenuItem});
            this.stickmanMenu.Popup += new System.EventHandler(this.stickmanListMenu_Popup);
            //
            // drawingToolMenuItem
            //
            this.drawingToolMenuItem.Index = 0;
            this.drawingToolMenuItem.RadioCheck = true;
            this.drawingToolMenuItem.Text = "Drawing Tool";
            this.drawingToolMenuItem.Click += new System.EventHandler(this.drawingToolMenuItem_Click);
            //
            // designCameraToolMenuItem
            //
            this.designCameraToolMenuItem.Index = 1;
            this.designCameraToolMenuItem.RadioCheck = true;
            this.designCameraToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.designCameraToolMenuItem.Text = "Design Camera Tool";
            this.designCameraToolMenuItem.Click += new System.EventHandler(this.designCameraToolMenuItem_Click);
            //
            // selectToolMenuItem
            //
            this.selectToolMenuItem.Index = 2;
            this.selectToolMenuItem.RadioCheck = true;
            this.selectToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.selectToolMenuItem.Text = "Select Tool";
            this.selectToolMenuItem.Click += new System.EventHandler(this.selectToolMenuItem_Click);
            //
            // colorToolMenuItem
            //
            this.colorToolMenuItem.Index = 3;
            this.colorToolMenuItem.RadioCheck = true;
            this.colorToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.colorToolMenuItem.Text = "Color Tool";
            this.colorToolMenuItem.Click += new System.EventHandler(this.colorToolMenuItem_Click);
            //
            // controlPointsToolButton
            //
            this.controlPointsToolButton.Index = 4;
            this.controlPointsToolButton.RadioCheck = true;
            this.controlPointsToolButton.Shortcut = System.Windows.Forms.Shortcut.F4;
            this.controlPointsToolButton.Text = "Control Points";
            this.controlPointsToolButton.Click += new System.EventHandler(this.controlPointsToolButton_Click);
            //
            // switchToolMenuItem
            //
            this.switchToolMenuItem.Index = 5;
            this.switchToolMenuItem.RadioCheck = true;
            this.switchToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.switchToolMenuItem.Text = "Switch Tool";
            this.switchToolMenuItem.Click += new System.EventHandler(this.switchToolMenuItem_Click);
            //
            // matrixToolButton
            //
            this.matrixToolButton.Index = 6;
            this.matrixToolButton.RadioCheck = true;
            this.matrixToolButton.Shortcut = System.Windows.Forms.Shortcut.F6;
            this.matrixToolButton.Text = "Matrix Tool";
            this.matrixToolButton.Click += new System.EventHandler(this.matrixToolButton_Click);
            //
            // pathToolMenuItem
            //
            this.pathToolMenuItem.Index = 7;
            this.pathToolMenuItem.RadioCheck = true;
            this.pathToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F7;
            this.pathToolMenuItem.Text = "Path Tool";
            this.pathToolMenuItem.Click += new System.EventHandler(this.pathToolMenuItem_Click);
            //
            // cameraToolMenuItem
            //
            this.cameraToolMenuItem.Index = 8;
            this.cameraToolMenuItem.RadioCheck = true;
            this.cameraToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F8;
            this.cameraToolMenuItem.Text = "Camera Tool";
            this.cameraToolMenuItem.Click += new System.EventHandler(this.cameraToolMenuItem_Click);
            //
            // speakerToolMenuItem
            //
            this.speakerToolMenuItem.Index = 9;
            this.speakerToolMenuItem.RadioCheck = true;
            this.speakerToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F9;
            this.speakerToolMenuItem.Text = "Speaker Tool";
            this.speakerToolMenuItem.Click += new System.EventHandler(this.speakerToolMenuItem_Click);
            //
            // volumeToolMenuItem
            //
            this.volumeToolMenuItem.Index = 10;
            this.volumeToolMenuItem.RadioCheck = true;
            this.volumeToolMenuItem.Shortcut = System.Windows.Forms.Shortcut.F10;
            this.volumeToolMenuItem.Text = "Volume Tool";
            this.volumeToolMenuItem.Click += new System.EventHandler(this.volumeToolMenuItem_Click);
            //
            // helpToolTip
            //
            this.helpToolTip.AutoPopDelay = 5000;
            this.helpToolTip.InitialDelay = 1000;
            this.helpToolTip.ReshowDelay = 100;
            //
            // renderPririniaBox
            //
            this.renderPririniaBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.renderPririniaBox.Location = new System.Drawing.Point(8, 416);
            this.renderPririniaBox.Name = "renderPririniaBox";
            this.renderPririniaBox.Size = new System.Drawing.Size(160, 136);
            this.renderPririniaBox.TabIndex = 27;
            this.renderPririniaBox.TabStop = false;
            //
            // label4
            //
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Location = new System.Drawing.Point(56, 416);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 56);
            this.label4.TabIndex = 28;
            this.label4.Text = "label4";
            this.label4.Visible = false;
            //
            // label7
            //
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label7.Location = new System.Drawing.Point(16, 432);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 40);
            this.label7.TabIndex = 31;
            this.label7.Text = "label7";
            this.label7.Visible = false;
            //
            // label8
            //
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8.Location = new System.Drawing.Point(120, 432);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 40);
            this.label8.TabIndex = 32;
            this.label8.Text = "label8";
            this.label8.Visible = false;
            //
            // label9
            //
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9.Location = new System.Drawing.Point(24, 480);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(128, 24);
            this.label9.TabIndex = 33;
            this.label9.Text = "label9";
            this.label9.Visible = false;
            //
            // label10
            //
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label10.Location = new System.Drawing.Point(120, 500);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 40);
            this.label10.TabIndex = 34;
            this.label10.Text = "label10";
            this.label10.Visible = false;
            //
            // label11
            //
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label11.Location = new System.Drawing.Point(64, 500);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(48, 48);
            this.label11.TabIndex = 35;
            this.label11.Text = "label11";
            this.label11.Visible = false;
            //
            // label12
            //
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label12.Location = new System.Drawing.Point(16, 500);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(40, 40);
            this.label12.TabIndex = 36;
            this.label12.Text = "label12";
            this.label12.Visible = false;
            //
            // menuItem19
            //
            this.menuItem19.Index = -1;
            this.menuItem19.Text = "";
            //
            // switchTimeLineButton
            //
            this.switchTimeLineButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.switchTimeLineButton.BackColor = System.Drawing.SystemColors.Control;
            this.switchTimeLineButton.Enabled = false;
            this.switchTimeLineButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.switchTimeLineButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.switchTimeLineButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.switchTimeLineButton.Location = new System.Drawing.Point(176, 480);
            this.switchTimeLineButton.Name = "switchTimeLineButton";
            this.switchTimeLineButton.Size = new System.Drawing.Size(24, 73);
            this.switchTimeLineButton.TabIndex = 26;
            this.switchTimeLineButton.Text = "===";
            this.switchTimeLineButton.Visible = false;
            //
            // lightboardMenuItem
            //
            this.lightboardMenuItem.Index = 2;
            this.lightboardMenuItem.Text = "Lightboard";
            this.lightboardMenuItem.Click += new System.EventHandler(this.lightboardMenuItem_Click);
            //
            // StickmanForm
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(10, 20);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(804, 557);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.renderPririniaBox);
            this.Controls.Add(this.switchTimeLineButton);
            this.Controls.Add(this.renderBox);
            this.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.MainMenu1;
            this.Name = "StickmanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stickman";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.StickmanForm_KeyDown);
            this.Resize += new System.EventHandler(this.StickmanForm_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.StickmanForm_Closing);
            this.Load += new System.EventHandler(this.StickmanForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.StickmanForm_KeyUp);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
