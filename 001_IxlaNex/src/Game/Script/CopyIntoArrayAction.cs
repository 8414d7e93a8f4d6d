/*
 * Script action that clones one figure at each position in a point collection and appends the
 * names of the new copies to an array variable.
 */
using System.Collections;
using IxlaNex;


namespace Game.Script
{
    public class CopyIntoArrayAction:IAction
    {
        string m_figure;
        string m_array;
        string m_positions;
        public CopyIntoArrayAction(string figure, string array, string positions)
        {
            m_figure = figure;
            m_array = array;
            m_positions = positions;
        }

        #region || IStatement Members ||

        public void AddStatement(IStatement statement)
        {
        }

        #endregion

        #region || IAction Members ||

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            // The figure and positions fields hold variable names; the values of those variables
            // supply the figure path and the PointCollection.
            string path = (string)logic.GetVariable(m_figure);
            IxlaNex.QuarinoDocument doc =scene.GetFigure(path);
            ArrayList array = (ArrayList)logic.GetVariable(m_array);
            PointCollection pos = (PointCollection)logic.GetVariable(m_positions);
            int counter = 0;
            foreach (System.Drawing.PointF point in pos)
            {
                // Copy names are the array variable's own name plus a running index. For example,
                // enemies with three points yields enemies0, enemies1 and enemies2. The list is
                // not cleared first.
                string outPath =  m_array+counter;
                form.Copy(doc, outPath, point);
                array.Add( outPath);
                counter++;
            }
        }


        #endregion

        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
