/*
 * Holds the console default colors and transparency key, a two-way mapping between one-character
 * color codes and ConsoleColor values, a whole-file line reader, and a typed-out text printer.
 * Layer uses getColor and getChar to convert between stored codes and console colors. Sprite loads
 * its image and sidecar files through fileToStringArray.
 */
using System;
using System.Threading;
namespace Graphics
{
    public class Defaults
    {
        public static ConsoleColor defaultForeground = ConsoleColor.Gray;
        public static ConsoleColor defaultBackground = ConsoleColor.Black;
        public static char defaultTransparencyKey = ' ';
        /// <summary>
        /// Digits 1 to 4 run the gray scale from White to Black. A lowercase letter is the bright
        /// color and its uppercase form is the dark one. Any other character, including the '\0' of
        /// an unset cell, falls back to defaultBackground.
        /// </summary>
        public static ConsoleColor getColor(char c)
        {
            switch (c)
            {
                case '1': return ConsoleColor.White;
                case '2': return ConsoleColor.Gray;
                case '3': return ConsoleColor.DarkGray;
                case '4': return ConsoleColor.Black;
                case 'r': return ConsoleColor.Red;
                case 'R': return ConsoleColor.DarkRed;
                case 'y': return ConsoleColor.Yellow;
                case 'Y': return ConsoleColor.DarkYellow;
                case 'g': return ConsoleColor.Green;
                case 'G': return ConsoleColor.DarkGreen;
                case 'b': return ConsoleColor.Blue;
                case 'B': return ConsoleColor.DarkBlue;
                case 'c': return ConsoleColor.Cyan;
                case 'C': return ConsoleColor.DarkCyan;
                case 'm': return ConsoleColor.Magenta;
                case 'M': return ConsoleColor.DarkMagenta;
                default: return Defaults.defaultBackground;
            }
        }
        /// <summary>
        /// Covers all sixteen ConsoleColor values, so only a value outside the enum reaches the
        /// '\0' default, which Layer treats as no color.
        /// </summary>
        public static char getChar(ConsoleColor c)
        {
            switch (c)
            {
                case ConsoleColor.White: return '1';
                case ConsoleColor.Gray: return '2';
                case ConsoleColor.DarkGray: return '3';
                case ConsoleColor.Black: return '4';
                case ConsoleColor.Red: return 'r';
                case ConsoleColor.DarkRed: return 'R';
                case ConsoleColor.Yellow: return 'y';
                case ConsoleColor.DarkYellow: return 'Y';
                case ConsoleColor.Green: return 'g';
                case ConsoleColor.DarkGreen: return 'G';
                case ConsoleColor.Blue: return 'b';
                case ConsoleColor.DarkBlue: return 'B';
                case ConsoleColor.Cyan: return 'c';
                case ConsoleColor.DarkCyan: return 'C';
                case ConsoleColor.Magenta: return 'm';
                case ConsoleColor.DarkMagenta: return 'M';
                default: return '\0';
            }
        }
        /// <summary>
        /// Reads the file twice: the first pass counts lines so the array can be sized exactly, and
        /// the second fills it, so a three-line file gives a length-3 array. Any exception, such as
        /// a missing file, yields null, and Sprite.changeImage relies on that to detect absent
        /// sidecar files.
        /// </summary>
        public static String[] fileToStringArray(String path)
        {
            try
            {
                int num = 0;
                System.IO.StreamReader sr = new System.IO.StreamReader(path);
                while (!sr.EndOfStream)
                {
                    sr.ReadLine();
                    num++;
                }
                sr.Close();

                String[] value = new String[num];
                num = 0;
                sr = new System.IO.StreamReader(path);
                while (!sr.EndOfStream)
                {
                    value[num] = sr.ReadLine();
                    num++;
                }
                sr.Close();
                return value;
            }
            catch (Exception) { }
            return null;
        }
        public static void printText(String[] s, int x=0, int y=0, int rand=0) // ` skips a cell without printing.
        {
            // Writes each string as one row starting at (x, y), one cell at a time with a 15 ms
            // pause. The cursor is shown while typing and hidden again at the end.
            Console.CursorVisible = true;
            int xx = 0, yy = 0, z = 0;
            char[] junk = { 'j', '&', 'Q', '@', 'n', '%', '@', '#', '&', '@', 'Q', '^', '@', 'u', '&', 'S', '*', '^', 'g', 'y', 'X', '#', 'e', '@', 'D', '+', '#', 'r', 'D', '/', 'Q', '*', '&', '*', 'c', '@', '!', 'h', '*', 'Z', '^', '$', 'X', ' ', 'S', '!', 'A', '*', '/', '-', '+' };
            foreach (String done in s)
            {
                foreach (char c in done)
                {
                    if (c != '`')
                    {
                        // For each cell, rand characters from junk flash in the same place before
                        // the real one. z is pre-incremented and never reset, so the scramble
                        // starts at index 1 and keeps cycling across the whole text.
                        for (int i = 0; i < rand; i++)
                        {
                            Console.SetCursorPosition(x + xx, y + yy);
                            Console.Write(junk[++z % junk.Length]);
                        }
                        Console.SetCursorPosition(x + xx, y + yy);
                        Console.Write(c);
                        Thread.Sleep(15);
                    }
                    // The column advances even for a skipped backtick, so leading backticks indent
                    // a line without touching what is already on screen.
                    xx++;
                }
                xx = 0;
                yy++;
            }
            Console.CursorVisible = false;
        }
    }
}
