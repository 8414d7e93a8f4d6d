/*
 * Restores a variable to its default state as one undoable step. The default comes from a fresh
 * instance built with the type's parameterless constructor. Its values are copied into the
 * existing object, so everything that holds that object keeps the same reference.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ResetQuarinoAction.
	/// </summary>
	public class ResetQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private ButtonStepControl m_resetStep;

		public ResetQuarinoAction()
		{
		}

		#region IQuarinoAction Members

		/// <summary>
		/// Six variable kinds qualify. Each must have a public parameterless constructor, because
		/// Reset finds it by reflection and ci would otherwise be null.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable var) 
		{
			if (var is MatrixElement) 
			{
				return true;
			}
			if (var is ICurve) 
			{
				return true;
			}
			if (var is ILine)
			{
				return true;
			}
			if (var is IRectangle) 
			{
				return true;
			}
			if (var is ImageElement) 
			{
				return true;
			}
			if (var is DeformElement) 
			{
				return true;
			}
			return false;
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
			m_resetStep = new ButtonStepControl();
			m_resetStep.ButtonText = Language.Quarino.RESET;
			m_actionsControl.PushControl(m_resetStep);
			m_resetStep.ButtonClicked += new EventHandler(m_resetStep_ButtonClicked);
		}

		private void m_resetStep_ButtonClicked(object sender, EventArgs e) 
		{
			Reset();
		}

		private void Reset() 
		{
			IVariable oldVariable = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			// This copy keeps the state from before the reset, and ChangedVariable pairs it with
			// the reset object for undo.
			IVariable oldVariable2 = oldVariable.Copy();
			ConstructorInfo ci = oldVariable.GetType().GetConstructor(new Type[] {});
			IVariable var = (IVariable)ci.Invoke(new object[] {});
			// The reset is applied in place before the undo entry exists; the helper only records
			// the change.
			oldVariable.CopyFrom(var);
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.RESET + " '" + oldVariable.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);
			helper.ChangedVariable(oldVariable2, oldVariable);
			helper.Refresh();
			m_actionsControl.App.AddUndo(undoAction);
			m_actionsControl.AddVariable(m_selectedVariable);
		}
		#endregion
	}
}
