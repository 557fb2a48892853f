/*
 * Builds the game's eight menu layers with Program.createMenus and drives Game and LevelComplete
 * through their private fields and, by Flags.Call, their private methods. Tests that run the game
 * assign Program.menu first, and the layers are found there by index: 1 is the Game, 4 the
 * HighScore, and 6 and 7 the LevelBegin and LevelComplete layers, which one test replaces. Each
 * test instance creates a Folder and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graphics;
using Menus;
using Xunit;

namespace RuskyRaiders.Tests
{
    public class GameTests : IDisposable
    {
        readonly Folder folder = new Folder();

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// Waits with Join on the HighScore layer's getScores, so that its work has ended before a
        /// test reads or replaces the layers.
        /// </summary>
        static GameLayer[] create()
        {
            GameLayer[] menu = Program.createMenus();
            ((HighScore)menu[4]).getScores.Join();
            return menu;
        }

        [Fact]
        public void CreateMenusBuildsTheEightLayersInTheirFixedOrder()
        {
            GameLayer[] menu = create();
            // The other tests index Program.menu by this order, so a change here breaks their
            // casts and lookups.
            Assert.Equal(new[] { typeof(MainMenu), typeof(Game), typeof(Options), typeof(Tutorial), typeof(HighScore), typeof(QuitSplash), typeof(LevelBegin), typeof(LevelComplete) }, menu.Select(l => l.GetType()));
            // The main menu's first choice leads to index 1, the Game.
            Assert.Equal(1, menu[0].msg.nextLayerIndex);
            Assert.NotEmpty(MainMenu.animations);
        }

        [Fact]
        public void HitsScoreTheBallsPointsAndTheThirdSinksTheBoat()
        {
            Program.menu = create();
            Game game = (Game)Program.menu[1];
            game.level = 2;
            Flags.Call(game, "setLevel", 2);
            List<Sprite> enemies = (List<Sprite>)typeof(Game).GetField("enemies", Flags.Instance).GetValue(game);
            List<Animation> balls = (List<Animation>)typeof(Game).GetField("balls", Flags.Instance).GetValue(game);
            Sprite target = enemies[0];
            for (int shot = 1; shot <= 3; shot++)
            {
                // Each ball is worth 10 points and sits at an offset from the target's position
                // where cannonballCheck finds a hit at once.
                Animation ball = new Animation { solid = new[] { "X" }, points = 10, xP = target.xP + 8, yP = target.yP + 3 };
                balls.Add(ball);
                Flags.Call(game, "cannonballCheck");
                Assert.True(ball.disabled);
                Assert.Empty(balls);
                // Totals run 10, 20, then 55: 30 for three hits plus 25 when the third hit sinks
                // the boat.
                Assert.Equal(10 * shot + (shot == 3 ? 25 : 0), game.totalscore.totalpts);
            }
            Assert.Equal(new[] { 3, 55, 1, 1 }, new[] { game.levelscore.hits, game.levelscore.totalpts, game.levelscore.boats, game.levelscore.russians });
            Assert.True(target.disabled);
            // Only the boat that was hit sinks; the next enemy stays active.
            Assert.False(enemies[1].disabled);
        }

        [Fact]
        public void ANewLevelPicksItsShooterAmongItsOwnEnemies()
        {
            Program.menu = create();
            Game game = (Game)Program.menu[1];
            game.level = 9;
            // The second setLevel and fireZeMissles pair checks that the shooter is still drawn
            // from the enemies that are current after a repeated setLevel.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                Flags.Call(game, "setLevel", 9);
                Flags.Call(game, "fireZeMissles");
            }
            List<Sprite> enemies = (List<Sprite>)typeof(Game).GetField("enemies", Flags.Instance).GetValue(game);
            System.Reflection.FieldInfo shooter = typeof(Game).GetField("boatToFire", Flags.Instance);
            Assert.Contains(shooter.GetValue(game), enemies);

            // The last enemy is picked too.
            Assert.Contains(enemies.Last(), Enumerable.Range(0, 100).Select(i =>
            {
                // Clearing boatToFire before each of the 100 calls leaves fireZeMissles to pick
                // again each time.
                shooter.SetValue(game, null);
                Flags.Call(game, "fireZeMissles");
                return shooter.GetValue(game);
            }));
        }

        /// <summary>
        /// Stands in for both layers around a level: running it only points nextLayerIndex at 1,
        /// the Game's index.
        /// </summary>
        class ChooseContinue : GameLayer
        {
            public override void runLayer(LayerArgs sender)
            {
                sender.nextLayerIndex = 1;
            }
        }

        [Fact]
        public void ARetriedLevelKeepsItsEnemyFireAndFireRate()
        {
            Program.menu = create();
            // The briefing passes, and on the results screen the player chooses Continue.
            Program.menu[6] = Program.menu[7] = new ChooseContinue();
            Game game = (Game)Program.menu[1];
            // The two setLevel calls set up the fire state of earlier levels before level 19 is
            // retried, and the asserts read level, fire and fireMin after the retry.
            Flags.Call(game, "setLevel", 8);
            Flags.Call(game, "setLevel", 18);
            game.level = 19;
            game.time = 0;
            Assert.True((bool)Flags.Call(game, "inctimer"));
            Assert.Equal(19, game.level);
            Assert.Equal(true, typeof(Game).GetField("fire", Flags.Instance).GetValue(game));
            Assert.Equal(10, typeof(Game).GetField("fireMin", Flags.Instance).GetValue(game));
        }

        /// <summary>
        /// lev and tot are separate objects with equal values, so the bonuses added to each can be
        /// checked apart.
        /// </summary>
        static Game.alldata scores(int fired, int hits, int points)
        {
            return new Game.alldata
            {
                lev = new Game.score { fired = fired, hits = hits, totalpts = points },
                tot = new Game.score { fired = fired, hits = hits, totalpts = points }
            };
        }

        [Fact]
        public void ResultsAddTheAccuracyRampageAndTimeBonuses()
        {
            Program.menu = new GameLayer[8];
            Program.menu[1] = new Game { time = 4 };
            LevelComplete results = new LevelComplete();
            Action<Game.alldata, int> show = (data, level) =>
            {
                Layer buffer = new Layer();
                // A fresh Layer goes into the private buffer on each call, so the items checked
                // are only those this printScore call drew.
                typeof(GameLayer).GetField("buffer", Flags.Instance).SetValue(results, buffer);
                // printScore adds the bonuses into the scores it is given, which is why the
                // asserts after each call read the data itself.
                Flags.Call(results, "printScore", data, level);
                // Each bonus picture covers the words it is drawn over.
                List<Sprite> items = buffer.items;
                foreach (Animation picture in items.OfType<Animation>())
                    Assert.StartsWith(picture.image[0], items.OfType<Still>().Single(s => s.xP == picture.xP).image[8]);
                // The Points rows show the totals with every bonus added.
                Assert.EndsWith(" " + data.lev.totalpts, items.OfType<Still>().Single(s => s.xP == 1).image[9]);
                Assert.EndsWith(" " + data.tot.totalpts, items.OfType<Still>().Single(s => s.xP == 27).image[9]);
            };

            // 3 of 3 hits at level 1: the level points go from 55 to 105 and the total from 55 to
            // 155.
            Game.alldata perfect = scores(3, 3, 55);
            show(perfect, 1);
            Assert.Equal(new[] { 105, 155 }, new[] { perfect.lev.totalpts, perfect.tot.totalpts });

            // 35 shots with 10 hits at level 3: both totals go from 100 to 135.
            Game.alldata rampage = scores(35, 10, 100);
            show(rampage, 3);
            Assert.Equal(new[] { 135, 135 }, new[] { rampage.lev.totalpts, rampage.tot.totalpts });

            // At level 20 the level points stay 40 while the total gains 1000, to 1040.
            Game.alldata last = scores(5, 4, 40);
            show(last, 20);
            Assert.Equal(new[] { 40, 1040 }, new[] { last.lev.totalpts, last.tot.totalpts });
        }
    }
}
