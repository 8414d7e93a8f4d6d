/*
 * Reverses and reapplies removing a reference between two calculator variables, mirroring the
 * add-reference record. Only the element names and property strings are kept, and each call
 * resolves the names in the current calculator. Undo adds a new Reference built from them, and
 * Redo removes the first existing reference whose elements and properties all match.
 */
namespace IxlaNex
{
    public class RemoveReferenceSubUndo : ISubUndo
    {
        private string m_fromElement;
        private string m_fromProp;
        private string m_toElement;
        private string m_toProp;
        private IBaseApp m_app;

        public RemoveReferenceSubUndo(IBaseApp app, QuarinoDocument doc, Reference reference)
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
            doc.ReferenceManager.AddReference(new Reference(elem2, m_toProp, elem1, m_fromProp));
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            IVariable elem2 = doc.Calculator[m_toElement];
            IVariable elem1 = doc.Calculator[m_fromElement];

            Reference[] refs = doc.ReferenceManager.GetReferences();
            for (int i = 0; i < refs.Length; i++)
            {
                Reference item = refs[i];
                // Elements are compared with == against the freshly resolved variables and
                // properties by string value; the break limits Redo to one removal even if
                // duplicates exist.
                if (item.ToElement == elem2 && item.ToProp == m_toProp && item.FromElement == elem1 && item.FromProp == m_fromProp)
                {
                    doc.ReferenceManager.RemoveReference(item);
                    break;
                }
            }
        }
    }
}
