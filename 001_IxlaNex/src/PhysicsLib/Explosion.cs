 /*
  * Animates an explosion into one reusable ARGB bitmap, centred in a w by h area. Move advances a
  * frame counter by one, up to m_endTime. UpdateDrawing clears the bitmap and redraws it from that
  * counter: the number of blobs grows with time, while their size, opacity and scatter radius
  * shrink. By the end the whole cloud has drifted by (m_dxEnd, m_dyEnd).
  */
 using System;
using System.Drawing;
namespace PhysicsLib
{
    public class Explosion
    {
        private Bitmap m_bmp;

        public Explosion(int w, int h)
        {
            m_bmp =new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            m_x = w / 2f;
            m_y = h / 2f;
        }

        private float m_x, m_y, m_time;
        private float m_dxEnd;
        private float m_endTime = 75;
        private float m_radius = 200;
        private int m_endCount = 500;
        private float m_dyEnd = -50;

        public Bitmap UpdateDrawing()
        {
            Graphics g = Graphics.FromImage(m_bmp);

            g.Clear(Color.Transparent);

            // The blob count grows linearly from 0 to m_endCount. At m_time 30 of 75 it draws 200
            // blobs, each 120 wide with alpha 153, scattered up to 120 from the centre and shifted
            // 20 toward smaller y.
            int count = ComputeCount();

            float var = m_time / m_endTime;
            float var1 = 1 - var;
            float thisRad = var1 * m_radius;
            int alpha = (int)(var1 * 255);

            Brush [] brushes = new Brush[5]
            {
                new SolidBrush(Color.FromArgb(alpha, Color.DarkRed)),
                new SolidBrush(Color.FromArgb(alpha, Color.Red)),
                new SolidBrush(Color.FromArgb(alpha, Color.Orange)),
                new SolidBrush(Color.FromArgb(alpha, Color.Yellow)),
                new SolidBrush(Color.FromArgb(alpha, Color.White)),
            };
            
            
            for (int i = 0; i < count; i++)
            {
                float distFromCenter = (float)(rnd.NextDouble()) * m_radius * var1;
                float angle = (float)(rnd.NextDouble()) * 2 * (float)Math.PI;
                float cosAngle = (float)Math.Cos(angle);
                float sinAngle = (float)Math.Sin(angle);

                float x = distFromCenter * cosAngle + m_x + var * m_dxEnd;
                float y = distFromCenter * sinAngle + m_y + var * m_dyEnd;

                g.FillEllipse(brushes[i%brushes.Length], x-thisRad/2f, y-thisRad/2f, thisRad, thisRad);
            }
            foreach (Brush b in brushes) b.Dispose();
            g.Dispose();
            return m_bmp;
        }

        Random rnd = new Random();

        private int ComputeCount()
        {
            float var = m_time / m_endTime;

            return (int)(var * m_endCount);
        }

        public void Move()
        {
            m_time += 1f;

            // Clamping holds the last frame, where alpha and size are both 0, so later drawings
            // add only invisible, zero-sized blobs.
            if ( m_time > m_endTime )
            {
                m_time = m_endTime;
            }
        }
    }
}
