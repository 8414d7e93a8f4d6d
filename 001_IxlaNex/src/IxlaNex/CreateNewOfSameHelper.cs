using System.Windows.Forms;

namespace IxlaNex {
    /// <summary>
    /// Creates a new element of the same type
    /// as the currently manipulated one
    /// </summary>
    public class CreateNewOfSameHelper {
        private ToolManager m_manager;

        public CreateNewOfSameHelper(ToolManager manager) {
            m_manager = manager;
        }

        /// <summary>
        /// Pressing N clones the kind of the manipulated element into a new one; this needs an
        /// IQuarino application and a selected draw operation.
        /// </summary>
        public void New(Keys key) {
            if (key != Keys.N)
                return;
            if (!(m_manager.App is IQuarino))
                return;

            IQuarino form = m_manager.App as IQuarino;
            if (form.DrawOrderControl.SelectedDrawOperation == null)
                return;

            bool isElement = false;
            IVariable manipulated = (IVariable)m_manager.Tool.Manipulated;
            // Throws if Manipulated is not an IVariable, and CreateElement throws on an unmapped
            // kind because the null type name matches no case.
            string typeName = ElementFactory.ElementTypeName(manipulated, ref isElement);
            IVariable var = ElementFactory.CreateElement(typeName, ref isElement);

            form.NewElement(var, typeName);
        }
    }
}
