using System;
namespace Graphics
{
	/// <summary>
    /// The Sprite type for the submarine
    /// </summary>
    public class Sub : Sprite
    {
        private static Random r = new Random();

        /// <summary>
        /// The current timer before the Sub should submerge or surface
        /// </summary>
        public int subtimer;


        /// <summary>
        /// The counter is used as the current image displaying. When the counter is equal to the amount of images, the sub is no longer in a transition stage
        /// </summary>
        public int counter = 0;
        /// <summary>
        /// The point of movement where the Sub is at in the xPs and yPs list
        /// </summary>
        public int moveC = 0;
        /// <summary>
        /// A list of images
        /// </summary>
        public System.Collections.Generic.List<string[]> frames = new System.Collections.Generic.List<string[]>();
        /// <summary>
        /// A list of solid images
        /// </summary>
        public System.Collections.Generic.List<string[]> solids = new System.Collections.Generic.List<string[]>();
        /// <summary>
        /// A list of xPs where the submarine will move to
        /// </summary>
        public System.Collections.Generic.List<int> xPs = new System.Collections.Generic.List<int>();
        /// <summary>
        /// A list of yPs where the submarine will move to
        /// </summary>
        public System.Collections.Generic.List<int> yPs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// If true, the submarine has submerged. 
        /// </summary>
        public bool submerged = false;
        /// <summary>
        /// If true, the submarine is going through a submerged or surface transition.
        /// </summary>
        public bool transition = false;
        /// <summary>
        /// The current flip value based on flipped boolean variable
        /// </summary>
        public string flip = "_L";

        /// <summary>
        /// Default constructor
        /// </summary>
        public Sub(int x, int y, bool _submerged)
        {
            xP = x;
            yP = y;
            submerged = _submerged;
            setSubPath();
            // Takes the first step of the path so the position and facing are valid before the
            // first picture is loaded.
            move(null);
            subtimer = r.Next(5, 45);
            // flip still holds its start value here unless move changed it.
            if (submerged) setpath(@"Graphics\Library\Sub\submerged" + flip);
            else setpath(@"Graphics\Library\Sub\surfaced" + flip);
        }

        /// <summary>
        /// Unlike Animation, this resets frames and counter, so each load starts a new transition
        /// from its first frame.
        /// </summary>
        private void setpath(string path)
        {
            string[] display = Defaults.fileToStringArray(path);
            int height = 0;
            _path = path.Substring(0, path.Length - 2);
            frames = new System.Collections.Generic.List<string[]>();
            counter = 0;
            if (display[0].Contains("KEY"))
            {
                hasTransparency = true;
                transparencyKey = display[0].ToCharArray()[display[0].IndexOf("KEY") + 4];
            }
            if (display[0].Contains("HEIGHT"))
            {
                height = int.Parse(display[0].Substring(display[0].IndexOf("HEIGHT") + 7, 1));
            }
            string[] f = new string[display.Length - 1];
            for (int i = 0; i < f.Length; i++)
            {
                f[i] = display[i + 1];
            }
            setFrames(f, height, frames);
            string[] collision = Defaults.fileToStringArray(path + ".col");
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
                    // A single collision shape needs at least as many rows as the current image.
                    solid = new string[image.Length];

                    for (int i = 0; i < image.Length; i++)
                    {
                        solid[i] = collision[i];
                    }
                }
            }
        }

        private void setFrames(string[] f, int h, System.Collections.Generic.List<string[]> dest)
        {
            if (h == 0) h = f.Length;
            string[] g = new string[h];
            for (int i = 0; i < f.Length; i++)
            {
                g[i % h] = f[i];
                if ((i + 1) % h == 0)
                {
                    dest.Add(g);
                    g = new string[h];
                }
            }
            if (dest.Equals(frames)) image = dest[0];
        }

        /// <summary>
        /// The onPrint() event will progress the Sub through a transition stage. When the Sub has completed the transition stage,
        /// the transition stage boolean is set to false.
        /// </summary>
        public override void onPrint()
        {
            _path = @"Graphics\Library\Sub\submerge";
            if (counter == frames.Count)
            {
                transition = false;
            }
            else
            {
                if (frames.Count > 0)
                {
                    image = frames[counter];
                    counter++;
                }
                if (image[3].Contains(")"))
                {
                    solid = new string[4] { "????|?????????", "??-++-????????", "?XXXXXXXXXXXX?", "XXXXXXXXXXXXXX" };
                }
                else
                {
                    if (image[3].Contains("_"))
                    {
                        solid = new string[4] { "????|?????????", "????|?????????", "??-++-????????", "?XXXXXXXXXXXX?" };
                    }
                    else
                    {
                        solid = new string[4] { "????|?????????", "????|?????????", "????|?????????", "????|?????????" };
                    }
                }
            }
        }

        /// <summary>
        /// Builds a loop of 20 random legs, each at least 20 cells long and moving at most 10 rows
        /// up or down, that then returns to the start. Because it wraps back to the start, move can
        /// cycle through it.
        /// </summary>
        private void setSubPath()
        {
            System.Random rand = new System.Random();
            int lastX = xP;
            int lastY = yP;
            subtimer = rand.Next(15, 50);
            int x, y;
            for (int i = 0; i < 20; i++)
            {
                do
                {
                    x = rand.Next(0, 105);
                    y = rand.Next(Math.Max(0, lastY - 10), Math.Min(55, lastY + 10));
                }
                while (Math.Abs(Math.Sqrt((x - lastX) * (x - lastX) + (y - lastY) * (y - lastY))) < 20);
                setPath(lastX, lastY, x, y);//stay within radius
                lastX = x;
                lastY = y;
            }
            setPath(lastX, lastY, xP, yP);
        }



        /// <summary>
        /// The move method advances the submarine along its path and handles its submerge and surface timing.
        /// </summary>
        public void move(System.Collections.Generic.List<Sprite> col)
        {
            // A change of direction only reloads the picture when no transition is playing, so a
            // dive or surface is never cut short.
            bool wasFlipped = flipped;
            xP = xPs[moveC];
            yP = yPs[moveC];
            moveC = (moveC + 1) % xPs.Count;
            flipped = (xP - xPs[moveC] > 0);
            if (flipped) flip = "_L";
            else flip = "_R";
            if (wasFlipped != flipped && counter == frames.Count)
            {
                if (submerged)
                {
                    setpath(@"Graphics\Library\Sub\submerged" + flip);

                }
                else
                {
                    setpath(@"Graphics\Library\Sub\surfaced" + flip);
                }
            }
            // Each timer expiry toggles the state: the sub stays submerged for 12 to 29 moves and
            // surfaced for 10 to 14.
            subtimer = Math.Max(0, subtimer - 1);
            if (subtimer == 0)
            {
                if (submerged)
                {
                    subtimer = r.Next(12, 30);
                    setSubSurface();
                }
                else
                {
                    subtimer = r.Next(10, 15);
                    setSubSubmerge();
                }
            }
        }

        /// <summary>
        /// Sets the sprite into a submerge transition.
        /// </summary>
        public void setSubSubmerge()
        {
            transition = true;
            submerged = true;
            setpath(@"Graphics\Library\Sub\submerge" + flip);
        }

        /// <summary>
        /// Sets the sprite into a surface transition.
        /// </summary>
        public void setSubSurface()
        {
            transition = true;
            submerged = false;
            setpath(@"Graphics\Library\Sub\surface" + flip);
        }

        /// <summary>
        /// One point per column. The final column is left out so the next leg does not repeat it,
        /// and a purely vertical leg adds no points.
        /// </summary>
        private void setPath(int x, int y, int a, int b)
        {
            for (int c = 0; c < Math.Abs(x - a); c++)
            {
                if (x <= a)
                    xPs.Add(x + c);
                else
                    xPs.Add(x - c);
                // y falls linearly from the start value toward b, e.g. y=10, b=20 over 10 columns
                // gives 10, 11, ..., 19.
                double i = ((1.0 * y - b) * ((1.0 * c)) / (1.0 * Math.Abs(x - a)));
                i = y - i;
                yPs.Add((int)i);
            }
        }

    }
}
