using System;
namespace Graphics
{
	/// <summary>
    /// A type of Sprite which can move across the string with no user input. By default, the animation is not a solid layer
    /// and as such can be set to be solid.
    /// </summary>
    public class Animation: Sprite
    {
        /// <summary>
        /// The counter is used with multiple frame images and multiple xP and yP points to iterate through these
        /// </summary>
        public int counter = 0;
        /// <summary>
        /// A list of images
        /// </summary>
        public System.Collections.Generic.List<string[]> frames = new System.Collections.Generic.List<string[]>();
        /// <summary>
        /// A list of solid areas
        /// </summary>
        public System.Collections.Generic.List<string[]> solids = new System.Collections.Generic.List<string[]>();
        /// <summary>
        /// A list of color areas
        /// </summary>
        public System.Collections.Generic.List<string[]> fcolors = new System.Collections.Generic.List<string[]>();
        /// <summary>
        /// The x points where the animation should draw the frames
        /// </summary>
        public System.Collections.Generic.List<int> xPs = new System.Collections.Generic.List<int>();
        /// <summary>
        /// The y points where the animation should draw the frames
        /// </summary>
        public System.Collections.Generic.List<int> yPs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// If true, the animation will repeat its path. If false, it will remove itself.
        /// </summary>
        public bool repeat = true;
        /// <summary>
        /// The loop will iterate through the xP, yP, image, solid, and fcolor in an efficient manner.
        /// </summary>
        public int inc = -1;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Animation(){}


        /// <summary>
        /// Sets a constant image and a position
        /// </summary>
        /// <param name="path"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Animation(string path, int x, int y)
        {
            // Position is set before the picture file is read, so a fixed image drawn at these
            // coordinates needs no xPs or yPs.
            xP = x;
            yP = y;
            setpath(path);
        }

        /// <summary>
        /// Sets a constant image
        /// </summary>
        /// <param name="path"></param>
        public Animation(string path)
        {
            setpath(path);
        }

        /// <summary>
        /// Reads the picture file and its optional ".col", ".b" and ".f" companions. The first line
        /// of the main file is a header of keywords, each followed by one space and a
        /// single-character value; the remaining lines are the frame rows.
        /// </summary>
        private void setpath(string path)
        {
            string[] display = Defaults.fileToStringArray(path);
            int height = 0;
            // The stored path drops the last two characters of the given path, e.g. "Boat_USA_R"
            // becomes "Boat_USA".
            _path = path.Substring(0, path.Length - 2);
            if (display[0].Contains("KEY"))
            {
                hasTransparency = true;
                // The key character sits four places after the start of "KEY", which skips the
                // three letters and one separator.
                transparencyKey = display[0].ToCharArray()[display[0].IndexOf("KEY") + 4];
            }
            if (display[0].Contains("BCOLOR"))
            {
                hasColor = true;
                backgroundColor = Defaults.getColor(display[0].ToCharArray()[display[0].IndexOf("BCOLOR") + 7]);
            }
            if (display[0].Contains("FCOLOR"))
            {
                hasColor = true;
                foregroundColor = Defaults.getColor(display[0].ToCharArray()[display[0].IndexOf("FCOLOR") + 7]);
            }
            if (display[0].Contains("REPEAT"))
            {
                repeat = true;
            }
            if (display[0].Contains("ONCE"))
            {
                repeat = false;
            }
            if (display[0].Contains("HEIGHT"))
            {
                // Only one digit is read, so a frame height must be between 0 and 9 rows; 0 means
                // the whole file is a single frame.
                height = int.Parse(display[0].Substring(display[0].IndexOf("HEIGHT") + 7, 1));
            }
            string[] f = new string[display.Length - 1];
            for (int i = 0; i < f.Length; i++)
            {
                f[i] = display[i + 1];
            }
            // setFrames also sets image to the first frame, so image exists before the companion
            // files below are sized from it.
            setFrames(f, height, frames);
            string[] collision = Defaults.fileToStringArray(path + ".col");
            // Without a ".col" file the solid layer is left untouched.
            if (collision != null)
            {
                if (collision[0].Contains("HEIGHT"))
                {
                    height = int.Parse(collision[0].Substring(collision[0].IndexOf("HEIGHT") + 7, 1));
                    string[] c = new string[collision.Length - 1];
                    for (int i = 0; i < c.Length; i++)
                    {
                        c[i] = collision[i + 1];
                    }
                    setFrames(c, height, solids);
                }
                else
                {
                    // A collision file without HEIGHT is a single shape and must have at least as
                    // many rows as the first frame.
                    solid = new string[image.Length];

                    for (int i = 0; i < image.Length; i++)
                    {
                        solid[i] = collision[i];
                    }
                }
            }
            display = Defaults.fileToStringArray(path + ".b");
            if (display != null)
            {
                hasColor = true;
                // The background colour layer is always a single shape, taken row by row from the
                // first image.Length lines.
                bcolor = new string[image.Length];
                for (int i = 0; i < image.Length; i++)
                {
                    bcolor[i] = display[i];
                }
            }
            string[] fcolor = Defaults.fileToStringArray(path + ".f");
            if (fcolor != null)
            {
                hasColor = true;
                // With HEIGHT the foreground colours change per frame; without it one colour shape
                // is used for every frame.
                if (fcolor[0].Contains("HEIGHT"))
                {
                    height = int.Parse(fcolor[0].Substring(fcolor[0].IndexOf("HEIGHT") + 7, 1));
                    
                    string[] f1 = new string[fcolor.Length - 1];
                    for (int i = 0; i < f1.Length; i++)
                    {
                        f1[i] = fcolor[i + 1];
                    }
                    setFrames(f1, height, fcolors);
                }
                else
                {
                    this.fcolor = new string[image.Length];

                    for (int i = 0; i < image.Length; i++)
                    {
                        this.fcolor[i] = fcolor[i];
                    }
                }
            }
        }

        /// <summary>
        /// Cuts f into blocks of h rows, e.g. 9 rows with h = 3 gives three frames. Leftover rows
        /// that do not fill a whole block are dropped.
        /// </summary>
        private void setFrames(string[] f, int h, System.Collections.Generic.List<string[]> dest) 
        {
            // A height of 0 makes the whole list one frame.
            if (h == 0) h = f.Length;
            string[] g = new string[h];
            for (int i = 0; i < f.Length; i++)
            {
                g[i % h] = f[i];
                if((i+1) % h == 0)
                {
                    dest.Add(g);
                    g = new string[h];
                }
            }
            // Equals on a List compares references, so this only tells which field dest is.
            if(dest.Equals(frames))image = dest[0];
            if (dest.Equals(fcolors)) fcolor = dest[0];
        }

        /// <summary>
        /// The onPrint() event will progress the animation frames, the xPs, yPs, solid layers, colors, etc..
        /// </summary>
        public override void onPrint()
        {
            // The cycle length is computed once, on the first print, as the product of every list
            // length with empty lists counted as 1. For example, 4 frames and 6 positions give 24,
            // where both lists line up again. Lists changed after the first print do not change
            // inc.
            if (inc == -1) inc = Math.Max(1, fcolors.Count) * Math.Max(1, solids.Count) * Math.Max(1, frames.Count) * Math.Max(1, xPs.Count) * Math.Max(1, yPs.Count);
            if (repeat)
            {
                counter = (counter + 1) % inc;
            }
            else
            {
                counter++;
                // A one-shot animation disables itself after its longest list of frames or
                // positions has been played. Solid and colour lists are not part of this count.
                if (counter == Math.Max(Math.Max(frames.Count, xPs.Count), yPs.Count))
                {
                    disabled = true;
                    return;
                }
            }
            // Each list is indexed on its own modulo its length, so lists of different lengths
            // repeat independently.
            if (frames.Count > 0) image = frames[counter % frames.Count];
            if (xPs.Count > 0) xP = xPs[counter % xPs.Count];
            if (yPs.Count > 0) yP = yPs[counter % yPs.Count];
            if (solids.Count > 0) solid = solids[counter % solids.Count];
            if (fcolors.Count > 0) fcolor = fcolors[counter % fcolors.Count];
        }

        /// <summary>
        /// Sets an already constructed animation to the cannon ball path. This does preset important values. See <see cref="Animation(string, int, int)"/>
        /// </summary>
        public Sprite setCannonBallPath(int x, int y, int i, int j)
        {
            string[] img;
            double a, c;
            points = 10;
            transparencyKey = ' ';
            hasTransparency = true;
            Random rand = new Random();
            // Adds a random offset: the target x moves by -2 to +2, the target y by -1 to +3, and
            // the start by -1 to +1 on each axis.
            i = rand.Next(5) + i - 2;//create some deviations from true path
            j = rand.Next(5) + j - 1;

            x = rand.Next(3) + x - 1;
            y = rand.Next(3) + y - 1;

            image = new string[2] { "   ", " o " };//defined path
            img = image;
            // The step count grows with distance, for example a distance of 24 gives 10 + 10 = 20
            // steps. The int cast truncates only the square root before the division.
            a = 10 + (int)(Math.Sqrt((x - i) * (x - i) + (y - j) * (y - j))) / 2.4;/*calculate number of steps*/
            c = -1.2;
            if (setTimeTo20) a = 20;
            // Chooses b so that at d = a the height 0.5*b*a² + c*a returns y exactly to j. With c
            // = -1.2 the ball first rises, since smaller y is higher on the console.
            double b = 2 * (-c * a + (j - y)) / (1.0 * a * a);//solve quadratic
            for (int d = 1; d <= a; d++)
            {
                xPs.Add((int)(x + (i - x) * d / a));
                yPs.Add((int)(0.5 * b * (d * d) + (c * d) + y));
                frames.Add(img);
                solids.Add(img);
            }
            string[] solid = new string[2] { " X ", " X " };
            // Gives the last three steps a full two-row solid for the impact. This assumes the
            // path has at least three steps, which a >= 10 ensures.
            for (int d = frames.Count - 1; d > frames.Count - 4; d--)
            {
                solids[d] = solid;
            }
            // The final frame replaces the ball with the splash picture.
            frames[frames.Count - 1] = new string[1] { @"\|/" };
            repeat = false;
            return this;
        }

        /// <summary>
        /// Sets these preset values to a new animation. This animation also must be initialized.
        /// See <see cref="Animation(string, int, int)"/>. This will automatically determine which direction to send the torpedo
        /// </summary>
        public bool setTorpedoPath(Sprite sub)
        {
            repeat = false;
            hasTransparency = true;
            transparencyKey = ' ';
            solid = new string[1] { "XXX" };
            int destination;
            int step;
            int start;
            if (sub.flipped)
            {
                if (sub.xP - 20 < 0)
                {
                    disabled = true;
                    return false;
                }
                // The target can lie up to seven columns past the left edge, so the torpedo leaves
                // the screen before exploding.
                destination = new Random().Next(-7, sub.xP - 20);
                step = -1;
                start = sub.xP;
            }
            else
            {
                if (sub.xP + sub.image[0].Length + 20 > Console.BufferWidth)
                {
                    disabled = true;
                    return false;
                }
                // The target can also lie up to seven columns past the right edge.
                destination = new Random().Next(sub.xP + sub.image[0].Length + 20, Console.BufferWidth + 7);
                step = 1;
                start = sub.xP + sub.image[0].Length - 1;
            }
            System.Collections.Generic.List<string[]> frames = new System.Collections.Generic.List<string[]>();
            for (int i = start; i != destination; i+=step)
            {
                xPs.Add(i);
                yPs.Add(sub.yP + 3);
                // The torpedo frames loaded from file are reused in a cycle by column. Math.Abs
                // keeps the index non-negative when i goes past the left edge.
                frames.Add(this.frames[Math.Abs(i) % this.frames.Count]);
            }
            // From here, frames refers to the new list, so the explosion frames added below are
            // appended to the torpedo's own frames.
            this.frames = frames;
            Animation explosion = new Animation(@"Graphics\Library\Explosion1");
            foreach (string[] s in explosion.frames)
            {
                frames.Add(s);
                // Four columns are subtracted to place the explosion picture around the impact
                // column.
                xPs.Add(destination - 4);
                yPs.Add(sub.yP);
            }
            return true;
        }

        /// <summary>
        /// If true, the cannon ball animation will take a fixed 20 steps to complete instead of a distance based number of steps.
        /// </summary>
        public static bool setTimeTo20 = true;
        
    }
}
