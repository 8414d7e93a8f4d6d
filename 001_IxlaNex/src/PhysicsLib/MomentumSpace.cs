 /*
  * Simulates a quantity spread over a Width by Height grid and draws it in grey. P holds the
  * current values and SP the next ones. Move lets each nonzero interior cell hand up to pVel units
  * to one of its four neighbours, chosen from the differences around it, and then swaps the two
  * buffers. T and DT are per-cell timers that decide whether a cell acts in a pass. The
  * constructor seeds a disc of radius 60 in the middle, and UpdateDrawing paints P into the bitmap
  * it returns.
  */
 using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PhysicsLib
{
    public class MomentumSpace
    {
        public int Width, Height;
        /// <summary>
        /// Per-cell timer: a cell acts when T drops below zero, and DT is then added back.
        /// </summary>
        public float [,] T;
        public float [,] DT;
        public float [,] P;
        public float[,] SP;

        private Bitmap m_bmp;
        public float pVel = 1;

        public MomentumSpace (int width, int height)
        {
            m_bmp = new Bitmap ( width, height, PixelFormat.Format32bppArgb );
            Width = width;
            Height = height;
            T = new float[width, height];
            DT = new float[width, height];
            Random rand = new Random();
            int i, j;
            for ( i = 0; i < Width; i++ )
            {
                for ( j = 0; j < Height; j++ )
                {
                    // With DT at 1 and T at 0, each Move takes a cell's T from 0 to -1 and back to
                    // 0. So each nonzero interior cell acts once, and the pass loop runs once.
                    DT[i, j] = 1;
                    T[i, j] = 0;
                }
            }

            P= new float[width, height];
            SP = new float[width, height];

            float x = width / 2f;
            float y = height / 2f;

            float size = 60;

            for ( int k = 0; k < Width; k++ )
            {
                for ( int p = 0; p < Height; p++ )
                {
                    float x1 = k - x;
                    float y1 = p - y;

                    float div = x1 * x1 + y1 * y1;
                    
                    if (div < size * size)
                        P[k, p] = rand.Next(2) + 5;
                    else
                        P[k, p] = 0;

                    SP[k, p] = P[k, p];
                }
            }
        }

        public unsafe Bitmap UpdateDrawing()
        {
            BitmapData data = m_bmp.LockBits(new Rectangle(0, 0, m_bmp.Width, m_bmp.Height), 
                ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            byte * dataPtr = ( byte * ) ( void * ) data.Scan0;
            int stride = data.Stride;

            byte* p;
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    // Rows are Stride bytes apart and each pixel takes 4 bytes with alpha last, so
                    // i picks the column and j the row.
                    p = dataPtr + 4 * i + j * stride;
                    // Values from 0 to 10 map from black to white, so P 5 gives 127; values
                    // outside that range are clamped.
                    float t = P[i, j]/10;
                    t = t > 1 ? 1 : t < 0 ? 0 : t;
                    byte val = (byte)(t * 255);
                    p[0] = val;
                    p[1] = val;
                    p[2] = val;
                    p[3] = 255;
                }
            }

            m_bmp.UnlockBits(data);

            return m_bmp;
        }

        public void Move()
        {
            bool first = true;
            bool wasChanged;
            do
            {
                wasChanged = false;
                // Border cells are left out so that every neighbour index stays inside the grid.
                for (int i = 1; i < Width-1; i++)
                {
                    for (int j = 1; j < Height-1; j++)
                    {
                        if (P[i, j] == 0)
                            continue;

                        if (first)
                            T[i, j] -= 1;
                        
                        if (T[i, j] >= 0)
                            continue;

                        T[i, j] += DT[i, j];

                        if (T[i, j] < 0)
                            wasChanged = true;

                        float us_i = SP[i - 1, j] - SP[i, j];
                        float us_j = SP[i, j - 1] - SP[i, j];
                        float us_i1 = SP[i + 1, j] - SP[i, j];
                        float us_j1 = SP[i, j + 1] - SP[i, j];

                        // Each uc_ term compares the current difference toward one neighbour with
                        // the next-step difference toward the opposite neighbour. While SP still
                        // equals P around the cell, uc_i reduces to P[i-1,j] - P[i+1,j]; for
                        // example, left 0 and right 6 give -6.
                        float uc_i = P[i - 1, j] - P[i, j] - us_i1;
                        float uc_j =  P[i, j - 1] - P[i, j] - us_j1;
                        float uc_i1 = P[i + 1, j] - P[i, j] - us_i;
                        float uc_j1 =  P[i, j + 1] - P[i, j] - us_j;

                        if (uc_i >= 0 && uc_j >= 0 && uc_i1 >= 0 && uc_j1 >= 0)
                            continue;

                        float [] arr = new float[4]{uc_i, uc_j, uc_i1, uc_j1};

                        // Picks the most negative term; the strict < keeps the earliest of left,
                        // up, right, down on ties.
                        float minVal = float.MaxValue;
                        int k = -1;
                        for ( int pko = 0; pko < 4; pko++ )
                        {
                            if (arr[pko] < minVal)
                            {
                                k = pko;
                                minVal = arr[pko];
                            }
                        }

                        float tryVel;
                        // The amount moved never exceeds the cell's value: P 0.4 with pVel 1 moves
                        // 0.4 and leaves the cell's next value at 0.
                        tryVel = pVel > P[i, j] ? P[i, j] : pVel;

                        if (k == 0)
                        {
                            SP[i - 1, j] = P[i - 1, j] + tryVel;
                        }
                        if (k == 1)
                        {
                            SP[i, j - 1] = P[i, j - 1] + tryVel;
                        }
                        if ( k == 2 )
                        {
                            SP[i + 1, j] = P[i + 1, j] + tryVel;
                        }
                        if ( k == 3 )
                        {
                            SP[i, j + 1] = P[i, j + 1] + tryVel;
                        }


                        SP[i, j] = P[i, j] - tryVel;
                    }
                }

                first = false;
            }
            while(wasChanged);
            
            
            // Swaps buffers so that the next value becomes current, then copies it into SP so that
            // cells the next step leaves alone keep their value.
            float[,] swap = P;
            P = SP;
            SP = swap;
            Array.Copy(P, SP, P.Length);
        }
    }
}
