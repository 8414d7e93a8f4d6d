/*
 * Reverses and reapplies a change to an image variable. The constructor saves each side's bitmap
 * as PNG bytes and keeps copies of both variables with their Image cleared. Undo and Redo look the
 * variable up by name in the current calculator. When bytes were saved, they copy the stored
 * properties in and attach a bitmap decoded from those bytes; otherwise they only clear its image.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace IxlaNex
{
    public class ChangeImageSubUndo : ISubUndo
    {
        private IBaseApp m_app;
        private IImage m_oldValue;
        private IImage m_newValue;
        private string m_name;
        private byte[] m_oldBytes;
        private byte[] m_newBytes;

        public ChangeImageSubUndo(IBaseApp app, IImage oldValue, IImage newValue)
        {
            m_app = app;

            // The name comes from the old value when there is one, else from the new one, and Undo
            // and Redo use this single name in both directions.
            if (oldValue != null)
            {
                m_name = oldValue.Name;
            }
            else if (newValue != null)
            {
                m_name = newValue.Name;
            }
            if (oldValue.Image != null)
            {
                MemoryStream stream = new MemoryStream();
                // Encoding to PNG bytes gives a snapshot that later edits to the original bitmap
                // cannot change.
                oldValue.Image.Save(stream, ImageFormat.Png);
                m_oldBytes = stream.ToArray();
                stream = null;
            }
            if (newValue.Image != null)
            {
                MemoryStream stream = new MemoryStream();
                newValue.Image.Save(stream, ImageFormat.Png);
                m_newBytes = stream.ToArray();
                stream = null;
            }

            m_oldValue = (IImage)oldValue.Copy();
            // Image is cleared on the copies, so the pixel data is held only in the byte arrays.
            m_oldValue.Image = null;
            m_newValue = (IImage)newValue.Copy();
            m_newValue.Image = null;
        }

        public void Undo()
        {
            if (m_oldBytes != null)
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                MemoryStream stream = new MemoryStream(m_oldBytes);
                Bitmap bmp = new Bitmap(stream);
                IImage img = (IImage)doc.Calculator[m_name];
                img.CopyFrom(m_oldValue);
                img.Image = bmp;
                stream = null;
            }
            else
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                IImage img = (IImage)doc.Calculator[m_name];
                // With no saved bytes, only Image is reset, and the variable's other properties
                // are left as they are.
                img.Image = null;
            }
        }

        public void Redo()
        {
            if (m_newBytes != null)
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                MemoryStream stream = new MemoryStream(m_newBytes);
                Bitmap bmp = new Bitmap(stream);
                IImage img = (IImage)doc.Calculator[m_name];
                img.CopyFrom(m_newValue);
                img.Image = bmp;
                stream = null;
            }
            else
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                IImage img = (IImage)doc.Calculator[m_name];
                img.Image = null;
            }
        }
    }
}
