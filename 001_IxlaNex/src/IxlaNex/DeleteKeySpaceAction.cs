/*
 * Deletes empty frame slots from the selected key-frame track by moving every later key frame
 * earlier, then records an undo step and refreshes. DeleteKeySpace shifts the later keys back by
 * one frame, and DeleteFollowingKeySpaces closes the whole gap up to the next key. Both act only
 * when the selected frame holds no key. Both copy the keys to an array, remove every key after the
 * selected frame, and then re-add those keys with shifted times.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for DeleteKeySpaceAction.
	/// </summary>
	public class DeleteKeySpaceAction
	{
		public static void DeleteKeySpace(IStickman app)
		{
			TimeSlider slider=app.TimeSlider;
			// Requiring an empty selected frame means the key just after it can move onto that
			// frame without landing on an existing key.
			if (slider.KeyFrames!=null&&slider.KeyFrames[app.SelectedFrame]==null)
			{
				int frame=app.SelectedFrame;
				// The array snapshot lets the loops below remove and re-add keys while the
				// collection itself changes.
				KeyFrame[] ctrlKeys=new KeyFrame[slider.KeyFrames.Count];
				slider.KeyFrames.CopyTo(ctrlKeys,0);
				
				// Every later key is removed before any is re-added. Because all of them shift by
				// the same amount, their new times stay distinct, and no re-added key meets one
				// still waiting at its old time. Example: with frame 4 selected, keys at 5 and 6
				// become 4 and 5.
				for (int i=0;i<ctrlKeys.Length;i++)
				{
					if (ctrlKeys[i].Time>frame)
					{
						slider.KeyFrames.RemoveKeyFrame(ctrlKeys[i]);
					}
				}

				for (int i=0;i<ctrlKeys.Length;i++)
				{
					if (ctrlKeys[i].Time>frame)
					{
						ctrlKeys[i].Time--;
						slider.KeyFrames.AddKeyFrame(ctrlKeys[i]);
					}
				}

				// add undo
				UndoDeleteKeySpaceAction undo=new UndoDeleteKeySpaceAction(app,app.ToolType,app.SelectedPath,1);
				// The undo step keeps the frame and the count (1 here) so the removed slot can be
				// reinserted.
				undo.DeleteFrame=frame;
				app.UndoManager.AddUndo(undo);

				// refresh keyframe under temp key
				IFrameManager ctrlManager=app.StickmanDocument.FrameManager(app.ToolType,app.SelectedPath,false);
				ctrlManager.EndTempKey();

				// refresh graphics
				app.RefreshSelectedKeyFrames();
			}
		}

		public static void DeleteFollowingKeySpaces(IStickman app)
		{
			TimeSlider slider=app.TimeSlider;
			if (slider.KeyFrames!=null&&slider.KeyFrames[app.SelectedFrame]==null&&
				slider.KeyFrames.NextFrameAt(app.SelectedFrame)!=null)
			{
				int frame=app.SelectedFrame;
				// The shift equals the gap to the next key. Example: with frame 3 selected and the
				// next key at 7, keys at 7 and 9 move to 3 and 5.
				int nextFrame=slider.KeyFrames.NextFrameAt(app.SelectedFrame).Time;
				KeyFrame[] ctrlKeys=new KeyFrame[slider.KeyFrames.Count];
				slider.KeyFrames.CopyTo(ctrlKeys,0);
				
				for (int i=0;i<ctrlKeys.Length;i++)
				{
					if (ctrlKeys[i].Time>frame)
					{
						slider.KeyFrames.RemoveKeyFrame(ctrlKeys[i]);
					}
				}

				for (int i=0;i<ctrlKeys.Length;i++)
				{
					if (ctrlKeys[i].Time>frame)
					{
						ctrlKeys[i].Time-=nextFrame-frame;
						slider.KeyFrames.AddKeyFrame(ctrlKeys[i]);
					}
				}

				// add undo
				UndoDeleteKeySpaceAction undo=new UndoDeleteKeySpaceAction(app,app.ToolType,app.SelectedPath,nextFrame-frame);
				undo.DeleteFrame=frame;
				app.UndoManager.AddUndo(undo);

				// refresh keyframe under temp key
				IFrameManager ctrlManager=app.StickmanDocument.FrameManager(app.ToolType,app.SelectedPath,false);
				ctrlManager.EndTempKey();

				// refresh graphics
				app.RefreshSelectedKeyFrames();
			}
		}
	}
}
