/*
 * Composes sprites into a console-sized character grid and redraws only the cells that changed
 * since the previous frame. readyPrint runs each sprite's onPrint, drops disabled sprites, and
 * rasterizes the rest into fresh grids while keeping the old ones. It then diffs the two into runs
 * of changed cells, and print writes those runs. readyPrint must come before print, because print
 * reads the queue built there.
 */
using System;
using System.Collections.Generic;

namespace Graphics
{
    public class Layer
    {
        /// <summary>
        /// Current frame grids are indexed [x, y], and '\0' marks an empty cell or, in the color
        /// grids, no color. Replacing image with a blank grid before readyPrint makes every drawn
        /// cell differ from the saved copy, which forces a full redraw.
        /// </summary>
        public char[,] image, Bcolor, Fcolor;
        private char[,] _image, _Bcolor, _Fcolor;
        public List<Sprite> items;

        private int h = Console.BufferHeight, w = Console.BufferWidth;

        public List<pObj> printQueue;
        public Layer() 
        {
            image = new char[w, h];
            Bcolor = new char[w, h];
            Fcolor = new char[w, h];
            items = new List<Sprite>();
        }
        public void add(Sprite s)
        {
            items.Add(s);
        }
        public void add(ICollection<Sprite> collection)
        { foreach (Sprite i in collection) add(i); }

        public void remove(Sprite s)
        {
            if (items.Count > 0) items.Remove(s);
        }
        public void remove(ICollection<Sprite> collection)
        { foreach (Sprite i in collection) remove(i); }

        public void readyPrint()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].onPrint();
                // Decrementing i after a removal revisits the index the next sprite has shifted
                // into, so no sprite is skipped.
                if (items[i].disabled) remove(items[i--]);
            }
            createArrays();
            createQueue();
        }
        public void print()
        {
            if (!(Defaults.defaultBackground == Console.BackgroundColor)) Console.BackgroundColor = Defaults.defaultBackground;
            if (!(Defaults.defaultForeground == Console.ForegroundColor)) Console.ForegroundColor = Defaults.defaultForeground;
            foreach (pObj current in printQueue)
            {
                Console.SetCursorPosition(current.x, current.y);
                // Uncolored runs use the defaults set above, and ResetColor after a colored run
                // restores the console colors before the next write.
                if (current.color) Console.BackgroundColor = current.b;
                if (current.color) Console.ForegroundColor = current.f;
                // An empty cell is written as a blank, which a Unix terminal would otherwise drop.
                Console.Write(current.s.Replace('\0', ' '));
                if (current.color) Console.ResetColor();
            }
        }
        private void createArrays()
        {
            _image = image;
            _Bcolor = Bcolor;
            _Fcolor = Fcolor;
            image = new char[w, h];
            Bcolor = new char[w, h];
            Fcolor = new char[w, h];

            // Sprites are drawn in list order, so a later sprite overwrites an earlier one at the
            // same cell.
            foreach (Sprite i in items)
            {
                if (i.image != null)
                    for (int j = 0; j < i.image.Length; j++)
                    {
                        if (i.image[j] != null)
                            for (int k = 0; k < i.image[j].Length; k++)
                            {
                                char t = (i.image[j].ToCharArray(k, 1)[0]);
                                // Transparent characters and cells off the grid are skipped, so
                                // sprites can be partly off screen.
                                if (((i.hasTransparency && t != i.transparencyKey) || !(i.hasTransparency))
                                    && ((i.xP + k < w && i.xP + k > -1) && i.yP + j < h) && i.yP + j > -1)
                                {
                                    image[i.xP + k, i.yP + j] = t;
                                    // With hasColor, per-cell codes from bcolor or fcolor take
                                    // precedence over the sprite-wide color, and those rows must
                                    // be at least as long as the matching image row. Without
                                    // hasColor the color cells stay '\0' and print in the
                                    // defaults.
                                    if (i.hasColor) 
                                    {
                                        if (i.bcolor != null) Bcolor[i.xP + k, i.yP + j] = i.bcolor[j].ToCharArray(k, 1)[0];
                                        else Bcolor[i.xP + k, i.yP + j] = Defaults.getChar(i.backgroundColor);
                                        if (i.fcolor != null) Fcolor[i.xP + k, i.yP + j] = i.fcolor[j].ToCharArray(k, 1)[0];
                                        else Fcolor[i.xP + k, i.yP + j] = Defaults.getChar(i.foregroundColor);
                                    }
                                }
                            }
                    }
            }
        }
        /// <summary>
        /// Scans row by row and groups consecutive changed cells into runs, so each run needs one
        /// cursor move. Because w is the buffer width, a run still open at a row's end continues at
        /// x = 0 of the next row, where the console wraps the text. For example, if x = 3, 4, 5
        /// changed and only 5 is colored, the result is an uncolored run of two cells at 3 and a
        /// colored run starting at 5.
        /// </summary>
        private void createQueue()
        {
            printQueue = new List<pObj>();
            pObj temp = new pObj();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    if (image[x, y] != _image[x, y] || Fcolor[x, y] != _Fcolor[x, y] || Bcolor[x, y] != _Bcolor[x, y])
                    {
                        if (temp.s.Length == 0) { temp.x = x; temp.y = y; }
                        temp.s += image[x, y];
                        if (Fcolor[x, y] != '\0' || Bcolor[x, y] != '\0')
                        {
                            // A length above 1 means uncolored cells come before this one, so this
                            // cell moves into a new colored run. Otherwise the run takes this
                            // cell's colors, and a colored run that continues prints entirely in
                            // its last cell's colors.
                            if (temp.s.Length > 1 && !(temp.color))
                            {
                                temp.s = temp.s.Substring(0, temp.s.Length - 1);
                                printQueue.Add(temp);
                                temp = new pObj();
                                temp.x = x;
                                temp.y = y;
                                temp.s += image[x, y];
                                temp.color = true;
                                temp.b = Defaults.getColor(Bcolor[x, y]);
                                temp.f = Defaults.getColor(Fcolor[x, y]);
                            }
                            else
                            {
                                temp.color = true;
                                temp.b = Defaults.getColor(Bcolor[x, y]);
                                temp.f = Defaults.getColor(Fcolor[x, y]);
                            }
                        }
                        else if (temp.color)
                        {
                            temp.s = temp.s.Substring(0, temp.s.Length - 1);
                            printQueue.Add(temp);
                            temp = new pObj();
                            temp.x = x;
                            temp.y = y;
                            temp.s += image[x, y];
                        }
                    }
                    else if (temp.s.Length > 0)
                    {
                        // An unchanged cell closes the open run.
                        printQueue.Add(temp);
                        temp = new pObj();
                    }
                }
            // A run that reaches the last cell has no unchanged cell after it to end it.
            if (temp.s.Length > 0) printQueue.Add(temp);
        }
        public class pObj
        {
            public int x = 0, y = 0;
            public string s = "";
            public ConsoleColor f, b;
            public bool color = false;
        }
    }
}
