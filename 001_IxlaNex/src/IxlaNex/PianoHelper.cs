/*
 * Hit-tests and paints an on-screen piano keyboard drawn as equal-width columns, one per tone
 * index, across a control's full width. IsBlack fixes which indices are black keys. ToneAt and
 * DrawPiano both build each white key's rectangle from its two neighbours, so a white key widens
 * under an adjacent black key, while a black key covers only its own column in the top half.
 * ToneAt tests black keys before white ones, and DrawPiano paints black keys after white ones, so
 * the upper half resolves to the black key in both.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace IxlaNex
{
    public class PianoHelper
    {
        /// <summary>
        /// Within each group of 12 indices, the black keys sit at 1, 4, 6, 9 and 11, which leaves
        /// white keys at 0, 2, 3, 5, 7, 8 and 10. For negative input, C# % gives a negative
        /// remainder, so IsBlack(-1) is false.
        /// </summary>
        public static bool IsBlack(int tone)
        {
            if (tone % 12 == 1 || tone % 12 == 4 || tone % 12 == 6 || tone % 12 == 9 || tone % 12 == 11)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The comparisons are strict, so a point lying exactly on a border shared by two keys hits
        /// neither.
        /// </summary>
        private static bool InsideRect(float rx, float ry, float rw, float rh, int x, int y)
        {
            return x > rx && y > ry && x < rx + rw && y < ry + rh;
        }

        /// <summary>
        /// Returns the tone index under point (cx, cy) in pianoBox's coordinates, or -1 when no key
        /// rectangle contains it. Example: width 240 and pianoSize 24 give w = 10. A click at x 47
        /// in the top half hits black key 4 (x 40 to 50). The same x lower down hits white key 5,
        /// whose rectangle spans 45 to 65.
        /// </summary>
        public static int ToneAt(Control pianoBox, int pianoSize, int cx, int cy)
        {
            int pianoWidth = pianoBox.Width;
            int pianoHeight = pianoBox.Height;
            float cell;


            //FIRST PASS : BLACK KEYS
            float w = (1f / pianoSize) * pianoWidth;

            // Black keys are tested first because white rectangles reach under them. If whites
            // were tested first, a white key would take clicks on the top half of a black key.
            for (int i = 0; i < pianoSize; i++)
            {
                cell = (float)i / (float)pianoSize * pianoWidth;

                if (IsBlack(i) && (InsideRect(cell, 0, w, pianoHeight / 2, cx, cy)))
                {
                    return i;
                }
            }

            //SECOND PASS : WHITE KEYS
            for (int i = 0; i < pianoSize; i++)
            {
                cell = (float)i / (float)pianoSize * pianoWidth;

                if (!IsBlack(i))
                {
                    // prevBlack checks the key above (i + 1) and afterBlack the key below (i - 1);
                    // together they set how far the rectangle reaches into neighbouring columns.
                    // Index 0 takes the one-sided case only because IsBlack(-1) is false, while
                    // 12, 24 and so on take the two-sided case.
                    bool prevBlack = IsBlack(i + 1);
                    bool afterBlack = IsBlack(i - 1);

                    if (prevBlack && afterBlack)
                    {
                        // When both neighbours are black, the key spans half of each black column
                        // plus its own, 2w wide in total.
                        if (InsideRect(cell - w / 2, 0, w + w, pianoHeight, cx, cy)) return i;
                    }
                    else if (prevBlack && !afterBlack)
                    {
                        // For indices equal to 3 mod 12, this inset rectangle matches the gray
                        // inner outline that DrawPiano draws. The full rectangle below is still
                        // tested afterwards.
                        if (i % 12 == 3)
                        {
                            if (InsideRect(cell + 1, 0, w + w / 2 - 1, pianoHeight, cx, cy))
                            {
                                return i;
                            }
                        }
                        if (InsideRect(cell, 0, w + w / 2, pianoHeight, cx, cy))
                        {
                            return i;
                        }
                    }
                    else if (!prevBlack && afterBlack)
                    {
                        if (InsideRect(cell - w / 2, 0, w + w / 2, pianoHeight, cx, cy))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;

        }

        /// <summary>
        /// Paints the whole keyboard into g in layers and uses pianoBox only for its size.
        /// selectedTones maps a tone index to a bool. Every tone whose value is true must also have
        /// an int in selectedTonesVolume, which becomes the 0 to 255 alpha of its sky-blue tint.
        /// blockTones needs at least pianoSize entries, because every index is read.
        /// </summary>
        public static void DrawPiano(Graphics g, Control pianoBox, Hashtable selectedTones, Hashtable selectedTonesVolume, int pianoSize, bool[] blockTones)
        {
            int pianoWidth = pianoBox.Width;
            int pianoHeight = pianoBox.Height;
            float cell, w;

            //FIRST PASS : SELECTED WHITE KEYS
            w = (1f / pianoSize) * pianoWidth;

            for (int i = 0; i < pianoSize; i++)
            {
                // Selection tints go down first, so the opaque gray of blocked keys and the
                // outlines drawn later sit on top of them.
                if (selectedTones.Contains(i) && (bool)selectedTones[i])
                {
                    cell = (float)i / (float)pianoSize * pianoWidth;

                    if (!IsBlack(i))
                    {
                        int a = (int)selectedTonesVolume[i];
                        Brush brush = new SolidBrush(Color.FromArgb(a, Color.SkyBlue));

                        bool prevBlack = IsBlack(i + 1);
                        bool afterBlack = IsBlack(i - 1);

                        if (prevBlack && afterBlack)
                        {
                            g.FillRectangle(brush, cell - w / 2, 0, w + w, pianoHeight);
                        }
                        else if (prevBlack && !afterBlack)
                        {
                            g.FillRectangle(brush, cell, 0, w + w / 2, pianoHeight);
                        }
                        else if (!prevBlack && afterBlack)
                        {
                            g.FillRectangle(brush, cell - w / 2, 0, w + w / 2, pianoHeight);
                        }
                    }
                }
            }
            //SECOND PASS : GRAY-OUT
            for (int i = 0; i < pianoSize; i++)
            {
                cell = (float)i / (float)pianoSize * pianoWidth;

                if (!IsBlack(i))
                {
                    bool prevBlack = IsBlack(i + 1);
                    bool afterBlack = IsBlack(i - 1);

                    if (prevBlack && afterBlack)
                    {
                        if (blockTones[i])
                            g.FillRectangle(Brushes.Gray, cell - w / 2, 0, w + w, pianoHeight);
                    }
                    else if (prevBlack && !afterBlack)
                    {
                        if (blockTones[i])
                            g.FillRectangle(Brushes.Gray, cell, 0, w + w / 2, pianoHeight);
                    }
                    else if (!prevBlack && afterBlack)
                    {
                        if (blockTones[i])
                            g.FillRectangle(Brushes.Gray, cell - w / 2, 0, w + w / 2, pianoHeight);
                    }
                }
            }
            //THIRD PASS : LINES
            for (int i = 0; i < pianoSize; i++)
            {
                cell = (float)i / (float)pianoSize * pianoWidth;

                if (!IsBlack(i))
                {
                    bool prevBlack = IsBlack(i + 1);
                    bool afterBlack = IsBlack(i - 1);

                    if (prevBlack && afterBlack)
                    {
                        g.DrawRectangle(Pens.Black, cell - w / 2, 0, w + w, pianoHeight);
                    }
                    else if (prevBlack && !afterBlack)
                    {
                        // Indices equal to 3 mod 12 get an extra gray outline inset by one pixel,
                        // inside the black outline drawn next.
                        if (i % 12 == 3)
                        {
                            g.DrawRectangle(Pens.Gray, cell + 1, 0, w + w / 2 - 1, pianoHeight);
                        }
                        g.DrawRectangle(Pens.Black, cell, 0, w + w / 2, pianoHeight);
                    }
                    else if (!prevBlack && afterBlack)
                    {
                        g.DrawRectangle(Pens.Black, cell - w / 2, 0, w + w / 2, pianoHeight);
                    }
                }
                else //IS BLACK, FILL IN
                {

                    Brush brush = Brushes.Black;
                    if (!blockTones[i])
                    {
                        g.FillRectangle(brush, cell, 0, w, pianoHeight / 2);
                    }
                }
            }

            // This loop runs after every white outline, so black keys cover the parts of white
            // rectangles that reach under them. Blocked black keys are filled gray instead of
            // black.
            for (int i = 0; i < pianoSize; i++)
            {

                cell = (float)i / (float)pianoSize * pianoWidth;
                if (IsBlack(i))
                {
                    Brush brush = Brushes.Black;
                    if (blockTones[i])
                    {
                        brush = Brushes.Gray;
                    }
                    g.FillRectangle(brush, cell, 0, w, pianoHeight / 2);
                    g.DrawRectangle(Pens.Black, cell, 0, w, pianoHeight / 2);
                }
            }

            //FOURTH PASS : SELECTED BLACK KEYS

            for (int i = 0; i < pianoSize; i++)
            {
                // Selected black keys are tinted last, over their black or gray fill, so a blocked
                // black key still shows its selection.
                if (selectedTones.Contains(i) && (bool)selectedTones[i])
                {
                    cell = (float)i / (float)pianoSize * pianoWidth;

                    if (IsBlack(i))
                    {
                        int a = (int)selectedTonesVolume[i];
                        Brush brush = new SolidBrush(Color.FromArgb(a, Color.SkyBlue));

                        g.FillRectangle(brush, cell, 0, w, pianoHeight / 2);
                    }
                }
            }
        }
    }
}
