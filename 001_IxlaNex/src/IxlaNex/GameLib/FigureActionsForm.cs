/*
 * Specialises ActionsForm for collision actions. Each row maps a figure to collide with onto an
 * action figure, and rows are kept in m_actions. RefreshData rebuilds the list from the
 * dictionary. Add runs two figure pickers in a row, and Delete removes the selected key. Both then
 * rebuild the list. Callers must set Actions and StickmanDocument before showing the form and read
 * Actions back after OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
    public class FigureActionsForm : ActionsForm
    {
        /// <summary>
        /// The key is the figure collided with and the value is the action figure. Keys are unique,
        /// so each collide figure has at most one action.
        /// </summary>
        Dictionary<string, string> m_actions;

        public FigureActionsForm()
        {
            // The base constructor has already run InitializeComponent, so the three columns exist
            // and can be renamed here.
            actionsListView.Columns[0].Text = "Collide With";
            actionsListView.Columns[1].Text = "Action (Caption)";
            actionsListView.Columns[2].Text = "Action (Figure)";
        }

        public Dictionary<string, string> Actions
        {
            set { m_actions = value; }
            get { return m_actions; }
        }

        protected override void RefreshData()
        {
            actionsListView.Items.Clear();
            // The columns are the collide figure's caption, the action figure's caption and the
            // raw action figure name. An unknown name shows GetFigureText's fallback text.
            foreach (string key in m_actions.Keys)
            {
                string fieldValue = m_stickmanDocument.GameLogic.GetFigureText(m_actions[key]);
                string fieldName = m_stickmanDocument.GameLogic.GetFigureText(key);

                ListViewItem item = new ListViewItem(
                    new string[] 
                    { 
                        fieldName,
                        fieldValue,
                        m_actions[key]
                    });
                // The Tag keeps the real dictionary key, because the visible first column holds
                // only the caption.
                item.Tag = key;
                
                actionsListView.Items.Add(item);
            }
        }

        protected override void NewButtonPerformClick()
        {
            SelectFigureForm form = new SelectFigureForm();
            form.StickmanDocument = m_stickmanDocument;
            form.ShowKeyboardKey = false;
            form.Text = "Select Figure To Collide With";
            // Both pickers must return OK, or nothing is added. Choosing a collide figure that is
            // already mapped overwrites its action instead of adding a second row.
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SelectFigureForm form2 = new SelectFigureForm();
                form2.StickmanDocument = m_stickmanDocument;
                form2.ShowKeyboardKey = false;
                form2.Text = "Select Figure As Action";
                if (form2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string keyName = form.SelectedFigure;
                    string valueName = form2.SelectedFigure;
                    m_actions[keyName] = valueName;
                    RefreshData();
                }
            }
        }

        protected override void DeleteButtonPerformClick()
        {
            if (actionsListView.SelectedItems.Count == 0)
                return;

            // The key is read from the Tag set in RefreshData, and only the first selected row is
            // removed.
            string figureSel = actionsListView.SelectedItems[0].Tag as string;
            if (figureSel == null)
                figureSel = actionsListView.SelectedItems[0].SubItems[0].Text;
             
            m_actions.Remove(figureSel);
            RefreshData();
        }
    }    
}
