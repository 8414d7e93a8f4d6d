using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using IxlaNex;
using UndoHandling;

namespace IxlaNex.Win32
{
	/// <summary>
	/// The editor's handlers that its designer code and constructor wire up: tool switching, the
	/// start and end frame boxes, the figure list, key frame buttons, preview playback, painting of
	/// the work area, and the file commands (new, open, save) with the document set-up behind them.
	/// </summary>
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
	{
		#region Tool switching

		private void toolModeToolbar_StartControlPointsTool(object sender, EventArgs evt)
		{
			controlPointsToolButton.PerformClick();
		}

		private void toolModeToolbar_StartMatrixTool(object sender, EventArgs evt)
		{
			matrixToolButton.PerformClick();
		}

		private void toolModeToolbar_StartSelectTool(object sender, EventArgs evt)
		{
			selectToolMenuItem.PerformClick();
		}

		private void toolModeToolbar_StartSwitchTool(object sender, EventArgs evt)
		{
			switchToolMenuItem.PerformClick();
		}

		/// <summary>
		/// Clears the check mark of every tool item, so ToolType reads NONE until one is set.
		/// </summary>
		private void UncheckToolsMenuItems()
		{
			colorToolMenuItem.Checked = false;
			selectToolMenuItem.Checked = false;
			pathToolMenuItem.Checked = false;
			matrixToolButton.Checked = false;
			controlPointsToolButton.Checked = false;
			switchToolMenuItem.Checked = false;
			designCameraToolMenuItem.Checked = false;
			cameraToolMenuItem.Checked = false;
			speakerToolMenuItem.Checked = false;
			volumeToolMenuItem.Checked = false;
			drawingToolMenuItem.Checked = false;
		}

		private void pointControl_SelectedControlPointCollectionChanged(object sender, ControlPointCollectionEventArgs evt)
		{
			// Other points mean other key frames and a control points tool on the new points.
			RefreshSelectedKeyFrames();
		}

		private void switchControl_SelectedSwitchCollectionChanged(object sender, SwitchCollectionEventArgs evt)
		{
			RefreshSelectedKeyFrames();
		}

		private void drawingToolControl_SelectedFigureLayerChanged(object sender, EventArgs e)
		{
			RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// A copy of the value the tool edits, taken as a gesture begins: the matrix and camera
		/// tools edit a key's own value, whose old value the undo of the edit puts back.
		/// </summary>
		private IVariable m_editedValue;

		private void KeepEditedValue()
		{
			IVariable value = m_toolManager.Manipulated as IVariable;
			m_editedValue = value == null ? null : value.Copy();
		}

		/// <summary>
		/// A finished tool edit. Matrix, camera and switch edits are keyed at the selected frame by
		/// the tool change helper, which updates a key already there; its old and new value are
		/// recorded. Any other edit is recorded as it is.
		/// </summary>
		private void m_toolManager_Changed(object sender, UndoActionEventArgs evt)
		{
			STICKMAN_TOOL_TYPE toolType = ToolType;
			if (toolType == STICKMAN_TOOL_TYPE.CAMERA_DESIGN || toolType == STICKMAN_TOOL_TYPE.CAMERA
				|| toolType == STICKMAN_TOOL_TYPE.MATRIX || toolType == STICKMAN_TOOL_TYPE.SWITCH)
			{
				IFrameManager manager = m_stickmanDocument.FrameManager(toolType, SelectedPath, false);
				KeyFrame key = manager == null ? null : manager.KeyFrames.KeyFrameAt(SelectedFrame);
				IVariable oldValue = key == null ? null
					: key.Tag == m_toolManager.Manipulated ? m_editedValue : ((IVariable)key.Tag).Copy();
				ToolChangeHelper helper = new ToolChangeHelper();
				helper.Step1_SetApplication(this);
				helper.Step2_SetUndoAction(evt.UndoAction);
				helper.Step3_AddUndoAction();
				if (oldValue != null)
					evt.UndoAction.AddSubUndo(new UpdateKeyFrameSubUndo(this, manager, SelectedFrame, oldValue, (IVariable)key.Tag));
			}
			else
			{
				evt.UndoAction.AddSubAction(new RefreshGraphicsSubAction(this));
				m_undoManager.AddUndo(evt.UndoAction);
			}
			RefreshKeyFrameEnable();
			RefreshGraphics();
		}

		/// <summary>
		/// Writes the value the current tool edits into the key frame at the selected frame.
		/// </summary>
		public void UpdateKeyFrame()
		{
			STICKMAN_TOOL_TYPE toolType = ToolType;
			string path = SelectedPath;
			if (path == null)
				return;
			IFrameManager manager = m_stickmanDocument.FrameManager(toolType, path, false);
			if (manager == null)
				return;
			IVariable value;
			if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
				value = new ControlPointStateCollection(pointControl.SelectedPointsControl);
			else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
				value = switchControl.SelectedSwitchCollection.Switch;
			else if (toolType == STICKMAN_TOOL_TYPE.VOLUME)
				value = VolumeControl.VolumeKey;
			else
				value = m_toolManager.Manipulated as IVariable;
			if (value != null)
				manager.UpdateKeyFrame(SelectedFrame, value);
		}

		#endregion

		#region Time line

		private void startFrameNumeric_TextChanged(object sender, EventArgs e)
		{
			CheckFrameBox(startFrameNumeric, 0, 999999, Language.Stickman.MUST_BE_EQUAL_OR_GREATER_THAN_0, Language.Stickman.MUST_BE_LESS_OR_EQUAL_999999);
		}

		private void endFrameNumeric_TextChanged(object sender, EventArgs e)
		{
			CheckFrameBox(endFrameNumeric, 300, 700, Language.Stickman.MUST_BE_GREATER_OR_EQUAL_300, Language.Stickman.MUST_BE_LESS_OR_EQUAL_700);
		}

		/// <summary>
		/// A box holding a whole number inside its range moves the time line; any other text is
		/// marked by the error provider and changes nothing.
		/// </summary>
		private void CheckFrameBox(TextBox box, int min, int max, string tooSmall, string tooLarge)
		{
			int value;
			string error = "";
			if (!int.TryParse(box.Text, out value))
				error = Language.Stickman.MUST_BE_A_NUMBER;
			else if (value < min)
				error = tooSmall;
			else if (value > max)
				error = tooLarge;
			errorProvider.SetError(box, error);
			// Both boxes are read together, so the other box must hold a number as well.
			int other;
			TextBox otherBox = box == startFrameNumeric ? endFrameNumeric : startFrameNumeric;
			if (error == "" && int.TryParse(otherBox.Text, out other))
				RefreshStartEndFrame(true);
		}

		private void slider_CurrentFrameChanged(object sender, EventArgs evt)
		{
			// Scrubbing the slider plays the frames as a preview; the frame is kept once it is let
			// go. A frame chosen in the frame strip moves the slider there first.
			m_preview = false;
			if (sender == frameControl)
				SelectFrame(true);
			StickmanDocument.SetFrame(SelectedFrame);
			RefreshSelectedFrame();
		}

		private void m_addKeyFrameButton_Click(object sender, EventArgs e)
		{
			AddKeyFrameAction.AddKeyFrame(this, false);
		}

		private void m_deleteKeyFrameButton_Click(object sender, EventArgs e)
		{
			DeleteKeyFrameAction.DeleteSelectedKeyFrame(this);
		}

		#endregion

		#region Figures and draw order

		private void figuresListControl_AddFigure(object sender, EventArgs e)
		{
			AddFigureAction.AddPackageFigure(this);
		}

		private void figuresListControl_DeleteFigure(object sender, EventArgs e)
		{
			DeleteFigureAction.DeleteSelectedFigure(this);
		}

		/// <summary>
		/// Lists the containers of the other figures; choosing one draws the selected figure inside
		/// it from the selected frame on.
		/// </summary>
		private void ShowDrawOrderToolMenu()
		{
			m_selectedDrawOrderItem = SelectedFigure;
			if (m_selectedDrawOrderItem == null)
				return;
			drawOrderMenu.MenuItems.Clear();
			m_containerHash.Clear();
			foreach (string name in StickmanDocument.GetFigures())
			{
				if (name == m_selectedDrawOrderItem)
					continue;
				MenuItem item = new MenuItem(name);
				Hashtable containersAdded = new Hashtable();
				foreach (IDrawOperation op in StickmanDocument.GetFigure(name).GetContainers())
				{
					if (containersAdded.Contains(op.Tag))
						continue;
					containersAdded[op.Tag] = true;
					MenuItem subItem = new MenuItem(Utils.ToEasyName(op.Tag.Name));
					subItem.Click += new EventHandler(drawOrderContainerMenuItem_Click);
					m_containerHash[subItem] = name + "\\" + op.Tag.Name;
					item.MenuItems.Add(subItem);
				}
				if (item.MenuItems.Count > 0)
					drawOrderMenu.MenuItems.Add(item);
			}
			if (drawOrderMenu.MenuItems.Count == 0)
			{
				MessageBox.Show(Language.Stickman.THERE_IS_NO_OTHER_FIGURE_WITH_AVAILABLE_CONTAINERS,
					Language.Stickman.FIGURE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			m_popUpPoint = drawOrderGraphControl.PointToClient(Cursor.Position);
			drawOrderMenu.Show(drawOrderGraphControl, m_popUpPoint);
		}

		private void drawOrderContainerMenuItem_Click(object sender, EventArgs e)
		{
			string container = (string)m_containerHash[sender];
			ChangeDrawOrderAction.ChangeDrawOrderActionInside(this, m_selectedDrawOrderItem, container);
		}

		#endregion

		#region Preview

		private void m_previewButton_Click(object sender, EventArgs e)
		{
			// Clicks within 0.3 s of the last one are ignored, so a double click does not start
			// and stop the preview at once.
			double deltaTime = DateTime.Now.Subtract(m_lastClickTime).TotalSeconds;
			if (deltaTime < 0.3 && deltaTime > 0)
				return;
			m_lastClickTime = DateTime.Now;

			// A click while the preview runs asks the preview thread to stop.
			if (!m_preview && !m_render)
			{
				m_toolManager.EndTool();
				ComputePreviewRange();
				m_runPreview = true;
				m_preview = true;
				m_previewTime = m_startPreviewTime;
				m_previewButton.Checked = true;
				EnableControls(false);
				m_previewThread = new CultureThread(new System.Threading.ThreadStart(Preview));
				m_previewThread.Start();
			}
			else
			{
				m_runPreview = false;
				m_render = false;
			}
		}

		/// <summary>
		/// The frames the preview plays: the slider's preview area, or the whole animation when
		/// "Preview: Animation" is checked.
		/// </summary>
		private void ComputePreviewRange()
		{
			int previewStart = PreviewStart;
			int previewLength = PreviewLength;
			AnimationInfo info = m_stickmanDocument.AnimationInfo;
			if (previewAnimationMenuItem.Checked)
			{
				if (info.HasEnding)
				{
					previewStart = info.Start;
					previewLength = info.End - previewStart + 1;
				}
				else if (info.Start < previewStart + previewLength)
				{
					previewLength = previewStart + previewLength - info.Start;
					previewStart = info.Start;
				}
			}
			m_startPreviewTime = previewStart;
			m_endPreviewTime = previewStart + previewLength - 1;
		}

		/// <summary>
		/// Runs on the preview thread: plays the sound of the range and moves the preview time with
		/// the clock at the animation's frame rate, repainting on the form's thread, until the last
		/// frame or a stop click.
		/// </summary>
		private void Preview()
		{
			int start = (int)m_startPreviewTime;
			int length = (int)(m_endPreviewTime - m_startPreviewTime) + 1;
			float fps = m_stickmanInfo.FramesPerSecond > 0 ? m_stickmanInfo.FramesPerSecond : 25;
			m_stickmanDocument.SoundManager.Play(start, length);
			DateTime startTime = DateTime.Now;
			while (m_runPreview && !IsDisposed)
			{
				float time = m_startPreviewTime + (float)DateTime.Now.Subtract(startTime).TotalSeconds * fps;
				if (time > m_endPreviewTime)
					break;
				m_previewTime = time;
				try
				{
					Invoke(new RefreshDelegate(RefreshPreviewFrame));
				}
				catch (Exception)
				{
					break;
				}
				System.Threading.Thread.Sleep((int)(1000 / fps));
			}
			m_stickmanDocument.SoundManager.Stop();
			m_runPreview = false;
			try
			{
				Invoke(new RefreshDelegate(EndPreview));
			}
			catch (Exception)
			{
				// The form is gone.
			}
		}

		private void RefreshPreviewFrame()
		{
			m_stickmanDocument.SetFrame(m_previewTime);
			renderBox.Refresh();
			offsetControl.Refresh();
		}

		private void EndPreview()
		{
			m_preview = false;
			m_previewButton.Checked = false;
			EnableControls(true);
			m_stickmanDocument.SetFrame(SelectedFrame);
			RefreshSelectedFrame();
			renderPririniaBox.Refresh();
		}

		private void EnableControls(bool enabled)
		{
			m_addKeyframeButton.Enabled = enabled;
			m_deleteKeyframeButton.Enabled = enabled;
			m_nextFrameButton.Enabled = enabled;
			m_renderAdvancedButton.Enabled = enabled;
			m_renderEasyButton.Enabled = enabled;
			figuresListControl.Enabled = enabled;
			slider.Enabled = enabled;
			frameControl.Enabled = enabled;
			offsetControl.Enabled = enabled;
			drawOrderGraphControl.Enabled = enabled;
			stickmanToolbar.Enabled = enabled;
			toolModeToolbar.Enabled = enabled;
			switchTimeLineButton.Enabled = enabled;
			fileMenuItem.Enabled = enabled;
			editMenuItem.Enabled = enabled;
			viewMenuItem.Enabled = enabled;
			toolsMenuItem.Enabled = enabled;
			helpMenuItem.Enabled = enabled;
			packageMenuItem.Enabled = enabled;
			actionsTimeLineMenuItem.Enabled = enabled;
			actionsFigureMenuItem.Enabled = enabled;
			actionsAnimationMenuItem.Enabled = enabled;
			actionsCameraMenuItem.Enabled = enabled;
			// The blanket enable may not fit the selection, so the key frame buttons are worked
			// out again.
			if (enabled)
				RefreshKeyFrameEnable();
			renderPririniaBox.Refresh();
		}

		#endregion

		#region Painting

		/// <summary>
		/// Renders the animation at the selected frame into the 720x576 back buffer through the
		/// current camera, lets the tool draw on top, adds the camera outlines, the shaded area
		/// outside the output size, the time code and the tool hint, then copies the buffer to the
		/// work area.
		/// </summary>
		private void renderBox_Paint(object sender, PaintEventArgs e)
		{
			if (m_stickmanDocument == null || renderBox.Width <= 0 || renderBox.Height <= 0)
				return;
			// While a render dialog is open only a notice is shown.
			if (m_isRendering)
			{
				e.Graphics.Clear(Color.White);
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				e.Graphics.DrawString(Language.Stickman.RENDERING + "...", this.Font, Brushes.Gray, renderBox.Width / 2f, renderBox.Height / 2f, format);
				return;
			}

			m_isPainting = true;
			int frame = SelectedFrame;
			Matrix cameraTransform = CurrentCamera(frame);

			if (m_backBuffer == null)
			{
				m_backBuffer = new Bitmap(720, 576, PixelFormat.Format24bppRgb);
				m_maskBuffer = new Bitmap(720, 576, PixelFormat.Format24bppRgb);
			}

			// With a container chosen in the parent menu only the parent figure is drawn, so the
			// container can be seen.
			RenderAnimationHelper renderer = new RenderAnimationHelper();
			renderer.Step1_SetAnimation(m_stickmanDocument);
			renderer.Step2_SetLowQuality(DrawEffects);
			renderer.Step3_SetResolution(720, 576);
			renderer.Step4_SetBitmaps(m_backBuffer, m_maskBuffer);
			if (m_previewContainer != null && m_selectedParent != null && !m_preview)
			{
				renderer.Step5_SetBackColor(Color.White);
				renderer.Step6_RenderFigure(m_selectedParent);
			}
			else
			{
				renderer.Step5_SetBackColor(renderBox.BackColor);
				renderer.Step6_RenderAllFigures();
			}
			// While a tool drags, the document's own time is drawn, so the edit shows where it is.
			if (m_toolManager.IsDoingSomething && !m_preview)
				renderer.Step7_SetUseCurrentTime();
			else
				renderer.Step7_SetFrame(m_preview ? m_previewTime : frame);
			renderer.Step8_SetCameraTransform(cameraTransform);
			renderer.Step9_Render();

			GDIGraphics gfx = renderer.GetGDIGraphics();
			Graphics g = gfx.Graphics;
			STICKMAN_TOOL_TYPE toolType = ToolType;

			if (!m_preview)
			{
				SetupToolManagerHelper setupToolHelper = new SetupToolManagerHelper();
				setupToolHelper.Step1_SetControl(renderBox);
				setupToolHelper.Step2_SetStickmanToolType(toolType, new Matrix());
				setupToolHelper.Step3_SetStickman(this);
				setupToolHelper.Step4_SetCameraTransform(cameraTransform);
				setupToolHelper.Step5_SetWorkAreaFitStandardSize();
				setupToolHelper.Step6_SetToolMatrix(m_toolManager);
				m_toolManager.Draw(gfx);
			}
			// The overlays below are laid out in back buffer pixels.
			g.ResetTransform();

			// The ring marks where the chosen container sits on its parent at this frame.
			if (!m_preview && m_selectedParent != null && m_previewContainer != null && SelectedFigure != null)
			{
				ParentConnection connection = new ParentConnection(m_selectedParent, m_previewContainer, frame);
				Matrix container = m_stickmanDocument.ParentGraph.ComputeConnection(m_stickmanDocument, connection, frame, frame);
				GraphicsState state = g.Save();
				g.MultiplyTransform(cameraTransform);
				g.MultiplyTransform(container);
				g.DrawEllipse(Pens.Black, -100, -100, 200, 200);
				g.Restore(state);
			}

			// The outline of what each render camera sees, when that camera is not being edited.
			if (toolType != STICKMAN_TOOL_TYPE.CAMERA)
			{
				foreach (string cameraName in m_stickmanDocument.GetCameraes())
				{
					CameraFrameManager cameraFrames = (CameraFrameManager)m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, cameraName, true);
					MatrixElement camera = cameraFrames.CameraAt(frame);
					if (camera == null)
						continue;
					PointF[] points = new PointF[] { new PointF(0, 0), new PointF(720, 0), new PointF(720, 576), new PointF(0, 576) };
					for (int i = 0; i < points.Length; i++)
						points[i] = camera.PointToChild(points[i]);
					cameraTransform.TransformPoints(points);
					using (Pen pen = new Pen(Color.FromArgb(100, cameraFrames.Color), 2))
						g.DrawPolygon(pen, points);
				}
			}

			// Everything outside the output size is shaded.
			RectangleF renderRect = Utils.ComputeRenderRect(m_stickmanInfo.RenderWidth, m_stickmanInfo.RenderHeight, 720, 576);
			using (SolidBrush overlayBrush = new SolidBrush(Color.FromArgb(50, 0, 0, 0)))
			{
				g.FillRectangle(overlayBrush, 0, 0, 720, renderRect.Y);
				g.FillRectangle(overlayBrush, 0, renderRect.Bottom, 720, 576 - renderRect.Bottom);
				g.FillRectangle(overlayBrush, 0, renderRect.Y, renderRect.X, renderRect.Height);
				g.FillRectangle(overlayBrush, renderRect.Right, renderRect.Y, 720 - renderRect.Right, renderRect.Height);
			}

			// Time code: camera, frame and minutes:seconds:milliseconds, right-aligned at the top.
			PointF curPos = new PointF(670, 0);
			double currentTime = (double)frame / (m_stickmanInfo.FramesPerSecond > 0 ? m_stickmanInfo.FramesPerSecond : 25);
			TimeSpan span = new TimeSpan((long)(currentTime * 1000) * 10000);
			string camName = SelectedRenderCamera;
			if (camName == null)
				camName = Language.Stickman.DESIGN_CAMERA;
			string timeDescription = camName + " - " + frame.ToString().PadLeft(6, '0') + " - "
				+ span.Minutes.ToString().PadLeft(3, '0') + ":" + span.Seconds.ToString().PadLeft(2, '0')
				+ ":" + span.Milliseconds.ToString().PadLeft(3, '0');
			StringFormat far = new StringFormat();
			far.Alignment = StringAlignment.Far;
			int length = (int)g.MeasureString(timeDescription, renderBox.Font).Width;
			g.FillRectangle(Brushes.Black, curPos.X - length - 10, curPos.Y + 5, length + 30, renderBox.Font.Height);
			g.DrawString(timeDescription, renderBox.Font, Brushes.White, curPos.X - 10, curPos.Y + 5, far);

			if (!m_preview)
			{
				string text = ToolHint(toolType);
				Bitmap toolImage = ToolImage(toolType);
				if (toolImage != null)
					g.DrawImage(toolImage, curPos.X, curPos.Y);
				g.DrawString(text, renderBox.Font, Brushes.Gray, curPos.X + 40, curPos.Y + 50, far);

				if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS && m_toolManager.Tool is ControlPointsTool)
				{
					string pose = ((ControlPointsTool)m_toolManager.Tool).EstimatePose();
					if (pose != null)
						DrawSecondLine(g, Language.Stickman.ESTIMATED_POSE + ": " + pose, curPos.X - length - 10, curPos.Y + renderBox.Font.Height + 5);
				}
				else if (toolType == STICKMAN_TOOL_TYPE.SWITCH && m_toolManager.Tool is SwitchTool && ((SwitchTool)m_toolManager.Tool).Switch != null)
				{
					DrawSecondLine(g, Language.Stickman.SWITCH_SHOW_INDEX + ": " + ((SwitchTool)m_toolManager.Tool).Switch.ShowIndex, curPos.X - length - 10, curPos.Y + renderBox.Font.Height + 5);
				}

				if (m_snapshot != null)
				{
					PointF snapshotOffset = SnapshotOffset;
					gfx.TranslateTransform(this, snapshotOffset.X, snapshotOffset.Y);
					m_snapshot.Draw(gfx, true);
					gfx.TranslateTransform(this, -snapshotOffset.X, -snapshotOffset.Y);
				}
			}

			// The buffer is copied only once every overlay is in, so no half-built frame shows.
			RenderPictureHelper rph = new RenderPictureHelper();
			rph.Step1_SetPicture(m_backBuffer);
			rph.Step2_SetControl(renderBox);
			rph.Step3_SetOutput(e.Graphics, false);
			rph.Step4_SetBackColor(Color.Black);
			rph.Step5_Render();

			m_isPainting = false;
		}

		private void DrawSecondLine(Graphics g, string text, float x, float y)
		{
			int width = (int)g.MeasureString(text, renderBox.Font).Width;
			g.FillRectangle(Brushes.Black, x, y, width, renderBox.Font.Height);
			g.DrawString(text, renderBox.Font, Brushes.White, x, y);
		}

		/// <summary>
		/// What the user should do next with the tool, or the tool's name.
		/// </summary>
		private string ToolHint(STICKMAN_TOOL_TYPE toolType)
		{
			bool figureTool = toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS || toolType == STICKMAN_TOOL_TYPE.SWITCH
				|| toolType == STICKMAN_TOOL_TYPE.MATRIX || toolType == STICKMAN_TOOL_TYPE.PATH
				|| toolType == STICKMAN_TOOL_TYPE.SELECTING || toolType == STICKMAN_TOOL_TYPE.COLOR_TOOL;
			if (figureTool && SelectedFigure == null)
				return figuresListControl.StickmansListBox.Items.Count == 0 ? Language.Stickman.ADD_FIGURE : Language.Stickman.SELECT_FIGURE;
			if (toolType == STICKMAN_TOOL_TYPE.CAMERA && cameraControl.SelectedCamera == null)
				return m_stickmanDocument.GetCameraes().Length == 0 ? Language.Stickman.ADD_CAMERA : Language.Stickman.SELECT_CAMERA;
			if ((toolType == STICKMAN_TOOL_TYPE.SPEAKER || toolType == STICKMAN_TOOL_TYPE.VOLUME) && SelectedSound == null)
				return m_stickmanDocument.SoundListItems.Count == 0 ? Language.Stickman.ADD_A_SOUND : Language.Stickman.SELECT_A_SOUND;
			if (m_addKeyframeButton.Enabled && toolType != STICKMAN_TOOL_TYPE.SWITCH && toolType != STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
				return Language.Stickman.DOUBLE_CLICK_TO_ADD_KEY;
			switch (toolType)
			{
				case STICKMAN_TOOL_TYPE.MATRIX: return "[" + Language.Common.MATRIX + "]";
				case STICKMAN_TOOL_TYPE.SWITCH: return "[" + Language.Common.SWITCH + "]";
				case STICKMAN_TOOL_TYPE.CONTROL_POINTS: return "[" + Language.Common.CONTROL_POINTS + "]";
				case STICKMAN_TOOL_TYPE.PATH: return "[" + Language.Common.PATH + "]";
				case STICKMAN_TOOL_TYPE.CAMERA: return "[" + Language.Common.CAMERA + "]";
				case STICKMAN_TOOL_TYPE.CAMERA_DESIGN: return "[" + Language.Common.DESIGN_CAMERA + "]";
				case STICKMAN_TOOL_TYPE.SELECTING: return "[" + Language.Common.SELECT + "]";
				case STICKMAN_TOOL_TYPE.COLOR_TOOL: return "[" + Language.Common.COLOR + "]";
				case STICKMAN_TOOL_TYPE.SPEAKER: return "[" + Language.Stickman.SPEAKER_TOOL + "]";
				case STICKMAN_TOOL_TYPE.VOLUME: return "[" + Language.Stickman.VOLUME_TOOL + "]";
			}
			return "";
		}

		private Bitmap ToolImage(STICKMAN_TOOL_TYPE toolType)
		{
			switch (toolType)
			{
				case STICKMAN_TOOL_TYPE.MATRIX: return m_matrixToolImage;
				case STICKMAN_TOOL_TYPE.SWITCH: return m_switchToolImage;
				case STICKMAN_TOOL_TYPE.CONTROL_POINTS: return m_controlPointsToolImage;
				case STICKMAN_TOOL_TYPE.PATH: return m_pathToolImage;
				case STICKMAN_TOOL_TYPE.CAMERA: return m_camToolImage;
				case STICKMAN_TOOL_TYPE.CAMERA_DESIGN: return m_designCamToolImage;
				case STICKMAN_TOOL_TYPE.SELECTING: return m_selectToolImage;
				case STICKMAN_TOOL_TYPE.COLOR_TOOL: return m_colorToolImage;
				case STICKMAN_TOOL_TYPE.SPEAKER: return m_speakerToolImage;
				case STICKMAN_TOOL_TYPE.VOLUME: return m_volumeToolImage;
				case STICKMAN_TOOL_TYPE.DRAWING: return m_drawingToolImage;
			}
			return null;
		}

		/// <summary>
		/// Scale from the 720x576 design size to the back buffer, the same on both axes.
		/// </summary>
		public Matrix ComputeGraphicsScaleTransform()
		{
			Matrix matrix = new Matrix();
			if (m_backBuffer != null)
			{
				RectangleF r = Utils.ComputeRenderRect(m_backBuffer.Width, m_backBuffer.Height, 720, 576);
				float scale = m_backBuffer.Width / r.Width;
				matrix.Scale(scale, scale);
			}
			return matrix;
		}

		#endregion

		#region Document and file commands

		/// <summary>
		/// Starts an empty animation: a fresh document with one camera, the design camera at the
		/// centre of the 720x576 frame, and an empty undo history.
		/// </summary>
		public void InitDocument()
		{
			figuresListControl.StickmansListBox.Items.Clear();
			pointControl.DisplayDocument(null);
			switchControl.DisplayDocument(null);
			toolModeToolbar.RefreshFigure();

			m_designCamera = new MatrixElement();
			m_designCamera.Offset = new PointF(360f, 288f);

			if (m_stickmanDocument != null)
				m_stickmanDocument.CleanUp();
			m_stickmanDocument = new StickmanDocument();
			m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, "cam", true);

			SetDocumentLoaded();
		}

		/// <summary>
		/// Opens an animation file; on failure the open document stays and the reason is shown.
		/// </summary>
		public void Open(string filename)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				StickmanDocument document = new StickmanDocument(filename, renderBox);
				if (m_stickmanDocument != null)
					m_stickmanDocument.CleanUp();
				m_stickmanDocument = document;
				m_filename = filename;
				m_designCamera = new MatrixElement();
				m_designCamera.Offset = new PointF(360f, 288f);
				SetDocumentLoaded();
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Shows a document that has just replaced the old one.
		/// </summary>
		private void SetDocumentLoaded()
		{
			m_undoManager = new UndoManager();
			m_undoManager.AddedUndoAction += new EventHandler(m_undoManager_AddedUndoAction);
			m_oldSelectedFigure = null;
			m_toolManager.EndTool();
			slider.KeyFrames = null;
			m_stickmanDocument.SetFrame(SelectedFrame);

			RefreshFigures();
			RefreshCameraControl();
			RefreshSounds();
			RefreshTitle();
			RefreshSelectedKeyFrames();
		}

		public bool SaveDocument(string filename)
		{
			try
			{
				m_stickmanDocument.Save(filename);
				// The history is cleared only after a successful write, so a failed save still
				// counts as unsaved.
				m_undoManager.Clear();
				return true;
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void newMenuItem_Click(object sender, EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueNew())
			{
				m_filename = null;
				InitDocument();
			}
		}

		private void openMenuItem_Click(object sender, EventArgs e)
		{
			if (m_saveLogicManager.Required_ContinueOpen())
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = Filter;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					Open(dialog.FileName);
			}
		}

		private void saveMenuItem_Click(object sender, EventArgs e)
		{
			m_saveLogicManager.Required_Save();
		}

		private void saveAsMenuItem_Click(object sender, EventArgs e)
		{
			m_saveLogicManager.Required_SaveAs();
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Render size and frame rate of the animation.
		/// </summary>
		private void optionsMenuItem_Click(object sender, EventArgs e)
		{
			IxlaNex.OptionsForm form = new IxlaNex.OptionsForm();
			form.Info = m_stickmanInfo;
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				m_stickmanInfo = form.Info;
				RefreshRenderButtonText();
				RefreshGraphics();
			}
		}

		private void aboutMenuItem_Click(object sender, EventArgs e)
		{
			global::Stickman.AboutForm dialog = new global::Stickman.AboutForm();
			dialog.ShowDialog(this);
		}

		private void StickmanForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Shift and Ctrl presses are forwarded so the mouse commands show the modifier state.
			if (e.KeyCode == Keys.ShiftKey)
				m_mouseCommands.ShiftDown();
			if (e.KeyCode == Keys.ControlKey)
				m_mouseCommands.CtrlDown();
		}

		private void StickmanForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing waits for a preview to stop; unsaved changes may still cancel it.
			if (m_preview || m_render)
				e.Cancel = true;
			else if (m_saveLogicManager.Required_CancelClose())
				e.Cancel = true;
			else
			{
				m_stickmanDocument.CleanUp();
				Pictures.Close();
			}
		}

		#endregion
	}
}
