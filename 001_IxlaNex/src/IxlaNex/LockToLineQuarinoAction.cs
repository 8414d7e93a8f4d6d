/*
 * Constrains the selected variable's position to a chosen line element in two steps. StartAction
 * shows a picker limited to LineElement variables and prepares a button step. Next on the picker
 * moves to the button step, and the button runs LockToLine. QuarinoActionsControl and
 * SelectedVariable must be set before StartAction, which reads both. LockToLine makes all its
 * changes through one QuarinoHelper that records them into one undo group. It makes Pos follow the
 * closest point on the line and adds a number variable that tracks where along the line that point
 * lies.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class LockToLineQuarinoAction : IQuarinoAction
    {
        private QuarinoActionsControl m_actionsControl;
        private string m_selectedVariable;
        private SelectVariableStepControl m_selectLineStep;
        private ButtonStepControl m_lockToLineStep;

        public LockToLineQuarinoAction()
        {
        }

        public QuarinoActionsControl QuarinoActionsControl
        {
            get
            {
                return m_actionsControl;
            }
            set
            {
                m_actionsControl = value;
            }
        }

        public string SelectedVariable
        {
            get
            {
                return m_selectedVariable;
            }
            set
            {
                m_selectedVariable = value;
            }
        }

        public void StartAction()
        {
            // The button step is created here but shown only after the picker's Next, so its
            // handler is attached once for the life of the action.
            m_selectLineStep = new SelectVariableStepControl();
            m_selectLineStep.SelectType = typeof(LineElement);
            m_selectLineStep.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
            m_selectLineStep.SelectVariableText = Language.Quarino.SELECT_LINE;
            m_selectLineStep.RefreshData();

            m_actionsControl.PushControl(m_selectLineStep);
            m_selectLineStep.NextClicked += new EventHandler(m_selectLineStep_NextClicked);

            m_lockToLineStep = new ButtonStepControl();
            m_lockToLineStep.ButtonText = Language.Quarino.LOCK_TO_LINE;
            m_lockToLineStep.ButtonClicked += new EventHandler(m_lockToLineStep_ButtonClicked);
        }

        private void m_selectLineStep_NextClicked(object sender, System.EventArgs e)
        {
            // The actions control is reset to the picker before the push, so the button step is
            // shown directly after the picker.
            m_actionsControl.ResetActionToControl(m_selectLineStep);
            m_actionsControl.PushControl(m_lockToLineStep);
        }

        private void m_lockToLineStep_ButtonClicked(object sender, System.EventArgs e)
        {
            LockToLine();
        }

        private void LockToLine()
        {
            IQuarino app = m_actionsControl.App;
            QuarinoDocument doc = app.QuarinoDocument;
            // Every change the helper makes is collected into this one undo list. It is registered
            // with app.AddUndo only after all changes are made, so undo reverts them together.
            UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.LOCK_TO_LINE + " '" + m_selectedVariable + "'");
            QuarinoHelper helper = new QuarinoHelper(app, undo);

            // With a line named line1 and the variable p1, this gives "Closest(line1;.Pos)",
            // assigned to "p1.Pos". The semicolon separates the arguments.
            string valueExp = "Closest(" + m_selectLineStep.SelectedVariable + ";.Pos)";
            string drawVarExp = m_selectedVariable + ".Pos";
            helper.AddExpression(drawVarExp, valueExp);

            NumberElement lockFactor = new NumberElement();
            // The name is the variable's base name plus "Factor", passed through GenerateNewName.
            lockFactor.Name = doc.Calculator.GenerateNewName(Utils.GetBaseName(m_selectedVariable) + "Factor");
            helper.AddVariable(lockFactor);

            // This is the distance from the point to the line's FromPoint divided by the line's
            // length, using the same p1/line1 names:
            // "Length(p1.Pos;line1.FromPoint)/Length(line1.ToPoint;line1.FromPoint)".
            string factorExp = "Length(" + m_selectedVariable + ".Pos;" + m_selectLineStep.SelectedVariable + ".FromPoint)/Length(" + m_selectLineStep.SelectedVariable + ".ToPoint;" + m_selectLineStep.SelectedVariable + ".FromPoint)";
            string lockVarExp = lockFactor.Name + ".Value";
            helper.AddExpression(lockVarExp, factorExp);
            // The steps run in this order: refresh so the new expressions take effect, register
            // the single undo entry, then tell the actions control about the new variable's name.
            helper.Refresh();
            app.AddUndo(undo);
            m_actionsControl.AddVariable(lockFactor.Name);
        }
    }
}
