/*
 * Holds one list entry made of a display name, its loaded QuarinoDocument and the file it came
 * from.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for StickmanListItem.
    /// </summary>
    public class StickmanListItem
    {
        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        public QuarinoDocument Doc
        {
            get { return m_doc; }
            set { m_doc = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public StickmanListItem(string name, QuarinoDocument doc, string filename)
        {
            m_name = name;
            m_doc = doc;
            m_filename = filename;
        }
        /// <summary>
        /// Returning the name means list controls and string formatting, which call ToString, show
        /// the entry's name rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return m_name;
        }
        private string m_filename;
        private QuarinoDocument m_doc;
        private string m_name;
    }
}
