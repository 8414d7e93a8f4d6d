using System;

namespace CodeEditorLib
{
    public class HelpFunctions
    {
        /// <summary>
        /// A help function to tell if the char c is a letter, a number
        /// or one of the listed special characters, for example '*' or ' '.
        /// </summary>
        public static bool IsSpecialCharacter(char c)
        {
            // The space counts as a special character here, so this returns true for whitespace '
            // ' but not for tabs.
            string specialCharacters = " ,():_;.+-/*<>=!\"&|%";


            if (char.IsLetter(c) || char.IsNumber(c) || specialCharacters.IndexOf(c) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the index of the end of the next token, from offset 'column' to the end
        /// </summary>
        public static int FindEndToken(string line, int column)
        {
            int totColumn = line.Length;
            for (int i = column; i < totColumn; i++)
            {
                if (!char.IsLetter(line[i]) && !char.IsNumber(line[i])
                    && line[i] != ',' && line[i] != '.')
                {
                    return i;
                }
            }
            return totColumn;
        }

        /// <summary>
        /// Finds the index of the start of the last token, from offset 'column' and backwards.
        /// </summary>
        /// <returns>Returns the index to the first letter in the token </returns>
        public static int FindStartToken(string line, int column)
        {
            // Starts at column - 1 so that the character at column itself is not tested; column 0
            // returns 0.
            for (int i = column - 1; i >= 0; i--)
            {
                if (!char.IsLetter(line[i]) && !char.IsNumber(line[i])
                    && line[i] != ',' && line[i] != '.')
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
