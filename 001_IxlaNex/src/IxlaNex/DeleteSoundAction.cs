/*
 * Deletes the sound selected in the toolbar list from the document, its track managers and the
 * list. The removed item and its track manager go into an undo step, together with snapshots of
 * the sound view taken before and after the removal.
 */
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for DeleteSoundAction.
	/// </summary>
	public class DeleteSoundAction
	{
		public static void DeleteSelectedSound(IStickman app)
		{
			ListBox soundListBox=app.StickmanToolbar.SoundListControl.soundListBox;
			// Index -1 means no list entry is selected, so nothing is deleted.
			if (soundListBox.SelectedIndex!=-1)
			{
				// The view is captured before anything is removed so that undo can restore the
				// earlier selection.
				SelectedSoundView oldView=new SelectedSoundView(app);
				StickmanDocument doc=app.StickmanDocument;
				string name=app.SelectedSound;
				SoundListItem item=(SoundListItem)doc.SoundListItems[name];
				item.CloseStream();
				// The manager is fetched before RemoveSoundTrackManager so the undo step can hand
				// it back.
				SoundTrackManager mgr=doc.GetSoundTrackManager(name);
				doc.SoundListItems.Remove(name);
				doc.RemoveSoundTrackManager(name);
				soundListBox.Items.RemoveAt(soundListBox.SelectedIndex);

				// add undo
				SelectedSoundView newView=new SelectedSoundView(app);
				DeleteSoundSubUndo subUndo=new DeleteSoundSubUndo(app,item,mgr,oldView,newView);
				UndoSubUndoListAction undo=new UndoSubUndoListAction("Delete Sound");
				undo.AddSubUndo(subUndo);
				app.UndoManager.AddUndo(undo);

				// show panel
				app.StickmanToolbar.ShowPanel(app.StickmanToolbar.soundPanel);
			}
		}
	}
}
