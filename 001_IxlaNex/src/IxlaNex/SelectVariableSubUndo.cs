/*
 * Restores a variable selection on Undo or Redo. The variable list is refreshed first, either when
 * the caller asked for it or when the target variable has no visible item. The variable is then
 * selected and, if it is not null, passed to the actions control.
 */
namespace IxlaNex
{
    public class SelectVariableSubUndo: ISubUndo
    {
        IQuarino m_app;
        string m_oldVariable;
        string m_newVariable;
        bool m_refreshVariables;

        public SelectVariableSubUndo(IQuarino app, string oldVariable, string newVariable, bool refreshVariables)
        {
            m_app = app;
            m_oldVariable = oldVariable;
            m_newVariable = newVariable;
            m_refreshVariables = refreshVariables;

        }

        #region ISubUndo Members

        public void Undo()
        {
            // Refreshing before SelectVariable gives the list a chance to build the item that the
            // selection needs.
            if (m_refreshVariables || m_app.VariableSetControl.VisibleViewItem(m_oldVariable) == null)
                m_app.VariableSetControl.RefreshData();

            m_app.VariableSetControl.SelectVariable(m_oldVariable, true);
            
            if (m_oldVariable != null)
                m_app.ActionsControl.AddVariable(m_oldVariable);
        
        }

        public void Redo()
        {
            if (m_refreshVariables || m_app.VariableSetControl.VisibleViewItem(m_newVariable) == null)
                m_app.VariableSetControl.RefreshData();

            m_app.VariableSetControl.SelectVariable(m_newVariable, true);

            if (m_newVariable != null)
                m_app.ActionsControl.AddVariable(m_newVariable);
        }

        #endregion
    }
}
