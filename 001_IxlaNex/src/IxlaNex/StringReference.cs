/*
 * Describes a property-to-property link by names alone: a target variable name and property, and a
 * source variable name and property. Unlike Reference, it holds no objects and does no reflection,
 * so nothing is checked or copied here.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for StringReference.
    /// </summary>
    public class StringReference
    {
        public string ToVariableName
        {
            get { return m_toVariableName; }
            set { m_toVariableName = value; }
        }
        public string ToProperty
        {
            get { return m_toProperty; }
            set { m_toProperty = value; }
        }
        public string FromVariableName
        {
            get { return m_fromVariableName; }
            set { m_fromVariableName = value; }
        }
        public string FromProperty
        {
            get { return m_fromProperty; }
            set { m_fromProperty = value; }
        }
        /// <summary>
        /// Parameters come target first, then source, the same order as Reference's constructor;
        /// swapping them reverses the link's direction.
        /// </summary>
        public StringReference(string toVariableName, string toProperty, string fromVariableName, string fromProperty)
        {
            m_toVariableName = toVariableName;
            m_toProperty = toProperty;
            m_fromVariableName = fromVariableName;
            m_fromProperty = fromProperty;
        }

        private string m_toVariableName;
        private string m_toProperty;
        private string m_fromVariableName;
        private string m_fromProperty;
    }
}
