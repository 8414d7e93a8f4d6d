using System;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Returns the document's current transform. It takes no arguments and reads live document
    /// state, so repeated calls can differ.
    /// </summary>
    public class DocTransform : IRandomFunction, ICompability
    {
        private QuarinoDocument m_doc;

        #region IFunction Members

        public string Documentation
        {
            get { return "DocTransform()  - Gets the transformation of document."; }
        }

        public string Name
        {
            get { return "DocTransform"; }
        }

        public object Run(object[] @params)
        {
            return m_doc.CurrentDocTransform;
        }

        #endregion

        #region Constructor

        public DocTransform(QuarinoDocument doc) : base()
        {
            // Both Run paths read through this reference. It is set only here.
            m_doc = doc;

        }
        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return m_doc.CurrentDocTransform;
        }

        #endregion
    }
}
