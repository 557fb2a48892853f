/*
 * Serves as the base type for everything Layer draws. It carries the text image, optional per-cell
 * color codes and collider grid, a screen position, and flags that Layer reads while rasterizing.
 * Subtypes supply onPrint, which Layer calls each frame before drawing. changeImage loads the
 * image with its sidecar files, and collision compares collider grids in screen coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Graphics
{
    public abstract class Sprite
    {
        public string[] image;

        public string[] fcolor;

        public string[] bcolor;

        //a grid image of X's & 0's, detailing where a collision occurs. 
        public string[] solid; // collider map.

        //position on the screen.
        public int xP, yP;

        public ConsoleColor foregroundColor = Defaults.defaultForeground, backgroundColor = Defaults.defaultBackground;

        public char transparencyKey = Defaults.defaultTransparencyKey;

        public string _path;
        public bool hasTransparency = false, disabled = false, hasColor = false;

        public int health = 5;
        public bool flipped = false;
        public int points = 25, speed = 5;
        public int frescared = 0;

        public abstract void onPrint();

        /// <summary>
        /// Walks this collider in screen coordinates and, for each 'X', checks the same cell in the
        /// other collider when it lies inside it. The width comes from row 0, so each row must be
        /// at least that long. For example, this sprite at (10, 5) with "XX" and the other at (11,
        /// 5) with "X": x = 10 lies outside the other, and x = 11 is 'X' in both, so the result is
        /// true.
        /// </summary>
        public bool collision(Sprite s)
        {
            if (solid != null && s.solid != null)
                for (int x = xP; x < xP + solid[0].Length; x++)
                    for (int y = yP; y < yP + solid.Length; y++)
                    {
                        if (solid[y - yP][x - xP] == 'X')
                            if (x-s.xP >= 0 && x-s.xP < s.solid[0].Length && y-s.yP >= 0 && y-s.yP < s.solid.Length)
                            {
                                if (s.solid[y - s.yP][x - s.xP] == 'X') return true;
                            }
                    }
            return false;
        }
        /// <summary>
        /// Returns the first other sprite that overlaps, or null if none does.
        /// </summary>
        public Sprite collision(ICollection<Sprite> collection)
        {
            foreach (Sprite i in collection)
            {
                if (!i.Equals(this))
                {
                    if (collision(i)) return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing unless confirm is true. The first line is a header: KEY, BCOLOR and FCOLOR
        /// are each followed by one separator and then the value, so "KEY=#" gives '#' from index
        /// 4. The main file must exist, since temp[0] is read.
        /// </summary>
        public void changeImage(bool confirm, string path)
        {
            if (confirm)
            {
                flipped = !flipped;
                _path = path.Substring(0, path.Length - 2);
                string[] temp = Defaults.fileToStringArray(path);
                if (temp[0].Contains("KEY"))
                {
                    hasTransparency = true;
                    transparencyKey = temp[0].ToCharArray()[temp[0].IndexOf("KEY") + 4];
                }
                if (temp[0].Contains("BCOLOR"))
                {
                    hasColor = true;
                    backgroundColor = Defaults.getColor(temp[0].ToCharArray()[temp[0].IndexOf("BCOLOR") + 7]);
                }
                if (temp[0].Contains("FCOLOR"))
                {
                    hasColor = true;
                    foregroundColor = Defaults.getColor(temp[0].ToCharArray()[temp[0].IndexOf("FCOLOR") + 7]);
                }
                image = new string[temp.Length - 1];
                for (int i = 0; i < image.Length; i++)
                {
                    image[i] = temp[i + 1];
                }
                // Each optional sidecar file (.col, .b, .f) supplies one line per image row and
                // needs at least that many lines. A missing sidecar leaves the previous array as
                // it was.
                temp = Defaults.fileToStringArray(path + ".col");
                if (temp != null)
                {
                    solid = new string[image.Length];
                    for (int i = 0; i < image.Length; i++)
                    {
                        solid[i] = temp[i];
                    }
                }
                temp = Defaults.fileToStringArray(path + ".b");
                if (temp != null)
                {
                    hasColor = true;
                    bcolor = new string[image.Length];
                    for (int i = 0; i < image.Length; i++)
                    {
                        bcolor[i] = temp[i];
                    }

                }
                temp = Defaults.fileToStringArray(path + ".f");
                if (temp != null)
                {
                    hasColor = true;
                    fcolor = new string[image.Length];
                    for (int i = 0; i < image.Length; i++)
                    {
                        fcolor[i] = temp[i];
                    }
                }
            }
        }
    }
}
