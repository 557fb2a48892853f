/*
 * Plays the built game through Screen: each test starts a fresh session at the main menu, sends
 * keys and waits for text to appear. The tests cover menu navigation and its wrap-around, the
 * options and high score screens, the name prompt's checks, a level won by aiming the cursor at
 * each enemy, and the choices after a mission fails.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace RuskyRaiders.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void TheMenuComesUpOverTheTitleWrapsOpensAndQuits()
        {
            using (Screen screen = new Screen())
            {
                string title = screen.Lines()[1];
                Assert.Contains("+-----", title);
                string[] before = screen.Lines();
                Thread.Sleep(3000);
                // The title is drawn once: the animated layer writes only the cells that change.
                Assert.Equal(title, screen.Lines()[1]);
                // Rows from 37 down differ after 3 s, so the animation below the title keeps
                // running.
                Assert.NotEqual(before.Skip(37), screen.Lines().Skip(37));

                // Up from Start Game wraps to Quit at the bottom, and Down wraps back.
                screen.Keys("Up");
                Thread.Sleep(500);
                Assert.Contains("-->", screen.Line("-- Quit --"));
                screen.Keys("Down");
                Thread.Sleep(500);
                Assert.Contains("-->", screen.Line("-- Start Game --"));
                // Down twice from Start Game reaches the tutorial; Escape returns from it to the
                // menu.
                screen.Keys("Down", "Down", "Enter");
                screen.WaitFor("Move firing cursor");
                screen.Keys("Escape");
                screen.WaitFor("-- Start Game --");

                // Escape on the menu shows the quit screen, BSpace backs out of it, and a second
                // Escape goes on to the final prompt; after any key the script prints its marker.
                screen.Keys("Escape");
                screen.WaitFor("Thanks for Playing");
                screen.Keys("BSpace");
                screen.WaitFor("-- Start Game --");
                screen.Keys("Escape");
                screen.WaitFor("Press any key to quit");
                screen.Keys("x");
                screen.WaitFor("GAME2ENDED");
            }
        }

        [Fact]
        public void OptionsToggleMuteAndTheOtherScreensReturnOnEscape()
        {
            using (Screen screen = new Screen())
            {
                // Down once and Enter open Options.
                screen.Keys("Down", "Enter");
                screen.WaitFor("Enable PC Speaker");
                Thread.Sleep(500);
                Assert.Equal('X', screen.Line("Mute (toggle")[2]);
                screen.Keys("Space");
                Thread.Sleep(800);
                // No sound card here, so the speaker row keeps its X.
                Assert.Equal('X', screen.Line("Enable PC Speaker")[2]);
                // Unmuted, Mono's Console.Beep writes to the terminal from the player's thread and
                // may garble text, so the mute box is read by its place and muted again at once.
                screen.Keys("Down", "Space");
                Thread.Sleep(300);
                Assert.Equal(' ', screen.Lines()[6][2]);
                screen.Keys("Right");
                Thread.Sleep(800);
                Assert.Equal('X', screen.Lines()[6][2]);
                screen.Keys("Escape");
                screen.WaitFor("-- Start Game --");

                // The menu keeps Options selected after Escape, so Down twice now reaches the high
                // scores rather than the tutorial.
                screen.Keys("Down", "Down", "Enter");
                screen.WaitFor("Rank   Name");
                screen.Keys("Escape");
                screen.WaitFor("-- Start Game --");
            }
        }

        /// <summary>
        /// Enter on Start Game brings up the name prompt, and the pause comes before the caller
        /// types.
        /// </summary>
        static void name(Screen screen)
        {
            screen.Keys("Enter");
            screen.WaitFor("Please enter your name:");
            Thread.Sleep(1000);
        }

        [Fact]
        public void LevelOneAsksTheNameAndEndsInTheResultsWhenItsBoatSinks()
        {
            using (Screen screen = new Screen())
            {
                name(screen);
                // An empty name is refused with TRAITOR!, and a 21-letter one with a request for a
                // nick name; each time the prompt returns.
                screen.Keys("Enter");
                screen.WaitFor("TRAITOR!");
                screen.WaitFor("won't you give me your name?");
                Thread.Sleep(1000);
                screen.Keys("abcdefghijklmnopqrstu", "Enter");
                screen.WaitFor("Don't you have a nick name");
                screen.WaitFor("Please enter your name:");
                Thread.Sleep(1000);
                screen.Keys("Ann", "Enter");
                screen.WaitFor("Captain Ann,");
                screen.Keys("Enter");
                screen.WaitFor("Level 1");

                // The test tracks the cursor itself from its start at column 40, row 4, moving it
                // one cell per d, a, s or w; for [RUS] at column 50 of row 10 the target is (53,
                // 11), so 13 d and 7 s go before Space.
                int cursorX = 40, cursorY = 4;
                // At most 30 shots, stopping once the results show; a screen without [RUS] means
                // no boat is drawn yet, so it waits and looks again.
                for (int shot = 0; shot < 30 && screen.Line("Level 1 Complete!") == null; shot++)
                {
                    string[] lines = screen.Lines();
                    int row = Array.FindIndex(lines, l => l.Contains("[RUS]"));
                    if (row < 0) { Thread.Sleep(300); continue; }
                    // Aims at the middle of the hull: the cursor's cell plus one is the target.
                    int x = lines[row].IndexOf("[RUS]") + 3, y = row + 1;
                    string keys = "";
                    for (; cursorX < x; cursorX++) keys += " d";
                    for (; cursorX > x; cursorX--) keys += " a";
                    for (; cursorY < y; cursorY++) keys += " s";
                    for (; cursorY > y; cursorY--) keys += " w";
                    screen.Keys(keys + " Space");
                    Thread.Sleep(700);
                }
                string[] results = screen.WaitFor("Level 1 Complete!", 20);
                // Reads the first number on the results line that starts with the label.
                Func<string, int> level = label => int.Parse(Regex.Match(results.First(l => l.StartsWith(" " + label)), @"\d+").Value);
                Assert.Equal(1, level("Russian"));
                // Points are 10 per hit and 25 for the sunk boat, plus 50 when no shot missed: 3
                // hits and no misses give 105, as GameTests finds for printScore.
                Assert.Equal(10 * level("Hits") + 25 + (level("Misses") == 0 ? 50 : 0), level("Points"));

                // After a pause, Enter goes on to Level 2.
                Thread.Sleep(1500);
                screen.Keys("Enter");
                screen.WaitFor("Level 2");
            }
        }

        [Fact]
        public void MissionFailureOffersToContinueOrToSubmitTheScore()
        {
            using (Screen screen = new Screen())
            {
                // No shot is fired, and each round waits up to 45 s for the level to fail.
                for (int round = 0; round < 2; round++)
                {
                    name(screen);
                    screen.Keys("Ann", "Enter");
                    screen.WaitFor("Captain Ann,");
                    screen.Keys("Enter");
                    screen.WaitFor("Mission Failure", 45);
                    // The President's message is typed out first, and keys sent meanwhile are dropped.
                    Thread.Sleep(6000);
                    // In the first round Down and Enter take the second choice, after which Enter
                    // again brings the name prompt; in the second, Enter takes the first, which
                    // shows the high scores.
                    if (round == 0)
                        screen.Keys("Down", "Enter");
                }
                screen.Keys("Enter");
                // No server runs, so the notice heads the list and Ann's score is first, on screen
                // row 7.
                screen.WaitFor("Database server connection not established...");
                Assert.StartsWith("  1     Ann ", screen.WaitFor("  1     Ann")[7]);
            }
        }
    }
}
