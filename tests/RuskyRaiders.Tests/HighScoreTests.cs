using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Db4objects.Db4o;
using HighScores;
using Xunit;

namespace RuskyRaiders.Tests
{
    public class HighScoreTests : IDisposable
    {
        readonly Folder folder = new Folder();
        readonly Menus.Game game = new Menus.Game();

        public HighScoreTests()
        {
            Program.menu = new Menus.GameLayer[8];
            Program.menu[1] = game;
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// fired 4 and hits 3 give one miss and 75% accuracy in the listed rows.
        /// </summary>
        void add(string name, int points)
        {
            Program.name = name;
            game.totalscore = new Menus.Game.score { totalpts = points, fired = 4, hits = 3, boats = 1, russians = 1 };
            HighScoreClient.setScore(game.totalscore);
            HighScoreClient.addHighScores();
        }

        /// <summary>
        /// Each call opens its own container and closes it, which for the server ends that
        /// connection.
        /// </summary>
        static List<HighScoreClient.Score> stored(IObjectContainer con)
        {
            List<HighScoreClient.Score> list = con.QueryByExample(typeof(HighScoreClient.Score)).Cast<HighScoreClient.Score>().ToList();
            con.Close();
            return list;
        }

        [Fact]
        public void AddHighScoresStoresOnTheServerOrElseInTheLocalCache()
        {
            // With no server running, the score lands in LocalCache.dat, and the 4 shots with 3
            // hits are stored as 3 hits and 1 miss.
            add("Offline", 70);
            HighScoreClient.Score s = Assert.Single(stored(Db4oFactory.OpenFile("LocalCache.dat")));
            Assert.Equal(new object[] { "Offline", 70, 3, 1, 1, 1, 15 }, new object[] { s.name, s.totalpts, s.hits, s.miss, s.boats, s.rus, s.time });

            // Once the server runs, the new score goes there only, and the cache keeps just the
            // earlier one.
            folder.StartServer();
            add("Online", 90);
            Assert.Equal("Online", Assert.Single(stored(Db4oFactory.OpenClient("127.0.0.1", 6969, "YOUR_DB_USER", "YOUR_DB_PASSWORD"))).name);
            Assert.Single(stored(Db4oFactory.OpenFile("LocalCache.dat")));
        }

        [Fact]
        public void GetHighScoresListsBestFirstAndMovesTheCacheToTheServer()
        {
            add("Low", 40);
            add("High", 400);
            // Offline, the first row is a notice and the scores follow best first, 400 before 40.
            string[] rows = HighScoreClient.getHighScores();
            Assert.Equal(3, rows.Length);
            Assert.Equal(" Database server connection not established...", rows[0]);
            Assert.StartsWith("  1     High                 400             15          3      1        75%        1       0         0        1", rows[1]);
            Assert.StartsWith("  2     Low ", rows[2]);

            // After the server starts, getHighScores moves the two cached scores up, so the list
            // holds all three in order and the cache is empty; a second call still gives three
            // rows, so nothing was moved twice.
            folder.StartServer();
            add("Mid", 100);
            rows = HighScoreClient.getHighScores();
            Assert.Equal(new[] { "  1     High", "  2     Mid ", "  3     Low " }, rows.Select(r => r.Substring(0, 12)));
            Assert.Empty(stored(Db4oFactory.OpenFile("LocalCache.dat")));
            Assert.Equal(3, HighScoreClient.getHighScores().Length);
        }

        [Fact]
        public void ResetLeavesTheTenDefaultsAndTheyGoToTheFile()
        {
            folder.StartServer();
            add("Someone", 20000);
            // The second reset still leaves ten rows, not twenty, and the 20000 score is gone.
            HighScoreClient.resetHighScores();
            HighScoreClient.resetHighScores();
            string[] rows = HighScoreClient.getHighScores();
            Assert.Equal(10, rows.Length);
            Assert.StartsWith("  1     Chuck Norris         10000", rows[0]);
            Assert.StartsWith("  10    Mahmoud Ahmadinejad  50", rows[9]);

            // highscorestofile writes one tab-separated line per score, ten in all.
            HighScoreClient.highscorestofile();
            string[] lines = File.ReadAllLines("highscores.txt");
            Assert.Equal(10, lines.Length);
            Assert.Contains("none\tnone\tJesus\t9000\t0\t27\t0\t9\t0\t0\t0", lines);
        }

        [Fact]
        public void TheWatcherSetsTheScoreColourThresholds()
        {
            folder.StartServer();
            foreach (int points in new[] { 5000, 4000, 3000, 2000, 1000 })
                add("P" + points, points);
            // updateThresholds is private and runs on a background thread; the test polls every
            // 100 ms for up to 10 s until Top5 reaches 1000, then aborts the thread.
            Thread watcher = new Thread(() => Flags.Call(typeof(HighScoreClient), "updateThresholds")) { IsBackground = true };
            watcher.Start();
            for (int i = 0; i < 100 && HighScoreClient.Top5 != 1000; i++)
                Thread.Sleep(100);
            watcher.Abort();

            // Of five scores the best gives HighScore 5000, the third Top3 3000 and the fifth Top5
            // 1000; consoleColor then picks its string by the threshold a score reaches, with 3000
            // and 2999 on either side of Top3.
            Assert.Equal(new[] { 5000, 3000, 1000 }, new[] { HighScoreClient.HighScore, HighScoreClient.Top3, HighScoreClient.Top5 });
            Assert.Contains(HighScoreClient.consoleColor(5000), "rrrrrrr1111111bbbbbbbrrrrrr");
            Assert.Equal("rrrrrrr", HighScoreClient.consoleColor(3000));
            Assert.Equal("bbbbbbb", HighScoreClient.consoleColor(2999));
            Assert.Equal("2222222", HighScoreClient.consoleColor(999));
            Assert.Equal("3333333", HighScoreClient.consoleColor(249));
        }

        [Fact]
        public void TheSongIsReadAsFrequencyAndDurationSkippingComments()
        {
            // Each line is frequency, tab, duration; the // line is skipped, and each note is
            // packed as frequency × 65536 + duration, so 440 and 250 give 28836090.
            File.WriteAllText("song", "440\t250\n// a comment\n880\t125\n");
            Flags.Call(typeof(Sound.Player), "load", "song", true);
            Assert.Equal(new[] { 440 * 65536 + 250, 880 * 65536 + 125 }, Sound.Player.pcspkr_Music);
        }
    }
}
