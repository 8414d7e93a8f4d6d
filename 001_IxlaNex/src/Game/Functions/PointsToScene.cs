/*
 * Expression function that maps a whole point collection into scene coordinates, delegating to the
 * game form with the document captured at construction.
 */
using IxlaNex;
using ExpressionLib;

namespace Game.Functions
{
    public class PointsToScene : IFunction
    {
        #region || IFunction Members ||

        GameForm m_form;
        QuarinoDocument m_doc;
        public PointsToScene(GameForm form, QuarinoDocument doc)
        {
            m_form = form;
            m_doc = doc;
        }

        public string Name
        {
            get 
            { 
                return "PointsToScene";
            }
        }

        public string Documentation
        {
            get
            {
                return "PointsToScene(points)\t- Transforms the point collection to scene coordinate space.";
            }
        }

        public object Run(object[] val)
        {
            // Only the first argument is read, and it must be a PointCollection or the cast
            // throws; the result is whatever the form returns.
            return m_form.PointsToScene(m_doc, (IxlaNex.PointCollection)val[0]);
        }

        #endregion

    }
}
