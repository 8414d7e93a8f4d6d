/*
 * Sets up the main editor form and handles many of its menu, toolbar, slider and tool events. On
 * load it sets menu and control captions from Language, copies render size, frame rate and output
 * format from the application settings into m_stickmanInfo, loads tool images, reads the snapshot
 * document and starts in the matrix tool. Each handler that checks SetDate.IsInstallingRefered
 * shows a modal DemoForm when it is false and then goes on with its action once the dialog closes.
 * Toolbar events go through PerformClick on the matching menu items, and slider, offset and
 * tool-manager events keep the document frame, preview range, selection and undo history in step
 * before redrawing through RefreshGraphics.
 */
using System;
using System.IO;
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;
using IxlaNex.Win32;
using HelpLib;
using static IxlaNex.Language;

namespace IxlaNex.Win32
{
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
	{		
		/// <summary>
		/// Runs once when the form loads, in this order: captions, settings, images and help icons,
		/// mouse commands, snapshot document, starting tool, administrator-only items, and finally
		/// maximizing the window.
		/// </summary>
		private void StickmanForm_Load(object sender, EventArgs e)
		{			
			// Captions come from Language at load time. Items that open a dialog get a trailing
			// "..." and preview items join two strings with ": ".
			fileMenuItem.Text = Language.Menu.FILE;
			newMenuItem.Text = Language.Menu.NEW;
			openMenuItem.Text = Language.Menu.OPEN + "...";
			addPictureMenuItem.Text = Language.Stickman.ADD_PICTURE + "...";
			addDeformedPictureMenuItem.Text =  Language.Stickman.ADD_DEFORMED_PICTURE + "...";
			importMenuItem.Text = Language.Menu.IMPORT;
			exportMenuItem.Text = Language.Menu.EXPORT;
			spriteSheetMenuItem.Text = Language.Rendering.SPRITE_SHEET + "...";
			easyRenderingMenuItem.Text = Language.Stickman.EASY_RENDERING + "...";
			advancedRenderingMenuItem.Text = Language.Stickman.ADVANCED_RENDERING + "...";
			saveMenuItem.Text = Language.Menu.SAVE;
			saveAsMenuItem.Text = Language.Menu.SAVE_AS + "...";
			exitMenuItem.Text = Language.Menu.EXIT;
			editMenuItem.Text = Language.Menu.EDIT;
			viewMenuItem.Text = Language.Menu.VIEW;
			previewAnimationMenuItem.Text = Language.Stickman.PREVIEW + ": " + Language.Stickman.ANIMATION;
			previewTimeLineMenuItem.Text = Language.Stickman.PREVIEW + ": " + Language.Stickman.TIME_LINE;
			toolsMenuItem.Text = Language.Menu.TOOLS;
			pathToolMenuItem.Text = Language.Stickman.PATH_TOOL;
			matrixToolButton.Text = Language.Stickman.MATRIX_TOOL;
			controlPointsToolButton.Text = Language.Stickman.CONTROL_POINTS;
			switchToolMenuItem.Text = Language.Stickman.SWITCH_TOOL;
			editStickmanMenuItem.Text = Language.Stickman.EDIT_FONTS_AND_COLORS + "...";
			refreshStickmanMenuItem.Text = Language.Stickman.RELOAD_FIGURE;
			colorToolMenuItem.Text = Language.Stickman.COLOR_TOOL;
			selectToolMenuItem.Text = Language.Stickman.SELECT_TOOL;
			designCameraToolMenuItem.Text = Language.Stickman.DESIGN_CAMERA_TOOL;
			cameraToolMenuItem.Text = Language.Stickman.CAMERA_TOOL;
			speakerToolMenuItem.Text = Language.Stickman.SPEAKER_TOOL;
			volumeToolMenuItem.Text = Language.Stickman.VOLUME_TOOL;
			viewFigureMenuItem.Text = Language.Stickman.GOTO_SELECTED_FIGURE;
			lockPointsMenuItem.Text = Language.Stickman.LOCK_SELECTED_POINTS;
			optionsMenuItem.Text = Language.Menu.OPTIONS + "...";
			nextFrameMenuItem.Text = Language.Stickman.NEXT_KEY_FRAME;
			packageMenuItem.Text = Language.Stickman.PACKAGE;
			importPackageMenuItem.Text = Language.Stickman.IMPORT_PACKAGE + "...";
			helpMenuItem.Text = Language.Menu.HELP; 
			aboutMenuItem.Text = Language.Stickman.ABOUT + "...";
			unlockSelectedPoints.Text = Language.Stickman.UNLOCK_POINTS;
			actionsFigureMenuItem.Text = Language.Stickman.FIGURE;
			keyboardControlMenuItem.Text = Language.Stickman.KEYBOARD_CONTROL + "...";
			actionsAnimationMenuItem.Text = Language.Stickman.ANIMATION;
			actionsCameraMenuItem.Text = Language.Common.CAMERA;
			actionsTimeLineMenuItem.Text = Language.Stickman.TIME_LINE;
			addKeyFrameMenuItem.Text = Language.Stickman.ADD_KEY;
			deleteKeyFrameMenuItem.Text = Language.Stickman.DELETE_KEY;
			walkMenuItem.Text = Language.Stickman.WALK + "...";
			resetCameraMenuItem.Text = Language.Stickman.RESET_CAMERA_TOOL;
			helpHelpMenuItem.Text = Language.Menu.HELP + "...";
			insertKeySpaceMenuItem.Text = Language.Stickman.INSERT_KEY_SPACE;
			deleteKeySpaceMenuItem.Text = Language.Stickman.DELETE_KEY_SPACE;
			insertMenuItem.Text = Language.Common.INSERT;
			deleteMenuItem.Text = Language.Common.DELETE;
			// In WinForms menu text, the character after "&" becomes the item's access key. The
			// Insert submenu numbers its entries &1 to &8, and the Delete, Copy and Paste submenus
			// each restart at &1.
			editInsertPackageFigure.Text ="&1 " + Language.Stickman.PACKAGE_FIGURE + "...";
			editInsertLocalFigure.Text = "&2 " + Language.Stickman.LOCAL_FIGURE + "...";
			editInsertPictureMenuItem.Text = "&3 " + Language.Stickman.PICTURE + "...";
			editInsertDeformedPictureMenuItem.Text ="&4 " + Language.Stickman.DEFORMED_PICTURE + "...";
			editInsertCameraMenuItem.Text = "&5 " + Language.Common.CAMERA + "...";
			editInsertSoundMenuItem.Text = "&6 " + Language.Common.SOUND + "...";
			editInsertKeyFrameMenuItem.Text = "&7 " + Language.Stickman.KEY_FRAME;
			editInsertKeySpaceMenuItem.Text = "&8 " + Language.Stickman.KEY_SPACE;
			editDeleteFigureMenuItem.Text = "&1 " + Language.Stickman.SELECTED_FIGURE;
			editDeleteCameraMenuItem.Text = "&2 " + Language.Stickman.SELECTED_CAMERA;
			editDeleteSoundMenuItem.Text = "&3 " + Language.Stickman.SELECTED_SOUND;
			editDeleteKeyFrameMenuItem.Text = "&4 " + Language.Stickman.KEY_FRAME;
			editDeleteKeySpaceMenuItem.Text = "&5 " + Language.Stickman.KEY_SPACE;
			deleteKeySpacesMenuItem.Text = "&6 " + Language.Stickman.FOLLOWING_KEY_SPACES;
			copyMenuItem.Text = Language.Common.COPY;
			pasteMenuItem.Text = Language.Common.PASTE;
			editCopyControlPointsMenuItem.Text = "&1 " + Language.Stickman.SELECTED_CONTROL_POINTS;
			editCopyMatrixMenuItem.Text = "&2 " + Language.Common.MATRIX;
			editPasteControlPointsMenuItem.Text = "&1 " + Language.Stickman.SELECTED_CONTROL_POINTS;
			editPasteMatrixMenuItem.Text = "&2 " + Language.Common.MATRIX;
			drawEffectsMenuItem.Text = Language.Menu.DRAW_EFFECTS;
			drawReferencePointsMenuItem.Text = Language.Menu.DRAW_REFERENCE_POINTS;
			
			// Captions of child controls are set through their own text properties instead of menu
			// items.
			figuresListControl.AddFigureButton.Text = Language.Stickman.ADD + "...";
			figuresListControl.DeleteFigureButton.Text = Language.Common.DELETE;
			
			pointControl.ControlPointsText = Language.Stickman.CONTROL_POINTS;
			
			switchControl.SwitchesText = Language.Stickman.SWITCHES;
			
			cameraControl.CameraesText = Language.Stickman.CAMERAES;
			cameraControl.NewText = Language.Stickman.CAMERACONTROL_NEW;
			cameraControl.DeleteText = Language.Common.DELETE;
			
			toolModeToolbar.ColorToolText = Language.Stickman.COLOR_TOOL;
			toolModeToolbar.SelectToolText = Language.Stickman.SELECT_TOOL;
			toolModeToolbar.PathToolText = Language.Stickman.PATH_TOOL;
			toolModeToolbar.MatrixToolText = Language.Stickman.MATRIX_TOOL;
			toolModeToolbar.ControlPointsText = Language.Stickman.CONTROL_POINTS;
			toolModeToolbar.SwitchToolText = Language.Stickman.SWITCH_TOOL;
			toolModeToolbar.DesignCameraToolText = Language.Stickman.DESIGN_CAMERA_TOOL;
			toolModeToolbar.CameraToolText = Language.Stickman.CAMERA_TOOL;
			
			resetMatrixToolMenuItem.Text = Language.Stickman.RESET_MATRIX_TOOL;
			flipHorizontalMenuItem.Text = Language.Stickman.FLIP_HORIZONTAL;
			flipVerticalMenuItem.Text = Language.Stickman.FLIP_VERTICAL;
			
			helpToolTip.SetToolTip(switchTimeLineButton, Language.Stickman.SWITCH_TO_SLIDE_TIME_LINE);
						
			// pro - beginn
			IAddDeformedPictureKey addDeformedPictureKey = new AddDeformedPictureKey(this);
			if (addDeformedPictureKey == null)
				addDeformedPictureMenuItem.Enabled = false;
			
			IRenderFlashKey renderFlashKey = new RenderFlashKey(this);
			if (renderFlashKey == null)
				animationInfoControl.WebContentEnable = false;
			else
				animationInfoControl.WebContentEnable = true;
			
			ISpriteSheetKey spriteSheetKey = new SpriteSheetKey(this);
			if (spriteSheetKey == null)
				spriteSheetMenuItem.Enabled = false;
			else
				spriteSheetMenuItem.Enabled = true;			
			// pro - end
			
			// read settings for rendering
			AppSettingsReader asr = new AppSettingsReader();
			// AppSettingsReader.GetValue throws when a key is missing from the configuration. Only
			// OutputFormat is read inside a try, so a missing OutputFormat leaves
			// outputFormatstring null.
			string rw = (string)asr.GetValue("RenderWidth", typeof(string));
			string rh = (string)asr.GetValue("RenderHeight", typeof(string));
			string fps = (string)asr.GetValue("FramesPerSecond", typeof(string));
			string outputFormatstring = null;
			try
			{
				outputFormatstring= (string)asr.GetValue("OutputFormat", typeof(string));
			}
			catch 
			{
			}
			// A null, empty or whitespace-only setting leaves the matching m_stickmanInfo value as
			// it was. Any other text must parse as an Int32, for example "640" gives RenderWidth
			// 640.
			if (rw != null && rw.Trim() != "")
				m_stickmanInfo.RenderWidth = Int32.Parse(rw);
			if (rh != null && rh.Trim() != "")
				m_stickmanInfo.RenderHeight = Int32.Parse(rh);
			if (fps != null && fps.Trim() != "")
				m_stickmanInfo.FramesPerSecond = Int32.Parse(fps);
			// Enum.Parse matches the text against RENDER_TYPE member names, case-sensitively by
			// default, and throws on a name that is not a member.
			if (outputFormatstring != null && outputFormatstring.Trim() != "")
				m_stickmanInfo.OutputFormat = (RENDER_TYPE) Enum.Parse(typeof(RENDER_TYPE),outputFormatstring);
			

			// Pictures.Open is called before any GetPicture call. The tool images are kept in
			// fields for later use by the form.
			Pictures.Open();
			m_camToolImage = Pictures.GetPicture("cam-tool2.png");
			m_designCamToolImage = Pictures.GetPicture("cam-tool.png");
			m_matrixToolImage = Pictures.GetPicture("matrix-tool.png");
			m_switchToolImage = Pictures.GetPicture("switch-tool.png");
			m_controlPointsToolImage = Pictures.GetPicture("control-points-tool.png");
			m_pathToolImage = Pictures.GetPicture("path-tool.png");
			m_colorToolImage = Pictures.GetPicture("color-tool.png");
			m_selectToolImage = Pictures.GetPicture("select.png");
			m_speakerToolImage = Pictures.GetPicture("speaker.png");
			m_volumeToolImage = Pictures.GetPicture("volume.png");
			m_drawingToolImage = Pictures.GetPicture("drawing-tool.png");
			
			
			// set icons for mousecommandHelpForm
			Bitmap leftMouseButtonBitmap = Pictures.GetPicture("leftmouse.png");
			Bitmap rightMouseButtonBitmap = Pictures.GetPicture("rightmouse.png");
			Bitmap middleMouseButtonBitmap = Pictures.GetPicture("middlemouse.png");
			// The three mouse-button bitmaps are handed to HelpIconManager before the mouse
			// commands are loaded.
			HelpIconManager.SetIcons(leftMouseButtonBitmap, rightMouseButtonBitmap, middleMouseButtonBitmap);
			
			// load mousecommands		
			m_mouseCommands.Load(renderBox);
			
			// The snapshot document is read from snapshot.quarino in the program folder. The read
			// runs before expressions are enabled.
			m_snapshot	= new QuarinoDocument(new QuarinoTimeServer(), this.renderBox, null);
			m_snapshot.ReadFromFile(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "snapshot.quarino");
			m_snapshot.RunExpressions = true;
					
		
			// The matrix tool is the tool that is active when the form first appears.
			ToolType = STICKMAN_TOOL_TYPE.MATRIX;
			
			// menuItem10 and the preferences item are shown only when Utils.IsAdministrator
			// returns true. Otherwise their visibility is left as it was.
			if (Utils.IsAdministrator())
			{
				this.menuItem10.Visible = true;
				this.preferencesMenuItem.Visible = true;
			}
			
			WindowState = FormWindowState.Maximized;
		}
		
		/// <summary>
		/// Locks the selected points through LockPointsAction, after the DemoForm gate.
		/// </summary>
		private void lockPointsMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			LockPointsAction.LockSelectedPoints(this);
		}
		
		
		/// <summary>
		/// Unchecks every direct child of the package menu, so that the caller can then check
		/// exactly one entry, like a radio group.
		/// </summary>
		private void UncheckPackageMenuItems()
		{
			foreach (MenuItem m in this.packageMenuItem.MenuItems)
				 m.Checked = false;
		}
		
		/// <summary>
		/// Switches package lookup to the online library. The entry is checked only after all the
		/// other package entries are cleared.
		/// </summary>
		private void packageOnlineLibraryMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			this.m_useOnlineLibrary = true;
			this.UncheckPackageMenuItems();
			this.packageOnlineLibraryMenuItem.Checked = true;
		}
		
		/// <summary>
		/// Shared click handler for the package entries. The sender must be a MenuItem, and its
		/// caption becomes m_selectedPackage. For example, clicking an entry captioned "Basic"
		/// stores "Basic" and leaves only that entry checked.
		/// </summary>
		private void PackageMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			MenuItem m = (MenuItem)sender;
			m_selectedPackage = m.Text;
			this.UncheckPackageMenuItems();
			m.Checked = true;
		}
		
		/// <summary>
		/// Enables "reload figure" only when the selected figure's list item has a non-empty
		/// Filename. When no figure is selected, the item keeps the Enabled state from the previous
		/// popup.
		/// </summary>
		private void stickmanMenu_Popup(object sender, EventArgs e)
		{
			if (this.SelectedFigure != null )
			{
				StickmanListItem stickmanListItem = this.StickmanDocument.GetStickmanListItem(this.SelectedFigure);
				refreshStickmanMenuItem.Enabled = (stickmanListItem.Filename != null && stickmanListItem.Filename != "");
			}
		}
		
		/// <summary>
		/// Opens the tutorials web page in the default handler. Any exception from Process.Start is
		/// shown in an error message box instead of being passed on.
		/// </summary>
		private void tutorialsMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			try
			{
				System.Diagnostics.Process.Start("http://www.animation-studio.example/tutorials.html");
			}
			catch (Exception m)
			{				
				MessageBox.Show(this, m.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// Redraw requests from the tool manager are ignored while m_isPainting is true. Otherwise
		/// they go straight to RefreshGraphics.
		/// </summary>
		private void m_toolManager_RequestDrawing(object sender, EventArgs evt)
		{
			if (!this.m_isPainting)
				RefreshGraphics();
		}

		private void toolToolbar_SelectedModusChanged(object sender, EventArgs evt)
		{
			RefreshGraphics();
		}
		
		/// <summary>
		/// The toolbar start handlers only perform the click of the matching menu item, so each
		/// tool is started through that item's Click handler.
		/// </summary>
		private void toolModeToolbar_StartDesignCameraTool(object sender, EventArgs evt)
		{
			this.designCameraToolMenuItem.PerformClick();
		}
		
		private void toolModeToolbar_StartColorTool(object sender, EventArgs evt)
		{
			colorToolMenuItem.PerformClick();
		}
		
		private void toolModeToolbar_StartDrawingTool(object sender, EventArgs evt)
		{
			drawingToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartCameraTool(object sender, EventArgs evt)
		{
			cameraToolMenuItem.PerformClick();
		}
		
		/// <summary>
		/// A right-click on the draw-order graph opens the same draw-order menu as its
		/// change-draw-order event.
		/// </summary>
		private void drawOrderGraphControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				ShowDrawOrderToolMenu();
		}

		private void renderBox_DoubleClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Double-clicking a frame on the slider adds a key only when the add-key button is
		/// enabled, by reusing that button's click.
		/// </summary>
		private void slider_DoubleClickedFrame(object sender, EventArgs evt)
		{
			if (m_addKeyframeButton.Enabled)
				m_addKeyframeButton.PerformClick();
		}

		/// <summary>
		/// Creates an AddDeformedPictureKey for this form and lets it add the picture, after the
		/// DemoForm gate.
		/// </summary>
		private void addDeformedPictureMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			IAddDeformedPictureKey addDeformedPictureKey = new AddDeformedPictureKey(this);
			addDeformedPictureKey.AddPicture();
		}
		
		/// <summary>
		/// Opens stickmandoc/doc.html under the program folder. If the file does not exist, nothing
		/// happens.
		/// </summary>
		private void translateHelperMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			string path = Application.StartupPath + Path.DirectorySeparatorChar + "stickmandoc" + Path.DirectorySeparatorChar + "doc.html";
			if (File.Exists(path))
				System.Diagnostics.Process.Start(path);			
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
		/// Only the path tool's drawing depends on the preview area, so other tools skip the
		/// redraw.
		/// </summary>
		private void slider_PreviewAreaChanged(object sender, EventArgs evt)
		{
			if (m_toolManager.Tool is PathTool)
				RefreshGraphics();
		}
		
		private void viewFigureMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			ViewFigureAction.ViewFigure(this);
		}

	
		/// <summary>
		/// Runs while the slider moves to a new frame. Any active tool except the path tool is
		/// ended first, so an edit in progress does not carry over to the new frame.
		/// </summary>
		private void slider_CurrentFrameChanging(object sender, TimeSlider.CurrentFrameChangedEventArgs evt)
		{
			if (!(m_toolManager.Tool is PathTool))
				m_toolManager.EndTool();

			int frame = evt.NewFrame;
			// With the speaker or volume tool active and a sound selected, only that sound is
			// played at the frame. Otherwise SoundManager.Play is called with the frame alone.
			if (this.soundListControl.SelectedSound != null
				&& (this.ToolType == STICKMAN_TOOL_TYPE.SPEAKER || this.ToolType == STICKMAN_TOOL_TYPE.VOLUME)
				)
				this.StickmanDocument.SoundManager.Play(this.soundListControl.SelectedSound, frame, 2);
			else
				this.StickmanDocument.SoundManager.Play(frame, 2);

			m_preview = true;
			m_previewTime = frame;
			int previewStart	= PreviewStart;
			int previewLength	= PreviewLength;
			// When the animation preview is checked, the preview range is widened to the
			// animation. Example with PreviewStart 10 and PreviewLength 50 (frames 10 to 59): if
			// the animation has an ending at Start 0, End 99, the range becomes 0 to 99. Without
			// an ending and with Start 5, it becomes 5 to 59. With Start 60 or later it stays 10
			// to 59.
			if (this.previewAnimationMenuItem.Checked)
			{
				if (m_stickmanDocument.AnimationInfo.HasEnding)
				{
					previewStart = m_stickmanDocument.AnimationInfo.Start;
					previewLength = (int) m_stickmanDocument.AnimationInfo.End - previewStart + 1;
				}
				else if (m_stickmanDocument.AnimationInfo.Start < (previewStart + previewLength))
				{
					previewStart = m_stickmanDocument.AnimationInfo.Start;
					// PreviewStart + PreviewLength here are the properties, not the locals, so the
					// original end is kept while the start moves back. For example 10 + 50 - 5
					// gives a length of 55.
					previewLength = PreviewStart + PreviewLength - previewStart;
				}
			}
			m_startPreviewTime	= previewStart;
			// m_endPreviewTime is inclusive, hence the minus 1.
			m_endPreviewTime	= previewStart + previewLength - 1;

			// The document is moved to the frame before the redraw, so the picture shows the new
			// frame.
			m_stickmanDocument.SetFrame((float)frame);
			RefreshGraphics();
			this.offsetControl.Refresh();
		}

		/// <summary>
		/// Tells the mouse commands when Shift or Ctrl is released. Both keys are checked
		/// separately within the same event.
		/// </summary>
		private void StickmanForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.ShiftKey)
				this.m_mouseCommands.ShiftUp();
			if (e.KeyCode == Keys.ControlKey)
				this.m_mouseCommands.CtrlUp();
		}
		
		private void renderBox_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void renderBox_MouseUp(object sender, MouseEventArgs e)
		{
		}
		
		private void insertKeySpaceMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			InsertKeySpaceAction.InsertKeySpace(this);
		}
		
		private void deleteKeySpaceMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			DeleteKeySpaceAction.DeleteKeySpace(this);
		}
		
		/// <summary>
		/// The chosen path is put on pointControl before the click, so that the control-points tool
		/// started by the click works on that path.
		/// </summary>
		private void toolModeToolbar_SelectControlPoints(object sender, ToolModeToolbar.SelectControlPointsEventArgs e)
		{
			this.pointControl.Path  = e.Path;
			this.controlPointsToolButton.PerformClick();
		}

		/// <summary>
		/// Same order as for control points: the path is set on switchControl first, then the
		/// switch tool item is clicked.
		/// </summary>
		private void toolModeToolbar_SelectSwitch(object sender, ToolModeToolbar.SelectSwitchEventArgs e)
		{
			this.switchControl.Path  = e.Path;
			this.switchToolMenuItem.PerformClick();
		}

		/// <summary>
		/// Undo and redo from the toolbar use the menu items' handlers.
		/// </summary>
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

		/// <summary>
		/// The animation info is refreshed before the slider, which is refreshed afterwards.
		/// </summary>
		private void animationInfoControl_AnimationTypeChanged(object sender, EventArgs e)
		{
			RefreshAnimationInfo();
			RefreshSlider();
		
		}

		private void walkMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			FigureWalkAction.Walk(this);
		}
		
		/// <summary>
		/// Double-clicking empty space in the frame control adds a key frame directly, without the
		/// DemoForm gate.
		/// </summary>
		private void frameControl_DoubleClickedInEmptySpace(object sender, EventArgs e)
		{
			AddKeyFrameAction.AddKeyFrame(this, true);
		}
		
		/// <summary>
		/// Sets the render tooltip label from whichever button m_renderButtonsPririnia reports as
		/// its InputControl. The first match sets the text and returns, and any other control,
		/// including none, clears the label.
		/// </summary>
		private void m_renderButtonsPririnia_PrepareDrawing(object sender, EventArgs e)
		{
			if (this.m_renderButtonsPririnia.InputControl == this.m_renderAdvancedButton)
			{
				this.m_renderToolTipLabel.Text = Language.Stickman.ADVANCED_RENDERING;
				return;
			}
			if (this.m_renderButtonsPririnia.InputControl == this.m_renderEasyButton)
			{
				this.m_renderToolTipLabel.Text = Language.Stickman.EASY_RENDERING;
				return;
			}
			if (this.m_renderButtonsPririnia.InputControl == this.m_nextFrameButton)
			{
				// The next-frame button reads "next key frame" while the frame control is shown
				// and "next frame" otherwise.
				if (this.m_showFrameControl)
					this.m_renderToolTipLabel.Text = Language.Stickman.NEXT_KEY_FRAME;
				else
					this.m_renderToolTipLabel.Text = Language.Stickman.NEXT_FRAME;
				return;
			}
			if (this.m_renderButtonsPririnia.InputControl == this.m_addKeyframeButton)
			{
				this.m_renderToolTipLabel.Text = Language.Stickman.ADD_KEY;
				return;
			}
			if (this.m_renderButtonsPririnia.InputControl == this.m_deleteKeyframeButton)
			{
				this.m_renderToolTipLabel.Text = Language.Stickman.DELETE_KEY;
				return;
			}
			if (this.m_renderButtonsPririnia.InputControl == this.m_previewButton)
			{
				// A checked preview button reads as "stop preview" during a preview, "stop
				// rendering" during a render, and "preview" in all other cases.
				if (this.m_previewButton.Checked && this.m_preview)
					this.m_renderToolTipLabel.Text = Language.Stickman.STOP_PREVIEW;
				else if (this.m_previewButton.Checked && this.m_render)
					this.m_renderToolTipLabel.Text = Language.Stickman.STOP_RENDERING;
				else
					this.m_renderToolTipLabel.Text = Language.Stickman.PREVIEW;
				return;
			}
			this.m_renderToolTipLabel.Text = "";
		}

		/// <summary>
		/// Opens the advanced render dialog for the current document and settings.
		/// </summary>
		private void m_renderAdvancedButton_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			AnimationInfo animationInfo = StickmanDocument.AnimationInfo;

			RenderForm renderForm = new RenderForm();
			renderForm.UseAntigrain			= m_useAntigrain;
			renderForm.StickmanDocument		= StickmanDocument;
			renderForm.StartFrame			= animationInfo.Start;
			// Without an animation ending, rendering stops at the last preview frame. For example,
			// PreviewStart 10 and PreviewLength 50 give EndFrame 59.
			if (animationInfo.HasEnding)
				renderForm.EndFrame			= animationInfo.End;
			else
				renderForm.EndFrame			= PreviewStart + PreviewLength - 1;
			renderForm.StickmanRenderInfo	= m_stickmanInfo;

			// A camera is handed to the render form only while the camera tool is active.
			// Otherwise SelectedCamera is left unset.
			if (ToolType == STICKMAN_TOOL_TYPE.CAMERA)
					renderForm.SelectedCamera = this.cameraControl.SelectedCamera;
					
			// An unsaved document (m_filename null) renders to My Documents. A saved one renders
			// next to its file.
			if (m_filename == null)
				renderForm.OutputFolder	= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			else
				renderForm.OutputFolder	= Path.GetDirectoryName(m_filename);

			renderForm.RenderBoxWidth = this.renderBox.Width;
			renderForm.RenderBoxHeight = this.renderBox.Height;

			renderForm.DesignCamera = m_designCamera;
						
			// m_isRendering is true only while the modal dialog is open, and the form is redrawn
			// on both sides of the change.
			m_isRendering = true;
			RefreshGraphics();					
			renderForm.ShowDialog();
			m_isRendering = false;
			// The dialog was given the same document, so the document is set back to the frame
			// selected in the editor before redrawing.
			StickmanDocument.SetFrame((float)SelectedFrame);
			RefreshGraphics();		
			
			// The animation info control is updated after the advanced dialog closes.
			animationInfoControl.UpdateAnimationInfo(true);						
		}
				
		/// <summary>
		/// Same flow as the advanced render, but the dialog also receives AnimationInfo directly
		/// and the animation info control is not updated afterwards.
		/// </summary>
		private void m_renderEasyButton_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			AnimationInfo animationInfo = StickmanDocument.AnimationInfo;
			
			RenderEasyForm renderForm	= new RenderEasyForm();
			renderForm.AnimationInfo	= animationInfo;
			renderForm.UseAntigrain		= m_useAntigrain;
			renderForm.StickmanDocument = StickmanDocument;
			renderForm.StartFrame		= animationInfo.Start;
			if (animationInfo.HasEnding)
				renderForm.EndFrame		= animationInfo.End;
			else
				renderForm.EndFrame		= PreviewStart + PreviewLength - 1;
			renderForm.StickmanRenderInfo = m_stickmanInfo;
			
			if (ToolType == STICKMAN_TOOL_TYPE.CAMERA)
				renderForm.SelectedCamera = this.cameraControl.SelectedCamera;

			if (m_filename == null)
				renderForm.OutputFolder	= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			else
				renderForm.OutputFolder	= Path.GetDirectoryName(m_filename);
			
			renderForm.RenderBoxWidth = this.renderBox.Width;
			renderForm.RenderBoxHeight = this.renderBox.Height;
			
			renderForm.DesignCamera = m_designCamera;
						
			m_isRendering = true;
			RefreshGraphics();
			renderForm.ShowDialog();
			m_isRendering = false;
			StickmanDocument.SetFrame((float)SelectedFrame);
			RefreshGraphics();
		}

		private void drawEffectsMenuItem_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			// Toggles the menu item's check mark, which is the only state this handler changes.
			drawEffectsMenuItem.Checked = !drawEffectsMenuItem.Checked;
		}	

		/// <summary>
		/// Records one undo step holding the old and new preview start, length and offset, so that
		/// the change can be reversed as a whole.
		/// </summary>
		private void slider_AfterPreviewAreaChanged(object sender, TimeSlider.AfterPreviewAreaChangedEventArgs e)
		{
			UndoPreviewAreaChangedAction action = new UndoPreviewAreaChangedAction(this, e.OldPreviewStart, e.OldPreviewLength, e.OldPreviewOffset, e.NewPreviewStart, e.NewPreviewLength, e.NewPreviewOffset);
			this.m_undoManager.AddUndo(action);
		}

		private void offsetControl_AfterOffsetChanged(object sender, OffsetControl.AfterOffsetChangedEventArgs e)
		{
			// An offset change keeps the slider's current start and length as both old and new
			// values, so the undo step differs only in its offset.
			UndoPreviewAreaChangedAction action = new UndoPreviewAreaChangedAction(this, slider.StartFrame, slider.PreviewLength, e.OldOffset, slider.StartFrame, slider.PreviewLength, e.NewOffset);
			this.m_undoManager.AddUndo(action);
		}
		
		private void m_toolManager_SelectElement(object sender, EventArgs e)
		{
			// only the first element
			StickmanDocument doc = StickmanDocument;
			// The cursor is mapped from screen to renderBox client coordinates, then to drawing
			// coordinates, then through the inverted camera into document space. Invert changes
			// the matrix it is called on, so a clone of the camera matrix is used.
			Matrix m = CurrentCamera(SelectedFrame).Clone();
			Point p = renderBox.PointToClient(Cursor.Position);
			PointF point = m_toolManager.PointToDrawingFromControl(new PointF(p.X, p.Y));
			PointF[] tmpPoint = new PointF[] { point };
			m.Invert();
			m.TransformPoints(tmpPoint);

			string name = doc.DrawOrderGraph.SelectDoc(SelectedFrame, tmpPoint[0]);
			// When nothing is hit, SelectDoc's null keeps the current selection, but the key-frame
			// display is still refreshed.
			if (name != null)
				SelectedFigure = name;
			RefreshSelectedKeyFrames();
			// The selection may have started the tool on another figure.
			KeepEditedValue();
		}
		
		/// <summary>
		/// Before a mouse press reaches the tool, the edited value is kept. When no preview is
		/// running and the tool is idle, the press is tested against the snapshot document.
		/// </summary>
		private void m_toolManager_BeforeMouseDown(object sender, ToolManager.BeforeMouseDownEventArgs e)
		{
			KeepEditedValue();
			if( !m_preview && !m_toolManager.IsDoingSomething )
			{
				PointF snapshotOffset = SnapshotOffset;
				Point mp = renderBox.PointToClient(Cursor.Position);				
				PointF drawingPoint = m_toolManager.PointToDrawingFromControl(new PointF(mp.X, mp.Y));
				// The snapshot hit test uses drawing coordinates shifted by SnapshotOffset, with
				// no camera inverse, unlike figure selection.
				PointF documentPoint = new PointF(drawingPoint.X - snapshotOffset.X, drawingPoint.Y - snapshotOffset.Y);
				if( m_snapshot.TestHit(documentPoint.X, documentPoint.Y) != null )
				{
					SnapshotForm snapshotForm = new SnapshotForm();
					snapshotForm.StickmanDocument = this.StickmanDocument;
					snapshotForm.CameraTransform = CurrentCamera(SelectedFrame);
					RefreshGraphics();
					snapshotForm.ShowDialog();
					// Setting Cancel stops the tool manager from handling this press after the
					// snapshot dialog closes.
					e.Cancel = true;
					return;
				}
			}
		}
		
		private void toolModeToolbar_StartSpeakerTool(object sender, EventArgs e)
		{
			this.speakerToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartVolumeTool(object sender, EventArgs e)
		{
			this.volumeToolMenuItem.PerformClick();
		}
		
		
		/// <summary>
		/// Changing the selected sound changes which key frames count as selected, so they are
		/// refreshed.
		/// </summary>
		private void soundListControl_SelectedSoundChanged(object sender, EventArgs e)
		{
			RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// Writes the new volume key as a key frame at the selected frame on the selected path. All
		/// the changes go into one "Change Volume" undo list, and that list is added to the undo
		/// manager only after the helper has refreshed.
		/// </summary>
		private void VolumeControl_VolumeKeyChanged(object sender, EventArgs e)
		{
			IVariable tmp = StickmanToolbar.VolumeControl.VolumeKey;
			
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction("Change Volume");
			StickmanHelper sh = new StickmanHelper(this, undoAction);
					
			IFrameManager sourceFrameManager = StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.VOLUME, SelectedPath, true);
			sh.AddKeyFrame(SelectedFrame, tmp, sourceFrameManager);

			sh.Refresh();
					
			m_undoManager.AddUndo(undoAction);
		}
		
		/// <summary>
		/// Unlocks the points through UnlockPointsAction, after the DemoForm gate.
		/// </summary>
		private void unlockSelectedPoints_Click(object sender, EventArgs e)
		{
			if (!SetDate.IsInstallingRefered)
			{
				DemoForm demoForm = new DemoForm();
				demoForm.ShowDialog();
			}
			
			UnlockPointsAction.UnlockPoints(this);
		}
		
		/// <summary>
		/// A resize redraws the render area and repaints the offset control, which depends on the
		/// same layout.
		/// </summary>
		private void StickmanForm_Resize(object sender, EventArgs e)
		{
			RefreshGraphics();
			this.offsetControl.Refresh();
		}
		
	}
}
