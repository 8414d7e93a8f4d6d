/*
 * Draws a keyboard-like grid with one labelled box per ControlPointPose, placed by its row and
 * column. The box whose key equals SelectedKey is filled with the highlight color and labelled in
 * white. Poses must be set before Draw, and Draw undoes its own translation, so the caller's
 * transform is unchanged afterwards.
 */
using System.Drawing;

namespace IxlaNex
{
    public class KeyControlDisplay
    {
        private KeyControlManager.ControlPointPose[] m_poses;

        public string SelectedKey
        {
            get { return m_selectedKey; }
            set { m_selectedKey = value; }
        }

        public KeyControlManager.ControlPointPose[] Poses {
            get { return m_poses; }
            set { m_poses = value;}
        }

        QuarinoSolidBrush m_background = new QuarinoSolidBrush(Color.FromArgb(200, Color.White));
        QuarinoSolidBrush m_selectedBackground = new QuarinoSolidBrush(Color.FromArgb(230, SystemColors.Highlight));
        Pen         m_border     = new Pen(Color.Gray, 1);
        Font        m_font       = new Font("Verdana", 10.0f, FontStyle.Bold);
        string      m_selectedKey;

        public void Draw(IGraphics g, Size size, ControlPointCollection points)
        {
            // The grid starts 40 units from the left edge and 40 below the vertical middle of the
            // area.
            PointF offset = new PointF(40, 40 + size.Height / 2f);
            PointF margin = new PointF(5, 5);

            // Ten keys and nine 5-unit gaps fill the width between the 40-unit side margins; for
            // width 800, w = (800 - 80 - 45) / 10 = 67.5.
            float w = (size.Width - offset.X * 2 - margin.X * 9) / 10;  // Key width
            float scaleX = w / size.Width;
            // Keys keep the area's aspect ratio: with 800x600, scaleX is 0.084375 and h is about
            // 50.6.
            float h = size.Height * scaleX;                             // Key height

            // The rectangle is centered on the origin, and each key shifts it to that key's
            // center.
            RectangleF r = new RectangleF(-w / 2, -h / 2, w, h);        // Key relative rectangle

            g.TranslateTransform(this, offset.X, offset.Y);
            foreach(KeyControlManager.ControlPointPose pose in m_poses)
            {
                // Column 0 is centered at w / 2, and each later column moves one key width plus
                // one gap.
                float x = pose.Column * (w + margin.X) + w / 2;
                float y = pose.Row    * (h + margin.Y) + h / 2;

                if(m_selectedKey == pose.Key)
                    g.FillRectangle(this, m_selectedBackground,
                        r.X + x, r.Y + y, r.Width, r.Height);
                else
                    g.FillRectangle(this, m_background,
                        r.X + x, r.Y + y, r.Width, r.Height);
                g.DrawRectangle(this, m_border,
                    r.X + x, r.Y + y, r.Width, r.Height);

                System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                format.Alignment = StringAlignment.Center;
                QuarinoSolidBrush blackBrush = new QuarinoSolidBrush(Color.Black);
                QuarinoSolidBrush whiteBrush = new QuarinoSolidBrush(Color.White);
                // The label is centered horizontally on the key; y is the key's center and marks
                // the top of the text.
                g.DrawString(this, pose.Key, m_font,
                    m_selectedKey == pose.Key ? whiteBrush : blackBrush, x, y, format);
            }
            // Reverses the translation above; without it, later drawing on g would stay offset.
            g.TranslateTransform(this, -offset.X, -offset.Y);
        }
    }
}
