/*
 * Reverses and reapplies adding a sound to the Stickman document. Undo removes the sound list
 * entry and its sound track manager by the sound's name. Redo puts the same held item and manager
 * back under that name. Each then refreshes the app's sounds and restores a saved view, the old
 * view on Undo and the new view on Redo.
 */
using System.Collections.Generic;

namespace IxlaNex
{
    public class AddSoundSubUndo : ISubUndo
    {
        private SoundListItem m_soundListItem;
        private SoundTrackManager m_soundFrameManager;
        private IStickman m_app;

        private SelectedSoundView m_oldView;
        private SelectedSoundView m_newView;

        public AddSoundSubUndo(IStickman app, SoundListItem soundListItem, SoundTrackManager soundFrameManager,
            SelectedSoundView oldView, SelectedSoundView newView)
        {
            m_app = app;
            m_soundListItem = soundListItem;
            m_soundFrameManager = soundFrameManager;
            m_oldView = oldView;
            m_newView = newView;
        }

        public void Undo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.SoundListItems.Remove(m_soundListItem.Name);
            doc.RemoveSoundTrackManager(m_soundListItem.Name);
            m_app.RefreshSounds();
            m_oldView.Restore();
        }

        public void Redo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.SoundListItems[m_soundListItem.Name] = m_soundListItem;
            doc.AddSoundTrackManager(m_soundListItem.Name, m_soundFrameManager);
            m_app.RefreshSounds();
            m_newView.Restore();
        }
    }
}
