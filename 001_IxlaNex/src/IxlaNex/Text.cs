/*
 * Holds a block of text with a brush, font, layout rectangle and two alignments, turns it into a
 * filled glyph outline for drawing and hit testing, and reads and writes it as a fixed sequence of
 * binary fields. GetGraphicsPath builds the outline from the current fields and Draw fills it with
 * the brush, while TestHit builds the same outline itself and checks a point against it. Setters
 * raise PropertyChanged through the shared pch delegate. Copy duplicates fields directly with no
 * events, but CopyFrom goes through the setters so listeners hear of the changes. TextEditor lets
 * a property grid edit Text in a modal dialog.
 */
using System;
using System.Drawing;
using ExpressionLib;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
    public class TextElement : ExpressionLib.IOptimizable, I2DDraw, IRectangle, IStreamSave, IElementTestHit, ICompability, IVariable, IFillShape
    {
        /// <summary>
        /// Null stands for no text: Read turns an empty string into null, and Save writes null as
        /// an empty string, so both forms load back as null.
        /// </summary>
        private string m_text;

        [Editor(typeof(TextEditor), typeof(UITypeEditor))]
        public string Text
        {
            get { return m_text; }
            set
            {
                // Only a real change raises PropertyChanged; assigning the same string again
                // raises nothing.
                if (value != m_text)
                {
                    m_text = value;
                    if (pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("Text"));
                }
            }
        }
        
        private QuarinoBrush m_brush = new QuarinoSolidBrush(Color.Black);
        
        [Editor(typeof(BrushEditor), typeof(UITypeEditor))]
        public QuarinoBrush Brush
        {
            get
            {
                return m_brush;
            }
            set
            {
                // Unlike Text, this raises on every assignment, equal or not, and the event fires
                // before m_brush is updated.
                if (pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("Brush"));
                m_brush = value;
            }
        }
        
        // A new element is saved and drawn before any brush or font is chosen: it starts with
        // black and a plain font.
        private Font m_font = new Font("Verdana", 14);
        public Font Font
        {
            get
            {
                return m_font;
            }
            set
            {
                if (pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("Font"));
                m_font = value;
            }
        }
        
        private RectangleF m_rectangle;
        
        [TypeConverter(typeof(RectangleFConverter))]
        public RectangleF Rectangle
        {
            get
            {
                return m_rectangle;
            }
            set
            {
                // Negative sizes are flipped so the stored rectangle never has a negative width or
                // height and still covers the same span: X 50 with Width -20 becomes X 30 with
                // Width 20, spanning 30 to 50.
                if (value.Width < 0)
                {
                    value.X += value.Width;
                    value.Width = -value.Width;
                }
                if (value.Height < 0)
                {
                    value.Y += value.Height;
                    value.Height = -value.Height;
                }

                // The comparison uses the flipped value, so a rectangle given with swapped corners
                // that matches the stored one raises no event.
                if ((value.X != m_rectangle.X) || (value.Y != m_rectangle.Y) || 
                    (value.Width != m_rectangle.Width) || (value.Height != m_rectangle.Height))
                    if (pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("Rectangle"));
                
                m_rectangle = value;
            }
        }
        
        private StringAlignment m_alignment;
        public StringAlignment Alignment
        {
            get { return m_alignment; }
            set
            {
                if (value != m_alignment && pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("Alignment"));
                m_alignment = value;
            }
        }
        
        private StringAlignment m_verticalAlignment;
        public StringAlignment VerticalAlignment
        {
            get { return m_verticalAlignment; }
            set
            {
                if (value != m_verticalAlignment && pch != null) pch(this, new System.ComponentModel.PropertyChangedEventArgs("VerticalAlignment"));
                m_verticalAlignment = value;
            }
        }

        #region IVariable Interface

        /// <summary>
        /// Backing delegate for PropertyChanged. The add and remove accessors lock on the element
        /// so that subscriptions are changed one at a time, and every setter checks it for null
        /// before invoking it.
        /// </summary>
        ExpressionLib.PropertyChangedEventHandler pch;
        public event ExpressionLib.PropertyChangedEventHandler PropertyChanged
        {
            add { lock (this) { pch += value; } }
            remove { lock (this) { pch -= value; } }
        }

        [Browsable(false)]
        public PropertyDependicy[] PropertyDependices
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The two alignments place the string within m_rectangle. Empty or null text gives an
        /// empty path rather than null, so callers can use the result without a check.
        /// </summary>
        public GraphicsPath GetGraphicsPath()
        {
            StringFormat fmt = new StringFormat();
            fmt.Alignment = m_alignment;
            fmt.LineAlignment = m_verticalAlignment;

            GraphicsPath gp = new GraphicsPath(FillMode.Winding);
            if(m_text == null || m_text.Length == 0) return gp;

            Font font = m_font;
            RectangleF r = m_rectangle;
            // The style goes in as an int of its flags, and font.Size is passed unchanged as the
            // em size.
            gp.AddString(m_text, font.FontFamily, (int)font.Style, font.Size, r,
                  fmt);

            return gp;
        }

        public void Draw(IGraphics g, IDrawOperation op)
        {
            String s = m_text;
            // Checked here as well, so nothing is filled when there is no text.
            if (s == null || s.Length == 0) return;

            GraphicsPath gp = GetGraphicsPath();
            g.FillPath(op, m_brush, gp);
        }

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged fires and the copy starts with no
        /// subscribers. The brush and font references are shared, not cloned, and the name is
        /// carried over.
        /// </summary>
        public IVariable Copy()
        {
            //copy the element
            TextElement el = new TextElement();

            el.m_brush = m_brush;
            el.m_font = m_font;
            el.m_rectangle = m_rectangle;
            el.m_text = m_text;
            el.m_alignment = m_alignment;
            el.m_verticalAlignment = m_verticalAlignment;
            el.m_name = m_name;

            return el;
        }

        /// <summary>
        /// Goes through the public setters so this element's listeners hear each change. The cast
        /// throws InvalidCastException for any other element type, and Name is left as it was.
        /// </summary>
        public void CopyFrom(IVariable variable)
        {
            TextElement ele = (TextElement)variable;
            Brush = ele.m_brush;
            Font = ele.m_font;
            Rectangle = ele.m_rectangle;
            Text = ele.m_text;
            Alignment = ele.m_alignment;
            VerticalAlignment = ele.m_verticalAlignment;
        }

        #endregion

        #region IElement Interface
        /// <summary>
        /// Fields are read in exactly the order Save writes them: brush, font, rectangle, text,
        /// then horizontal and vertical alignment as Int32. They are set directly, so loading
        /// raises no events, and Name is not part of the stream.
        /// </summary>
        public void Read(object sender, BinaryReader r)
        {
            m_brush = QuarinoDocument.ReadBrush(r);
            m_font = QuarinoDocument.ReadFont(r);
            m_rectangle = QuarinoDocument.ReadRectangleF(r);
            m_text = r.ReadString();
            if(m_text == "") m_text = null;
            m_alignment = (StringAlignment)r.ReadInt32();
            m_verticalAlignment = (StringAlignment)r.ReadInt32();
        }

        public void Save(object sender, BinaryWriter w)
        {
            QuarinoDocument.SaveBrush(w, m_brush);
            QuarinoDocument.SaveFont(w, m_font);
            QuarinoDocument.SaveRectangleF(w, m_rectangle);
            // BinaryWriter cannot write a null string, so null is stored as an empty string and
            // Read maps it back to null.
            if (m_text == null)
                w.Write("");
            else
                w.Write(m_text);
            w.Write((Int32)m_alignment);
            w.Write((Int32)m_verticalAlignment);
        }
        #endregion

        #region ITestHit Interface
        /// <summary>
        /// Builds the same outline as GetGraphicsPath and asks a Region whether the point falls
        /// inside the filled glyphs, so a point in the gap between letters misses. exitTest is
        /// neither read nor set.
        /// </summary>
        public bool TestHit(float x, float y, ref bool exitTest)
        {
            if (Text != null)
            {
                GraphicsPath gp = new GraphicsPath(FillMode.Winding);
                StringFormat fmt = new StringFormat();
                fmt.Alignment = m_alignment;
                fmt.LineAlignment = m_verticalAlignment;

                gp.AddString(Text, m_font.FontFamily, (int)m_font.Style, m_font.Size, m_rectangle,
                    fmt);

                Region rgn = new Region(gp);
                if (rgn.IsVisible(x, y)) return true;
            }
            return false;
        }
        #endregion

        [Browsable(false)]
        public int Version
        {
            get
            {
                return 17;
            }
        }

        private string m_name;
        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
    }

    /// <summary>
    /// Lets a property grid edit Text in a modal TextEditorForm dialog and shows no preview of the
    /// value.
    /// </summary>
    public class TextEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider,
            object value)
        {
            // Cancelling the dialog returns the original string, so the property keeps its value.
            string s = (string)value;

            TextEditorForm frm = new TextEditorForm();
            frm.SelectedText = s;

            if (frm.ShowDialog() == DialogResult.OK)
                return frm.SelectedText;
            else
                return s;
        }

    }
}
