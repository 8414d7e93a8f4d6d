/*
 * Reverses and reapplies deleting a sound, mirroring the add-sound record with the directions
 * swapped. Undo puts the held sound list item and its sound track manager back under the sound's
 * name, and Redo removes both by that name. Each then refreshes the app's sounds and restores the
 * old view on Undo or the new view on Redo.
 */
using System.Collections.Generic;

namespace IxlaNex
{
    public class DeleteSoundSubUndo : ISubUndo
    {
        private IStickman m_app;

        private SelectedSoundView m_oldView;
        private SelectedSoundView m_newView;

        private SoundListItem m_sound;
        private SoundTrackManager m_soundFrameManager;

        public DeleteSoundSubUndo(IStickman app, SoundListItem sound, SoundTrackManager soundFrameManager,
            SelectedSoundView oldView, SelectedSoundView newView)
        {
            m_app = app;
            m_sound = sound;
            m_soundFrameManager = soundFrameManager;

            m_oldView = oldView;
            m_newView = newView;
        }

        public void Undo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.SoundListItems[m_sound.Name] = m_sound;
            doc.AddSoundTrackManager(m_sound.Name, m_soundFrameManager);
            m_app.RefreshSounds();
            m_oldView.Restore();
        }

        public void Redo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.SoundListItems.Remove(m_sound.Name);
            doc.RemoveSoundTrackManager(m_sound.Name);
            m_app.RefreshSounds();
            m_newView.Restore();
        }
    }
}
