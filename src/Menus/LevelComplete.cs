/*
 * Shows the statistics screen after a level ends and, when the level failed, a two-item menu to
 * submit a score or continue. runLayer treats dataS containing "Failure" as failure; in that case
 * it draws a still image, the menu and a random failure message, and otherwise uses MainMenu's
 * shared animations as the background. printScore casts sender.obj to Game.alldata and builds a
 * level column and a game-total column. It adds bonuses to totalpts as it goes, so it changes the
 * score data as well as showing it. The key loop keeps each frame at least 30 ms long and ignores
 * exit keys for the first 40 frames. On failure it sets sender.nextLayerIndex from the selected
 * item: 4 for Submit High Score, 1 for Continue.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using RuskyRaiders;
using alldata = Menus.Game.alldata;
using Graphics;

namespace Menus
{
    public class LevelComplete : GameLayer
    {
        /// <summary>
        /// The same list object as the static MainMenu.animations, read at construction, so
        /// MainMenu's constructor must run first or this is null.
        /// </summary>
        List<Sprite> bck;
        /// <summary>
        /// True for a failed level; it selects the menu, the failure message and the arrow-key
        /// handling.
        /// </summary>
        public bool end = false;

        public LevelComplete()
        {
            bck = MainMenu.animations;
        }

        public override void runLayer(LayerArgs sender)
        {
            bool exit = false;
            end = sender.dataS.Contains("Failure");
            Console.Clear();
            Stopwatch watch = new Stopwatch();
            // A new Layer on each visit, so items from the previous visit don't pile up.
            buffer = new Layer();
            if (end)
            {
                buffer.add(new Still(@"Graphics\Library\Patriot", 0, 41));
                buffer.add(new Word("Would you like to continue playing?  If so, your", 60, 3));
                buffer.add(new Word("time and score will be reset, but you will be able", 60, 4));
                buffer.add(new Word("to continue at the start of the level.", 60, 5));
                buffer.add(new Word("Submit High Score...", 65, 7));
                buffer.add(new Word("Continue...", 65, 9));
                cursor1 = new Word("*", 63, 7);
                buffer.add(cursor1);
            }
            else
                buffer.add(bck);
            buffer.add(new Word(sender.dataS, 1, 1));
            // Underlines the title with one dash per character, so dataS may be at most 27
            // characters or Substring throws.
            buffer.add(new Word("---------------------------".Substring(0, sender.dataS.Length), 1, 2));
            // Pads so "Game Stats" starts at column 27: for level 5, "Level "(6) + "5"(1) + "
            // Stats"(6) + 13 spaces = 26 characters after column 1; for level 12, the padding
            // shrinks to 12.
            buffer.add(new Word("Level " + sender.dataI + " Stats" + "              ".Substring(0, 14 - Convert.ToString(sender.dataI).Length) + "Game Stats", 1, 4));
            buffer.add(new Word("---------------------    ---------------------- ", 1, 5));
            // Runs before the first draw, so the bonuses it adds are already in the Points rows
            // shown.
            printScore((alldata)sender.obj, sender.dataI);
            buffer.image = new char[120, 60];
            bool continueSelected = false;
            buffer.readyPrint();
            buffer.print();
            displayFailure(sender.dataI);
            while (Console.KeyAvailable) //exclude any keys typed before the hit was taken
                Console.ReadKey(true);
            // At least 40 × 30 ms = 1.2 s before Space, Enter or Escape can leave, so a key held
            // from gameplay can't skip the stats.
            int maxScoreExclusion = 40;
            while (!exit)
            {
                if (Console.KeyAvailable) //but allow the scores to appear
                {
                    ConsoleKeyInfo key = Console.ReadKey(true);
                    switch (key.Key)
                    {
                        case ConsoleKey.Spacebar:
                        case ConsoleKey.Enter:
                        case ConsoleKey.Escape:
                            if (maxScoreExclusion == 0)
                                return;
                            break;
                        case ConsoleKey.M:
                            Sound.Player.mute = !Sound.Player.mute;
                            break;
                        case ConsoleKey.N:
                            if (Sound.Player.availableSoundCard)
                                Sound.Player.useSoundCard = !Sound.Player.useSoundCard;
                            break;
                        case ConsoleKey.UpArrow:
                        case ConsoleKey.DownArrow:
                            // With only two menu items, both arrows just toggle the selection.
                            if (end)
                                continueSelected = !continueSelected;
                            break;
                    }
                }
                maxScoreExclusion = Math.Max(0, maxScoreExclusion - 1);
                if (end)
                    if (continueSelected)
                    {
                        // The cursor row follows the item rows, 9 for Continue and 7 for Submit
                        // High Score, and the next layer index follows the selection.
                        cursor1.yP = 9;
                        sender.nextLayerIndex = 1;
                    }
                    else
                    {
                        cursor1.yP = 7;
                        sender.nextLayerIndex = 4;
                    }
                buffer.readyPrint();
                watch.Stop();
                // Tops each frame up to 30 ms: if the work took 12 ms, it sleeps 18 ms; work of 30
                // ms or more gets no sleep.
                if (watch.Elapsed.Milliseconds < 30)
                    System.Threading.Thread.Sleep(30 - watch.Elapsed.Milliseconds);
                watch.Reset();
                watch.Start();
                buffer.print();
            }
        }

        /// <summary>
        /// Fills rows 0–3 with kill counts and rows 5–9 with hits, misses, accuracy, a bonus line
        /// and points; index 4 is never set.
        /// </summary>
        private void printScore(alldata scores, int level)
        {
            Still levelStats = new Still();
            levelStats.xP = 1;
            levelStats.yP = 6;
            levelStats.image = new String[10];

            // Perfect level accuracy with at least one hit, e.g. 10 fired and 10 hit, adds 50 to
            // both the level and the game total.
            if (scores.lev.fired == scores.lev.hits && scores.lev.hits > 0)
            {
                scores.lev.totalpts += 50;
                scores.tot.totalpts += 50;
                levelStats.image[8] = "Accuracy Bonus!  +" + 50;
            }
            else if (scores.lev.fired > 30)
                levelStats.image[8] = "RAMPAGE Bonus!" + "     ".Substring(Convert.ToString(scores.lev.fired).Length) + "+" + scores.lev.fired;
            // More than 30 shots adds a point for each shot to both totals, before their Points
            // rows are written.
            if (scores.lev.fired > 30)
            {
                scores.lev.totalpts += scores.lev.fired;
                scores.tot.totalpts += scores.lev.fired;
            }

            // Each row pads its label to 20 characters before the number: "Russian"(7) + 13 spaces
            // minus the digits, so 42 gives 7 + 11 + 2 = 20; the other labels use the same sum.
            levelStats.image[0] = "Russian" + "             ".Substring(("" + scores.lev.russians).Length) + scores.lev.russians;

            levelStats.image[1] = "French" + "              ".Substring(("" + scores.lev.french).Length) + scores.lev.french;

            levelStats.image[2] = "German" + "              ".Substring(("" + scores.lev.germans).Length) + scores.lev.germans;

            levelStats.image[3] = "Boats" + "               ".Substring(("" + scores.lev.boats).Length) + scores.lev.boats;

            levelStats.image[5] = "Hits" + "                ".Substring(("" + scores.lev.hits).Length) + scores.lev.hits;

            int mis = scores.lev.fired - scores.lev.hits;
            levelStats.image[6] = "Misses" + "              ".Substring(("" + mis).Length) + mis;

            // Rounded to one decimal: 7 hits from 9 shots gives 77.8.
            double pct = Math.Round(100.0 * scores.lev.hits / (scores.lev.fired), 1);
            levelStats.image[7] = "Accuracy" + "            ".Substring(("" + pct).Length) + pct + "%";
            levelStats.image[9] = "Points" + "              ".Substring(("" + scores.lev.totalpts).Length) + scores.lev.totalpts;

            buffer.add(levelStats);

            Still tot = new Still();
            tot.xP = 27;
            tot.yP = 6;
            tot.image = new String[10];
            // The game-wide accuracy bonus scales with the level and goes only to the game total:
            // level 3 adds 150. Level 1 gets an extra space because "+50" is one character shorter
            // than "+100".
            if (scores.tot.fired == scores.tot.hits && scores.lev.hits > 0)
            {
                scores.tot.totalpts += 50 * level;
                tot.image[8] = "Accuracy Bonus! +" + 50 * level;
                if (level == 1)
                    tot.image[8] = "Accuracy Bonus!  +" + 50;
            }
            // On level 20 each unit of the Game's remaining time is worth 250 points; 3 gives
            // +750, padded with 8 − 3 = 5 spaces. It overwrites row 8 if an accuracy bonus was
            // written there.
            if (level == 20 && ((Game)Program.menu[1]).time > 0)
            {
                tot.image[8] = "Time Bonus!" + "         ".Substring(0, 8 - Convert.ToString(((Game)Program.menu[1]).time * 250).Length) + "+" + ((Game)Program.menu[1]).time * 250;
                scores.tot.totalpts += ((Game)Program.menu[1]).time * 250;
            }
            tot.image[0] = "Russian" + "             ".Substring(("" + scores.tot.russians).Length) + scores.tot.russians;

            tot.image[1] = "French" + "              ".Substring(("" + scores.tot.french).Length) + scores.tot.french;

            tot.image[2] = "German" + "              ".Substring(("" + scores.tot.germans).Length) + scores.tot.germans;

            tot.image[3] = "Boats" + "               ".Substring(("" + scores.tot.boats).Length) + scores.tot.boats;

            tot.image[5] = "Hits" + "                ".Substring(("" + scores.tot.hits).Length) + scores.tot.hits;

            int totalMisses = scores.tot.fired - scores.tot.hits;
            tot.image[6] = "Misses" + "              ".Substring(("" + totalMisses).Length) + totalMisses;

            double totalPct = Math.Round(100.0 * scores.tot.hits / (scores.tot.fired), 1);
            tot.image[7] = "Accuracy" + "            ".Substring(("" + totalPct).Length) + totalPct + "%";
            tot.image[9] = "Points" + "              ".Substring(("" + scores.tot.totalpts).Length) + scores.tot.totalpts;
            buffer.add(tot);
            // Each bonus animation sits at row 14 under the column its bonus went to.
            if (scores.tot.fired == scores.tot.hits && scores.lev.hits > 0)
                buffer.add(new Animation(@"Graphics\Library\bonus", 27, 14));
            if (scores.lev.fired == scores.lev.hits && scores.lev.hits > 0)
                buffer.add(new Animation(@"Graphics\Library\bonus", 1, 14));
            if (scores.lev.fired > 30)
                buffer.add(new Animation(@"Graphics\Library\bonus2", 1, 14));
            if (level == 20 && ((Game)Program.menu[1]).time > 0)
            {
                buffer.add(new Animation(@"Graphics\Library\bonus3", 27, 14));
            }
        }

        /// <summary>
        /// Does nothing unless the level failed; picks one of four messages at random, with a fixed
        /// message for level 16.
        /// </summary>
        private void displayFailure(int level)
        {
            if (end)
            {
                Random random = new Random();
                String[] failMsg = new String[4];
                switch (random.Next(4))
                {
                    case 0:
                        failMsg[0] = "You just took too long. I guess I can't trust ";
                        failMsg[1] = "you to get the job done.  You'll be reassigned!";
                        failMsg[2] = "I hear we need a recruiter at the";
                        failMsg[3] = "Pacifist Convention.";
                        break;
                    case 1:
                        failMsg[0] = "You just took too long. I guess I can't trust ";
                        failMsg[1] = "you to get the job done.  You'll be reassigned!";
                        failMsg[2] = "I hear we need a new guard at our Naval base ";
                        failMsg[3] = "in Nebraska.";
                        break;
                    case 2:
                        failMsg[0] = "You just took too long. I guess I can't trust ";
                        failMsg[1] = "you to get the job done.  You'll be reassigned!";
                        failMsg[2] = "I hear we need a paint dryer in Michigan.";
                        failMsg[3] = "";
                        break;
                    case 3:
                        failMsg[0] = "You just took too long. I guess I can't trust ";
                        failMsg[1] = "you to get the job done.  You'll be reassigned!";
                        failMsg[2] = "I hear we need a janitor in the Flu-wing ";
                        failMsg[3] = "of the hospital.";
                        break;
                }
                // Level 16 replaces all four lines, whatever message was drawn.
                if (level == 16)
                {
                    failMsg[0] = "How could you let them destroy our biggest city?";
                    failMsg[1] = "We're ruined! All you had to do was protect the";
                    failMsg[2] = "city. I think you're one of them. Why don't you ";
                    failMsg[3] = "go back to all of your Red Friends!.";
                }
                // Printed after the first draw, at column 70, row 53.
                Defaults.printText(failMsg, 70, 53, 5);
            }
        }
    }
}
