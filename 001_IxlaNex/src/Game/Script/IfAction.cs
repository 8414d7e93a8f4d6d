/*
 * Script conditional with an if block, any number of else-if blocks and an optional else block.
 * While the script is parsed, m_currentList points at the block that AddStatement fills, so the
 * builder calls the constructor, then ElseIf for each branch and Else last, adding statements
 * after each call. At run time ExecuteContinue evaluates the conditions in order, runs only the
 * first matching block, and otherwise falls back to the else block. A nested continue action that
 * returns false aborts the rest and returns false to the caller.
 */
using System;
using System.Collections;
using IxlaNex;
using ExpressionLib;

namespace Game.Script
{
    public class IfAction : IExecuteContinueAction
    {
        #region IStatement Members

        private ExpressionTreeNode m_condition;
        private ArrayList m_ifStatements = new ArrayList();
        /// <summary>
        /// Parallel to m_elseIfBlocks: the condition at index i guards the block at index i.
        /// </summary>
        private ArrayList m_elseIfConditions = new ArrayList();
        private ArrayList m_elseIfBlocks = new ArrayList();
        private ArrayList m_elseStatements = new ArrayList();

        /// <summary>
        /// Target list for AddStatement; it starts at the if block and is moved by ElseIf and Else.
        /// </summary>
        private ArrayList m_currentList = null;
        public IfAction(string condition, Calculator calc)
        {
            m_condition = ExpressionTreeNode.Parse(condition,calc);
            m_currentList = m_ifStatements;
        }

        public void ElseIf(string condition, Calculator calc)
        {
            m_elseIfConditions.Add(ExpressionTreeNode.Parse(condition,calc));
            // A fresh list is created for each branch, so statements added after this call belong
            // to this else-if only.
            m_currentList = new ArrayList();
            m_elseIfBlocks.Add(m_currentList);
        }


        public void Else()
        {
            // Calling ElseIf after this would move later statements into a new else-if block, so
            // Else has to come last.
            m_currentList = m_elseStatements;
        }

        public void AddStatement(IStatement statement)
        {
            // Non-action statements such as ParamStatement are rejected here, so execution can
            // cast every stored entry to IAction.
            if (statement is IAction)
            {
                m_currentList.Add(statement);
            }
            else
            {
                throw new Exception("Illegal statement");
            }
            
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
        }

        public bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            // A condition is true when it converts to a nonzero integer. If the expression yields
            // a double, Convert.ToInt32 rounds it, so 0.4 is false and 0.6 is true.
            int condition = Convert.ToInt32(m_condition.Calc(logic,null,null));
            if (condition != 0)
            {
                foreach (IAction iAction in m_ifStatements)
                {
                    if (iAction is IExecuteContinueAction)
                    {
                        if (((IExecuteContinueAction)iAction).ExecuteContinue(logic, form, scene) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        iAction.Execute(logic, form, scene);
                    }
                }
            }
            else
            {
                Int32 count = m_elseIfBlocks.Count;
                // Example: if the main condition is 0, the first else-if is 0 and the second is 2,
                // the second block runs and the method returns true without checking later
                // branches or the else block.
                for (Int32 i = 0; i < count; i++)
                {
                    condition = Convert.ToInt32(((ExpressionTreeNode)m_elseIfConditions[i]).Calc(logic,null,null));
                    if (condition != 0)
                    {
                        ArrayList array = (ArrayList)m_elseIfBlocks[i];
                        foreach (IAction iAction in array)
                        {
                            if (iAction is IExecuteContinueAction)
                            {
                                if (((IExecuteContinueAction)iAction).ExecuteContinue(logic, form, scene) == false)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                iAction.Execute(logic, form, scene);
                            }
                        }
                        return true;
                    }
                }

                // Reached only when no else-if matched; an empty else list simply runs nothing.
                foreach (IAction iAction in m_elseStatements)
                {
                    if (iAction is IExecuteContinueAction)
                    {
                        if (((IExecuteContinueAction)iAction).ExecuteContinue(logic, form, scene) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        iAction.Execute(logic, form, scene);
                    }
                }
                
            }
            return true;
        }

        #endregion


        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
            // Checks every condition and every nested action, whichever branch would actually run.
            ExpressionValidator.Validate(m_condition, variableManager);
            foreach (ExpressionTreeNode node in m_elseIfConditions)
            {
                ExpressionValidator.Validate(node, variableManager);
            }
            foreach (IAction action in m_ifStatements)
            {
                action.Validate(variableManager);
            }
            foreach (ArrayList actions in m_elseIfBlocks)
            {
                foreach (IAction action in actions)
                {
                    action.Validate(variableManager);
                }
            }
            foreach (IAction action in m_elseStatements)
            {
                action.Validate(variableManager);
            }
        }

        #endregion
    }
}
