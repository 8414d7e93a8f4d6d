/*
 * Shows a bitmap scaled to fit the control's bounds, with a pan offset and zoom factor layered on
 * top, and can circle the picture around its place over time. DrawPicture, PointToScreen and
 * PointToPicture build the same chain: translate by Offset, scale by Scale, translate to the
 * fitted rectangle, then scale image pixels by the fit factor. ComputeInsideOffset and
 * CurrentScale use that fit factor too, so a change to one must be mirrored in the others.
 * ProcessClick zooms about the clicked point in the zoom tool modes, and ViewChanged reports zoom
 * clicks and the end of a move drag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SvenLib;
using IxlaNex;
using ImageLib;

namespace Pririnia
{
    public class PictureBox : Control
    {
        bool m_mouseDown;
        PointF m_mouseDownPos;
        PointF m_mouseDownOffset;

        /// <summary>
        /// When set, Draw paints an icon for the current tool mode at the cursor; MouseLeave clears
        /// it.
        /// </summary>
        bool m_changeMouseIcon;

        public enum TOOL_MODE
        {
            MOVE,
            ZOOM_IN,
            ZOOM_OUT,
            NONE
        };
        TOOL_MODE m_toolMode = TOOL_MODE.MOVE;

        PointF m_offset;
        /// <summary>
        /// User zoom factor applied on top of the fit scale; ProcessClick multiplies it by 1.25 or
        /// 0.8.
        /// </summary>
        float m_scale = 1;
        float m_circulateRadius;
        bool m_circulate = false;
        bool m_showBorder = false;

        Bitmap m_image = null;

        /// <summary>
        /// When Circulate is set, the picture is displaced on a circle of radius m_circulateRadius,
        /// moving with pririnia.Time; the translation is undone afterwards.
        /// </summary>
        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);
            if (m_circulate)
            {
                PointF offset = new PointF((float)Math.Cos(pririnia.Time) * m_circulateRadius, (float)Math.Sin(pririnia.Time) * m_circulateRadius);
                g.TranslateTransform(offset.X, offset.Y);
                DrawPicture(pririnia, g);
                g.TranslateTransform(-offset.X, -offset.Y);
            }
            else
            {
                DrawPicture(pririnia, g);
            }
            if (m_changeMouseIcon)
            {
                // The icon is placed at the cursor in host client coordinates, and each icon box
                // spans 40 by 40 centred on that point.
                Point p = pririnia.PointToClient(System.Windows.Forms.Cursor.Position);
                if (m_toolMode == TOOL_MODE.MOVE)
                    PririniaDrawing.DrawMoveIcon(g, Brushes.Black, new RectangleF(-20, -20, 40, 40), new PointF((float)p.X, (float)p.Y));
                else if (m_toolMode == TOOL_MODE.ZOOM_IN)
                    PririniaDrawing.DrawZoomInIcon(g, Brushes.Black, new RectangleF(-20, -20, 40, 40), new PointF((float)p.X, (float)p.Y));
                else if (m_toolMode == TOOL_MODE.ZOOM_OUT)
                    PririniaDrawing.DrawZoomOutIcon(g, Brushes.Black, new RectangleF(-20, -20, 40, 40), new PointF((float)p.X, (float)p.Y));
            }
        }
        private void DrawPicture(Pririnia pririnia, Graphics g)
        {
            if (m_image != null)
            {
                // Fitted rectangle for the image inside the control's size; its width divided by
                // the image width gives the pixel scale used below.
                RectangleF rRender = Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)this.Width, (int)this.Height);

                Bitmap buffer = pririnia.BackBuffer;
                // The transform is cloned so it can be restored after drawing, keeping the pan and
                // zoom out of later drawing such as the border.
                Matrix m = g.Transform.Clone();
                g.TranslateTransform(m_offset.X, m_offset.Y);
                g.ScaleTransform(m_scale, m_scale);
                g.TranslateTransform(Left + rRender.X, Top + rRender.Y);
                float scale = rRender.Width / m_image.Width;
                g.ScaleTransform(scale, scale);
                // The image goes to the host's back buffer with the composed transform instead of
                // through g's draw calls.
                ImageDrawing.DrawImageFast(m_image, buffer, g.Transform);
                // Handlers receive g while it still holds the picture transform, so they draw in
                // image pixel coordinates aligned with the bitmap.
                if (AdditionalDrawing != null)
                    AdditionalDrawing(this, new AdditionalDrawingEventArgs(g));
                g.Transform = m;
            }
            if (m_showBorder)
            {
                Pen pen = pririnia.ControlBorderPen;
                PririniaDrawing.DrawAbsoluteBorder(pririnia, g, pen, this.Left, this.Top, this.Width, this.Height);
            }
        }

        public override bool ConquerInput(Pririnia pririnia, MouseEventArgs e)
        {
            return base.ConquerInput(pririnia, e);
        }

        public override bool ReleaseInput(Pririnia pririnia, MouseEventArgs e)
        {
            bool retval = base.ReleaseInput(pririnia, e);
            // In move mode, while a drag is marked in progress, input is kept even if the base
            // would release it.
            if (retval && m_toolMode == TOOL_MODE.MOVE)
            {
                if (m_mouseDown)
                {
                    return false;
                }
                else
                {
                    return retval;
                }
            }
            else
            {
                return retval;
            }
        }

        /// <summary>
        /// Carries the Graphics, still transformed to image pixel space, to AdditionalDrawing
        /// handlers.
        /// </summary>
        public class AdditionalDrawingEventArgs
        {
            Graphics m_graphics;
            public Graphics Graphics
            {
                get { return m_graphics; }
            }

            public AdditionalDrawingEventArgs(Graphics graphics)
            {
                m_graphics = graphics;
            }
        }

        public delegate void AdditionalDrawingEventHandler(object sender, AdditionalDrawingEventArgs e);

        public Bitmap Image
        {
            get { return m_image; }
            set { m_image = value; }
        }

        public bool ShowBorder
        {
            get { return m_showBorder; }
            set { m_showBorder = value; }
        }

        public bool Circulate
        {
            get { return m_circulate; }
            set { m_circulate = value; }
        }

        public PointF Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        public float Scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }

        public TOOL_MODE ToolMode
        {
            get { return m_toolMode; }
            set { m_toolMode = value; }
        }

        public override void MouseLeave(Pririnia pririnia)
        {
            base.MouseLeave(pririnia);
            m_changeMouseIcon = false;
            pririnia.Control.Cursor = Cursors.Default;
        }

        public override void ProcessClick(MouseEventArgs e)
        {
            base.ProcessClick(e);
            if (m_toolMode == TOOL_MODE.ZOOM_IN)
            {
                float indstep = 1.25f;
                // Zooming keeps the clicked point fixed: with Offset (0,0), a click at (100,40)
                // and factor 1.25, rel is (100,40), rel times 1.25 minus rel is (25,10), so Offset
                // becomes (-25,-10), and content that was at 100 maps to -25 + 1.25 × 100 = 100.
                PointF rel = new PointF(e.X - m_offset.X, e.Y - m_offset.Y);
                float phi = Vecmath.Angle(rel);
                float length = Vecmath.Length(rel);
                PointF relNorm = new PointF((float)Math.Cos(phi), (float)Math.Sin(phi));
                m_scale *= indstep;
                m_offset = Vecmath.Subtract(m_offset, Vecmath.Subtract(Vecmath.Multiply(rel, indstep), rel));
                if (ViewChanged!=null)
                    ViewChanged(this,new EventArgs());
            }
            else if (m_toolMode == TOOL_MODE.ZOOM_OUT)
            {
                // Same fixed-point zoom with factor 0.8, the inverse of 1.25, so zooming out at
                // the point just zoomed in on undoes it up to rounding: rel (125,50) times 0.8
                // minus rel is (-25,-10), returning Offset to (0,0).
                float indstep = 1 / 1.25f;
                PointF rel = new PointF(e.X - m_offset.X, e.Y - m_offset.Y);
                float phi = Vecmath.Angle(rel);
                float length = Vecmath.Length(rel);
                PointF relNorm = new PointF((float)Math.Cos(phi), (float)Math.Sin(phi));
                m_scale *= indstep;
                m_offset = Vecmath.Subtract(m_offset, Vecmath.Subtract(Vecmath.Multiply(rel, indstep), rel));
                if (ViewChanged!=null)
                    ViewChanged(this,new EventArgs());
            }
        }

        public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseUp(pririnia, e);
            // ViewChanged for a move fires once here at the end of a drag; m_mouseDown is cleared
            // in every tool mode.
            if (m_toolMode == TOOL_MODE.MOVE)
            {
                if (m_mouseDown)
                {
                    if (ViewChanged != null)
                        ViewChanged(this, new EventArgs());
                }
            }
            m_mouseDown = false;
        }

        /// <summary>
        /// Returns the Offset that centres the given image pixel in the control: center is the
        /// pixel's position under the current Scale, and Left + Width/2 - center moves it to Left +
        /// Width/2, likewise vertically. Needs Image to be set.
        /// </summary>
        public PointF ComputeInsideOffset(PointF picturePosition)
        {
            RectangleF rRender = Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)this.Width, (int)this.Height);
            float scale = rRender.Width / m_image.Width;
            PointF center = new PointF((picturePosition.X * scale + rRender.X + Left) * m_scale, (picturePosition.Y * scale + rRender.Y + Top) * m_scale);
            PointF offset = new PointF(center.X - Width / 2, center.Y - Height / 2);
            return new PointF(-offset.X + Left, -offset.Y + Top);
        }

        /// <summary>
        /// Image pixels to screen pixels at the current view: a 400-wide image fitted to 200 gives
        /// 0.5, and Scale 2 makes it 1.
        /// </summary>
        public float CurrentScale()
        {
            RectangleF rRender = Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)this.Width, (int)this.Height);
            float scale = rRender.Width / m_image.Width;
            return m_scale * scale;
        }

        public PointF PointToScreen(PointF p)
        {
            RectangleF rRender = Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)this.Width, (int)this.Height);
            float scale = rRender.Width / m_image.Width;
            Matrix m = new Matrix();
            m.Translate(m_offset.X, m_offset.Y);
            m.Scale(m_scale, m_scale);
            m.Translate(Left + rRender.X, Top + rRender.Y);
            m.Scale(scale, scale);
            PointF[] points = new PointF[] { p };
            m.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Inverts the drawing chain to map a screen point back to image pixel coordinates; like
        /// PointToScreen it requires Image.
        /// </summary>
        public PointF PointToPicture(PointF p)
        {
            RectangleF rRender = Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)this.Width, (int)this.Height);
            float scale = rRender.Width / m_image.Width;
            Matrix m = new Matrix();
            m.Translate(m_offset.X, m_offset.Y);
            m.Scale(m_scale, m_scale);
            m.Translate(Left + rRender.X, Top + rRender.Y);
            m.Scale(scale, scale);
            m.Invert();
            PointF[] points = new PointF[] { p };
            m.TransformPoints(points);
            return points[0];
        }

        public event AdditionalDrawingEventHandler AdditionalDrawing;
        public event EventHandler ViewChanged;

    }
}
