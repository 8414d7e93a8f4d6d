/*
 * Groups several ISubUndo steps into one undoable action with a description, plus follow-up
 * sub-actions that run after each undo and redo. Steps are undone last to first and redone first
 * to last, so a step that built on an earlier one is reversed before that earlier one.
 */
using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for UndoSubUndoListAction.
	/// </summary>
	public class UndoSubUndoListAction : UndoHandling.IUndoAction, ISubUndo
	{
		public string Description
		{
			get{return m_description;}
			set{m_description = value;}
		}

		private string m_description;
		
		public void Undo()
		{
			int count = m_subUndoList.Count;
			for(int i=count-1;i>=0;i--)
			{
				ISubUndo item =(ISubUndo) m_subUndoList[i];
				item.Undo();
			}

            // Sub-actions run after all the steps, in the order they were added, both here and in
            // Redo.
            foreach(ISubAction subAction in m_subActions)
            {
                subAction.DoAction();
            }
		}

		public void Redo()
		{
			int count = m_subUndoList.Count;
			for(int i=0;i<count;i++)
			{
				ISubUndo item =(ISubUndo) m_subUndoList[i];
				item.Redo();
			}

            foreach(ISubAction subAction in m_subActions)
            {
                subAction.DoAction();
            }
        }

		private System.Collections.ArrayList m_subUndoList = new System.Collections.ArrayList();
        private System.Collections.ArrayList m_subActions = new System.Collections.ArrayList();
        /// <summary>
        /// Returns true when any step adds or removes a draw operation, and false for an empty
        /// list.
        /// </summary>
        public bool ContainsDrawOrderChange()
        {
            foreach(ISubUndo subUndo in m_subUndoList)
            {
                if(subUndo is AddDrawOperationSubUndo || subUndo is RemoveDrawOperationSubUndo)
                    return true;
            }
            return false;
        }
		/// <summary>
		/// Steps are kept in call order, and that order fixes both the undo and the redo sequence.
		/// </summary>
		public void AddSubUndo(ISubUndo subUndo)
		{
			m_subUndoList.Add(subUndo);
        }
        public void AddSubAction(ISubAction subAction)
        {
            m_subActions.Add(subAction);
        }
        public UndoSubUndoListAction(string description)
		{
			m_description = description;
		}
	}
}
