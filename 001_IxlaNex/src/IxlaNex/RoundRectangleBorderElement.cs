/*
 * Draws only the outline of a rectangle with rounded corners. The element keeps a position, a size
 * that may be negative, and two corner radii. Rectangle normalizes the size, InnerRectangle insets
 * it by the radii, and CreatePath joins the two into edges and quarter arcs, which Draw strokes
 * and TestHit measures against. Setters raise PropertyChanged before storing the new value. Save
 * and Read handle the pen followed by six floats, in one fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;
using ExpressionLib;
using SvenLib;

namespace IxlaNex
{
    public class RoundRectangleBorderElement : IElementTestHit, IRectangle, IOptimizable, I2DDraw, IStreamSave, ICompability, IVariable, IBorder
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
            // Flips a negative size so the result has non-negative width and height. For example,
            // X = 10 with Width = -30 gives X = -20 and Width = 30. The fields themselves keep the
            // raw values.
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
            // Whenever a handler is attached, the event fires even for an unchanged value, and it
            // fires before the fields change. The value is stored as given, without normalizing.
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
            // Insets the normalized rectangle by RX and RY on each side, so the defaults give
            // (-80, -30, 160, 60). When a radius exceeds half the size, that side collapses to
            // zero at the centre: RX = 120 gives X = 0 and Width = 0. The expression m_x + m_width
            // / 2 gives the centre even when the width is negative.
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
                    y = m_y + m_height/2;
                    height = 0;
                }

                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// This setter and the X, Y, Width and Height setters below raise the event only when the
        /// value differs. Handlers run while the old value is still stored.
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

        private Pen m_pen = new Pen(Color.Black, 3);

        [Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Pen Pen
        {
            get
            {
                return m_pen;
            }
            // The assigned pen object itself is set to flat caps and round joins, so the caller's
            // pen changes too.
            set
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Pen"));
                m_pen = value;
                m_pen.StartCap = LineCap.Flat;
                m_pen.EndCap = LineCap.Flat;
                m_pen.LineJoin = LineJoin.Round;
            }
        }

        #endregion

        #region Path

        public GraphicsPath CreatePath()
        {
            // The effective radii come from the inner rectangle, which clamps them. With Width 200
            // and RX = 120, the inner width is 0, so rx = 100, half the width.
            RectangleF rect = Rectangle;
            RectangleF innerRectangle = InnerRectangle;
            float rx = (rect.Width - innerRectangle.Width) / 2f;
            float ry = (rect.Height - innerRectangle.Height) / 2f;
            GraphicsPath ret = new GraphicsPath();

            // A zero radius on either axis, including one caused by a zero width or height, yields
            // a plain rectangle.
            if (rx == 0 || ry == 0)
            {
                ret.AddRectangle(rect);
                return ret;
            }

            // The outline runs clockwise in y-down coordinates: top edge, top-right arc, right
            // edge, bottom-right arc, bottom edge, bottom-left arc, left edge, top-left arc. Each
            // arc's box is 2rx by 2ry and sits in its corner.
            ret.AddLine(innerRectangle.X, rect.Y, innerRectangle.X + innerRectangle.Width, rect.Y);
            ret.AddArc(innerRectangle.X + innerRectangle.Width - rx, rect.Y, 2 * rx, 2 * ry, -90, 90);
            ret.AddLine(rect.X + rect.Width, innerRectangle.Y, rect.X + rect.Width, innerRectangle.Y + innerRectangle.Height);
            ret.AddArc(innerRectangle.X + innerRectangle.Width - rx, innerRectangle.Y + innerRectangle.Height - ry, 2 * rx, 2 * ry, 0, 90);
            ret.AddLine(innerRectangle.X + innerRectangle.Width, rect.Y + rect.Height, innerRectangle.X, rect.Y + rect.Height);
            ret.AddArc(rect.X, innerRectangle.Y + innerRectangle.Height - ry, 2 * rx, 2 * ry, 90, 90);
            ret.AddLine(rect.X, innerRectangle.Y + innerRectangle.Height, rect.X, innerRectangle.Y);
            ret.AddArc(rect.X, rect.Y, 2 * rx, 2 * ry, 180, 90);

            return ret;
        }

        #endregion

        #region I2DDraw Members

        public void Draw(IGraphics g, IDrawOperation op)
        {
            GraphicsPath path = CreatePath();

            // A non-negative width is drawn as stored. A negative width is used by its magnitude,
            // multiplied by g.PenFactor, and then either scaled by a uniform transform's scale or,
            // for a non-uniform transform, applied to a path that was transformed beforehand and
            // drawn with an identity transform, so the stroke is not stretched.
            if (m_pen.Width >= 0)
            {
                g.DrawPath(op, m_pen, path);
            }
            else
            {
                // Cloned so that the stored pen keeps its negative width.
                Pen newPen = (Pen)m_pen.Clone();
                newPen.Width = (-newPen.Width) * g.PenFactor;

                Matrix matrix = g.GetTransform(this);

                if (Utils.IsProportional(matrix))
                {
                    newPen.Width = newPen.Width * Utils.ProportionalScale(matrix);
                    g.DrawPath(op, newPen, path);
                }
                else
                {
                    g.SetTransform(this, new Matrix());
                    path.Transform(matrix);
                    g.DrawPath(op, newPen, path);
                    // Restores the element's transform for whatever g draws next.
                    g.SetTransform(this, matrix);
                }
            }
        }

        #endregion

        #region IVariable Members

        /// <summary>
        /// Fields are set directly, so no events fire. The pen is the same object in both elements;
        /// only the numbers and name are independent.
        /// </summary>
        public IVariable Copy()
        {
            return new RoundRectangleBorderElement()
            {
                m_x = m_x,
                m_y = m_y,
                m_width = m_width,
                m_height = m_height,
                m_pen = m_pen,
                m_name = m_name,
                m_rx = m_rx,
                m_ry = m_ry
            };
        }

        /// <summary>
        /// Throws InvalidCastException for any other element type. Values go through the setters,
        /// so each change raises its event, and the source's pen, now shared, has its caps and join
        /// reset.
        /// </summary>
        public void CopyFrom(IVariable variable)
        {
            RoundRectangleBorderElement el = (RoundRectangleBorderElement)variable;
            this.X = el.m_x;
            this.Y = el.m_y;
            this.Width = el.m_width;
            this.Height = el.m_height;
            this.Pen = el.Pen;
            this.RX = el.RX;
            this.RY = el.RY;
       }

        #endregion

        #region IOptimizable Members

        public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// X, Y, Width and Height are paired with Rectangle in both orders. Those four and both
        /// radii are paired with InnerRectangle in one order only, since InnerRectangle has no
        /// setter. Every instance returns this same static array.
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

        public void Read(object sender, System.IO.BinaryReader r)
        {
            m_pen = QuarinoDocument.ReadPen(r);
            // Must follow the order Save writes. C# evaluates the arguments left to right, so the
            // four reads give X, Y, Width and Height. The Rectangle setter raises one event, while
            // the radii are set below without any.
            this.Rectangle = new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            m_rx = r.ReadSingle();
            m_ry = r.ReadSingle();
        }

        public void Save(object sender, System.IO.BinaryWriter w)
        {
            QuarinoDocument.SavePen(w, m_pen);
            w.Write(m_x);
            w.Write(m_y);
            w.Write(m_width);
            w.Write(m_height);
            w.Write(m_rx);
            w.Write(m_ry);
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

        #region IElementTestHit Members

        public string[] GetActions()
        {
            return new string[] {
            "Center"};
        }

        /// <summary>
        /// The tolerance is the full absolute pen width: with a width of 3, a point hits when its
        /// Vecmath.Distance to an edge is under 3. The edges come from the polygons built from the
        /// path, each joining a point to the next, with the last wrapping to the first.
        /// </summary>
        public bool TestHit(float x, float y, ref bool exitTest)
        {
            float penWidth = m_pen.Width < 0 ? -m_pen.Width : m_pen.Width;

            GraphicsPath path = CreatePath();
            CrossLib.CrossShape crossShape = CrossLib.CrossShape.FromTextGraphicsPath(path, false);
            PointF[][] polygons = crossShape.GetPolygons();

            foreach (PointF[] polygon in polygons)
            {
                for (int i = 0; i < polygon.Length; i++)
                {
                    PointF p = polygon[i];
                    PointF prevP = polygon[(i + 1) % polygon.Length];
                    float dist = Vecmath.Distance(new PointF(x, y), p, prevP);

                    if (dist < penWidth)
                    {
                        // A hit sets exitTest as well as returning true; a miss leaves exitTest
                        // unchanged.
                        exitTest = true;
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
