/*
 * Reverses and reapplies adding a reference between two calculator variables. The constructor
 * keeps only the names of both elements and the two property strings, and each Undo or Redo
 * resolves those names against the current calculator. Undo removes the first reference whose four
 * parts match, and Redo builds a new Reference from the resolved elements.
 */
namespace IxlaNex
{
    public class AddReferenceSubUndo : ISubUndo
    {
        private string m_fromElement;
        private string m_fromProp;
        private string m_toElement;
        private string m_toProp;
        private IBaseApp m_app;

        public AddReferenceSubUndo(IBaseApp app, QuarinoDocument doc, Reference reference)
        {
            m_app = app;
            IVariable elem1 = reference.FromElement;
            IVariable elem2 = reference.ToElement;
            m_fromElement = elem1.Name;
            m_toElement = elem2.Name;
            m_fromProp = reference.FromProp;
            m_toProp = reference.ToProp;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            IVariable elem2 = doc.Calculator[m_toElement];
            IVariable elem1 = doc.Calculator[m_fromElement];

            // Elements are compared with == against the freshly resolved variables and properties
            // by string value; the break stops after the first match, so at most one reference is
            // removed per call.
            Reference[] refs = doc.ReferenceManager.GetReferences();
            for (int i = 0; i < refs.Length; i++)
            {
                Reference item = refs[i];
                if (item.ToElement == elem2 && item.ToProp == m_toProp && item.FromElement == elem1 && item.FromProp == m_fromProp)
                {
                    doc.ReferenceManager.RemoveReference(item);
                    break;
                }
            }
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            IVariable elem2 = doc.Calculator[m_toElement];
            IVariable elem1 = doc.Calculator[m_fromElement];

            doc.ReferenceManager.AddReference(new Reference(elem2, m_toProp, elem1, m_fromProp));
        }
    }
}
