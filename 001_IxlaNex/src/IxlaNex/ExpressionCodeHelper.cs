/*
 * Paints the code document's current text selection over the editor. It fills each selected run
 * with the selection background color, then redraws those characters on top in the selection
 * foreground color. The constructor reads the document, colors and font from the form once. If the
 * form later swaps its document or changes those values, this helper keeps the old ones.
 * DrawSelection puts the two selection endpoints in order and asks the form for the rectangle of
 * one character cell. It then widens that rectangle to a run by multiplying the cell width by a
 * character count.
 */
using System;
using System.Drawing;

namespace IxlaNex
{
    public class ExpressionCodeHelper
    {
        #region fields

        // the form
        ExpressionCodeForm m_form;
        // document
        CodeEditorLib.CodeDocument m_doc;
        // colors
        Color m_selectColorBackground;
        Color m_selectColorForeground;
        // text font
        Font m_textFont;

        #endregion

        #region ctor

        public ExpressionCodeHelper(ExpressionCodeForm form)
        {
            m_form = form;
            m_doc = form.CodeDocument;
            m_selectColorBackground = form.SelectColorBackground;
            m_selectColorForeground = form.SelectColorForeground;
            m_textFont = form.TextFont;
        }

        #endregion

        #region public
        /// <summary>
        /// Draw selection
        /// </summary>
        /// <param name="g"></param>
        public void DrawSelection(Graphics g)
        {
            // A row end of -1 means there is no active selection, so nothing is drawn.
            if (m_doc.SelectRowEnd == -1)
            {
                return;
            }

            // Ordering the rows makes a selection dragged upward paint the same as one dragged
            // downward.
            int rowStart = Math.Min(m_doc.SelectRowStart, m_doc.SelectRowEnd);
            int rowEnd = Math.Max(m_doc.SelectRowStart, m_doc.SelectRowEnd);

            if (rowStart == rowEnd)
            {
                // select only one row

                // calculate columns
                int colStart = Math.Min(m_doc.SelectColumnStart, m_doc.SelectColumnEnd);
                // For example, start column 7 and end column 3 give colStart 3 and colEnd 7, a run
                // of four cells.
                int colEnd = Math.Max(m_doc.SelectColumnStart, m_doc.SelectColumnEnd);

                // draw background selection area
                RectangleF r = m_form.TextRectangleF(g, rowStart, colStart);
                // The rectangle for the cell at (rowStart, colStart) is stretched by the column
                // count. With a cell width of 8 and four columns, the width becomes 32.
                r = new RectangleF(r.X, r.Y, r.Width * (colEnd - colStart), r.Height);
                g.FillRectangle(
                    new SolidBrush(m_selectColorBackground),
                    r);

                // draw selected text
                string str = m_doc.Lines[rowStart] as string;
                // The length is clamped to the text left on the line, so an end column past the
                // line's end does not throw. For line "abc" with columns 1 to 10, Substring(1, 2)
                // gives "bc".
                str = str.Substring(colStart, Math.Min(colEnd - colStart, str.Length - colStart));

                g.DrawString(str, m_textFont, new SolidBrush(m_selectColorForeground), r.X, r.Y);


            }
            else
            {
                // select multyple rows

                int colStart;
                int colEnd;
                string str;
                RectangleF r;

                // select first row

                if (rowStart == m_doc.SelectRowStart)
                {
                    // The first row starts at the column of whichever endpoint lies on that row.
                    colStart = m_doc.SelectColumnStart;
                }
                else
                {
                    colStart = m_doc.SelectColumnEnd;
                }

                str = m_doc.Lines[rowStart] as string;
                // colEnd is a cell count here, not a column. It covers the characters from
                // colStart to the line end plus one extra cell. For "hello" from column 2 it gives
                // 3 + 1 = 4 cells.
                colEnd = str.Length - colStart;
                colEnd++;

                r = m_form.TextRectangleF(g, rowStart, colStart);
                // draw background selection area
                g.FillRectangle(
                    new SolidBrush(m_selectColorBackground), r.X, r.Y, r.Width * colEnd, r.Height);

                // Clamping the start keeps Substring from throwing when colStart is past the
                // line's end; the string is then empty.
                str = str.Substring(Math.Min(colStart, str.Length));
                g.DrawString(str, m_textFont, new SolidBrush(m_selectColorForeground), r.X, r.Y);

                // draw middle rows

                for (int i = rowStart + 1; i <= rowEnd - 1; i++)
                {
                    // draw background selection area
                    str = m_doc.Lines[i] as string;
                    // Middle rows are highlighted across their full text plus one extra cell, like
                    // the first row.
                    colEnd = str.Length;
                    colEnd++;

                    r = m_form.TextRectangleF(g, i, 0);
                    g.FillRectangle(
                        new SolidBrush(m_selectColorBackground), r.X, r.Y, r.Width * colEnd, r.Height);

                    g.DrawString(str, m_textFont, new SolidBrush(m_selectColorForeground), r.X, r.Y);
                }

                // draw last row

                if (rowEnd == m_doc.SelectRowStart)
                {
                    // The last row ends at the column of whichever endpoint lies on rowEnd.
                    colEnd = m_doc.SelectColumnStart;
                }
                else
                {
                    colEnd = m_doc.SelectColumnEnd;
                }

                str = m_doc.Lines[rowEnd] as string;

                // The rectangle is taken at cell colEnd, and the fill starts colEnd cells to its
                // left, which is column 0. With colEnd 5 and cell width 8, the fill starts 40
                // units left of r.X.
                r = m_form.TextRectangleF(g, rowEnd, colEnd);
                // draw background selection area
                g.FillRectangle(
                    new SolidBrush(m_selectColorBackground), r.X - r.Width * colEnd, r.Y, r.Width * colEnd, r.Height);

                // The text is clipped to the line length, so an end column past the text does not
                // throw.
                str = str.Substring(0, Math.Min(colEnd, str.Length));
                g.DrawString(str, m_textFont, new SolidBrush(m_selectColorForeground), r.X - r.Width * colEnd, r.Y);
            }

        }
        #endregion
    }
}
