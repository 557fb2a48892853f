/*
 * Shows a high-score table whose rows are downloaded on a background thread through
 * HighScoreClient.getHighScores into the static scores array. The constructor builds the headers
 * and a loading indicator and starts the first fetch. runLayer redraws while that thread runs,
 * then hides the indicator and loops. With no data it waits for the thread again; if the data is
 * older than 10 seconds it aborts the thread, starts a new one and reprints the old rows
 * meanwhile; otherwise it reprints the current rows. Escape during any wait or print returns, and
 * M and N toggle sound settings.
 */
using System;
using System.Diagnostics;
using System.Threading;
using RuskyRaiders;
using Graphics;
using HighScores;
using ThreadState = System.Threading.ThreadState;

namespace Menus
{
    public class HighScore : GameLayer
    {
        /// <summary>
        /// Reset before and started after each fetch, so Elapsed is the time since the last fetch
        /// finished; runLayer refetches once it passes 10 seconds.
        /// </summary>
        public static Stopwatch lastfetch = new Stopwatch();
        /// <summary>
        /// Written by the fetch thread and read by runLayer and printScores; stays null until the
        /// first fetch returns.
        /// </summary>
        public static String[] scores;
        /// <summary>
        /// runLayer replaces this with a new Thread for every refetch, because a Thread object can
        /// only be started once.
        /// </summary>
        public Thread getScores = new Thread(new ThreadStart(get));

        public HighScore()
        {
            buffer = new Layer();
            buffer.add(new Word("High Scores", 1, 1));
            buffer.add(new Word("-------------", 0, 2));
            buffer.add(new Word(" Rank   Name                 Score           Time Left   Hits   Misses   Accuracy   Boats   Germans   French   Russians ", 0, 4));
            buffer.add(new Word("------ -------------------- --------------- ----------- ------ -------- ---------- ------- --------- -------- ----------", 0, 5));
            buffer.add(new Word("---------------------------", 0, 58));
            buffer.add(new Word("Press 'Esc' to continue...", 0, 59));
            cursor1 = new Animation(@"Graphics\Library\Cursor1");
            buffer.add(cursor1);
            // The indicator shows at rows 57 and 58; runLayer hides it by moving both parts to row
            // -10 and shows it by moving them back.
            cursor1.xP = 97;
            cursor1.yP = 57;
            cursor2 = new Word("Loading High Scores", 101, 58);
            buffer.add(cursor2);
            // The download begins when the screen is constructed, so by the first runLayer the
            // thread may already have finished.
            getScores.Start();
        }

        public static void get()
        {
            lastfetch.Reset();
            scores = HighScores.HighScoreClient.getHighScores();
            lastfetch.Start();
        }

        public override void runLayer(LayerArgs sender)
        {
            Console.Clear();
            buffer.image = new char[120, 60];
            bool exit = false;
            buffer.readyPrint();
            buffer.print();
            cursor1.yP = 57;
            cursor2.yP = 58;

            // Redraws every 40 ms while the fetch runs; Escape leaves the screen at once.
            while (getScores.ThreadState.Equals(ThreadState.Running))
            {
                if (Console.KeyAvailable)
                {
                    if (readmsg())
                        return;
                }
                Thread.Sleep(40);
                buffer.readyPrint();
                buffer.print();
            }
            cursor1.yP = -10;
            cursor2.yP = -10;
            buffer.readyPrint();
            buffer.print();
            while (!exit)
            {
                if (Console.KeyAvailable)
                {
                    if (readmsg())
                        return;
                }
                Thread.Sleep(80);
                
                if (scores == null) //we need to wait because we didn't even get the data
                {
                    cursor1.yP = 57;
                    cursor2.yP = 58;
                    while (getScores.ThreadState.Equals(ThreadState.Running))
                    {
                        if (Console.KeyAvailable)
                        {
                            if (readmsg())
                                return;
                        }
                        Thread.Sleep(40);
                        buffer.readyPrint();
                        buffer.print();
                    }
                }
                else if (lastfetch.Elapsed.TotalSeconds > 10) //time expired, need to refetch
                {
                    cursor1.yP = 57;
                    cursor2.yP = 58;
                    // The old thread is aborted even if it is still downloading, so only the new
                    // thread writes scores and restarts lastfetch.
                    getScores.Abort();
                    getScores = new Thread(new ThreadStart(get));
                    getScores.Start();
                    // The previous rows stay on screen while the new fetch runs; false means
                    // Escape was pressed during printing.
                    if (!printScores()) //true means it's okay
                        return;

                    while (getScores.ThreadState.Equals(ThreadState.Running))
                    {
                        if (Console.KeyAvailable)
                        {
                            if (readmsg())
                                return;
                        }
                        Thread.Sleep(40);
                        buffer.readyPrint();
                        buffer.print();
                    }
                    cursor1.yP = -10;
                    cursor2.yP = -10;
                    buffer.readyPrint();
                    buffer.print();
                }
                else
                {
                    cursor1.yP = -10;
                    cursor2.yP = -10;
                    buffer.readyPrint();
                    buffer.print();
                    if (!printScores())
                        return;
                }
            }
        }

        /// <summary>
        /// Drains every buffered key and acts only on the last one, so a burst of presses counts
        /// once. Only Escape returns true; the default A matches no case.
        /// </summary>
        private bool readmsg()
        {
            ConsoleKey key = ConsoleKey.A;
            while (Console.KeyAvailable)
                key = Console.ReadKey(true).Key;
            switch (key)
            {
                case ConsoleKey.Escape:
                    return true; //cancel game and quit
                case ConsoleKey.M:
                    Sound.Player.mute = !Sound.Player.mute;
                    break;
                case ConsoleKey.N:
                    if (Sound.Player.availableSoundCard)
                        Sound.Player.useSoundCard = !Sound.Player.useSoundCard;
                    break;
            }
            return false;
        }

        private bool printScores()
        {
            // Rows start at 6, just under the header and its rule at rows 4 and 5.
            int i = 6;

            foreach (String score in scores)
            {
                // i is incremented before the parity test, so row 6 gets i = 7 and Gray, row 7
                // gets i = 8 and DarkGray, and the colours alternate.
                Console.SetCursorPosition(0, i++);
                if (i % 2 == 0)
                    Console.ForegroundColor = ConsoleColor.DarkGray;
                else
                    Console.ForegroundColor = ConsoleColor.Gray;
                Console.WriteLine(score); 
                if (Console.KeyAvailable)
                    if (readmsg())
                        return false;
                // Each row costs 80 ms, so 20 rows take at least 1.6 s, with keys checked between
                // rows.
                Thread.Sleep(80);
            }

            Console.ForegroundColor = Defaults.defaultForeground;
            return true;
        }
    }
}
