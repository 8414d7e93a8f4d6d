/*
 * Expression function that maps one point into scene coordinates by handing it to the game form
 * together with the document captured when the function was created.
 */
using System.Drawing;
using ExpressionLib;

namespace Game.Functions
{
    public class PointToScene:IFunction
    {
        #region || IFunction Members ||

        GameForm m_form;
        IxlaNex.QuarinoDocument m_doc;
        /// <summary>
        /// Form and document are fixed here, so every call to Run transforms against this same
        /// document.
        /// </summary>
        public PointToScene(GameForm form, IxlaNex.QuarinoDocument doc)
        {
            m_form = form;
            m_doc = doc;
        }

        public string Name
        {
            get { return "PointToScene"; }
        }
        public string Documentation
        {
            get
            {
                return "PointToScene(point)\t- Transforms the point to scene coordinate space.";
            }
        }
        public object Run(object[] val)
        {
            return m_form.PointToScene(m_doc, (PointF)val[0]);
        }

        #endregion

    }
}
