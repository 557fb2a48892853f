/*
 * Stores game scores in a db4o object database and reads them back, trying a network server first
 * and otherwise using the local file LocalCache.dat. setScore must run before addHighScores, which
 * stores that pending score on the server or, if the server is unreachable, in the cache.
 * getHighScores first moves any cached scores to the server, then formats every score, highest
 * points first, as a fixed-width row. watch starts a thread that refreshes the HighScore, Top3 and
 * Top5 thresholds every 45 seconds, and consoleColor compares a score with them. resetHighScores
 * and highscorestofile act only when the server can be reached.
 */
using System;
using System.Collections.Generic;
using Db4objects.Db4o;
using System.Threading;
using Db4objects.Db4o.Linq;
using System.IO;
using System.Security.Principal;
using RuskyRaiders;

namespace HighScores
{
    public class HighScoreClient
    {
        //Needed by the server...
        private static string HOST = System.Configuration.ConfigurationManager.AppSettings["HighScoreHost"] ?? "203.0.113.10";
        private static int PORT = 6969;
        private static string USER = "YOUR_DB_USER";
        private static string PASS = "YOUR_DB_PASSWORD";


        /// <summary>
        /// Shared by setDefaults and resetHighScores; it is cleared and refilled on each reset.
        /// </summary>
        static List<Score> defaults = new List<Score>();
        /// <summary>
        /// All three thresholds stay at 10000 until the poller finds at least five stored scores.
        /// </summary>
        public static int HighScore = 10000;
        public static int Top3 = 10000;
        public static int Top5 = 10000;
        /// <summary>
        /// Window offset for consoleColor's cycling colours, kept between calls so the top tier
        /// keeps changing.
        /// </summary>
        private static int ct = 0;

        /// <summary>
        /// Pending score that addHighScores stores; it is null if setScore has never been called.
        /// </summary>
        private static Score scoreToAdd;

        /// <summary>
        /// The Score constructor runs here, so its time and timestamp are taken when this is
        /// called, not when the score is stored.
        /// </summary>
        public static void setScore(Menus.Game.score addMe)
        {
            scoreToAdd = new Score(addMe);
        }


        //Public SEQUENCIAL RUNNING methods..........................
        public static void addHighScores()
        {
            IObjectContainer con = null;
            // Any connection error is swallowed, leaving con null, which selects the local file
            // below.
            try
            {
                //Attempt #1
                con = Db4oFactory.OpenClient(HOST, PORT, USER, PASS);
            }
            catch (Exception) { }

            // Saving to the local cache keeps the score, and the next getHighScores call that
            // reaches the server moves it there.
            if (con == null)//connection failed...
                con = Db4oFactory.OpenFile("LocalCache.dat");

            //Store To Either Back/FrontEnds
            con.Store(scoreToAdd);

            con.Close();
        }
        public static String[] getHighScores()
        {
            IObjectContainer con = null;
            try
            {
                //Attempt #1
                con = Db4oFactory.OpenClient(HOST, PORT, USER, PASS);
            }
            catch (Exception) { }

            // The array length acts as a flag: 0 means the server answered, and 1 (set in the
            // fallback) means a notice row must go first.
            string[] stringList = new string[0];
            if (con != null)
            {//updating main to end locals...
                IObjectContainer localDB = Db4oFactory.OpenFile("LocalCache.dat");
                // Querying by Type returns every stored Score; each one is stored on the server
                // and then deleted locally, so it is uploaded only once.
                IObjectSet ws = localDB.QueryByExample(typeof(Score));
                foreach (Score s in ws)//Push Unstored Scores to Server...
                {
                    con.Store(s);
                    localDB.Delete(s);
                }
                localDB.Close();
            }
            else
            {//updating Locals to end locals...
                con = Db4oFactory.OpenFile("LocalCache.dat");
                stringList = new string[1];
            }
            //refreshing list...

            var d = from s in con.Cast<Score>()
                    orderby s.totalpts descending
                    select s;

            // Materialises the query, sorted by totalpts descending, before the container is
            // closed.
            List<Score> list = new List<Score>(d);//Getting High Scores from Server...


            if (stringList.Length == 0)
            {
                stringList = new string[list.Count];

                for (int i = 0; i < stringList.Length; i++)//Displaying...
                {
                    // Hit rate to one decimal place, e.g. 30 hits and 10 misses give 3000 / 40.0 =
                    // 75, shown as "75%"; with no hits and no misses it is 0/0.0 = NaN.
                    string percent = "" + Math.Round((list[i].hits * 100) / (1.0 * list[i].miss + list[i].hits), 1) + "%";
                    // Each value is padded to a fixed column by cutting a run of spaces to the
                    // column width minus the value's length, so the name must fit in 21 characters
                    // and the hits in 7 digits, or Substring throws. For example, rank 3 is
                    // followed by 6 - 1 = 5 spaces.
                    stringList[i] = "  " + (i + 1)
                        + "     ".Substring(0, (6 - Convert.ToString(i + 1).Length))
                        + list[i].name
                        + "                     ".Substring(0, 21 - list[i].name.Length)
                        + list[i].totalpts
                        + "                ".Substring(0, 16 - Convert.ToString(list[i].totalpts).Length)
                        + list[i].time
                        + "                ".Substring(0, 12 - Convert.ToString(list[i].time).Length)
                        + list[i].hits
                        + "                ".Substring(0, 7 - Convert.ToString(list[i].hits).Length)
                        + list[i].miss
                        + "                ".Substring(0, 9 - Convert.ToString(list[i].miss).Length)
                        + percent
                        + "           ".Substring(0, 11 - percent.Length)
                        + list[i].boats
                        + "                ".Substring(0, 8 - Convert.ToString(list[i].boats).Length)
                        + list[i].ger
                        + "                ".Substring(0, 10 - Convert.ToString(list[i].ger).Length)
                        + list[i].fre
                        + "                ".Substring(0, 9 - Convert.ToString(list[i].fre).Length)
                        + list[i].rus;
                }
            }
            else
            {
                // The notice takes row 0, so row i shows list[i - 1] with rank i.
                stringList = new string[list.Count + 1];
                stringList[0] = " Database server connection not established...";
                //Persistant for next call...

                for (int i = 1; i < stringList.Length; i++)//Displaying...
                {
                    string percent = "" + Math.Round((list[i - 1].hits * 100) / (1.0 * list[i - 1].miss + list[i - 1].hits), 1) + "%";
                    stringList[i] = "  " + i
                        + "     ".Substring(0, (6 - Convert.ToString(i).Length))
                        + list[i - 1].name
                        + "                     ".Substring(0, 21 - list[i - 1].name.Length)
                        + list[i - 1].totalpts
                        + "                ".Substring(0, 16 - Convert.ToString(list[i - 1].totalpts).Length)
                        + list[i - 1].time
                        + "                ".Substring(0, 12 - Convert.ToString(list[i - 1].time).Length)
                        + list[i - 1].hits
                        + "                ".Substring(0, 7 - Convert.ToString(list[i - 1].hits).Length)
                        + list[i - 1].miss
                        + "                ".Substring(0, 9 - Convert.ToString(list[i - 1].miss).Length)
                        + percent
                        + "           ".Substring(0, 11 - percent.Length)
                        + list[i - 1].boats
                        + "                ".Substring(0, 8 - Convert.ToString(list[i - 1].boats).Length)
                        + list[i - 1].ger
                        + "                ".Substring(0, 10 - Convert.ToString(list[i - 1].ger).Length)
                        + list[i - 1].fre
                        + "                ".Substring(0, 9 - Convert.ToString(list[i - 1].fre).Length)
                        + list[i - 1].rus;
                }
            }

            // Closes whichever container was opened: the server client or the local file.
            con.Close();

            return stringList;
        }
        /// <summary>
        /// Does nothing when the server is unreachable, and never touches the local cache.
        /// </summary>
        public static void resetHighScores()
        {
            IObjectContainer con = null;
            try
            {
                //Attempt #1
                con = Db4oFactory.OpenClient(HOST, PORT, USER, PASS);
            }
            catch (Exception) { }

            if (con != null)
            {//Instead...just delete everything...and write defaults at the end...
                IObjectSet ws = con.QueryByExample(typeof(Score));
                foreach (object s in ws)
                    con.Delete(s);

                setDefaults();
                foreach (Score s in defaults)
                    con.Store(s);

                con.Close();
            }
        }
        /// <summary>
        /// Refills a shared static list; the defaults have hits = boats * 3 and zero misses.
        /// </summary>
        private static void setDefaults()
        {
            // Without this clear, repeated resets would append a second set of defaults.
            defaults.Clear();
            //pts,boats,time,name
            defaults.Add(new Score(10000, 10, 0, "Chuck Norris"));
            defaults.Add(new Score(9000, 9, 0, "Jesus"));
            defaults.Add(new Score(8000, 8, 0, "Bruce Springsteen"));
            defaults.Add(new Score(7000, 7, 0, "Steven Colbert"));
            defaults.Add(new Score(6000, 6, 0, "Wonder Woman"));
            defaults.Add(new Score(5000, 5, 0, "Peter Parker"));
            defaults.Add(new Score(1000, 4, 0, "Rosa Parks"));
            defaults.Add(new Score(500, 3, 0, "Bob Dylan"));
            defaults.Add(new Score(100, 2, 0, "George Bush"));
            defaults.Add(new Score(50, 1, 0, "Mahmoud Ahmadinejad"));

            // Only dt changes here, from "unknown"; cmptr is already "none".
            foreach (Score s in defaults)
            {
                s.cmptr = "none";
                s.dt = "none";
            }
        }

        //Public ASYNCHRONOUS RUNNING methods........................
        public static void watch()
        {
            // The thread is not marked as background, so it would keep the process alive; Main
            // ends with Environment.Exit.
            Thread poller = new Thread(updateThresholds);
            poller.Start();
        }
        private static void updateThresholds()
        {
            // Polls forever; a failed connection just waits for the next round.
            while (true)
            {
                IObjectContainer con = null;
                try
                {
                    //Attempt #1
                    con = Db4oFactory.OpenClient(HOST, PORT, USER, PASS);
                }
                catch (Exception) { }

                if (con != null)
                {
                    //refreshing list...
                    var d = from s in con.Cast<Score>()
                            orderby s.totalpts descending
                            select s;

                    List<Score> list = new List<Score>(d);//Getting High Scores from Server...

                    // Top5 reads index 4, so at least five scores are needed; with fewer, the
                    // previous thresholds stay.
                    if (list.Count > 4)//Set High/Personal Quotas...
                    {
                        HighScore = list[0].totalpts;
                        Top3 = list[2].totalpts;
                        Top5 = list[4].totalpts;
                    }

                    con.Close();
                }
                Thread.Sleep(45 * 1000);
            }
        }


        /// <summary>
        /// Returns a seven-character code chosen by tier. The tiers are tested in order, so
        /// thresholds from the poller take precedence over the fixed 5000 and 250 bounds.
        /// </summary>
        public static string consoleColor(int i)
        {
            if (i >= HighScore)
            {
                // The 27-character source and an offset of at most 20 keep the 7-character window
                // in range. For example, with ct = 0 and i = 10000, ct becomes 10000 % 21 = 4 and
                // the result is "rrr1111".
                ct = (ct + i) % 21;
                return ("rrrrrrr" + "1111111" + "bbbbbbb" + "rrrrrr").Substring(ct, 7);
            }
            else if (i >= Top3)
                return "rrrrrrr";
            else if (i >= Top5)
                return "bbbbbbb";
            else if (i >= 5000)
                return "1111111";
            else if (i >= 250)
                return "2222222";
            else
                return "3333333";
        }
        /// <summary>
        /// Overwrites highscores.txt in the working directory with one tab-separated line per
        /// server score.
        /// </summary>
        public static void highscorestofile()
        {
            IObjectContainer con = null;
            try
            {
                //Attempt #1
                con = Db4oFactory.OpenClient(HOST, PORT, USER, PASS);
            }
            catch (Exception) { }

            if (con != null)
            {
                //refreshing list...
                var d = from s in con.Cast<Score>()
                        orderby s.dt descending
                        select s;

                List<Score> list = new List<Score>(d);//Getting High Scores from Server...

                StreamWriter sw = new StreamWriter("highscores.txt");
                foreach (Score s in list)
                    sw.WriteLine(s.cmptr
                        + "\t" + s.dt
                        + "\t" + s.name
                        + "\t" + s.totalpts
                        + "\t" + s.time
                        + "\t" + s.hits
                        + "\t" + s.miss
                        + "\t" + s.boats
                        + "\t" + s.rus
                        + "\t" + s.fre
                        + "\t" + s.ger);

                sw.Close();
                con.Close();
            }
        }

        //Exterior Class...
        public class Score
        {
            public int totalpts = 0;
            public int boats = 0;
            public int time = 0;

            public int rus = 0;
            public int ger = 0;
            public int fre = 0;

            /// <summary>
            /// Computed as shots fired minus hits in the first constructor.
            /// </summary>
            public int miss = 0;
            public int hits = 0;

            public string name = "none";
            public string cmptr = "none";
            public string dt = "unknown";

            /// <summary>
            /// The time comes from the layer at Program.menu[1], even when s is null, so that slot
            /// must hold a Menus.Game. The name comes from Program.name and the computer field from
            /// the current Windows account.
            /// </summary>
            public Score(Menus.Game.score s)
            {
                time = ((Menus.Game)Program.menu[1]).time;
                if (s != null)
                {
                    totalpts = s.totalpts;
                    boats = s.boats;
                    miss = s.fired - s.hits;
                    hits = s.hits;
                    rus = s.russians;
                    ger = s.germans;
                    fre = s.french;
                }

                name = Program.name;
                cmptr = WindowsIdentity.GetCurrent().Name;
                // The parts are not zero-padded, so a minute below 10 appears as a single digit.
                dt = "" + (DateTime.Now.Month) + "-" + (DateTime.Now.Day) + "-" + (DateTime.Now.Year) + " " + (DateTime.Now.Hour) + ":" + (DateTime.Now.Minute) + ":" + (DateTime.Now.Second);
            }
            /// <summary>
            /// Used for the defaults: hits are set to three per boat with no misses, so their hit
            /// rate shows as 100%.
            /// </summary>
            public Score(int p, int b, int t, string n)
            {
                totalpts = p;
                boats = b;
                time = t;

                hits = boats * 3;

                name = n;
            }
        }
    }
}
