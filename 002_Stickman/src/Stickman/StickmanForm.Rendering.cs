/*
 * Paints the editor's 720×576 canvas and handles the preview, key-frame, enable/disable and close
 * events of StickmanForm. renderBox_Paint renders the animation into the shared m_backBuffer and
 * m_maskBuffer bitmaps through a RenderAnimationHelper. It then draws tool output, camera frames,
 * letterbox shading, a time label, tool hints, a mouse indicator, a snapshot and a thumbnail of
 * the selected figure onto the same GDIGraphics before copying the buffer to renderBox. The
 * preview button starts Preview on a separate CultureThread, and InvokeEnableControls moves
 * control toggling onto the UI thread when called from elsewhere. Closing is refused while
 * m_render or m_preview is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using Pririnia;
using IxlaNex;
using IxlaNex.Dialogs;
using ImageLib;

namespace Stickman
{
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp
	{
        /// <summary>
        /// Builds the whole frame in the back buffer, with the scene first and every overlay drawn
        /// later on top of it, then blits the result to the control. m_isPainting is true from the
        /// first render step until the final copy is done.
        /// </summary>
        private void renderBox_Paint(object sender, PaintEventArgs e)
        {
            // While a final render is running, the canvas only shows a centred grey "Rendering..."
            // message. The method returns before m_isPainting is set, so that flag stays untouched
            // in this case.
            if (m_isRendering)
            {
                e.Graphics.Clear(Color.White);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                e.Graphics.DrawString(Language.Stickman.RENDERING + "...", this.Font, Brushes.Gray, renderBox.Width / 2f, renderBox.Height / 2f, format);
                return;
            }

            m_isPainting = true;

            // This camera transform for the selected frame is used later for the tool manager
            // setup and the camera frame polygons. The overlays that sit on the rendered scene use
            // the renderer's own transform from tmpCameraTransform instead.
            Matrix cameraTransform = this.CurrentCamera(this.SelectedFrame);


            // The buffers are created once at the fixed 720×576 work size and reused on every
            // paint. Every later coordinate in this method assumes that size.
            if (m_backBuffer == null)
            {
                m_backBuffer = new Bitmap(720, 576, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                m_maskBuffer = new Bitmap(720, 576, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }


            StickmanDocument stickmanDoc = this.StickmanDocument;
            GDIGraphics gfx = null;
            Matrix tmpCameraTransform = new Matrix();

            int previewFrame = SelectedFrame;

            // The selected figure is shown on its own when the form is not previewing and either
            // the selection view is active with a tool other than SELECT, or a parent container is
            // being previewed. For example, in SELECTION view with the MATRIX tool and no preview,
            // this is true.
            bool selectionPreview = !m_preview && ((m_view == StickmanForm.VIEW.SELECTION && this.ToolType != STICKMAN_TOOL_TYPE.SELECT) || (m_previewContainer != null));

            RenderAnimationHelper renderer = new RenderAnimationHelper();

            // Isolated rendering is skipped while a tool operation is in progress. During a drag
            // the else-branch redraws at the tool's current time instead.
            if (selectionPreview && !m_toolManager.IsDoingSomething)
            {
                int frame = SelectedFrame;

                string selectedFigure = this.SelectedFigure;

                // With a preview container set, only the parent figure (m_selectedParent) is
                // rendered, on white, at the selected frame.
                if (m_previewContainer != null)
                {
                    selectedFigure = m_selectedParent;
                    renderer = new RenderAnimationHelper();
                    renderer.Step1_SetAnimation(this.StickmanDocument);
                    renderer.Step2_SetLowQuality();
                    renderer.Step3_SetResolution(720, 576);
                    renderer.Step4_SetBitmaps(m_backBuffer, m_maskBuffer);
                    renderer.Step5_SetBackColor(System.Drawing.Color.White);
                    renderer.Step6_RenderFigure(selectedFigure);
                    renderer.Step7_SetFrame(SelectedFrame);
                    renderer.Step8_SetCameraTransform(CurrentCamera(frame));
                    renderer.Step9_Render();
                }
                else
                {
                    // The previous frame (frame - 1) is rendered on black and the buffer is then
                    // inverted. The second pass below draws the current frame over that result
                    // without clearing it, so the previous pose shows beneath the current one.
                    renderer.Step1_SetAnimation(this.StickmanDocument);
                    renderer.Step2_SetLowQuality();
                    renderer.Step3_SetResolution(720, 576);
                    renderer.Step4_SetBitmaps(m_backBuffer, m_maskBuffer);
                    renderer.Step5_SetBackColor(System.Drawing.Color.Black);
                    renderer.Step6_RenderFigure(selectedFigure);
                    renderer.Step7_SetFrame(frame - 1);
                    renderer.Step8_SetCameraTransform(CurrentCamera(frame));
                    renderer.Step9_Render();

                    ImageProcessing.Invert(this.m_backBuffer, 1f);

                    // A fresh helper is used for the second pass. Step5_SetUseCurrentBackColor
                    // keeps the inverted image as the background instead of filling it with a new
                    // colour.
                    renderer = new RenderAnimationHelper();
                    renderer.Step1_SetAnimation(this.StickmanDocument);
                    renderer.Step2_SetLowQuality();
                    renderer.Step3_SetResolution(720, 576);
                    renderer.Step4_SetBitmaps(m_backBuffer, m_maskBuffer);
                    renderer.Step5_SetUseCurrentBackColor();
                    renderer.Step6_RenderFigure(selectedFigure);
                    renderer.Step7_SetFrame(SelectedFrame);
                    renderer.Step8_SetCameraTransform(CurrentCamera(frame));
                    renderer.Step9_Render();
                }

            }
            else
            {
                // This is the normal path, using the control's back colour. It draws all figures
                // unless selectionPreview is set, which here only happens while a tool is busy.
                renderer.Step1_SetAnimation(this.StickmanDocument);
                renderer.Step2_SetLowQuality();
                renderer.Step3_SetResolution(720, 576);
                renderer.Step4_SetBitmaps(m_backBuffer, m_maskBuffer);
                renderer.Step5_SetBackColor(this.renderBox.BackColor);
                if (selectionPreview) renderer.Step6_RenderFigure(this.SelectedFigure);
                else renderer.Step6_RenderAllFigures();
                // While a tool is dragging, the tool's current time is rendered, so edits show
                // before they are stored at SelectedFrame.
                if (m_toolManager.IsDoingSomething) renderer.Step7_SetUseCurrentTime();
                else renderer.Step7_SetFrame(SelectedFrame);
                renderer.Step8_SetCameraTransform(CurrentCamera(previewFrame));
                renderer.Step9_Render();
            }

            // Every overlay from here on draws through this GDIGraphics, which targets
            // m_backBuffer, using the camera transform the renderer actually applied.
            gfx = renderer.GetGDIGraphics();
            tmpCameraTransform = renderer.GetCameraTransform();
            
            // Reference points are drawn in the selected camera's own colour, looked up by name in
            // CameraFrameManagers.
            if (!m_isRendering && this.drawReferencePointsMenuItem.Checked && cameraControl.SelectedCamera != null)
                Utils.DrawCameraReferencePoints(gfx.Graphics, tmpCameraTransform, ((CameraFrameManager)stickmanDoc.CameraFrameManagers[cameraControl.SelectedCamera]).Color, renderBox);

            STICKMAN_TOOL_TYPE toolType = this.ToolType;

            // The tool manager is set up in the helper's numbered step order with the design
            // camera transform, so the tool matrix matches what the user sees before
            // m_toolManager.Draw is called.
            SetupToolManagerHelper setupToolHelper = new SetupToolManagerHelper();
            setupToolHelper.Step1_SetControl(this.renderBox);
            setupToolHelper.Step2_SetStickmanToolType(toolType);
            setupToolHelper.Step3_SetStickman(this);
            setupToolHelper.Step4_SetCameraTransform(cameraTransform);
            setupToolHelper.Step5_SetWorkAreaFitStandardSize();
            setupToolHelper.Step6_SetToolMatrix(m_toolManager);

            m_toolManager.Draw(gfx);

            string tmpParent = m_selectedParent;
            string tmpContainer = m_previewContainer;
            string tmpFigure = this.SelectedFigure;

            // When a parent container is being previewed for the selected figure, a radius-100
            // circle is drawn at the container's origin. The connection is computed for a single
            // frame (from frame to frame), and the circle goes through the camera and container
            // matrices.
            if (tmpParent != null && tmpContainer != null && tmpFigure != null)
            {
                int frame = SelectedFrame;

                ParentConnection tmpConnection = new ParentConnection(tmpParent, tmpContainer, frame);
                Matrix container = stickmanDoc.ParentGraph.ComputeConnection(stickmanDoc, tmpConnection, frame, frame);
                Matrix tmpMatrix = gfx.GetTransform(this);
                gfx.MultiplyTransform(this, tmpCameraTransform);
                gfx.MultiplyTransform(this, container);
                gfx.DrawEllipse(this, Pens.Black, -100, -100, 200, 200);
                // The saved transform is restored so that the later overlays are not drawn in the
                // container's space.
                gfx.SetTransform(this, tmpMatrix);
            }

            #region Draw Camera Frames
            // Camera outlines are hidden while the camera tool is active, presumably because that
            // tool draws its own. Each camera with a key at the selected frame is outlined in its
            // colour at alpha 100.
            if (toolType != STICKMAN_TOOL_TYPE.CAMERA)
            {
                foreach (CameraFrameManager cameraFramesManager in stickmanDoc.CameraFrameManagers.Values)
                {
                    MatrixElement frame = cameraFramesManager.CameraAt(SelectedFrame);

                    Pen pen = new Pen(Color.FromArgb(100, cameraFramesManager.Color), 2);

                    if (frame != null)
                    {
                        // The corners of the 720×576 frame are mapped into the camera's child
                        // space and then through the design camera transform. This gives the area
                        // that camera would show, as seen in the editor.
                        PointF[] points = new PointF[]{
					new PointF(0, 0),
					new PointF(720, 0), 
					new PointF(720, 576),
					new PointF(0, 576)
				};

                        foreach (int i in new int[] { 0, 1, 2, 3 })
                        {
                            points[i] = frame.PointToChild(points[i]);
                        }

                        cameraTransform.TransformPoints(points);

                        gfx.DrawPolygon(this, pen, points);
                    }
                }
            }
            #endregion


            // Four semi-transparent bands (alpha 50) darken the area outside renderRect, the part
            // of the canvas that falls outside the output aspect ratio. The bottom and right bands
            // use half of the leftover height and width as their size.
            Color overlayColor = Color.FromArgb(50, 0, 0, 0);
            SolidBrush overlayBrush = new SolidBrush(overlayColor);
            RectangleF renderRect = Utils.ComputeRenderRect(m_stickmanInfo.RenderWidth, m_stickmanInfo.RenderHeight, 720, 576);

            gfx.FillRectangle(this, overlayBrush, new RectangleF(0, 0, 720, renderRect.Y));
            gfx.FillRectangle(this, overlayBrush, new RectangleF(0, renderRect.Y + renderRect.Height, 720, (576 - renderRect.Height) / 2));
            gfx.FillRectangle(this, overlayBrush, new RectangleF(0, 0, renderRect.X, renderRect.Height));
            gfx.FillRectangle(this, overlayBrush, new RectangleF(renderRect.X + renderRect.Width, 0, (720 - renderRect.Width) / 2, renderRect.Height));

            // The status label is right-aligned against x = 670 - 10 = 660, at the top of the
            // canvas. The tool icons are drawn at curPos itself.
            PointF curPos = new PointF(670, 0);
            Brush brush = new SolidBrush(Color.FromArgb(255, Color.Black));
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Far;

            int oldLength = 0;

            // The frame number is converted to milliseconds and then to ticks, at 10,000 ticks per
            // millisecond. For example, frame 50 at 25 fps gives 2.0 s, 2000 ms and 20,000,000
            // ticks, shown as "000:02:000".
            double currentTime = ((double)SelectedFrame) / m_stickmanInfo.FramesPerSecond;
            System.TimeSpan span = new System.TimeSpan((long)(currentTime * 1000) * 10000);
            string camName = SelectedRenderCamera;

            // When no render camera is selected, the label names the design camera instead.
            if (camName == null) camName = Language.Stickman.DESIGN_CAMERA;

            string timeDescription = camName + " - " + SelectedFrame.ToString().PadLeft(6, '0') + " - " 
                + span.Minutes.ToString().PadLeft(3, '0') + ":" + span.Seconds.ToString().PadLeft(2, '0')
                + ":" + span.Milliseconds.ToString().PadLeft(3, '0');

            // The black background box starts 10 px left of the measured text and is length + 30
            // wide, so it runs past the text on the right.
            int length = (int)gfx.Graphics.MeasureString(timeDescription, this.renderBox.Font).Width;

            gfx.FillRectangle(this, brush, new RectangleF(curPos.X - length - 10, curPos.Y + 5, length + 30, this.renderBox.Font.Height));
            gfx.Graphics.DrawString(timeDescription, this.renderBox.Font, Brushes.White, curPos.X - 10, curPos.Y + 5, sf);
            // oldLength keeps the label's width so that the second-line info boxes below start at
            // the same left edge.
            oldLength = length;


            // Tool hints, the mouse indicator and the snapshot are only drawn outside preview
            // playback.
            if (!m_preview)
            {
                string text = "";
                switch (toolType)
                {
                    case STICKMAN_TOOL_TYPE.CONTROL_POINTS:
                    case STICKMAN_TOOL_TYPE.SWITCH:
                    case STICKMAN_TOOL_TYPE.MATRIX:
                    case STICKMAN_TOOL_TYPE.PATH:
                        {
                            // The hint text follows the state: with no figures it asks the user to
                            // add one, with figures but none selected it asks the user to select
                            // one. Otherwise it suggests double-clicking to add a key, but only
                            // for non-switch tools while adding is enabled and the slider is
                            // visible.
                            if (this.SelectedFigure == null)
                            {
                                if (this.figuresListControl.StickmansListBox.Items.Count == 0)
                                    text = Language.Stickman.ADD_FIGURE;
                                else
                                    text = Language.Stickman.SELECT_FIGURE;
                            }
                            else if (m_addKeyframeButton.Enabled && slider.Visible && toolType != STICKMAN_TOOL_TYPE.SWITCH)
                                text = Language.Stickman.DOUBLE_CLICK_TO_ADD_KEY;

                            if (toolType == STICKMAN_TOOL_TYPE.MATRIX)
                            {
                                gfx.DrawImage(this, m_matrixToolImage, curPos.X, curPos.Y);
                                // The bracketed tool name is a fallback and is used only when no
                                // hint was chosen above.
                                if (text == "") text = "[" + Language.Common.MATRIX + "]";
                            }
                            else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
                            {
                                gfx.DrawImage(this, m_switchToolImage, curPos.X, curPos.Y);
                                if (text == "") text = "[" + Language.Common.SWITCH + "]";

                                // The switch's ShowIndex is shown on a second line, one font
                                // height lower. The cast is guarded because the tool manager may
                                // hold a different tool at this moment.
                                if (m_toolManager.Tool is SwitchTool)
                                {
                                    SwitchTool tmpTool = (SwitchTool)m_toolManager.Tool;
                                    SwitchElement tmpSwitch = tmpTool.Switch;

                                    string switchDesc = Language.Stickman.SWITCH_SHOW_INDEX + ": " + tmpSwitch.ShowIndex;

                                    int switchLength = (int)gfx.Graphics.MeasureString(switchDesc, this.renderBox.Font).Width;

                                    gfx.FillRectangle(this, brush, new RectangleF(curPos.X - oldLength - 10, curPos.Y + this.renderBox.Font.Height + 5, switchLength, this.renderBox.Font.Height));
                                    gfx.Graphics.DrawString(switchDesc, this.renderBox.Font, Brushes.White, curPos.X - oldLength - 10, curPos.Y + this.renderBox.Font.Height + 5);
                                }
                            }
                            else if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
                            {
                                gfx.DrawImage(this, m_controlPointsToolImage, curPos.X, curPos.Y);
                                if (text == "") text = "[" + Language.Common.CONTROL_POINTS + "]";

                                if (m_toolManager.Tool is ControlPointsTool)
                                {
                                    ControlPointsTool tool = (ControlPointsTool)m_toolManager.Tool;

                                    // EstimatePose may return null. In that case no pose line is
                                    // drawn.
                                    string pose = tool.EstimatePose();

                                    if (pose != null)
                                    {
                                        StringFormat sf2 = new StringFormat();
                                        sf2.Alignment = StringAlignment.Near;

                                        string poseText = Language.Stickman.ESTIMATED_POSE + ": " + pose;

                                        int poseLength = (int)gfx.Graphics.MeasureString(poseText, this.renderBox.Font).Width;
                                        gfx.FillRectangle(this, brush, new RectangleF(curPos.X - oldLength - 10, curPos.Y + this.renderBox.Font.Height + 5, poseLength, this.renderBox.Font.Height));
                                        gfx.Graphics.DrawString(poseText, this.renderBox.Font, Brushes.White, curPos.X - oldLength - 10, curPos.Y + this.renderBox.Font.Height + 5, sf2);

                                    }
                                }
                            }
                            else if (toolType == STICKMAN_TOOL_TYPE.PATH)
                            {
                                if (text == "") text = "[" + Language.Common.PATH + "]";
                                gfx.DrawImage(this, m_pathToolImage, curPos.X, curPos.Y);
                            }

                            break;
                        }
                    case STICKMAN_TOOL_TYPE.CAMERA:
                        {
                            // For the camera tool, the hint depends on whether any camera exists
                            // and whether one is selected, and only then on whether a key can be
                            // added.
                            if (cameraControl.SelectedCamera == null)
                            {
                                if (stickmanDoc.CameraFrameManagers.Count == 0)
                                    text = Language.Stickman.ADD_CAMERA;
                                else
                                    text = Language.Stickman.SELECT_CAMERA;
                            }
                            else if (m_addKeyframeButton.Enabled)
                                text = Language.Stickman.DOUBLE_CLICK_TO_ADD_KEY;
                            else
                                text = "[" + Language.Common.CAMERA + "]";

                            gfx.DrawImage(this, m_camToolImage, curPos.X, curPos.Y);
                            break;
                        }
                    case STICKMAN_TOOL_TYPE.DESIGN_CAMERA:
                        {
                            text = "[" + Language.Common.DESIGN_CAMERA + "]";
                            gfx.DrawImage(this, m_designCamToolImage, curPos.X, curPos.Y);
                            break;
                        }
                    case STICKMAN_TOOL_TYPE.SELECT:
                        {
                            if (this.SelectedFigure == null)
                            {
                                if (this.figuresListControl.StickmansListBox.Items.Count == 0)
                                    text = Language.Stickman.ADD_FIGURE;
                                else
                                    text = Language.Stickman.SELECT_FIGURE;
                            }
                            else
                                text = "[" + Language.Common.SELECT + "]";

                            gfx.DrawImage(this, m_selectToolImage, curPos.X, curPos.Y);
                            break;
                        }
                    case STICKMAN_TOOL_TYPE.COLOR:
                        {
                            // Unlike the select tool, the colour tool falls back to its own name
                            // when figures exist but none is selected.
                            if (this.SelectedFigure == null)
                            {
                                if (this.figuresListControl.StickmansListBox.Items.Count == 0)
                                    text = Language.Stickman.ADD_FIGURE;
                                else
                                    text = "[" + Language.Common.COLOR + "]";
                            }
                            else
                                text = "[" + Language.Common.COLOR + "]";

                            gfx.DrawImage(this, m_colorToolImage, curPos.X, curPos.Y);
                            break;
                        }
                    case STICKMAN_TOOL_TYPE.SPEAKER:
                    case STICKMAN_TOOL_TYPE.VOLUME:
                        {
                            // The sound tools check the document's sound list, not the figure
                            // list.
                            if (this.SelectedSound == null)
                            {
                                if (stickmanDoc.SoundListItems.Count == 0)
                                    text = Language.Stickman.ADD_A_SOUND;
                                else
                                    text = Language.Stickman.SELECT_A_SOUND;
                            }
                            else
                            {
                                if (toolType == STICKMAN_TOOL_TYPE.SPEAKER)
                                    text = "[" + Language.Stickman.SPEAKER_TOOL + "]";
                                else if (toolType == STICKMAN_TOOL_TYPE.VOLUME)
                                    text = "[" + Language.Stickman.VOLUME_TOOL + "]";
                            }

                            if (toolType == STICKMAN_TOOL_TYPE.SPEAKER)
                                gfx.DrawImage(this, m_speakerToolImage, curPos.X, curPos.Y);
                            else if (toolType == STICKMAN_TOOL_TYPE.VOLUME)
                                gfx.DrawImage(this, m_volumeToolImage, curPos.X, curPos.Y);

                            break;
                        }
                }
                StringFormat sf3 = new StringFormat();
                sf3.Alignment = StringAlignment.Far;

                // The hint is right-aligned at (710, 50), under the tool icon.
                gfx.Graphics.DrawString(text, this.renderBox.Font, System.Drawing.Brushes.Gray, curPos.X + 40, curPos.Y + 50, sf3);

                // The orange disc is centred on the canvas's bottom-right corner, so only a
                // quarter of it is visible. Its radius is 50, or 100 when m_showMouse is set: for
                // example, size 100 gives a bounding box starting at (620, 476), 200 px wide.
                int mouseSize = 50;

                if (m_showMouse)
                    mouseSize *= 2;

                gfx.FillEllipse(this, new System.Drawing.SolidBrush(Color.FromArgb(255, 174, 0)), 720 - mouseSize, 576 - mouseSize, mouseSize * 2, mouseSize * 2);
                gfx.DrawEllipse(this, new System.Drawing.Pen(Color.Yellow, 2), 720 - mouseSize, 576 - mouseSize, mouseSize * 2, mouseSize * 2);
                    
                    
                if (m_showMouse)
                {

                    PointF mousePos = new PointF(690, 546);
                    // The mouse glyph is drawn in a translated space, and the exact opposite
                    // translation afterwards restores the transform.
                    gfx.TranslateTransform(this, mousePos.X, mousePos.Y);

                    m_mouse.Draw(gfx);


                    gfx.TranslateTransform(this, -mousePos.X, -mousePos.Y);

                    string tmpStr = "";
                    if (this.m_shiftDown) tmpStr += Language.Common.SHIFT;
                    // When both modifiers are down, the text becomes CTRL, a "+" and a line break,
                    // then SHIFT, stacked on two lines.
                    if (this.m_ctrlDown)
                        if (tmpStr == "") tmpStr += Language.Common.CTRL;
                        else tmpStr = Language.Common.CTRL + " + \r\n" + tmpStr;

                    if (tmpStr != "")
                        gfx.Graphics.DrawString(tmpStr, new Font("Verdana", 10, FontStyle.Bold),
                            Brushes.Black, mousePos.X - 20, mousePos.Y - 10);

                }


                //Snapshot
                PointF snapshotOffset = this.SnapshotOffset;

                // The snapshot is drawn at SnapshotOffset with the same translate-and-undo pattern
                // as the mouse glyph.
                if (m_snapshot != null)
                {
                    gfx.TranslateTransform(this, snapshotOffset.X, snapshotOffset.Y);
                    m_snapshot.Draw(gfx);
                    gfx.TranslateTransform(this, -snapshotOffset.X, -snapshotOffset.Y);
                }

            }

            #region SelectionFigure

            // A small thumbnail of the selected figure is drawn inside a radius-50 disc at the
            // canvas origin. PenFactor 0.2 thins the strokes so they suit the 0.1 scale.
            if (!m_preview && this.SelectedFigure != null)
            {
                Matrix viewTransform = new Matrix();
                viewTransform.Translate(25, 25);
                viewTransform.Scale(0.1f, 0.1f);

                gfx.PenFactor = 0.2f;

                string figureContainer = this.SelectedFigure;

                // The transform is saved before clipping and scaling so that the yellow rim is
                // drawn in unscaled space after EndRegion.
                Matrix tmpTransform = gfx.GetTransform(this);

                gfx.FillEllipse(this, new System.Drawing.SolidBrush(Color.FromArgb(255, 174, 0)), -50, -50, 100, 100);

                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(-50, -50, 100, 100);
                Region something = new Region(path);
                // BeginRegion clips the figure to the disc path, and EndRegion must follow before
                // the transform is restored.
                gfx.BeginRegion(this, something);

                gfx.TranslateTransform(this, 25, 25);
                gfx.ScaleTransform(this, 0.1f, 0.1f);

                // The figure is looked up by name and cast to StickmanListItem. It is then drawn
                // with its own placement matrix through its draw order manager.
                StickmanListItem tmpSli = (StickmanListItem)stickmanDoc.StickmanListItems[figureContainer];
                gfx.MultiplyTransform(this, tmpSli.Doc.Placement.Matrix);
                tmpSli.Doc.DrawOrderManager.Draw(gfx);

                gfx.EndRegion(this);
                gfx.SetTransform(this, tmpTransform);
                gfx.DrawEllipse(this, new System.Drawing.Pen(Color.Yellow, 2), -50, -50, 100, 100);
            }

            #endregion

            // The finished back buffer is copied to the control, with black used as the back
            // colour.
            RenderPictureHelper rph = new RenderPictureHelper();
            rph.Step1_SetPicture(m_backBuffer);
            rph.Step2_SetControl(this.renderBox);
            rph.Step3_SetOutput(e.Graphics);
            rph.Step4_SetBackColor(Color.Black);
            rph.Step5_Render();

            m_isPainting = false;
        }
		
        /// <summary>
        /// Draws the document at a given frame under that frame's camera and then restores the
        /// caller's transform. The transform is cloned first, so the later MultiplyTransform call
        /// does not change the saved copy.
        /// </summary>
        private void Render(IGraphics r, float currentFrame)
        {
            Matrix currentMatrix = r.GetTransform(this).Clone();
            Matrix cameraTransform = this.CurrentCamera(currentFrame);
			
            r.MultiplyTransform(this, cameraTransform);
			
            // Time is derived with a fixed 25 frames per second. For example, frame 50 gives Time
            // 2.0.
            r.Time = ((float)currentFrame) / 25.0f;
			
            StickmanDocument.DrawOrderGraph.Draw(r, currentFrame);
			
            r.SetTransform(this, currentMatrix);
        }

        private void m_addKeyFrameButton_Click(object sender, EventArgs e)
        {
            AddKeyFrameAction.AddKeyFrame(this);
        }

        #region IStickman Members

        /// <summary>
        /// Pushes SelectedFrame into the document as a float before RefreshSelectedFrame, so the
        /// refresh sees the document at the new frame.
        /// </summary>
        public void CurrentFrameChanged()
        {
            int currentFrame = this.SelectedFrame;

            this.StickmanDocument.SetFrame((float)currentFrame);

            RefreshSelectedFrame();
        }

        #endregion

        private void slider_CurrentFrameChanged(object sender, EventArgs evt)
        {
            CurrentFrameChanged();
        }
		
        /// <summary>
        /// The 0.3 s check ignores repeated clicks. A negative delta (the clock moved backwards) is
        /// not ignored.
        /// </summary>
        private void m_previewButton_Click(object sender, EventArgs e)
        {
            // om man klickar på preview-knappen flera gånger i rad så startas denna metod
            // många gånger och svarsfrekvensen minskar drastiskt.
            double deltaTime = System.DateTime.Now.Subtract(m_lastClickTime).TotalSeconds;
            if (deltaTime < 0.3 && deltaTime > 0)
                return;
			
            m_lastClickTime = System.DateTime.Now;
			
            // When neither a preview nor a render is running, a new thread runs Preview. Otherwise
            // the click clears m_runPreview and m_render, which acts as the stop request.
            if (!m_preview && !m_render)
            {
                m_runPreview = true;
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
        /// The UI must be changed on its own thread. Invoke is synchronous, so a caller on another
        /// thread waits until EnableControls has finished.
        /// </summary>
        private void InvokeEnableControls(bool enabled)
        {
            if (this.InvokeRequired)
            {
                InvokeEnableControlsDelegate d = new InvokeEnableControlsDelegate(this.EnableControls);
                object[] o = { enabled };
                Invoke(d, o);
            }
            else
                EnableControls(enabled);
        }

        /// <summary>
        /// Sets the same enabled state on every editing control, menu and toolbar.
        /// </summary>
        private void EnableControls(bool enabled)
        {
            m_addKeyframeButton.Enabled = enabled;
            m_deleteKeyframeButton.Enabled = enabled;
            figuresListControl.Enabled = enabled;

            this.m_renderTimelineButton.Enabled = enabled;
            this.m_renderFromBeginningButton.Enabled = enabled;
            this.m_renderAdvancedButton.Enabled = enabled;
            this.m_renderEasyButton.Enabled = enabled;

            this.m_nextFrameButton.Enabled = enabled;
            slider.Enabled = enabled;
            parentControl.Enabled = enabled;
            drawOrderGraphControl.Enabled = enabled;
            cameraControl.Enabled = enabled;
            offsetControl.Enabled = enabled;
            startFrameNumeric.Enabled = enabled;
            endFrameNumeric.Enabled = enabled;
            fileMenuItem.Enabled = enabled;
            editMenuItem.Enabled = enabled;
            actionsTimeLineMenuItem.Enabled = enabled;
            actionsFigureMenuItem.Enabled = enabled;
            actionsAnimationMenuItem.Enabled = enabled;
            actionsCameraMenuItem.Enabled = enabled;
            viewMenuItem.Enabled = enabled;
            toolsMenuItem.Enabled = enabled;
            helpMenuItem.Enabled = enabled;
            packageMenuItem.Enabled = enabled;
            switchTimeLineButton.Enabled = enabled;
            controlPointsFrameControl.Enabled = enabled;
            switchFrameControl.Enabled = enabled;
            cameraFrameControl.Enabled = enabled;
            toolModeToolbar.Enabled = enabled;
            stickmanToolbar.Enabled = enabled;
			
            // On enabling, RefreshKeyFrameEnable runs last so the keyframe buttons follow the
            // current state instead of staying blanket-enabled.
            if (enabled == true)
                RefreshKeyFrameEnable();
        }
		
        private void m_deleteKeyFrameButton_Click(object sender, EventArgs e)
        {
            DeleteKeyFrameAction.DeleteSelectedKeyFrame(this);
        }

        private void StickmanForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while rendering or previewing, and also when the save logic asks
            // to cancel. Only an accepted close cleans up the document and closes Pictures.
            if (m_render || m_preview)
                e.Cancel = true;
            else if (m_saveLogicManager.Required_CancelClose())
                e.Cancel = true;
            else				
            {
                this.StickmanDocument.CleanUp();
                Pictures.Close();
            }
        }

            private void figuresListControl_AddFigure(object sender, System.EventArgs e)
            {
                AddFigureAction.AddPackageFigure(this);
            }

            /// <summary>
            /// Renders the inclusive frame range of the preview window. For example, PreviewStart
            /// 10 and PreviewLength 5 give frames 10 to 14.
            /// </summary>
            private void m_renderTimelineButton_Click(object sender, System.EventArgs e)
            {
                Render(this.PreviewStart, this.PreviewStart + this.PreviewLength - 1);
            }
	}
}
