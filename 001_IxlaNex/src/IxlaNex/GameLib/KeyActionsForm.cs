/*
 * Edits a map from keyboard keys to figure names in a list view, one row per key showing the key,
 * the figure's text from the document's game logic, and the figure name. New opens the figure
 * picker with its key field enabled; Delete recovers the key by parsing the selected row's first
 * column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
	public class KeyActionsForm : ActionsForm
	{
		Dictionary<Keys, string> m_actions = null;
		
		
		public KeyActionsForm()
		{
		}
		
		
		public Dictionary<Keys, string> Actions
		{ 
			get { return m_actions; }
			set { m_actions = value; }
		}
		
		
		
		
		/// <summary>
		/// Actions must be assigned before this runs, because iterating a null map throws.
		/// </summary>
		protected override void RefreshData()
		{
			actionsListView.Items.Clear();
			
			foreach (Keys k in m_actions.Keys)
			{ 
				string s = m_stickmanDocument.GameLogic.GetFigureText(m_actions[k]);
				actionsListView.Items.Add(new ListViewItem(new string[] { k.ToString(), s, m_actions[k] }));
			}
		}
		
		
		protected override void NewButtonPerformClick()
		{
			SelectFigureForm f = new SelectFigureForm();
			f.StickmanDocument = m_stickmanDocument;
			f.ShowKeyboardKey = true;
			if (f.ShowDialog() == DialogResult.OK)
			{ 
				Keys k = f.KeyboardKey;
				string fig = f.SelectedFigure;
				
				// The indexer overwrites an existing entry, so each key keeps at most one figure.
				m_actions[k] = fig;
				RefreshData();
			}
		}
		
		
		protected override void DeleteButtonPerformClick()
		{
			if (actionsListView.SelectedItems.Count == 0)
				return;
			
			string s = actionsListView.SelectedItems[0].SubItems[0].Text;
			Keys k = (Keys)Enum.Parse(typeof(Keys), s, true);
			
			m_actions.Remove(k);
			
			RefreshData();
		}
	}
}
