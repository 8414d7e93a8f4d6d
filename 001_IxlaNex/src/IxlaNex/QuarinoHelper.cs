/*
 * Applies edits to the document through the host application and records each one as a sub-undo on
 * the shared UndoSubUndoListAction. Each edit also marks which parts of the UI need redrawing. The
 * edit methods only set flags; Refresh then redraws each flagged part. Where an undo action is
 * present, Refresh also appends a matching refresh sub-action, so undo and redo replay the same
 * redraws. Callers are expected to make their edits and then call Refresh once. Refresh reads the
 * flags without resetting them; only RenameVariable and SelectVariable clear some of them.
 */
using ExpressionLib;
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class QuarinoHelper
    {
        /// <summary>
        /// Host application; it supplies the document, the calculator, and the controls that get
        /// refreshed.
        /// </summary>
        private IQuarino m_app;
        /// <summary>
        /// Collects the sub-undos and refresh sub-actions for one user action. AddVariable, part of
        /// RenameVariable, and Refresh check it for null.
        /// </summary>
        private UndoSubUndoListAction m_undoAction;
        /// <summary>
        /// Pending-refresh flags, each set by the edit methods and read by Refresh to choose one
        /// part of the UI to redraw.
        /// </summary>
        private Boolean m_refreshVariables = false;
        private Boolean m_refreshGraphics = false;
        private Boolean m_refreshReference = false;
        private Boolean m_refreshDrawOperations = false;
        private Boolean m_refreshTool = false;
        private Boolean m_refreshExceptions = false;
        private Boolean m_refreshTitle = false;
        private Boolean m_refreshSelectedVariable = false;
        private Boolean m_refreshActions = false;

        public QuarinoHelper(IQuarino app, UndoSubUndoListAction undoAction)
        {
            m_app = app;
            m_undoAction = undoAction;
        }

        /// <summary>
        /// The graphics flag isn't needed here, because the tool flag is set and Refresh skips the
        /// graphics pass whenever the tool flag is set.
        /// </summary>
        public void RefreshEverything()
        {
            m_refreshDrawOperations = true;
            m_refreshTool = true;
            m_refreshVariables = true;
            m_refreshExceptions = true;
            m_refreshTitle = true;
            m_refreshActions = true;
            Refresh();
        }

        public void AddVariable(IVariable var)
        {
            m_app.QuarinoDocument.Calculator.AddNew(var);
            
            // Undo/Redo
            if (m_undoAction != null)
            {
                m_undoAction.AddSubUndo(new AddVariableSubUndo(m_app, var));
                // Besides setting m_refreshActions below, a refresh-actions sub-action is queued
                // now, so it sits among the sub-undos for this step.
                m_undoAction.AddSubAction(new RefreshActionsSubAction(m_app));                
            }

            // Only adding a point or a bone marks the selected tool for refresh.
            if ((var is PointElement) || (var is BoneElement))
            {
                m_refreshTool = true;
            }
            m_refreshVariables = true;
            m_refreshActions = true;
        }

        public void RenameVariable(IVariable var, string newName)
        {
            Calculator c = m_app.QuarinoDocument.Calculator;
            String oldName = var.Name;

            // undo/redo
            if (m_app.VariableSetControl.SelectedVariable == oldName)
            {
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, oldName, null, true));
                }
            }
            m_undoAction.AddSubUndo(new RenameVariableSubUndo(m_app, oldName, newName));

            // Removing and re-adding around the name change lets the calculator file the same
            // object under newName.
            c.RemoveChild(var);
            var.Name = newName;
            c.AddNew(var);

            // check expression
            Expression[] exps = c.GetExpressions();
            foreach (Expression exp in exps)
            {
                Expression e = exp;
                // Expressions owned by the variable are keyed "<name>.<member>". When "P1" is
                // renamed to "Q1", key "P1.X" becomes "Q1.X" with the same formula. The dot in the
                // check keeps "P10.X" untouched.
                if (exp.Key.StartsWith(oldName + "."))
                {
                    string newKey = newName + exp.Key.Substring(oldName.Length);
                    c.RemoveExpression(exp.Key);
                    c.AddExpression(newKey, exp.Formula);
                    // The new key is looked up again so the next step works on the expression now
                    // stored in the calculator.
                    e = c.GetExpressionObject(newKey);
                }

                // Every expression, whether it was re-keyed or not, is passed to
                // VariableSetControl.RenameExpression with both names.
                VariableSetControl.RenameExpression(c, e, oldName, newName);
            }

            // The visible list entry is relabelled in place, so the whole list isn't reloaded.
            ListViewItem it = m_app.VariableSetControl.VisibleViewItem(oldName);

            if (it != null)
            {
                it.Text = newName;
            }

            if (m_app.VariableSetControl.SelectedVariable == oldName)
            {
                m_app.VariableSetControl.SelectVariable(newName, true);
                m_app.ActionsControl.AddVariable(newName);
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, null, newName, true));
                }
                // The actions control was already updated directly above, so a pending actions
                // reload is cancelled.
                m_refreshActions = false;
            }
            else
            {
                m_refreshActions = true;
            }
            m_refreshDrawOperations = true;
        }

        /// <summary>
        /// The last argument of each SelectVariableSubUndo records whether the variable list was
        /// reloaded. When a list refresh is pending, the list is reloaded first and true is
        /// recorded. Otherwise it is reloaded only if the variable isn't visible in it, and
        /// deselecting records false.
        /// </summary>
        public void SelectVariable(IVariable var)
        {
            string oldVar = m_app.VariableSetControl.SelectedVariable;
            if (m_refreshVariables)
            {
                m_app.RefreshVariables();
                if (var == null)
                {
                    m_app.VariableSetControl.SelectVariable(null, false);
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, oldVar, null, true));
                }
                else
                {
                    m_app.VariableSetControl.SelectVariable(var.Name, true);
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, oldVar, var.Name, true));
                }
            }
            else 
            {
                if (var == null)
                {
                    m_app.VariableSetControl.SelectVariable(null, false);
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, oldVar, null, false));
                }
                else
                {
                    bool refbackRefresh = false;
                    if (m_app.VariableSetControl.VisibleViewItem(var.Name) == null)
                    {
                        m_app.RefreshVariables();
                        refbackRefresh = true;
                    }

                    m_app.VariableSetControl.SelectVariable(var.Name, true);
                    m_undoAction.AddSubUndo(new SelectVariableSubUndo(m_app, oldVar, var.Name, refbackRefresh));
                }
            }
            // Selecting clears the pending reference, selected-variable and actions refreshes, so
            // Refresh skips them. The variables flag is left as it is.
            m_refreshReference = false;
            m_refreshSelectedVariable = false;
            m_refreshActions = false;
        }

        public void RemoveVariable(IVariable var)
        {
            m_app.QuarinoDocument.Calculator.RemoveChild(var);
            
            // The delete record notes whether the removed variable was the selected one; it is
            // built after the calculator has already dropped the variable.
            if (m_app.VariableSetControl.SelectedVariable == var.Name)
            {
                m_undoAction.AddSubUndo(new DeleteVariableSubUndo(m_app, var, true));
            }
            else
            {
                m_undoAction.AddSubUndo(new DeleteVariableSubUndo(m_app, var, false));
            }
            m_refreshVariables = true;
            m_refreshActions = true;
        }

        public void ChangedVariable(IVariable oldVar, IVariable newVar)
        {
            newVar = newVar.Copy(); // NOTE: Need to copy given variable object because the pointer might be held elsewhere
            m_undoAction.AddSubUndo(new ChangeVariableSubUndo(m_app, oldVar, newVar));
            m_refreshGraphics = true;
        }

        public void ChangedImage(IVariable oldVar, IVariable newVar)
        {
            IVariable var = newVar.Copy(); // NOTE: Need to copy given variable object because the pointer might be held elsewhere
            m_undoAction.AddSubUndo(new ChangeImageSubUndo(m_app, (IImage)oldVar, (IImage)var));
            m_refreshGraphics = true;
        }

        public void ChangedCamera(MatrixElement oldVar, MatrixElement var)
        {
            // The camera matrices go into the record as given; unlike ChangedVariable and
            // ChangedImage, they are not copied.
            m_undoAction.AddSubUndo(new ChangeCameraSubUndo(m_app, oldVar, var));
            m_refreshGraphics = true;
        }

        public void AddReference(Reference reference)
        {
            QuarinoDocument document = m_app.QuarinoDocument;

            IVariable newVar = reference.ToElement;
            // Before the reference is added, two copies of its target element's current state are
            // recorded as both the old and the new value.
            m_undoAction.AddSubUndo(new ChangeVariableSubUndo(m_app, newVar.Copy(), newVar.Copy()));

            document.ReferenceManager.AddReference(reference);
            m_undoAction.AddSubUndo(new AddReferenceSubUndo(m_app, document, reference));
            m_refreshReference = true;
            m_refreshGraphics = true;
        }

        public void RemoveReference(Reference reference)
        {
            QuarinoDocument document = m_app.QuarinoDocument;

            IVariable newVar = reference.ToElement;
            // The removal is recorded while the reference is still in the manager; the removal
            // itself follows.
            m_undoAction.AddSubUndo(new RemoveReferenceSubUndo(m_app, document, reference));
            document.ReferenceManager.RemoveReference(reference);
            m_refreshReference = true;
        }

        public void AddDrawOperation(IDrawOperation op, DrawOperationCollection parent, int index)
        {
            // An index of -1 appends to parent; any other value inserts at that position.
            if (index == -1)
            {
                parent.AddChild(op);
            }
            else
            {
                parent.Insert(index, op);
            }

            // undo/redo
            m_undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, m_app.QuarinoDocument, op, false));

            m_refreshDrawOperations = true;
            m_refreshTool = true;
            m_refreshSelectedVariable = true;
        }

        public void SelectDrawOperation(IDrawOperation op)
        {
            // The previous selection is captured before being overwritten, so the record holds
            // both states.
            IDrawOperation oldOp = m_app.DrawOrderControl.SelectedDrawOperation;
            m_app.DrawOrderControl.SelectedDrawOperation = op;
            m_undoAction.AddSubUndo(new SelectDrawOperationSubUndo(m_app, oldOp, op));

            m_refreshTool = true;
        }

        public void RemoveDrawOperation(IDrawOperation op)
        {
            QuarinoDocument document = m_app.QuarinoDocument;
            DrawOperationCollection parent = document.DrawOrderManager.GetParent(op);
            // The parent and the index of op in it are read before RemoveChild, while op is still
            // in place.
            m_undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, document, parent, parent.IndexOf(op), op, false));
            document.DrawOrderManager.RemoveChild(op);

            m_refreshDrawOperations = true;
            m_refreshTool = true;
        }

        public void AddExpression(string expressionKey, string exp)
        {
            QuarinoDocument document = m_app.QuarinoDocument;
            // The old formula is saved first, then the key is removed and re-added, so an existing
            // expression is replaced. The record keeps both old and new formulas.
            string oldExp = document.Calculator.GetExpression(expressionKey);
            document.Calculator.RemoveExpression(expressionKey);
            document.Calculator.AddExpression(expressionKey, exp);
            m_undoAction.AddSubUndo(new AddExpressionSubUndo(m_app, expressionKey, exp, oldExp));

            m_refreshSelectedVariable = true;
        }

        public void RemoveExpression(string expressionKey)
        {
            QuarinoDocument document = m_app.QuarinoDocument;
            string oldExp = document.Calculator.GetExpression(expressionKey);

            document.Calculator.RemoveExpression(expressionKey);
            m_undoAction.AddSubUndo(new DeleteExpressionSubUndo(m_app, expressionKey, oldExp));

            m_refreshSelectedVariable = true;
        }

        /// <summary>
        /// Each flagged part is redrawn in this order. Every redraw except exceptions and title
        /// also queues a matching sub-action when an undo action is present.
        /// </summary>
        public void Refresh()
        {
            if (m_refreshDrawOperations)
            {
                m_app.DrawOrderControl.RefreshData();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshDrawOrderSubAction(m_app));
                }
            }

            if (m_refreshVariables)
            {
                m_app.RefreshVariables();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshVariablesSubAction(m_app));
                }
            }

            // Graphics are skipped when a tool refresh is pending.
            if ((m_refreshGraphics) && (!m_refreshTool))
            {
                m_app.RefreshGraphics();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshGraphicsSubAction(m_app));
                }
            }

            // Reference text is skipped when the variable list or the selected variable is also
            // being refreshed.
            if ((m_refreshReference) && (!m_refreshVariables) && (!m_refreshSelectedVariable))
            {
                m_app.VariableSetControl.RefreshReferenceText();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshReferenceTextAction(m_app));
                }
            }

            if (m_refreshTool)
            {
                m_app.RefreshSelectedTool();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshToolSubAction(m_app));
                }
            }

            if (m_refreshExceptions)
            {
                m_app.ExceptionControl.RefreshData();
            }

            if (m_refreshTitle)
            {
                m_app.RefreshTitle();
            }

            if (m_refreshSelectedVariable)
            {
                m_app.VariableSetControl.RefreshSelectedVariable();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshSelectedVariableAction(m_app));
                }
            }

            if (m_refreshActions)
            {
                m_app.ActionsControl.RefreshData();

                // undo/redo
                if (m_undoAction != null)
                {
                    m_undoAction.AddSubAction(new RefreshActionsSubAction(m_app));
                }
            }
        }
    }
}
