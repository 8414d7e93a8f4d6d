/*
 * Holds a text document as a list of line strings, with a caret position and a selection range,
 * and does position arithmetic over those lines. Positions come back as a Point with X as the
 * column and Y as the row. The parenthesis searches walk across line boundaries while counting
 * nesting. GetTextPos maps a flat character index to such a position, and InsertText splices text
 * into the line list and returns the position just after it.
 */
using System;
using System.Collections;
using System.Drawing;

namespace CodeEditorLib
{
    /// <summary>
    /// 
    /// Declares a class of simple text document structure.
    /// 
    /// </summary>
    public class CodeDocument
    {
        /// <summary>
        /// Each element is one line without its line break; the methods cast elements to string.
        /// </summary>
        ArrayList m_lines = new ArrayList();
        /// <summary>
        /// Caret row and column kept for callers; no method in this class reads or changes them.
        /// </summary>
        int m_row = 0;
        int m_column = 0;

        /// <summary>
        /// A -1 row at either selection end means no selection, and GetSelectedText then returns
        /// null.
        /// </summary>
        int m_selectRowStart = -1;
        int m_selectColumnStart = -1;
        int m_selectRowEnd = -1;
        int m_selectColumnEnd = -1;


        public CodeDocument()
        {
        }

        #region Public properties

        public int SelectRowStart
        {
            get { return this.m_selectRowStart; }
            set { m_selectRowStart = value; }
        }

        public int SelectRowEnd
        {
            get { return this.m_selectRowEnd; }
            set { m_selectRowEnd = value; }
        }

        public int SelectColumnStart
        {
            get { return this.m_selectColumnStart; }
            set { m_selectColumnStart = value; }
        }

        public int SelectColumnEnd
        {
            get { return this.m_selectColumnEnd; }
            set { m_selectColumnEnd = value; }
        }

        public int Row
        {
            get { return this.m_row; }
            set { m_row = value; }
        }

        public int Column
        {
            get { return this.m_column; }
            set { m_column = value; }
        }

        public ArrayList Lines
        {
            get { return this.m_lines; }
            set { m_lines = value; }
        }
        #endregion

        /// <summary>
        /// Scans forward from (row, column), that character included; each '(' adds a nesting
        /// level, and a ')' found at level 0 is returned. In "f(a(b)c)" from column 2, the '(' at 3
        /// raises the level to 1, the ')' at 5 lowers it to 0, and the ')' at 7 gives (7, 0).
        /// </summary>
        public Point FindClosingParanthesis(int row, int column)
        {
            bool found = false;

            int parentheses = 0;

            while (!found)
            {
                string line = (string)m_lines[row];

                // Past the end of a line, moves to column 0 of the next line and skips empty
                // lines; running off the last line yields (-1, -1).
                while (column >= line.Length)
                {
                    row++;
                    column = 0;
                    if (row > m_lines.Count - 1)
                    {
                        return new Point(-1, -1);
                    }
                    line = (string)m_lines[row];
                }

                if (line[column] == ')')
                {
                    if (parentheses == 0)
                    {
                        found = true;
                        return new Point(column, row);
                    }

                    parentheses--;

                }
                else if (line[column] == '(')
                {
                    parentheses++;
                }
                column++;
            }
            return new Point(0, 0);

        }

        /// <summary>
        /// Mirror of FindClosingParanthesis going backwards, with ')' adding levels. The start
        /// column must be below the row's length because it indexes the line before any bound
        /// check; a negative column starts on the previous line.
        /// </summary>
        public Point FindStartParanthesis(int row, int column)
        {
            bool found = false;

            int parentheses = 0;

            while (!found)
            {
                string line = (string)m_lines[row];

                // Before column 0, moves to the last character of the previous line; an empty line
                // gives -1, so the loop keeps climbing, and passing row 0 yields (-1, -1).
                while (column < 0)
                {
                    row--;
                    if (row < 0)
                    {
                        return new Point(-1, -1);
                    }
                    line = (string)m_lines[row];
                    column = line.Length - 1;
                }

                if (line[column] == '(')
                {
                    if (parentheses == 0)
                    {
                        found = true;
                        return new Point(column, row);
                    }

                    parentheses--;

                }
                else if (line[column] == ')')
                {
                    parentheses++;
                }
                column--;
            }
            return new Point(0, 0);

        }

        /// <summary>
        /// The selection as one rectangle a row, top row first: X is the first selected column, Y
        /// the row and Width the number of selected characters on it (Height 1). Null without a
        /// selection. Start and end may be given in either order.
        /// </summary>
        public Rectangle[] GetSelectedText()
        {
            if (m_selectRowEnd == -1 || m_selectRowStart == -1)
            {
                return null;
            }
            int startRow = m_selectRowStart, startColumn = m_selectColumnStart;
            int endRow = m_selectRowEnd, endColumn = m_selectColumnEnd;
            // Orders the two ends so start comes first: a start of (row 2, column 5) and an end of
            // (row 0, column 3) give rows 0 to 2, with row 0 running from column 3 to its end, row
            // 1 whole, and row 2 from 0 to 5.
            if (startRow > endRow || (startRow == endRow && startColumn > endColumn))
            {
                startRow = m_selectRowEnd;
                startColumn = m_selectColumnEnd;
                endRow = m_selectRowStart;
                endColumn = m_selectColumnStart;
            }
            Rectangle[] rects = new Rectangle[endRow - startRow + 1];
            for (int row = startRow; row <= endRow; row++)
            {
                // Columns are clamped to the line length so an end beyond a short line stays in
                // range, and the width is kept at 0 or more.
                int length = ((string)m_lines[row]).Length;
                int from = row == startRow ? Math.Min(startColumn, length) : 0;
                int to = row == endRow ? Math.Min(endColumn, length) : length;
                rects[row - startRow] = new Rectangle(from, row, Math.Max(0, to - from), 1);
            }
            return rects;
        }

        public int GetMaxColumnLength()
        {
            int maxLength = 0;

            foreach (string line in m_lines)
            {
                if (line.Length > maxLength)
                {
                    maxLength = line.Length;
                }
            }
            return maxLength;
        }

        /// <summary>
        /// Counts each line as its length plus 2. For lines "ab" and "cde", index 5 is at least 4,
        /// so it moves to row 1 with 1 left and gives (1, 1); index 3 gives (3, 0). An index beyond
        /// all lines returns the end of the last line, which needs at least one line.
        /// </summary>
        public Point GetTextPos(int index)
        {
            int totRow = 0;
            int totCol = index;

            int totlines = m_lines.Count;

            for (int row = 0; row < totlines; row++)
            {
                string line = (string)m_lines[row];
                if (totCol >= line.Length + 2)
                {
                    totRow++;
                    totCol -= line.Length + 2;
                }
                else
                {
                    return new Point(totCol, totRow);
                }
            }
            return new Point(((string)m_lines[m_lines.Count - 1]).Length, m_lines.Count - 1);

        }

        public Point InsertText(string text, int row, int column)
        {
            // CR LF becomes LF before the split, so text ending in a line break leaves an empty
            // last piece and puts the caret at column 0 of the new row.
            text = text.Replace("\r\n", "\n");
            string[] lines = text.Split('\n');

            return InsertText(lines, row, column);
        }

        /// <summary>
        /// The column must be between 0 and the row's length. Several pieces split the row at the
        /// column: the first piece ends that row, the middle pieces become new rows, and the last
        /// piece goes before the cut-off rest. Inserting ["X", "Y", "Z"] into "abcd" at column 2
        /// gives "abX", "Y", "Zcd" and returns (1, row + 2).
        /// </summary>
        public Point InsertText(string[] lines, int row, int column)
        {
            string line;
            if (lines.Length == 1)
            {

                line = (string)m_lines[row];
                m_lines[row] = line.Substring(0, column) + lines[0] + line.Substring(column);
                return new Point(column + lines[0].Length, row);
            }

            line = (string)m_lines[row];
            string restLine;
            if (column == line.Length)
            {
                restLine = "";
            }
            else
            {
                restLine = line.Substring(column);
            }
            m_lines[row] = line.Substring(0, column) + lines[0];

            for (int i = 1; i <= lines.Length - 2; i++)
            {

                m_lines.Insert(row + i, lines[i]);
            }
            m_lines.Insert(row + lines.Length - 1, lines[lines.Length - 1] + restLine);

            return new Point(lines[lines.Length - 1].Length, row + lines.Length - 1);
        }

    }
}
