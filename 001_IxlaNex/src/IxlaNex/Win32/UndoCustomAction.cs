/*
 * Undo entry that wraps another IUndoAction. Description, Undo and Redo are forwarded to the
 * action in Action, so Action must be set before any of them is used, and the entry reports itself
 * as not repeatable.
 */
using System;
using UndoHandling;

namespace IxlaNex.Win32
{
    public class UndoCustomAction : IUndoAction, ISubUndo
    {
        private IUndoAction m_action;
        private string m_docName;
        private IStickman m_form;

        public IUndoAction Action
        {
            get
            {
                return m_action;
            }
            set
            {
                m_action = value;
            }
        }

        public string DocName
        {
            get
            {
                return m_docName;
            }
            set
            {
                m_docName = value;
            }
        }

        public IUndoAction Clone()
        {
            return null;
        }

        public UndoCustomAction(IStickman form)
        {
            m_form = form;
        }

        public string Description
        {
            get { return m_action.Description; }
        }

        public void Redo()
        {
            m_action.Redo();
        }

        public bool Repeatable
        {
            get { return false; }
        }

        public void Undo()
        {
            m_action.Undo();
        }
    }
}
