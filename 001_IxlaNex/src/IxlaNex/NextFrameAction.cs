/*
 * Moves the selection to the next key frame of the selected frame manager, as found by
 * NextFrameAt, and refreshes key frame enabling and the tool; an unchanged time or no result
 * leaves everything as it is.
 */
using System.Windows.Forms;

namespace IxlaNex
{
    public class NextFrameAction
    {
        public static void NextFrame(IStickman app)
        {
            if (app.SelectedFrameManager == null)
                return;

            KeyFrameCollection collection
                = app.SelectedFrameManager.KeyFrames;

            KeyFrame f = collection.NextFrameAt(app.SelectedFrame);
            if (f != null)
                if (f.Time != app.SelectedFrame)
                {
                    app.SelectedFrame = f.Time;
                    app.RefreshKeyFrameEnable();
                    app.RefreshSelectedTool();
                }
        }
    }
}
