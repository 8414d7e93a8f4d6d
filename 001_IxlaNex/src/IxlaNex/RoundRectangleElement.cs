/*
 * Fills a rectangle with rounded corners using a brush. Position, a possibly negative size and the
 * corner radii are kept as fields. Rectangle normalizes the size, InnerRectangle insets it by the
 * radii, and CreatePath turns both into one closed figure, which Draw fills and TestHit turns into
 * a region. Setters raise PropertyChanged before storing the new value, and Save and Read handle
 * the brush followed by six floats in a fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using ExpressionLib;

namespace IxlaNex
{
    public class RoundRectangleElement : IElementTestHit, IRectangle, IOptimizable, I2DDraw, IStreamSave, ICompability, IVariable, IFillShape
    {
        #region Declarations

        /// <summary>
        /// The defaults give a 200 x 100 box centred on the origin, with 20-unit corners.
        /// </summary>
        private float m_rx = 20;
        private float m_ry = 20;
        private float m_x = -100;
        private float m_y = -50;
        private float m_width = 200;
        private float m_height = 100;

        [TypeConverter(typeof(RectangleFConverter))]
        public RectangleF Rectangle
        {
            // A negative size flips to positive with the origin moved: Y = 0 with Height = -40
            // gives Y = -40 and Height = 40. The fields keep the raw values.
            get
            {
                RectangleF rect = new RectangleF(m_x, m_y, m_width, m_height);
                if (rect.Width < 0f)
                {
                    rect.X = rect.X + rect.Width;
                    rect.Width = -rect.Width;
                }
                if (rect.Height < 0f)
                {
                    rect.Y = rect.Y + rect.Height;
                    rect.Height = -rect.Height;
                }

                return rect;
            }
            // With a handler attached, the event fires even for an unchanged value and before the
            // fields change. The value is not normalized.
            set
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Rectangle"));
                m_x = value.X;
                m_y = value.Y;
                m_width = value.Width;
                m_height = value.Height;
            }
        }

        [TypeConverter(typeof(RectangleFConverter))]
        public RectangleF InnerRectangle
        {
            // Insets by RX and RY, so the defaults yield (-80, -30, 160, 60). If 2 * RY exceeds
            // the height, as with RY = 60 on a height of 100, the inner height becomes 0 and Y
            // sits at the centre, 0.
            get
            {
                RectangleF rect = Rectangle;
                float x = rect.X + m_rx;
                float y = rect.Y + m_ry;
                float width = rect.Width - (2 * m_rx);
                float height = rect.Height - (2 * m_ry);
                if (width < 0)
                {
                    x = m_x + m_width / 2;
                    width = 0;
                }
                if (height < 0)
                {
                    y = m_y + m_height / 2;
                    height = 0;
                }

                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// This setter and the X, Y, Width and Height setters raise the event only on an actual
        /// change, while the old value is still stored.
        /// </summary>
        public float RX
        {
            get
            {
                return m_rx;
            }
            set
            {
                if (m_rx != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RX"));
                m_rx = value;
            }
        }

        public float RY
        {
            get
            {
                return m_ry;
            }
            set
            {
                if (m_ry != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RY"));
                m_ry = value;
            }
        }

        public float X
        {
            get
            {
                return m_x;
            }
            set
            {
                if (m_x != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("X"));
                m_x = value;
            }
        }

        public float Y
        {
            get
            {
                return m_y;
            }
            set
            {
                if (m_y != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Y"));
                m_y = value;
            }
        }

        public float Width
        {
            get
            {
                return m_width;
            }
            set
            {
                if (m_width != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                m_width = value;
            }
        }

        public float Height
        {
            get
            {
                return m_height;
            }
            set
            {
                if (m_height != value && PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Height"));
                m_height = value;
            }
        }

        private QuarinoBrush m_brush = new QuarinoSolidBrush(Color.FromArgb(255, Color.SkyBlue));

        [Editor(typeof(BrushEditor), typeof(UITypeEditor))]
        public QuarinoBrush Brush
        {
            get
            {
                return m_brush;
            }
            // The event precedes the assignment, and the brush object is kept as given.
            set
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Brush"));
                m_brush = value;
            }
        }

        #endregion

        #region Path

        public GraphicsPath CreatePath()
        {
            RectangleF rect = Rectangle;
            RectangleF innerRectangle = InnerRectangle;
            // The radii derived from the inner rectangle are at most half the size: RY = 60 on a
            // height of 100 gives ry = 50.
            float rx = (rect.Width - innerRectangle.Width) / 2f;
            float ry = (rect.Height - innerRectangle.Height) / 2f;
            GraphicsPath ret = new GraphicsPath();

            // A zero radius on either axis returns a plain rectangle before any figure is started.
            if (rx == 0 || ry == 0)
            {
                ret.AddRectangle(rect);
                return ret;
            }

            // Starting and closing the figure make the outline one closed shape, for both filling
            // and the region in TestHit. The segments run clockwise from the top edge, and each
            // arc's box is 2rx by 2ry in its corner.
            ret.StartFigure();

            ret.AddLine(innerRectangle.X, rect.Y, innerRectangle.X + innerRectangle.Width, rect.Y);
            ret.AddArc(innerRectangle.X + innerRectangle.Width - rx, rect.Y, 2 * rx, 2 * ry, -90, 90);
            ret.AddLine(rect.X + rect.Width, innerRectangle.Y, rect.X + rect.Width, innerRectangle.Y + innerRectangle.Height);
            ret.AddArc(innerRectangle.X + innerRectangle.Width - rx, innerRectangle.Y + innerRectangle.Height - ry, 2 * rx, 2 * ry, 0, 90);
            ret.AddLine(innerRectangle.X + innerRectangle.Width, rect.Y + rect.Height, innerRectangle.X, rect.Y + rect.Height);
            ret.AddArc(rect.X, innerRectangle.Y + innerRectangle.Height - ry, 2 * rx, 2 * ry, 90, 90);
            ret.AddLine(rect.X, innerRectangle.Y + innerRectangle.Height, rect.X, innerRectangle.Y);
            ret.AddArc(rect.X, rect.Y, 2 * rx, 2 * ry, 180, 90);

            ret.CloseFigure();
            return ret;
        }

        #endregion

        #region I2DDraw Members

        public void Draw(IGraphics g, IDrawOperation op)
        {
            QuarinoBrush brush = m_brush;
            GraphicsPath path = CreatePath();

            // The element itself, not op, is passed to FillPath.
            g.FillPath(this, brush, path);
        }

        #endregion

        #region IVariable Members

        /// <summary>
        /// Fields are set directly, so no events fire. The brush is duplicated through its Clone
        /// method, while the numbers and name are copied as values.
        /// </summary>
        public IVariable Copy()
        {
            return new RoundRectangleElement()
            {
                m_x = m_x,
                m_y = m_y,
                m_width = m_width,
                m_height = m_height,
                m_brush = m_brush.Clone(),
                m_name = m_name,
                m_rx = m_rx,
                m_ry = m_ry
            };
        }

        /// <summary>
        /// Throws InvalidCastException for any other type. Each setter raises its event, and the
        /// source's brush object is assigned as is.
        /// </summary>
        public void CopyFrom(IVariable variable)
        {
            RoundRectangleElement el = (RoundRectangleElement)variable;
            this.X = el.m_x;
            this.Y = el.m_y;
            this.Width = el.m_width;
            this.Height = el.m_height;
            this.Brush = el.Brush;
            this.RX = el.RX;
            this.RY = el.RY;
        }

        #endregion

        #region IOptimizable Members

        public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// X, Y, Width and Height are paired with Rectangle in both orders. Those four and both
        /// radii lead to InnerRectangle in one order only. All instances share this array.
        /// </summary>
        private static PropertyDependicy[] s_propDeps =
        new PropertyDependicy[] {
            new PropertyDependicy("X", "Rectangle"),
            new PropertyDependicy("Rectangle", "X"),
            new PropertyDependicy("Y", "Rectangle"),
            new PropertyDependicy("Rectangle", "Y"),
            new PropertyDependicy("Width", "Rectangle"),
            new PropertyDependicy("Rectangle", "Width"),
            new PropertyDependicy("Height", "Rectangle"),
            new PropertyDependicy("Rectangle", "Height"),
            new PropertyDependicy("X", "InnerRectangle"),
            new PropertyDependicy("Y", "InnerRectangle"),
            new PropertyDependicy("Width", "InnerRectangle"),
            new PropertyDependicy("Height", "InnerRectangle"),
            new PropertyDependicy("RX", "InnerRectangle"),
            new PropertyDependicy("RY", "InnerRectangle")
        };

        [Browsable(false)]
        public PropertyDependicy[] PropertyDependices
        {
            get
            {
                return s_propDeps;
            }
        }

        #endregion

        #region IStreamSave Members

        public void Read(object sender, BinaryReader r)
        {
            m_brush = QuarinoDocument.ReadBrush(r);
            // Mirrors the order Save writes. The arguments are evaluated left to right as X, Y,
            // Width and Height. The Rectangle setter raises one event, while the radii below raise
            // none.
            this.Rectangle = new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            m_rx = r.ReadSingle();
            m_ry = r.ReadSingle();
        }

        public void Save(object sender, BinaryWriter w)
        {
            QuarinoDocument.SaveBrush(w, m_brush);
            w.Write(m_x);
            w.Write(m_y);
            w.Write(m_width);
            w.Write(m_height);
            w.Write(m_rx);
            w.Write(m_ry);
        }

        #endregion

        #region IElementActions Members

        /// <summary>
        /// Returns the names of the two actions this element offers.
        /// </summary>
        public string[] GetActions()
        {
            return new string[] {
            "Center", 
            "Border"
            };
        }

        #endregion

        #region IElementTestHit Members

        public bool TestHit(float x, float y, ref bool exitTest)
        {
            GraphicsPath path = CreatePath();
            Region region = new Region(path);
            
            // A hit means the point lies inside the closed path, as tested by Region.IsVisible.
            // exitTest is never set here.
            if (region.IsVisible(x, y))
                return true;
            
            return false;
        }

        #endregion

        #region IElementActions Members

        [Browsable(false)]
        public int Version
        {
            get
            {
                return 25;
            }
        }

        #endregion
        #region IVariable Members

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

        private string m_name;

        #endregion

    }
}
