/*
 * Checks the Graphics sprites: how Animation reads a picture file and its .col collision file, how
 * onPrint steps an animation's frame and position lists, the cannonball and torpedo paths,
 * collision by X cells, how a Layer drops disabled sprites and queues text runs, and the Sub's
 * loop, dive and surfacing. The picture tests write their files by relative name, and each test
 * instance creates a Folder and disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Graphics;
using Xunit;

namespace RuskyRaiders.Tests
{
    public class GraphicsTests : IDisposable
    {
        readonly Folder folder = new Folder();

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void APictureHeaderSetsTheKeyTheFramesAndTheCollisionMaps()
        {
            // The header sets the transparency key to '#', a frame height of 2 and no repeat; the
            // five rows give two whole frames, and the leftover row ij is not made into a frame.
            File.WriteAllLines("pic", new[] { "KEY # HEIGHT 2 ONCE", "ab", "cd", "ef", "gh", "ij" });
            // HEIGHT 1 splits the collision file into one-row maps, one per frame.
            File.WriteAllLines("pic.col", new[] { "HEIGHT 1", "XX", "00" });
            Animation a = new Animation("pic", 3, 4);
            Assert.True(a.hasTransparency);
            Assert.Equal('#', a.transparencyKey);
            Assert.False(a.repeat);
            Assert.Equal(new[] { new[] { "ab", "cd" }, new[] { "ef", "gh" } }, a.frames);
            Assert.Same(a.frames[0], a.image);
            Assert.Equal(new[] { new[] { "XX" }, new[] { "00" } }, a.solids);
            Assert.Equal("p", a._path);

            // REPEAT sets repeat, and without HEIGHT both rows form a single frame.
            File.WriteAllLines("one", new[] { "REPEAT", "ab", "cd" });
            // The map takes as many rows as the frame has, so the third row is dropped; with no
            // HEIGHT the map goes to solid and solids stays empty.
            File.WriteAllLines("one.col", new[] { "X0", "0X", "00" });
            Animation b = new Animation("one");
            Assert.False(b.hasTransparency);
            Assert.True(b.repeat);
            Assert.Equal(new[] { "ab", "cd" }, Assert.Single(b.frames));
            Assert.Equal(new[] { "X0", "0X" }, b.solid);
            Assert.Empty(b.solids);
        }

        [Fact]
        public void AnAnimationCyclesItsListsAndAOneShotDisablesItself()
        {
            Animation a = new Animation();
            a.frames.Add(new[] { "A" });
            a.frames.Add(new[] { "B" });
            a.xPs.AddRange(new[] { 1, 2, 3 });
            // Two frames and three x positions bring the counter back to 0 every 6 prints; at the
            // 7th print the counter is 1, the image B and xP 2.
            for (int i = 1; i <= 7; i++)
            {
                a.onPrint();
                Assert.Equal(i % 6, a.counter);
                Assert.Equal(a.frames[i % 6 % 2], a.image);
                Assert.Equal(i % 6 % 3 + 1, a.xP);
            }

            // With repeat cleared and the counter at 0, the first two prints keep it live and the
            // third disables it.
            a.repeat = false;
            a.counter = 0;
            a.onPrint();
            a.onPrint();
            Assert.False(a.disabled);
            a.onPrint();
            Assert.True(a.disabled);
        }

        [Fact]
        public void ACannonballRisesAndEndsAtItsTarget()
        {
            // setTimeTo20 is static, so this setting holds for every Animation made afterwards in
            // the same run.
            Animation.setTimeTo20 = false;
            Animation ball = new Animation();
            // The ball starts at (10, 50) and is aimed at (60, 40); its path rises above row 49
            // before it ends near the target.
            ball.setCannonBallPath(10, 50, 60, 40);
            Assert.False(ball.repeat);
            // The target moves by up to 2 cells, and the last whole step may stop short of it.
            Assert.InRange(ball.xPs.Last(), 56, 62);
            Assert.InRange(ball.yPs.Last(), 37, 44);
            Assert.True(ball.yPs.Min() < 49);
            // An earlier map can hold no X, as the one four from the end shows, while the last has
            // X in its middle column on both rows.
            Assert.Equal(@"\|/", ball.frames.Last()[0]);
            Assert.Equal(new[] { " X ", " X " }, ball.solids.Last());
            Assert.Equal(new[] { "   ", " o " }, ball.solids[ball.solids.Count - 4]);
        }

        [Fact]
        public void ATorpedoLaunchesAwayFromTheEdgeAndExplodesInItsOwnKey()
        {
            // At x 10 a flipped torpedo is too close to the edge: setTorpedoPath returns false and
            // disables it.
            Animation near = new Animation(@"Graphics\Library\torp_L", 10, 20);
            near.flipped = true;
            Assert.False(near.setTorpedoPath(near));
            Assert.True(near.disabled);

            Animation far = new Animation(@"Graphics\Library\torp_L", 60, 20);
            far.flipped = true;
            Assert.True(far.setTorpedoPath(far));
            // From x 60 it moves one cell left per step, starting 3 rows below its y of 20, with a
            // one-row map of three X.
            Assert.Equal(new[] { 60, 59 }, far.xPs.Take(2));
            Assert.Equal(23, far.yPs[0]);
            Assert.Equal(new[] { "XXX" }, far.solid);
            // The explosion at its end is drawn with the torpedo's transparent character.
            Assert.Equal(new Animation(@"Graphics\Library\Explosion1").transparencyKey, far.transparencyKey);
        }

        [Fact]
        public void SpritesCollideOnlyWhereBothMapsHoldX()
        {
            // a covers cells 0 and 1 with X only at 0; b at x 1 lands on a's 0 cell, so there is
            // no collision, while at x 0 both hold X there.
            Word a = new Word("ab", 0, 0) { solid = new[] { "X0" } };
            Word b = new Word("c", 1, 0) { solid = new[] { "X" } };
            Assert.False(a.collision(b));
            b.xP = 0;
            Assert.True(a.collision(b));
            // Against a list, a returns the sprite it hits and does not count itself, as a list of
            // a alone gives null.
            Assert.Same(b, a.collision(new List<Sprite> { a, b }));
            Assert.Null(a.collision(new List<Sprite> { a }));
        }

        [Fact]
        public void ReadyPrintRemovesDisabledSprites()
        {
            Layer layer = new Layer();
            // Two one-shot animations of one frame each are disabled by readyPrint and removed,
            // while the word stays.
            Animation first = new Animation { repeat = false };
            Animation second = new Animation { repeat = false };
            first.frames.Add(new[] { "a" });
            second.frames.Add(new[] { "b" });
            Word word = new Word("w", 0, 0);
            layer.add(new List<Sprite> { first, second, word });
            layer.readyPrint();
            Assert.Equal(new Sprite[] { word }, layer.items);
        }

        [Fact]
        public void ALayerQueuesARunThatEndsAtTheLastCellAndSkipsCellsOffItsGrid()
        {
            // A 4x2 grid in a larger console, as when the console grows after the layer is built.
            Layer layer = new Layer();
            // w and h are private, so they are set to 4 by 2 by reflection, with image and colour
            // arrays of the same size.
            typeof(Layer).GetField("w", Flags.Instance).SetValue(layer, 4);
            typeof(Layer).GetField("h", Flags.Instance).SetValue(layer, 2);
            layer.image = new char[4, 2];
            layer.Bcolor = new char[4, 2];
            layer.Fcolor = new char[4, 2];
            // ab at (2, 1) fills cells 2 and 3 of the last row, ending at the grid's last cell; c
            // at x 4 is past the 4-wide grid and is skipped, leaving one queued run.
            layer.add(new Word("ab", 2, 1));
            layer.add(new Word("c", 4, 0));
            layer.readyPrint();
            Layer.pObj run = Assert.Single(layer.printQueue);
            Assert.Equal(new object[] { 2, 1, "ab" }, new object[] { run.x, run.y, run.s });
        }

        [Fact]
        public void ASubLoopsBackToItsStartAndDivesAndSurfaces()
        {
            // After one move per entry of its xPs, the sub is back at (100, 52).
            Sub sub = new Sub(100, 52, false);
            Assert.Equal(new[] { 100, 52 }, new[] { sub.xP, sub.yP });
            for (int i = 0; i < sub.xPs.Count; i++)
                sub.move(null);
            Assert.Equal(new[] { 100, 52 }, new[] { sub.xP, sub.yP });

            sub.setSubSubmerge();
            Assert.True(sub.transition && sub.submerged);
            // One print more than there are frames finishes the dive; submerged, the top row is
            // all ? and the map holds no X, so no sprite can collide with it.
            for (int i = 0; i <= sub.frames.Count; i++)
                sub.onPrint();
            Assert.False(sub.transition);
            Assert.Equal("??????????????", sub.image[0]);
            Assert.DoesNotContain(sub.solid, r => r.Contains("X"));

            // Surfacing brings a ) back into row 3 and X cells back into the map.
            sub.setSubSurface();
            for (int i = 0; i <= sub.frames.Count; i++)
                sub.onPrint();
            Assert.False(sub.transition || sub.submerged);
            Assert.Contains(")", sub.image[3]);
            Assert.Contains(sub.solid, r => r.Contains("X"));
        }
    }
}
