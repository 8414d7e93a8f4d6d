/*
 * Links a named property of one IVariable to a named property of another through reflection.
 * IsValid checks whether the link can apply. Compute reads the source property and writes that
 * value into the target property, so each call copies the source's current value again.
 */
using System.Reflection;
namespace IxlaNex
{
    /// <summary>
    /// Summary description for Reference.
    /// </summary>
    public class Reference
    {
        public IVariable ToElement
        {
            get { return m_toElement; }
            set { m_toElement = value; }
        }
        public string ToProp
        {
            get { return m_toProp; }
            set { m_toProp = value; }
        }
        public IVariable FromElement
        {
            get { return m_fromElement; }
            set { m_fromElement = value; }
        }
        public string FromProp
        {
            get { return m_fromProp; }
            set { m_fromProp = value; }
        }
        /// <summary>
        /// Checks if this reference is valid 
        /// e.g. If the property types are different, returns false
        /// </summary>
        public bool IsValid()
        {
            // A property linked to itself is rejected. This is judged by object identity plus
            // property name, so two equal but distinct elements do not count as the same.
            if (object.ReferenceEquals(m_fromElement, m_toElement) && m_fromProp == m_toProp)
            {
                return false;
            }

            PropertyInfo toProp = m_toElement.GetType().GetProperty(m_toProp);
            PropertyInfo fromProp = m_fromElement.GetType().GetProperty(m_fromProp);

            // Type objects are compared by reference, and the runtime keeps one Type instance per
            // type, so this requires an exact match. For example, an int source with a double
            // target is invalid.
            if (object.ReferenceEquals(toProp.PropertyType, fromProp.PropertyType))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Compute the value from FromElement to ToElement
        /// </summary>
        public void Compute()
        {
            // Reads the source property by name with no arguments, so only a non-indexed property
            // fits.
            object fromValue = m_fromElement.GetType().InvokeMember(
                m_fromProp, 
                BindingFlags.GetProperty, 
                null,
                m_fromElement,
                new object[]{}
                );

            // The value read above is passed as the setter's single argument, unconverted by this
            // code.
            m_toElement.GetType().InvokeMember(
                m_toProp, 
                BindingFlags.SetProperty, 
                null,
                m_toElement,
                new object[]{fromValue}
                );
        }
        /// <summary>
        /// Arguments come target first, then source, in the same order as the properties above.
        /// </summary>
        public Reference(IVariable toElement, string toProp, IVariable fromElement, string fromProp)
        {
            m_toElement = toElement;
            m_toProp = toProp;
            m_fromElement = fromElement;
            m_fromProp = fromProp;
        }
        private IVariable m_toElement;
        private string m_toProp;
        private IVariable m_fromElement;
        private string m_fromProp;
    }
}
