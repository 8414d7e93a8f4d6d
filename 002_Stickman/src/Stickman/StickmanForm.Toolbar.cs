/*
 * Event handlers for the Stickman main form's menus, tool toolbar, time slider, frame controls,
 * render box and render buttons. Most handlers do one of three things: call PerformClick on a menu
 * item so the toolbar and menu share one Click path, set ToolType, or hand the form to a static
 * action class such as AddFigureAction or DeleteKeySpaceAction. State shared across handlers
 * includes the package choice (m_selectedPackage, m_useOnlineLibrary), the view mode (m_view), the
 * mouse overlay (m_showMouse), the timeline mode (m_showFrameControl) and m_isRendering. Redraws
 * go through RefreshGraphics. Preview-area, offset and timeline-mode changes are pushed to
 * m_undoManager after they take effect.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using SvenLib;
using ExpressionLib;
using IxlaNex;

namespace Stickman
{
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
	{
		/// <summary>
		/// A file-dialog filter in the "description|pattern" form: a localized label with the
		/// pattern appended for display, then the *.st4 pattern that the dialog actually matches.
		/// </summary>
		public static string STICKMAN_FILTER = Language.Stickman.STICKMAN_FILES + " (*.st4)|*.st4";

		/// <summary>
		/// Clearing every package check comes before setting this item's check, so the online
		/// library ends up as the only checked entry and m_useOnlineLibrary overrides any
		/// previously chosen package.
		/// </summary>
		private void packageOnlineLibraryMenuItem_Click(object sender, EventArgs e)
		{
			m_useOnlineLibrary = true;
			UncheckPackageMenuItems();
			packageOnlineLibraryMenuItem.Checked = true;
		}

		private delegate void InvokeEnableControlsDelegate(bool enabled);

		private delegate void RefreshDelegate();

		/// <summary>
		/// A package is identified by its menu text, which becomes m_selectedPackage;
		/// SetSelectedPackage relies on the same text match. The cast requires the sender to be a
		/// MenuItem.
		/// </summary>
		private void PackageMenuItem_Click(object sender, System.EventArgs e)
		{
			MenuItem subMenu = (MenuItem)sender;
			m_selectedPackage = subMenu.Text;
			m_useOnlineLibrary = false;
			UncheckPackageMenuItems();
			subMenu.Checked = true;
		}

		/// <summary>
		/// Refresh is enabled only when the selected figure's list item has a non-null, non-empty
		/// Filename. With no figure selected, the item keeps whatever Enabled state it had.
		/// </summary>
		private void stickmanMenu_Popup(object sender, System.EventArgs e)
		{
			if (SelectedFigure != null)
			{
				StickmanListItem childItem = (StickmanListItem)StickmanDocument.StickmanListItems[SelectedFigure];
				refreshStickmanMenuItem.Enabled = !(childItem.Filename == null || childItem.Filename == "");
			}
		}

		private void tutorialsMenuItem_Click(object sender, System.EventArgs e)
		{
			Process.Start("http://www.animation-studio.example/tutorials.html");
		}

		/// <summary>
		/// Requests arriving while m_isPainting is set are ignored, so a paint pass does not
		/// trigger another refresh of itself.
		/// </summary>
		private void m_toolManager_RequestDrawing(object sender, EventArgs evt)
		{
			if (!m_isPainting)
				RefreshGraphics();
		}

		private void toolToolbar_SelectedModusChanged(object sender, EventArgs evt)
		{
			RefreshGraphics();
		}

		/// <summary>
		/// Clicking the menu item runs its Click handler, which sets ToolType, so the toolbar and
		/// the menu switch tools through the same code.
		/// </summary>
		private void toolModeToolbar_StartDesignCameraTool(object sender, EventArgs evt)
		{
			designCameraToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartColorTool(object sender, EventArgs evt)
		{
			colorToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartCameraTool(object sender, EventArgs evt)
		{
			cameraToolMenuItem.PerformClick();
		}

		private void getLatestVersionMenuItem_Click(object sender, System.EventArgs e)
		{
			UpdateForm form = new UpdateForm();
			form.ShowDialog();
		}

		private void drawOrderGraphControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				ShowDrawOrderToolMenu();
		}

		/// <summary>
		/// A double-click adds a keyframe only when the add button is enabled, the active tool is
		/// not a SwitchTool and the slider is visible; the button's own click handler does the
		/// work.
		/// </summary>
		private void renderBox_DoubleClick(object sender, System.EventArgs e)
		{
			if (m_addKeyframeButton.Enabled && !(m_toolManager.Tool is SwitchTool) && slider.Visible)
				m_addKeyframeButton.PerformClick();
		}

		private void slider_DoubleClickedFrame(object sender, System.EventArgs evt)
		{
			if (m_addKeyframeButton.Enabled)
				m_addKeyframeButton.PerformClick();
		}

		/// <summary>
		/// RunKey returns null when this functionality is not available; in that case nothing is
		/// added. A non-null result must implement IAddDeformedPictureKey for the cast to succeed.
		/// </summary>
		private void addDeformedPictureMenuItem_Click(object sender, System.EventArgs e)
		{
			IAddDeformedPictureKey addDeformedPictureKey = (IAddDeformedPictureKey)m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.ADD_DEFORMED_PICTURE);
			if (addDeformedPictureKey != null)
				addDeformedPictureKey.AddPicture();
		}

		private void translateHelperMenuItem_Click(object sender, System.EventArgs e)
		{
			// The help page is looked for under the application's startup folder; if the file is
			// missing, the click does nothing.
			string docPath = Application.StartupPath + "\\stickmandoc\\doc.html";
			if (File.Exists(docPath))
				Process.Start(docPath);
		}

		private void drawOrderGraphControl_ChangeDrawOrderClicked(object sender, EventArgs evt)
		{
			ShowDrawOrderToolMenu();
		}

		private void toolModeToolbar_StartPathTool(object sender, EventArgs evt)
		{
			pathToolMenuItem.PerformClick();
		}

		/// <summary>
		/// Changing the preview area triggers a redraw only under the PathTool.
		/// </summary>
		private void slider_PreviewAreaChanged(object sender, EventArgs evt)
		{
			if (m_toolManager.Tool is PathTool)
				RefreshGraphics();
		}

		/// <summary>
		/// Display mode stored in m_view and set by ChangeView: ALL for the whole scene, SELECTION
		/// for the selected element only.
		/// </summary>
		public enum VIEW
		{
			ALL,
			SELECTION
		}

		private void viewFigureMenuItem_Click(object sender, System.EventArgs e)
		{
			ViewFigureAction.ViewFigure(this);
		}

		/// <summary>
		/// Any tool except PathTool is ended before the frame moves. The document is then set to
		/// the new frame and sound is played there: with a sound selected under the speaker or
		/// volume tool, only that sound is played, otherwise all sounds at the frame. The final
		/// argument 2 is passed through to the sound manager.
		/// </summary>
		private void slider_CurrentFrameChanging(object sender, TimeSlider.CurrentFrameChangedEventArgs evt)
		{
			if (!(m_toolManager.Tool is PathTool))
				m_toolManager.EndTool();

			int currentFrame = SelectedFrame;
			StickmanDocument.SetFrame(currentFrame);
			if (soundListControl.SelectedSound != null && (ToolType == STICKMAN_TOOL_TYPE.SPEAKER || ToolType == STICKMAN_TOOL_TYPE.VOLUME))
				StickmanDocument.SoundManager.Play(soundListControl.SelectedSound, currentFrame, 2);
			else
				StickmanDocument.SoundManager.Play(currentFrame, 2);

			RefreshSelectedFrame();
		}

		private void viewAllMenuItem_Click(object sender, System.EventArgs e)
		{
			ChangeView((MenuItem)sender);
		}

		/// <summary>
		/// Acts as a radio group: both view items are unchecked and the sender is checked. m_view
		/// is chosen by reference identity, so a sender that is neither item ends up checked while
		/// m_view stays unchanged.
		/// </summary>
		private void ChangeView(MenuItem sender)
		{
			viewAllMenuItem.Checked = false;
			viewSelectionMenuItem.Checked = false;

			sender.Checked = true;

			if (object.ReferenceEquals(sender, viewAllMenuItem))
				m_view = VIEW.ALL;
			else if (object.ReferenceEquals(sender, viewSelectionMenuItem))
				m_view = VIEW.SELECTION;

			RefreshGraphics();
		}

		/// <summary>
		/// Flips the check mark and copies it into m_showMouse, keeping the menu and the flag in
		/// step.
		/// </summary>
		private void viewMouseMenuItem_Click(object sender, System.EventArgs e)
		{
			viewMouseMenuItem.Checked = !viewMouseMenuItem.Checked;
			m_showMouse = viewMouseMenuItem.Checked;
			RefreshGraphics();
		}

		/// <summary>
		/// Releasing Shift or Control clears the matching flag. A redraw follows only when the
		/// mouse display is on; otherwise the change shows at the next refresh.
		/// </summary>
		private void StickmanForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.ShiftKey)
			{
				m_shiftDown = false;
				if (m_showMouse)
					RefreshGraphics();
			}

			if (e.KeyCode == Keys.ControlKey)
			{
				m_ctrlDown = false;
				if (m_showMouse)
					RefreshGraphics();
			}
		}

		/// <summary>
		/// Sets the calculator variable leftClicked or rightClicked to 1 while that button is down,
		/// and renderBox_MouseUp sets it back to 0. Expressions evaluated by m_mouse.Calculator can
		/// read the button state this way. Other buttons change nothing, and each variable must be
		/// a NumberElement for the cast to succeed.
		/// </summary>
		private void renderBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{		
			if (e.Button == MouseButtons.Left)
			{
				NumberElement leftClicked = (NumberElement)m_mouse.Calculator.Variable("leftClicked");
				leftClicked.Value = 1;
			}
			else if (e.Button == MouseButtons.Right)
			{
				NumberElement rightClicked = (NumberElement)m_mouse.Calculator.Variable("rightClicked");
				rightClicked.Value = 1;
			}
		}

		private void renderBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			if (e.Button == MouseButtons.Left)
			{
				NumberElement leftClicked = (NumberElement)m_mouse.Calculator.Variable("leftClicked");
				leftClicked.Value = 0;
			}
			else if (e.Button == MouseButtons.Right)
			{
				NumberElement rightClicked = (NumberElement)m_mouse.Calculator.Variable("rightClicked");
				rightClicked.Value = 0;
			}
		}

		private void insertKeySpaceMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertKeySpaceAction.InsertKeySpace(this);
		}

		private void deleteKeySpaceMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteKeySpaceAction.DeleteKeySpace(this);
		}

		private void linkLabel_Click(object sender, System.EventArgs e)
		{
			// Any failure to open the site is discarded without a message, unlike the help and
			// website menu items.
			try { Process.Start("http://www.animation-studio.example/"); } catch { }
		}

		/// <summary>
		/// The path is assigned before the click so the control-points tool starts with the path
		/// the toolbar chose; toolModeToolbar_SelectSwitch does the same for the switch control.
		/// </summary>
		private void toolModeToolbar_SelectControlPoints(object sender, ToolModeToolbar.SelectControlPointsEventArgs e)
		{
			pointControl.Path = e.Path;
			controlPointsToolButton.PerformClick();
		}

		private void toolModeToolbar_SelectSwitch(object sender, ToolModeToolbar.SelectSwitchEventArgs e)
		{
			switchControl.Path = e.Path;
			switchToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_Undo(object sender, EventArgs evt)
		{
			undoMenuItem.PerformClick();
		}

		private void toolModeToolbar_Redo(object sender, EventArgs evt)
		{
			redoMenuItem.PerformClick();
		}

		private void slider_OffsetChanged(object sender, EventArgs e)
		{
			RefreshStartEndFrame(false);
		}

		private void animationInfoControl_AnimationTypeChanged(object sender, EventArgs e)
		{
			RefreshAnimationInfo();
		}

		private void offsetControl_OffsetChanged(object sender, EventArgs e)
		{
			// The new offset is copied into the start-frame box before the refresh; the argument
			// passed here is true, whereas the slider's offset change passes false.
			startFrameNumeric.Text = offsetControl.Offset.ToString();
			RefreshStartEndFrame(true);
		}

		private void switchTimeLineButton_Click(object sender, EventArgs e)
		{
			// Toggles between the keyframe-control and the timeline view. The button's text
			// follows the new mode, the selected keyframes are refreshed, and an undo step is
			// recorded after the switch.
			m_showFrameControl = !m_showFrameControl;
			if (m_showFrameControl)
				switchTimeLineButton.Text = "===";
			else
				switchTimeLineButton.Text = "||||||||||||";

			RefreshSelectedKeyFrames();
			m_undoManager.AddUndo(new UndoSwitchTimeLineAction(this));
		}

		private void walkMenuItem_Click(object sender, System.EventArgs e)
		{
			FigureWalkAction.Walk(this);
		}

		/// <summary>
		/// Double-clicks in empty space on the control-points, switch and camera frame controls all
		/// add a keyframe through the add button, and only while that button is enabled.
		/// </summary>
		private void controlPointsFrameControl_DoubleClickedInEmptySpace(object sender, EventArgs e)
		{
			if(m_addKeyframeButton.Enabled)
				m_addKeyframeButton.PerformClick();
		}

		private void switchFrameControl_DoubleClickedInEmptySpace(object sender, EventArgs e)
		{
			if(m_addKeyframeButton.Enabled)
				m_addKeyframeButton.PerformClick();
		}

		private void cameraFrameControl_DoubleClickedInEmptySpace(object sender, EventArgs e)
		{
			if(m_addKeyframeButton.Enabled)
				m_addKeyframeButton.PerformClick();
		} 
		
		private void fileMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Sets the tooltip label for whichever render-area button InputControl refers to. The
		/// next-frame text depends on m_showFrameControl: key frame when it is set, frame
		/// otherwise. The inner if/else belongs to that branch, and the following else-if continues
		/// the outer chain. A control that matches none of these clears the text.
		/// </summary>
		private void m_renderButtonsPririnia_PrepareDrawing(object sender, EventArgs e)
		{
			if (m_renderButtonsPririnia.InputControl == m_renderTimelineButton)
				m_renderToolTipLabel.Text = Language.Stickman.RENDER_TIME_LINE;
			else if (m_renderButtonsPririnia.InputControl == m_renderFromBeginningButton)
				m_renderToolTipLabel.Text = Language.Stickman.RENDER_FROM_BEGINNING;
			else if (m_renderButtonsPririnia.InputControl == m_renderAdvancedButton)
				m_renderToolTipLabel.Text = Language.Stickman.ADVANCED_RENDERING;
			else if (m_renderButtonsPririnia.InputControl == m_renderEasyButton)
				m_renderToolTipLabel.Text = Language.Stickman.EASY_RENDERING;
			else if (m_renderButtonsPririnia.InputControl == m_nextFrameButton)
				if (m_showFrameControl)
					m_renderToolTipLabel.Text = Language.Stickman.NEXT_KEY_FRAME;
				else
					m_renderToolTipLabel.Text = Language.Stickman.NEXT_FRAME;
			else if (m_renderButtonsPririnia.InputControl == m_addKeyframeButton)
				m_renderToolTipLabel.Text = Language.Stickman.ADD_KEY;
			else if (m_renderButtonsPririnia.InputControl == m_deleteKeyframeButton)
				m_renderToolTipLabel.Text = Language.Stickman.DELETE_KEY;
			else if (m_renderButtonsPririnia.InputControl == m_previewButton)
			{
				// The preview button is checked both while previewing and while rendering, so
				// m_preview and m_render decide which stop text is shown. An unchecked button
				// always shows the start-preview text.
				if (m_previewButton.Checked && m_preview)
					m_renderToolTipLabel.Text = Language.Stickman.STOP_PREVIEW;
				else if (m_previewButton.Checked && m_render)
					m_renderToolTipLabel.Text = Language.Stickman.STOP_RENDERING;
				else
					m_renderToolTipLabel.Text = Language.Stickman.PREVIEW;
			}
			else
				m_renderToolTipLabel.Text = "";
		}

		/// <summary>
		/// Opens the advanced render dialog for the current document. The end frame is the
		/// animation's End when HasEnding is set, otherwise the last preview frame: PreviewStart 10
		/// with PreviewLength 50 gives 10 + 50 - 1 = 59. A camera is preselected only under the
		/// camera tool. Output goes to the user's personal folder for an unsaved document,
		/// otherwise to the folder of m_filename.
		/// </summary>
		private void m_renderAdvancedButton_Click(object sender, System.EventArgs e)
		{
			AnimationInfo animationInfo = StickmanDocument.AnimationInfo;

			RenderForm renderForm = new RenderForm();
			renderForm.StickmanDocument = StickmanDocument;
			renderForm.StartFrame = animationInfo.Start;
			if (animationInfo.HasEnding)
				renderForm.EndFrame = animationInfo.End;
			else
				renderForm.EndFrame = PreviewStart + PreviewLength - 1;
			renderForm.StickmanRenderInfo = m_stickmanInfo;
			if (ToolType == STICKMAN_TOOL_TYPE.CAMERA)
				renderForm.SelectedCamera = cameraControl.SelectedCamera;
			if (m_filename == null)
				renderForm.OutputFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			else
				renderForm.OutputFolder = Path.GetDirectoryName(m_filename);
			renderForm.RenderBoxWidth = renderBox.Width;
			renderForm.RenderBoxHeight = renderBox.Height;
			renderForm.DesignCamera = m_designCamera;

			// m_isRendering is set and the view redrawn before the modal dialog opens, then
			// cleared once it closes. The document is then returned to SelectedFrame before the
			// final redraw.
			m_isRendering = true;
			RefreshGraphics();
			renderForm.ShowDialog();
			m_isRendering = false;

			StickmanDocument.SetFrame(SelectedFrame);
			RefreshGraphics();
		}

		/// <summary>
		/// Same setup as the advanced render, plus AnimationInfo. Flash output is disabled when
		/// RunKey returns null for RENDER_FLASH. That check runs after m_isRendering is set and
		/// before the dialog opens.
		/// </summary>
		private void m_renderEasyButton_Click(object sender, System.EventArgs e)
		{
			AnimationInfo animationInfo = StickmanDocument.AnimationInfo;

			RenderEasyForm renderEasyForm = new RenderEasyForm();
			renderEasyForm.AnimationInfo = animationInfo;
			renderEasyForm.StickmanDocument = StickmanDocument;
			renderEasyForm.StartFrame = animationInfo.Start;
			if (animationInfo.HasEnding)
				renderEasyForm.EndFrame = animationInfo.End;
			else
				renderEasyForm.EndFrame = PreviewStart + PreviewLength - 1;
			renderEasyForm.StickmanRenderInfo = m_stickmanInfo;
			if (ToolType == STICKMAN_TOOL_TYPE.CAMERA)
				renderEasyForm.SelectedCamera = cameraControl.SelectedCamera;
			if (m_filename == null)
				renderEasyForm.OutputFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			else
				renderEasyForm.OutputFolder = Path.GetDirectoryName(m_filename);
			renderEasyForm.RenderBoxWidth = renderBox.Width;
			renderEasyForm.RenderBoxHeight = renderBox.Height;
			renderEasyForm.DesignCamera = m_designCamera;

			m_isRendering = true;
			RefreshGraphics();
			if (m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.RENDER_FLASH) == null)
				renderEasyForm.DisableFlashRendering();
			renderEasyForm.ShowDialog();
			m_isRendering = false;

			StickmanDocument.SetFrame(SelectedFrame);
			RefreshGraphics();
		}

		/// <summary>
		/// Only the check mark is toggled here; no redraw is requested.
		/// </summary>
		private void drawEffectsMenuItem_Click(object sender, EventArgs e)
		{
			drawEffectsMenuItem.Checked = !drawEffectsMenuItem.Checked;
		}

		/// <summary>
		/// Records old and new start, length and offset as one undo step after the slider has
		/// already applied the change.
		/// </summary>
		private void slider_AfterPreviewAreaChanged(object sender, TimeSlider.AfterPreviewAreaChangedEventArgs e)
		{
			UndoPreviewAreaChangedAction undoPreviewAreaChangedAction = new UndoPreviewAreaChangedAction(this,
				e.OldPreviewStart, e.OldPreviewLength, e.OldPreviewOffset, e.NewPreviewStart, e.NewPreviewLength, e.NewPreviewOffset);
			m_undoManager.AddUndo(undoPreviewAreaChangedAction);
		}

		/// <summary>
		/// Start and length are taken from the slider for both the old and the new state, so this
		/// undo step differs only in the offset.
		/// </summary>
		private void offsetControl_AfterOffsetChanged(object sender, OffsetControl.AfterOffsetChangedEventArgs e)
		{
			UndoPreviewAreaChangedAction undoPreviewAreaChangedAction = new UndoPreviewAreaChangedAction(this,
				slider.StartFrame, slider.PreviewLength, e.OldOffset, slider.StartFrame, slider.PreviewLength, e.NewOffset);
			m_undoManager.AddUndo(undoPreviewAreaChangedAction);
		}

		/// <summary>
		/// Maps the cursor to document space and selects the figure under it. The screen position
		/// becomes renderBox client coordinates, then drawing coordinates through the tool manager,
		/// then goes through the inverse of the current frame's camera matrix. The matrix is cloned
		/// first because Matrix.Invert changes the matrix in place. SelectDoc returns a figure name
		/// or null; null keeps the current selection, but the keyframes are refreshed either way.
		/// </summary>
		private void m_toolManager_SelectElement(object sender, EventArgs e)
		{
			StickmanDocument doc = StickmanDocument;
			Matrix cameraTransform = CurrentCamera(SelectedFrame).Clone();
			Point currentMouse = renderBox.PointToClient(Cursor.Position);
			PointF[] points = new PointF[] {m_toolManager.PointToDrawingFromControl(new PointF(currentMouse.X, currentMouse.Y))};
			cameraTransform.Invert();
			cameraTransform.TransformPoints(points);
			string newFigureName = doc.DrawOrderGraph.SelectDoc(SelectedFrame, points[0]);

			if (newFigureName != null)
				SelectedFigure = newFigureName;

			RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// Runs only when no tool is busy. The drawing-space cursor is shifted by SnapshotOffset
		/// before hit-testing the snapshot element. On a hit, renderBox is repainted at once, the
		/// snapshot dialog opens modally, and e.Cancel stops the tool from handling this press.
		/// </summary>
		private void m_toolManager_BeforeMouseDown(object sender, ToolManager.BeforeMouseDownEventArgs e)
		{
			if (!m_toolManager.IsDoingSomething)
			{
				PointF snapshotOffsetPoint = SnapshotOffset;
				Point currentMousePoint = renderBox.PointToClient(Cursor.Position);
				PointF drawingMousePoint = m_toolManager.PointToDrawingFromControl(new PointF(currentMousePoint.X, currentMousePoint.Y));
				PointF pointAfterOffset = new PointF(drawingMousePoint.X - snapshotOffsetPoint.X, drawingMousePoint.Y - snapshotOffsetPoint.Y);

				if (m_snapshot.TestHit(pointAfterOffset.X, pointAfterOffset.Y) != null)
				{
					SnapshotForm form = new SnapshotForm();
					form.StickmanDocument = StickmanDocument;
					form.CameraTransform = CurrentCamera(SelectedFrame);
					renderBox.Refresh();
					form.ShowDialog();
					e.Cancel = true;
				}
			}
		}

		private void toolModeToolbar_StartSpeakerTool(object sender, EventArgs e)
		{
			speakerToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartVolumeTool(object sender, EventArgs e)
		{
			volumeToolMenuItem.PerformClick();
		}

		private void soundListControl_SelectedSoundChanged(object sender, EventArgs e)
		{
			RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// A volume change needs a keyframe at the selected frame. If the slider has no keyframes
		/// or none at that frame, one is added first and the key-frame enable state refreshed, so
		/// UpdateKeyFrame then writes into an existing key.
		/// </summary>
		private void VolumeControl_VolumeKeyChanged(object sender, EventArgs e)
		{
			if (slider.KeyFrames == null || slider.KeyFrames.KeyFrameAt(SelectedFrame) == null)
			{
				m_addKeyframeButton.PerformClick();
				RefreshKeyFrameEnable();
			}

			UpdateKeyFrame();
		}

		private void unlockSelectedPoints_Click(object sender, EventArgs e)
		{
			UnlockPointsAction.UnlockPoints(this);
		}

		/// <summary>
		/// Besides redrawing the scene, the offset control is repainted so it matches the new form
		/// size.
		/// </summary>
		private void StickmanForm_Resize(object sender, EventArgs e)
		{
			RefreshGraphics();
			offsetControl.Refresh();
		}

		private void drawReferencePointsMenuItem_Click(object sender, System.EventArgs e)
		{
			drawReferencePointsMenuItem.Checked = !drawReferencePointsMenuItem.Checked;
			RefreshGraphics();
		}

		private void toolModeToolbar_NewFile(object sender, System.EventArgs e)
		{
			newMenuItem.PerformClick();
		}

		private void toolModeToolbar_OpenFile(object sender, System.EventArgs e)
		{
			openMenuItem.PerformClick();
		}

		private void toolModeToolbar_SaveFile(object sender, System.EventArgs e)
		{
			saveMenuItem.PerformClick();
		}

		/// <summary>
		/// Builds a throwaway context menu: a disabled title, a "-" separator, then the items of
		/// copyMenuItem merged in. It is shown at the cursor position converted to this form's
		/// client coordinates. The paste, insert and delete shortcuts below use the same layout
		/// with their own menu items.
		/// </summary>
		private void copyShortcutMenuItem_Click(object sender, System.EventArgs e)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem title = new MenuItem(Language.Common.COPY);
			title.Enabled = false;
			contextMenu.MenuItems.Add(title);
			contextMenu.MenuItems.Add(new MenuItem("-"));
			contextMenu.MergeMenu(copyMenuItem);
			contextMenu.Show(this, PointToClient(Cursor.Position));
		}

		private void pasteShortcutMenuItem_Click(object sender, System.EventArgs e)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem title = new MenuItem(Language.Common.PASTE);
			title.Enabled = false;
			contextMenu.MenuItems.Add(title);
			contextMenu.MenuItems.Add(new MenuItem("-"));
			contextMenu.MergeMenu(pasteMenuItem);
			contextMenu.Show(this, PointToClient(Cursor.Position));
		}

		private void insertShortcutMenuItem_Click(object sender, System.EventArgs e)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem title = new MenuItem(Language.Common.INSERT);
			title.Enabled = false;
			contextMenu.MenuItems.Add(title);
			contextMenu.MenuItems.Add(new MenuItem("-"));
			contextMenu.MergeMenu(insertMenuItem);
			contextMenu.Show(this, PointToClient(Cursor.Position));
		}

		private void deleteShortcutMenuItem_Click(object sender, System.EventArgs e)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem title = new MenuItem(Language.Common.DELETE);
			title.Enabled = false;
			contextMenu.MenuItems.Add(title);
			contextMenu.MenuItems.Add(new MenuItem("-"));
			contextMenu.MergeMenu(deleteMenuItem);
			contextMenu.Show(this, PointToClient(Cursor.Position));
		}

		private void editInsertKeySpaceMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertKeySpaceAction.InsertKeySpace(this);
		}

		private void editDeleteKeySpaceMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteKeySpaceAction.DeleteKeySpace(this);
		}

		private void editInsertPackageFigure_Click(object sender, System.EventArgs e)
		{
			AddFigureAction.AddPackageFigure(this);
		}

		private void editInsertLocalFigure_Click(object sender, System.EventArgs e)
		{
			AddFigureAction.AddLocalFigure(this);
		}

		private void editInsertPictureMenuItem_Click(object sender, System.EventArgs e)
		{
			AddFigureAction.AddPicture(this);
		}

		private void editInsertDeformedPictureMenuItem_Click(object sender, System.EventArgs e)
		{
			IAddDeformedPictureKey addDeformedPictureKey = (IAddDeformedPictureKey)m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.ADD_DEFORMED_PICTURE);
			if (addDeformedPictureKey != null)
				addDeformedPictureKey.AddPicture();
		}

		private void editInsertSoundMenuItem_Click(object sender, System.EventArgs e)
		{
			AddSoundAction.AddSound(this);
		}

		private void editInsertCameraMenuItem_Click(object sender, System.EventArgs e)
		{
			AddCameraAction.AddCamera(this);
		}

		private void editDeleteFigureMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteFigureAction.DeleteSelectedFigure(this);
		}

		private void editDeleteCameraMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteCameraAction.DeleteSelectedCamera(this);
		}

		private void editDeleteSoundMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteSoundAction.DeleteSelectedSound(this);
		}

		/// <summary>
		/// Each tool menu item only assigns ToolType; the ToolType property handles the actual tool
		/// change.
		/// </summary>
		private void designCameraToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.DESIGN_CAMERA;
		}

		private void selectToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.SELECT;
		}

		private void colorToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.COLOR;
		}

		private void controlPointsToolButton_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.CONTROL_POINTS;
		}

		private void switchToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.SWITCH;
		}

		private void matrixToolButton_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.MATRIX;
		}

		private void pathToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.PATH;
		}

		private void cameraToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.CAMERA;
		}

		private void speakerToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.SPEAKER;
		}

		private void volumeToolMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolType = IxlaNex.STICKMAN_TOOL_TYPE.VOLUME;
		}

		private void editDeleteKeyFrameMenuItem_Click(object sender, System.EventArgs e)
		{
			DeleteKeyFrameAction.DeleteSelectedKeyFrame(this);
		}

		private void editInsertKeyFrameMenuItem_Click(object sender, System.EventArgs e)
		{
			AddKeyFrameAction.AddKeyFrame(this);
		}

		private void editCopyControlPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			CopyControlPointsAction.CopySelectedControlPoints(this);
		}

		private void editCopyMatrixMenuItem_Click(object sender, System.EventArgs e)
		{
			CopyMatrixAction.CopySelectedMatrix(this);
		}

		private void editPasteControlPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			PasteControlPointsAction.PasteSelectedControlPoints(this);
		}

		private void editPasteMatrixMenuItem_Click(object sender, System.EventArgs e)
		{
			PasteMatrixAction.PasteMatrix(this);
		}

		private void resetCameraMenuItem_Click(object sender, System.EventArgs e)
		{
			ResetCameraAction.ResetSelectedCamera(this);
		}

		/// <summary>
		/// Uses the same snapshot hit test as m_toolManager_BeforeMouseDown, showing the snapshot
		/// tooltip over renderBox on a hit and clearing it otherwise. Nothing changes while a tool
		/// is busy.
		/// </summary>
		private void renderBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!m_toolManager.IsDoingSomething)
			{
				PointF snapshotOffsetPoint = SnapshotOffset;
				Point currentMousePoint = renderBox.PointToClient(Cursor.Position);
				PointF drawingMousePoint = m_toolManager.PointToDrawingFromControl(new PointF(currentMousePoint.X, currentMousePoint.Y));
				PointF pointAfterOffset = new PointF(drawingMousePoint.X - snapshotOffsetPoint.X, drawingMousePoint.Y - snapshotOffsetPoint.Y);

				if (m_snapshot.TestHit(pointAfterOffset.X, pointAfterOffset.Y) != null)
					helpToolTip.SetToolTip(renderBox, Language.Stickman.SNAPSHOT);
				else
					helpToolTip.SetToolTip(renderBox, null);
			}
		}

		/// <summary>
		/// A failure to start the browser is reported in an error box owned by this form, with the
		/// exception's message.
		/// </summary>
		private void helpHelpMenuItem_Click(object sender, System.EventArgs e)
		{
            try { Process.Start("http://www.animation-studio.example/tutorials.html"); }
			catch (Exception ex) { MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error); }
		}

		private void websiteMenuItem_Click(object sender, System.EventArgs e)
		{
			try { Process.Start("http://www.animation-studio.example"); }
			catch (Exception ex) { MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error); }
		}

		/// <summary>
		/// m_containerHash maps each container menu item to its container name; the name becomes
		/// m_previewContainer and the view is redrawn.
		/// </summary>
		private void cMenu_Select(object sender, System.EventArgs e)
		{
			string containerName = (string)m_containerHash[sender];
			m_previewContainer = containerName;
			RefreshGraphics();
		}

		/// <summary>
		/// Selects a package by clicking every item whose text equals package, which runs the
		/// normal selection handler. With no match, the current selection stays as it was.
		/// </summary>
		public void SetSelectedPackage(string package)
		{
			foreach (MenuItem item in packageMenuItem.MenuItems)
				if (item.Text == package)
					item.PerformClick();
		}

		/// <summary>
		/// On OK, the chosen .stpack file is added through a new PackageManager and the package
		/// menu is rebuilt with RefreshPackages; cancelling changes nothing.
		/// </summary>
		private void importPackageMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openDlg = new OpenFileDialog();
			openDlg.Filter = "Figure Package (*.stpack)|*.stpack";

			if (openDlg.ShowDialog() == DialogResult.OK)
			{
				PackageManager packageManager = new PackageManager();
				packageManager.AddPackage(openDlg.FileName);
				RefreshPackages();
			}
		}

		/// <summary>
		/// Walk is enabled only when a figure is selected and WalkAction.IsCompatible accepts
		/// QuarinoDocument; the check runs each time the menu opens.
		/// </summary>
		private void actionsAnimationMenuItem_Popup(object sender, System.EventArgs e)
		{
			walkMenuItem.Enabled = SelectedFigure != null && WalkAction.IsCompatible(QuarinoDocument);
		}
	}
}
