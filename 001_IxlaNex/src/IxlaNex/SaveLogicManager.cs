using System.Windows.Forms;
using System.IO;


namespace IxlaNex
{
    /// <summary>
    /// Gère les fonctionnalité d'enregistrement déclanchés sur des événements
    /// </summary>
    public class SaveLogicManager
    {
        /// <summary>
        /// composant d'arrière plan qui sera assisté de la sauvegarde 
        /// </summary>
        IFileApp m_app;

        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="app"></param>
        public SaveLogicManager(IFileApp app)
        {
            m_app = app;
        }

        /// <summary>
        /// implémente le besoin d'enregistrement
        /// </summary>
        public void Required_Save()
        {
            // With no file name yet there is nowhere to write silently, so the user is asked;
            // saveEmpty makes even an unmodified untitled document prompt.
            if (m_app.Filename == null)
            {
                Save(false, true);
            }
            else
            {
                m_app.SaveDocument(m_app.Filename);
                m_app.RefreshTitle();
            }
        }

        /// <summary>
        /// implémente le besoin d'enregistrement sous un autre nom
        /// </summary>
        public void Required_SaveAs()
        {
            Save(true, false);
        }

        /// <summary>
        /// implémente le besoin d'abandonner l'opération en cours
        /// </summary>
        /// <returns></returns>
        public bool Required_CancelClose()
        {
            // Save returns true when the caller may proceed (saved or declined) and false when the
            // user cancelled, so the result is inverted here: true means abort the close.
            if (Save(false, false))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// implémente le besoin d'abandonner un nouveau document
        /// </summary>
        /// <returns></returns>
        public bool Required_ContinueNew()
        {
            // Returns true when the new document may replace the current one, i.e. the user saved,
            // declined, or there was nothing to save.
            return Save(false, false);
        }

        public bool Required_ContinueOpen() {
            return Save(false, false);
        }

        /// <summary>
        /// réalise l'enregistrement du document
        /// </summary>
        /// <param name="saveAs"></param>
        /// <param name="saveEmpty"></param>
        private bool Save(bool saveAs, bool saveEmpty) {
            string filename;

            if (m_app.Filename == null)
                filename = Language.Common.UNTITLED;
            else
                filename = Path.GetFileName(m_app.Filename);

            // Defaults to No so that an unmodified document (no undo action and not an empty
            // forced save) proceeds without any prompt.
            DialogResult res = DialogResult.No;

            if (!saveAs)
            { 
                // A non-null LastAction is taken as the sign of unsaved changes.
                if (m_app.UndoManager.LastAction != null || ((m_app.Filename == null) && (saveEmpty == true)))
                    res = MessageBox.Show(Language.Common.DO_YOU_WANT_TO_SAVE + " '" + filename + "' ?",
                        Language.Common.SAVE,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Information);
            }
            else
                res = DialogResult.Yes;


            switch (res)
            {
                case DialogResult.Yes:
                    // Copied locally so the file-name test and the write use the same value.
                    string local_filename = m_app.Filename;

                    if ((local_filename == null) || (saveAs == true))
                    {
                        SaveFileDialog fd = new SaveFileDialog();
                        fd.Filter = m_app.Filter;
                        if (fd.ShowDialog() == DialogResult.OK)
                        {
                            // Filename is only updated when the write succeeds, and the outcome is
                            // returned so the calling operation stops when the write fails.
                            bool saved = m_app.SaveDocument(fd.FileName);
                            if(saved)
                                m_app.Filename = fd.FileName;
                            m_app.RefreshTitle();
                            return saved;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        bool saved = m_app.SaveDocument(local_filename);
                        if(saved)
                            m_app.Filename = local_filename;
                        m_app.RefreshTitle();
                        return saved;
                    }
                case DialogResult.No:
                    return true;
                case DialogResult.Cancel:
                    return false;
                // Any other dialog result leaves the document untouched and is treated like a
                // cancel.
                default:
                    m_app.RefreshTitle();
                    return false;
            }
        }
    }
}
