/*
 * Static refresh routines that bring the editor's controls in line with the StickmanDocument and
 * the current selection. Several call each other: RefreshSelectedFigure runs RefreshControlData,
 * which runs RefreshCanvasDrawOrder and RefreshSelectedKeyFrames. Both key frame refreshes end
 * with RefreshSlider. RefreshRenderButtonText differs from the rest in that it writes the render
 * size into StickmanInfo.
 */
using System.Windows.Forms;

namespace IxlaNex
{
    public class StickmanRefresh
    {
		/// <summary>
		/// Lighter than RefreshSelectedKeyFrames: the frame control reloads with false instead of
		/// true, and the visibility of the tool controls is not touched.
		/// </summary>
		public static void RefreshSelectedKeyFramesFast(IStickman app)
        {
            FrameControl frameControl = app.FrameControl;
            frameControl.RefreshData(false);
            int frame = app.SelectedFrame;
			
            IFrameManager manager = app.SelectedFrameManager;

            if (manager != null)
            {
                KeyFrameCollection keyFrames = manager.KeyFrames;

                // Only when the selected manager has a key frame at the selected frame is that
                // frame selected, redrawn and scrolled into view.
                if (keyFrames != null && keyFrames[frame] != null)
                {
                    app.SelectFrame(false);
					
                    frameControl.RefreshFrame(frame);
                    frameControl.NavigateToSelection();
                }
            }
            frameControl.Refresh();
			
            RefreshSlider(app);
        }
		
        public static void RefreshSelectedKeyFrames(IStickman app)
        {
            string figure = app.SelectedFigure;
            STICKMAN_TOOL_TYPE toolType = app.ToolType;
            StickmanDocument doc = app.StickmanDocument;

            FrameControl frameControl = app.FrameControl;
            PointControl pointControl = app.StickmanToolbar.PointControl;
            SwitchControl switchControl = app.StickmanToolbar.SwitchControl;
            VolumeControl volumeControl = app.StickmanToolbar.VolumeControl;
            
            // The volume control shows only for the VOLUME tool with a sound selected, and its
            // Visible is assigned only when it differs.
            bool showVolumeFrame =
            toolType == STICKMAN_TOOL_TYPE.VOLUME && app.SelectedSound != null;
            if (volumeControl.Visible != showVolumeFrame)
                volumeControl.Visible = showVolumeFrame;

            // The point and switch controls show only for their own tool type.
            if (toolType != STICKMAN_TOOL_TYPE.CONTROL_POINTS)
                pointControl.Visible = false;
            else
                pointControl.Visible = true;
            if (toolType != STICKMAN_TOOL_TYPE.SWITCH)
                switchControl.Visible = false;
            else
                switchControl.Visible = true;
            
            if (app.IsQuarinoActive)
                toolType = STICKMAN_TOOL_TYPE.QUARINO;
                
            frameControl.RefreshData(true);
            app.SelectFrame(false);

            // Without a selected figure, the offset control keeps its previous relation info.
            if (figure != null)
            {
                app.OffsetControl.RelationInfo = new RelationInfoCollection(figure, app.StickmanDocument.ParentGraph, app.StickmanDocument.DrawOrderGraph);
            }

            app.RefreshKeyFrameEnable();

            RefreshSlider(app);
        }

        public static void RefreshSelectedFigure(IStickman app)
        {
            app.RefreshParentControl();
            RefreshControlData(app);
            RefreshAnimationInfo(app);
        }

        public static void RefreshFigures(IStickman app)
        {
            app.FiguresListControl.RefreshData();
        }

        /// <summary>
        /// Shows the selected figure's QuarinoDocument in the point and switch controls, or clears
        /// both with null, then refreshes the draw order and key frames.
        /// </summary>
        private static void RefreshControlData(IStickman app)
        {
            string figure = app.SelectedFigure;
            if (figure != null)
            {
                QuarinoDocument doc = app.QuarinoDocument;
                app.StickmanToolbar.PointControl.DisplayDocument(doc);
                app.StickmanToolbar.SwitchControl.DisplayDocument(doc);
            }
            else
            {
                app.StickmanToolbar.PointControl.DisplayDocument(null);
                app.StickmanToolbar.SwitchControl.DisplayDocument(null);
            }
            
            RefreshCanvasDrawOrder(app);
            RefreshSelectedKeyFrames(app);
        }

        public static void RefreshSlider(IStickman app)
        {
            app.OffsetControl.Refresh();
        }

        public static void RefreshToolbar(IStickman app)
        {
            app.ToolModeToolbar.RefreshFigure();
        }

        public static void RefreshSounds(IStickman app)
        {
            app.StickmanToolbar.SoundListControl.RefreshData();
        }

        public static void RefreshCameraControl(IStickman app)
        {
            app.StickmanToolbar.CameraControl.RefreshData();
        }

        public static void RefreshAnimationInfo(IStickman app)
        {
            app.AnimationInfoControl.UpdateAnimationInfo(true);
            app.RefreshStartEndOfAnimation();
            app.StickmanToolbar.gameInfoControl.RefreshData();
            RefreshRenderButtonText(app);
            app.RefreshGraphics();
        }
		
		public static void RefreshCanvasDrawOrder(IStickman app)
		{
			 app.StickmanToolbar.drawingToolControl.RefreshData();
		}

        /// <summary>
        /// Sets the render size from the animation type: SMALL_MOVIE gives 400 by 300 and CINEMA
        /// gives 640 by 360; other types or a null document leave it unchanged.
        /// </summary>
        public static void RefreshRenderButtonText(IStickman app)
        {
            StickmanDocument doc = app.StickmanDocument;
            StickmanRenderInfo rInfo = app.StickmanInfo;
            if (doc != null)
            {
                AnimationInfo info = doc.AnimationInfo;

                if (info.AnimationType == AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE)
                {
                    rInfo.RenderWidth = 400;
                    rInfo.RenderHeight = 300;
                    return;
                }

                if (info.AnimationType == AnimationInfo.ANIMATION_TYPE.CINEMA)
                {
                    rInfo.RenderWidth = 640;
                    rInfo.RenderHeight = 360;
                    return;
                }
            }
        }

        public static void RefreshTitle(IStickman app)
        {
            // Copies Title into the window text, then reapplies the render size.
            app.Text = app.Title;
            RefreshRenderButtonText(app);
        }
		
        public static void RefreshDrawOrder(IStickman app)
        {
            int frame = app.SelectedFrame;

            // The draw order view is built for the selected frame.
            app.DrawOrderGraphControl.RefreshData(app, app.StickmanDocument.DrawOrderGraph, frame);
        }
        
        public static void RefreshSelectedFrame(IStickman app)
        {
			app.RefreshSelectedTool();
            app.RefreshParentControl();
            RefreshDrawOrder(app);
			app.RefreshKeyFrameEnable();
        }
        
        /// <summary>
        /// Refreshes after a draw operation change in this order: draw order view, graphics, then
        /// slider.
        /// </summary>
        public static void RefreshDrawOperation(IStickman app)
        {
            RefreshDrawOrder(app);
            app.RefreshGraphics();
            RefreshSlider(app);
        }
    }
}
