/*
 * Runs the levels of a console naval battle, one level per call to runLayer. setLevel first
 * rebuilds the per-level state: the projectile and enemy lists, a new drawing layer, the player's
 * boat, the aiming cursor and the enemies. A loop then runs frames of about 30 ms. Each frame
 * reads one key to steer the boat or cursor, to fire or to pause, resolves projectile hits, moves
 * enemies, lets an enemy fire back, draws, and counts down the timer. Points go into levelscore
 * and totalscore as hits land, and the other counters are merged when the level ends. The scores
 * are then handed to Program.menu[7] in an alldata, and after the twentieth level they are
 * submitted on a background thread and the game resets.
 */
using System;
using Message = Menus.GameLayer.LayerArgs;
using Graphics;
using System.Collections.Generic;
using System.Diagnostics;
using Sound;
using System.Threading;
using RuskyRaiders;
namespace Menus
{
    /// <summary>
    /// Main game layer that plays the naval combat levels
    /// </summary>
    public class Game:GameLayer
    {
        /// <summary>
        /// Player's sprite, rebuilt by each setLevel; move compares against it so that the aiming
        /// cursor follows only this sprite.
        /// </summary>
        Still boat;
        /// <summary>
        /// Counters for one level or for the whole game: points, ships sunk, hits landed, shots
        /// fired, and sinkings counted by a name found in the sunk sprite's path.
        /// </summary>
        public class score
        {
            public int totalpts = 0;
            public int boats = 0;
            public int hits = 0;
            public int fired = 0;
            public int russians = 0;
            public int french = 0;
            public int germans = 0;
        }
        /// <summary>
        /// Carries a level's counters and the running totals together in msg.obj to the layer shown
        /// after a level.
        /// </summary>
        public class alldata
        {
            public score lev;
            public score tot;
        }
        /// <summary>
        /// Points are added to both objects the moment a hit lands; the other counters reach
        /// totalscore only through updateTotal.
        /// </summary>
        public score levelscore = new score();
        public score totalscore = new score();
        /// <summary>
        /// Everything the player's shots can hit; disabled entries stay until checkExitConditions
        /// removes them, and the level counts as cleared once the list is empty.
        /// </summary>
        List<Sprite> enemies;
        List<Sub> subs;
        /// <summary>
        /// Live projectiles from both sides; each one is also in buffer for drawing, and
        /// cannonballCheck drops it from this list once it is disabled.
        /// </summary>
        List<Animation> balls;
        /// <summary>
        /// Enemy due to fire next; fireZeMissles picks it at random and picks again after each shot
        /// or when it becomes disabled.
        /// </summary>
        Sprite boatToFire;
        /// <summary>
        /// One-row, coloured text on the bottom row showing the running total; its column is
        /// recomputed each frame so the number stays right-aligned.
        /// </summary>
        Animation scoreDis;
        /// <summary>
        /// fireCt counts frames down to the next enemy shot; each new delay is drawn from the
        /// fireMin to fireMax range and scaled by the number of enemies.
        /// </summary>
        int fireMax, fireMin, fireCt;
        /// <summary>
        /// Frames left in which key presses are read and thrown away after the player's boat is
        /// hit: 43 for an ordinary hit, 93 for a heavy one.
        /// </summary>
        int uvbeenhit = 0;
        public int level;
        /// <summary>
        /// Countdown shown as m:ss; it drops by one every 40 frames, and setLevel adds to whatever
        /// is left over from the previous level.
        /// </summary>
        public int time;
        /// <summary>
        /// Frames since the last cursor key; on reaching 20 the cursor is hidden and its colour
        /// changes.
        /// </summary>
        public int cursorWatch;
        /// <summary>
        /// Frame counter that drives both the staggered enemy movement and the timer's tick.
        /// </summary>
        public int enemyClock;

        /// <summary>
        /// fire turns on enemy shooting from level 8; timeEnforced decides whether the timer runs
        /// and where the level label is drawn.
        /// </summary>
        bool fire, timeEnforced;
        /// <summary>
        /// Create a Game Layer
        /// </summary>
        public Game()
        {
            // Starts from a fresh game so that the first runLayer call plays level 1.
            reset();

        }
        /// <summary>
        /// Puts back the starting state of a whole game: level 1, fresh score objects, enemy fire
        /// off, the default fire range, and a base timer of 15. Boat, enemies and buffer are left
        /// untouched because setLevel rebuilds them anyway.
        /// </summary>
        void reset()
        {
            level = 1;
            scoreDis = new Animation();
            scoreDis.image = new string[1];
            scoreDis.fcolor = new string[1];
            scoreDis.hasColor = true;
            scoreDis.yP = 59;
            scoreDis.xP = 120;
            fire = false;
            fireMax = 200;
            fireMin = 70;
            fireCt = 100;
            uvbeenhit = 0;
            timeEnforced = true;
            enemyClock = 0;
            // Only a base value: setLevel adds 15 before play, so level 1 of a fresh game starts
            // at 30, shown as 0:30.
            time = 15;
            cursorWatch = 0;
            levelscore = new score();
            totalscore = new score();
        }
        /// <summary>
        /// Plays one level from set-up to outcome. It returns either after the level-complete
        /// screen or early, when inctimer reports that time ran out.
        /// </summary>
        public override void runLayer(Message sender)
        {
            // Runs before the level check, so with a level of 21 the intro layer still runs before
            // the game resets and nothing is played.
            setLevel(level);
            Console.Clear(); bool quit = false;
            if (level == 21) { reset(); return; } 
            // The 120 by 60 grid matches the bounds that move and the cursor clamps keep sprites
            // inside.
            buffer.image = new char[120, 60];
                Stopwatch s = new Stopwatch();
            // Grace frames that start counting down only once every enemy is gone.
            int framesLeft = 80;
            while (!quit)
            {
                // Counts the stun down one frame at a time and never lets it go below zero.
                uvbeenhit = Math.Max(0,uvbeenhit - 1);
                if (Console.KeyAvailable)
                {
                    // The key is still read while stunned, so presses don't queue up and fire off
                    // all at once when the stun ends.
                    if (uvbeenhit != 0) Console.ReadKey(true);
                    else
                    switch (Console.ReadKey(true).Key)
                    {
                        // Pause draws a framed label at columns 55 to 64, rows 29 to 31, marks the
                        // matching buffer cells with '.', then polls every 30 ms until Escape or P
                        // is pressed again. The timer and enemies are frozen meanwhile.
                        case ConsoleKey.Escape:
                        case ConsoleKey.P:
                            Console.SetCursorPosition(55, 29);
                            Console.Write("**********");
                            Console.SetCursorPosition(55, 30);
                            Console.Write("* PAUSED *");
                            Console.SetCursorPosition(55, 31);
                            Console.Write("**********");
                            for (int px = 55; px < 65; px++)
                                for (int py = 29; py < 32; py++)
                                    buffer.image[px, py] = '.';
                            // pauseKey starts as A so that the wait loop only ends on a fresh
                            // Escape or P press.
                            bool paused = true;
                            ConsoleKey pauseKey = ConsoleKey.A;
                            while (paused)
                            {
                                if (Console.KeyAvailable) pauseKey = Console.ReadKey(true).Key;
                                if (pauseKey == ConsoleKey.Escape || pauseKey == ConsoleKey.P) paused = false;
                                Thread.Sleep(30);
                            }
                            break;
                        // Arrow keys move the player's boat one cell at a time; a step that
                        // succeeds also moves the cursor the same way, so the aim keeps its offset
                        // from the boat.
                        case ConsoleKey.LeftArrow:
                            move(boat, -1, 0);
                            break;
                        case ConsoleKey.UpArrow:
                            move(boat, 0, -1);
                            break;
                        case ConsoleKey.RightArrow:
                            move(boat, 1, 0);
                            break;
                        case ConsoleKey.DownArrow:
                            move(boat, 0, 1);
                            break;
                        // WASD moves only the cursor, clamped to columns 0 to 117 and rows 0 to
                        // 57. It also makes the cursor visible again and restarts the 20-frame
                        // hide countdown.
                        case ConsoleKey.A:
                            cursor1.xP = Math.Max(cursor1.xP - 1, 0);
                            if (!cursor1.disabled) buffer.add(cursor1);
                            cursorWatch = 0;
                            cursor1.disabled = false;
                            break;
                        case ConsoleKey.S:
                            cursor1.yP = Math.Min(cursor1.yP + 1, 57);
                            if (!cursor1.disabled) buffer.add(cursor1);
                            cursorWatch = 0;
                            cursor1.disabled = false;
                            break;
                        case ConsoleKey.D:
                            cursor1.xP = Math.Min(cursor1.xP + 1, 117);
                            if (!cursor1.disabled) buffer.add(cursor1);
                            cursorWatch = 0;
                            cursor1.disabled = false;
                            break;
                        case ConsoleKey.W:
                            cursor1.yP = Math.Max(cursor1.yP - 1, 0);
                            if (!cursor1.disabled) buffer.add(cursor1);
                            cursorWatch = 0;
                            cursor1.disabled = false;
                            break;
                        case ConsoleKey.M:
                            // Sound toggles; N changes the output device only when Player reports
                            // a sound card.
                            Player.mute = !Player.mute;
                            break;
                        case ConsoleKey.N:
                            if (Player.availableSoundCard) Player.useSoundCard = !Player.useSoundCard;
                            break;
                        // Each shot counts as fired even if it misses. The path starts 12 columns
                        // right of and one row below the boat's corner, and it ends one cell right
                        // of and one row below the cursor.
                        case ConsoleKey.Spacebar:
                        case ConsoleKey.F:
                            levelscore.fired++;
                            buffer.add(new Animation().setCannonBallPath(boat.xP + 12, boat.yP + 1, cursor1.xP + 1, cursor1.yP + 1));
                            // The new animation is taken back from the end of buffer.items right
                            // after it is added, so that it is tracked both for drawing and for
                            // hit checks.
                            balls.Add((Animation)buffer.items[buffer.items.Count - 1]);
                            

                            break;

                    }
                }
                // The increment comes after the compare, so cursor() runs once, on the frame where
                // the count passes 20, and runs again only after a cursor key resets the count.
                if (cursorWatch++ == 20) cursor();
                // Wraps the counter before it can overflow.
                if (cursorWatch == Int32.MaxValue) cursorWatch = 0;
                cannonballCheck();
                moveEnemies();
                if (fire) fireZeMissles();
                // Hit checks run before enemies move and before enemies fire, so hits are judged
                // on last frame's positions.
                buffer.readyPrint();
                s.Stop();
                // Pads the frame out to 30 ms when the time since the last print is shorter; a
                // slower frame gets no sleep.
                if (s.Elapsed.Milliseconds < 30) Thread.Sleep(30 - s.Elapsed.Milliseconds);
                s.Reset(); s.Start();
                buffer.print();
                // inctimer prints the time at the start of the bottom row and leaves the console
                // cursor after it, so the level label follows on the same row. When it returns
                // true the failure screen has already run, and the level ends here.
                if (timeEnforced && inctimer()) { return; }
                if (timeEnforced) Console.Write(" Level " + level);
                else
                {
                    Console.SetCursorPosition(0, 59);
                    Console.Write(" Level " + level);
                }
                // Right-aligns "Score: " and the number. For a total of 250 (3 digits) the label
                // starts at column 109, and the digits start at 116 and fill 116 to 118.
                Console.SetCursorPosition(112 - Convert.ToString(totalscore.totalpts).Length, 59);
                Console.Write("Score: ");
                scoreDis.xP = 119 - Convert.ToString(totalscore.totalpts).Length;
                scoreDis.image[0] = Convert.ToString(totalscore.totalpts);
                // The colour for the number comes from the high-score client according to the
                // total.
                scoreDis.fcolor[0] = HighScores.HighScoreClient.consoleColor(totalscore.totalpts);
                // Once every enemy is gone, the loop still runs until framesLeft has counted down
                // from 80. That is 81 more frames in which sinking and explosion animations can
                // finish.
                if (checkExitConditions()) quit = framesLeft-- == 0;
            }
            // Merges this level's counters into the totals, except points, which were already
            // added when each hit landed.
            updateTotal();
            msg.dataS = "Level " + level + " Complete!";
            // The completed level number is passed on and the field moves to the next level in the
            // same step.
            msg.dataI = level++;
            alldata a = new alldata();
            a.lev = levelscore;
            a.tot = totalscore;
            msg.obj = a;
            // Index 1 is the normal follow-on after a level; after level 20 it is 4, and the
            // high-score path runs instead.
            msg.nextLayerIndex = 1;
            if (level == 21)
            {
                msg.nextLayerIndex = 4;
                Program.menu[7].runLayer(msg);
                HighScores.HighScoreClient.setScore(totalscore);
                // Scores are submitted on a separate thread so the game doesn't wait for the
                // high-score client.
                Thread thread = new Thread(new ThreadStart(HighScores.HighScoreClient.addHighScores));
                thread.Start();
                reset();
            }
            else
                Program.menu[7].runLayer(msg);
        }
        /// <summary>
        /// Tries a one-cell step and undoes it when the sprite then collides with anything in
        /// buffer. An x of 0 means vertical: a y of 1 goes down and any other y goes up. An x of 1
        /// goes right and any other x goes left.
        /// </summary>
        void move(Sprite s, int x, int y)
        {
            if (x == 0)
            {
                if (y == 1)
                {
                    // Keeps the whole image above row 60. For a 3-row sprite the step is allowed
                    // while yP + 1 < 57, so the lowest yP is 56.
                    if (s.yP + 1 < 60 - s.image.Length)
                    {
                        s.yP++;
                        if (s.collision(buffer.items) != null) s.yP--;
                        else if (s.Equals(boat))
                        {
                            cursor1.yP = Math.Min(cursor1.yP + 1, 57);
                        }
                    }
                }
                else
                {
                    // Moving up stops at row 1; this step can never reach row 0.
                    if (s.yP - 1 > 0)
                    {
                        s.yP--;
                        if (s.collision(buffer.items) != null) s.yP++;
                        else if (s.Equals(boat))
                        {
                            cursor1.yP = Math.Max(cursor1.yP - 1, 0);
                        }
                    }
                }
            }
            else if (x == 1)
            {
                // Keeps the widest image inside 120 columns. For a 25-column image the step is
                // allowed while xP + 1 < 95.
                if (s.xP + 1 < 120 - s.image[0].Length)
                {
                    s.xP++;
                    if (s.collision(buffer.items) != null) s.xP--;
                    else { 
                        // After a successful horizontal step the sprite switches to the image
                        // variant for that direction, and its flipped flag goes to changeImage as
                        // well.
                        s.changeImage(s.flipped, s._path + "_R");
                        if (s.Equals(boat)) cursor1.xP = Math.Min(cursor1.xP + 1, 117);
                    }
                }
            }
            else
            {
                if (s.xP - 1 > 0)
                {
                    s.xP--;
                    if (s.collision(buffer.items) != null) s.xP++;

                    else {
                        s.changeImage(!s.flipped, s._path + "_L");
                        if (s.Equals(boat)) cursor1.xP = Math.Max(cursor1.xP - 1, 0); 
                    }
                }
            }
        }
        /// <summary>
        /// Moves each enemy on its own frame of enemyClock. Boats wander at random through move,
        /// and subs move themselves.
        /// </summary>
        void moveEnemies()
        {

            // Wraps to 0 just before Int32.MaxValue.
            enemyClock = ++enemyClock == Int32.MaxValue ? 0 : enemyClock;
            Random ai = new Random();
            int enemyNumber = 0;
            foreach (Sprite s in enemies)
            {
                enemyNumber++;
                // An enemy moves when enemyClock mod (100 / speed) equals its enemyNumber,
                // counting from 1. Different enemies therefore step on different frames. With
                // speed 8 the period is 12, so the first enemy moves on frames 1, 13, 25 and so
                // on. An enemy whose number is not below the period never matches. speed must be
                // nonzero.
                if (enemyClock % (100 / s.speed) == enemyNumber)
                {
                    // Next(8) returns 0 to 7. Five of the eight values push the boat forward,
                    // which is left when flipped and right otherwise. One value pushes it
                    // backward, one down and one up.
                    if (s._path.Contains("Boat"))
                    switch (ai.Next(8))
                    {
                        case 2:
                        case 3:
                        case 4:
                        case 0:
                        case 1:
                            if (s.flipped) move(s, -1, 0);
                            else move(s, 1, 0);
                            break;
                        case 5:
                            if (s.flipped) move(s, 1, 0);
                            else move(s, -1, 0);
                            break;
                        case 6:
                            move(s, 0, 1);
                            break;
                        case 7:
                            move(s, 0, -1);
                            break;
                        case 8:
                            move(s, 0, 0);
                            break;
                    }
                    else if (s._path.Contains("Sub"))
                    {
                        // Sprites whose path contains "Sub" are Sub objects built by setLevel, so
                        // this cast holds for them; each Sub picks its own step against
                        // buffer.items.
                        Sub sub = (Sub)s;
                        sub.move(buffer.items);
                    }
                }
            }
        }
        /// <summary>
        /// Called once per finished or failed level; a second call for the same level would count
        /// its hits and ships twice.
        /// </summary>
        void updateTotal()
        {
            totalscore.boats += levelscore.boats;
            totalscore.french += levelscore.french;
            totalscore.germans += levelscore.germans;
            totalscore.hits += levelscore.hits;
            totalscore.fired += levelscore.fired;
            totalscore.russians += levelscore.russians;
        }
        /// <summary>
        /// Clears the fields in place rather than making a new object, so an alldata still holding
        /// levelscore from the last level sees the zeros too.
        /// </summary>
        void resetLevelScore()
        {
            levelscore.boats = 0;
            levelscore.french = 0;
            levelscore.germans = 0;
            levelscore.hits = 0;
            levelscore.fired = 0;
            levelscore.russians = 0;
            levelscore.totalpts = 0;
        }
        /// <summary>
        /// Resolves every projectile against the enemies and against the player's boat, then drops
        /// disabled projectiles from balls.
        /// </summary>
        void cannonballCheck()
        {
            for (int x = 0; x < balls.Count; x++)
            { 
                Animation c = balls[x];
                
                // A projectile is tested once it is within its last four path frames, or, past
                // frame 6, on any frame whose first image row has no "o". For a 50-frame path that
                // is frame 46 onward, unless the image rule starts it earlier.
                if (!(c.counter < (c.frames.Count - 4)
                    && (c.image[0].Contains("o") || !(c.counter > 6))))
                {
                    // A hit on an enemy disables the projectile, costs the enemy one health and
                    // adds the projectile's points. Only the hit that brings health to exactly 0
                    // sinks the ship, so later hits can't count it again.
                    Sprite target = c.collision(enemies);
                    if (target != null)
                    {
                        c.disabled = true;
                        levelscore.hits++;
                        if (--target.health == 0 && !target.Equals(boat))
                        {
                            levelscore.boats++;
                            if (target._path.Contains("Sub")) levelscore.germans++;
                            else if (target._path.Contains("French")) levelscore.french++;
                            else if (target._path.Contains("Russian")) levelscore.russians++;
                            // Sinking adds the ship's points to both scores, puts a one-shot
                            // sinking animation in its place facing the same way, and disables the
                            // ship; checkExitConditions removes it later.
                            Animation sink;
                            
                                levelscore.totalpts += target.points;
                                totalscore.totalpts += target.points;


                                if (target.flipped) sink = new Animation(target._path + "_L_Sink");
                                else sink = new Animation(target._path + "_R_Sink");
                                    sink.xP = target.xP;
                                    sink.yP = target.yP;
                                    sink.repeat = false;

                            buffer.add(sink);
                            target.disabled = true;
                        }
                        // Hit points are added for every hit, whether or not the ship sinks.
                        levelscore.totalpts += c.points;
                        totalscore.totalpts += c.points;
                            // The explosion is placed 3 columns left of and 5 rows above the
                            // projectile.
                            Animation expl = new Animation("Graphics\\Library\\Explosion");
                            expl.xP = c.xP - 3;
                            expl.yP = c.yP - 5;
                            expl.repeat = false;
                            buffer.add(expl);
                        
                    }
                    // This test runs even after an enemy hit in the same pass, for the player's
                    // projectiles as well as enemy ones. A hit shows stars centred above the boat
                    // and starts the key stun.
                    if (c.collision(boat)) { 
                        c.disabled = true;
                        uvbeenhit = 43;
                        buffer.add(new Animation("Graphics\\Library\\Stars", boat.xP + (boat.image[0].Length / 2) - 2, boat.yP - 3));
                        // A projectile whose first solid row is "XXX" gets the Explosion1
                        // animation, shifted one more column left, and the longer 93-frame stun.
                        if (c.solid[0] != "XXX")
                        {
                            Animation expl = new Animation("Graphics\\Library\\Explosion");
                            expl.xP = c.xP - 3;
                            expl.yP = c.yP - 5;
                            expl.repeat = false;
                            buffer.add(expl);
                            uvbeenhit = 43;
                        }
                        else
                        {
                            Animation expl = new Animation("Graphics\\Library\\Explosion1");
                            expl.xP = c.xP - 4;
                            expl.yP = c.yP - 5;
                            expl.repeat = false;
                            buffer.add(expl);
                            uvbeenhit = 93;
                        }
                    }
                }
                // Stepping x back after the removal keeps the next projectile from being skipped;
                // the disabled animation stays in buffer.
                if (c.disabled) { balls.Remove(c); x--; }
            }
        }

        /// <summary>
        /// Drops disabled enemies and reports whether none are left. runLayer calls it once per
        /// frame.
        /// </summary>
        bool checkExitConditions()
        {
            for (int x = 0; x < enemies.Count; x++)
            {
                // x-- is read before it decrements, so the right entry is removed and the loop
                // then looks at the index that was just freed again.
                if (enemies[x].disabled) enemies.Remove(enemies[x--]);
            }
            return enemies.Count == 0;
        }
        /// <summary>
        /// Hides the cursor and moves its colour one step around red, white, blue; any other colour
        /// is left as it is.
        /// </summary>
        void cursor()
        {
            cursor1.disabled = true; 
            // The new colour takes effect when a cursor key shows the cursor again.
            switch (cursor1.foregroundColor)
            {
                case ConsoleColor.Red:
                    cursor1.foregroundColor = ConsoleColor.White;
                    break;
                case ConsoleColor.White:
                    cursor1.foregroundColor = ConsoleColor.Blue;
                    break;
                case ConsoleColor.Blue:
                    cursor1.foregroundColor = ConsoleColor.Red;
                    break;
            }
        }
        /// <summary>
        /// Draws the countdown, or, once time runs out or the level-16 bomb gets through, runs the
        /// failure screen and returns true so that runLayer ends the level.
        /// </summary>
        bool inctimer()
        {
            bool end = false;
            // On level 16 the level fails as soon as the bomb sprite is disabled while it still
            // has health, that is, before the player has worn it down to zero.
            if (level == 16)
                if (cursor2.disabled && cursor2.health > 0)
                    end = true;
            // time-- runs only on frames where enemyClock is a multiple of 40. Because it compares
            // before decrementing, failure comes one tick after the display reaches 0:00; time is
            // then set back from -1 to 0.
            if ((enemyClock % 40 == 0 && time-- == 0) || end)
            {
                time = 0;
                msg.dataS = "Mission Failure";
                alldata alld = new alldata();
                updateTotal();
                alld.tot = totalscore;
                alld.lev = levelscore;
                msg.obj = alld;
                // The level number is saved because reset() sets it back to 1.
                int lev = level;
                Program.menu[7].runLayer(msg);
                
                // Program.menu[7] sets nextLayerIndex. A value of 4 ends the game: scores are
                // submitted in the background and everything resets to level 1.
                if (msg.nextLayerIndex == 4)
                {
                    HighScores.HighScoreClient.setScore(totalscore);
                    Thread thread = new Thread(new ThreadStart(HighScores.HighScoreClient.addHighScores));
                    thread.Start();
                    

                    reset();
                    return true;
                }
                else
                {
                    // The enemy-fire settings are saved before reset() so that the retried level
                    // keeps them; fireCt still goes back to 100.
                    bool wasFiring = fire; int max = fireMax, min = fireMin;
                    reset();
                    // Otherwise the same level is kept for a retry with its enemy fire, but totals
                    // and timer are reset.
                    level = lev; fire = wasFiring; fireMax = max; fireMin = min;
                    return true;
                }
            }
            else
            {
                // Formats time as m:ss. 75 gives " 1:15 ". 65 gives " 1:05 ", because 5 / 10 is 0,
                // which adds the leading '0'.
                string s = " ";
                s += time / 60 + ":";
                if (time % 60 / 10 == 0) s += '0';
                s += time % 60 + " ";
                // Above 15 the time is shown dark green, from 11 to 15 yellow, and from 10 down
                // red.
                if (time > 15) Console.ForegroundColor = ConsoleColor.DarkGreen;
                else if (time > 10) Console.ForegroundColor = ConsoleColor.Yellow;
                else Console.ForegroundColor = ConsoleColor.Red;
                
                Console.SetCursorPosition(0, 59);
                Console.Write(s);
                Console.ForegroundColor = Defaults.defaultForeground;
                return false;
            }
            
        }
        /// <summary>
        /// Counts down to the next enemy shot and, at zero, fires from boatToFire: a torpedo from a
        /// sub or a cannonball from a ship aimed at the player. If the chosen enemy's path contains
        /// neither "Sub" nor "Boat", nothing is fired, and the choice stays until that enemy is
        /// disabled.
        /// </summary>
        void fireZeMissles()
        {
            // Clamped at 0, so once it is due the shot is tried on every frame until one is fired.
            fireCt = Math.Max(0, fireCt - 1);
            Random r = new Random();
            if (enemies.Count == 0) return;
            // Enemies disabled this frame are still in the list, because checkExitConditions runs
            // later in the frame.
            if (boatToFire == null) boatToFire = enemies[r.Next(enemies.Count)];
            if (boatToFire.disabled) boatToFire = enemies[r.Next(enemies.Count)];

            if (fireCt == 0)
            {
                if (boatToFire._path.Contains("Sub"))
                {
                    // A sub whose first image row equals this string doesn't fire and stays
                    // chosen, so the shot is tried again next frame.
                    if (boatToFire.image[0] != "??????????????")
                    {
                        Sub sub = (Sub)boatToFire;
                        // The torpedo starts 5 columns right of and 3 rows below the sub. Its
                        // image name is chosen by the sub's flip value, and its path comes from
                        // setTorpedoPath.
                        Animation torp = new Animation("Graphics\\Library\\torp" + sub.flip, sub.xP + 5, sub.yP + 3);
                        torp.flipped = sub.flipped;
                        torp.setTorpedoPath(boatToFire); buffer.add(torp); balls.Add(torp);
                        // The next delay is twice a random value in [fireMin, fireMax), divided
                        // among the enemies and never below fireMin. With 70 to 200, a draw of 150
                        // and 3 enemies the delay is 100 frames; with 10 enemies it would be 30,
                        // which is raised to 70.
                        fireCt = Math.Max(2 * r.Next(fireMin, fireMax) / enemies.Count, fireMin);
                        boatToFire = enemies[r.Next(enemies.Count)];
                    }
                }
                else if (boatToFire._path.Contains("Boat"))
                {
                                // The shot leaves 3 columns right of and 2 rows below the enemy's
                                // corner and lands on a random column of the player's boat, 2 in
                                // from either end, 2 or 3 rows below its top. The boat image must
                                // be at least 4 columns wide or Next throws.
                                buffer.add(new Animation().setCannonBallPath(boatToFire.xP + 3, boatToFire.yP + 2, boat.xP + 2 + r.Next(boat.image[0].Length - 4), boat.yP + r.Next(2,4)));
                            balls.Add((Animation)buffer.items[buffer.items.Count - 1]);

                    fireCt = Math.Max(2 * r.Next(fireMin, fireMax) / enemies.Count, fireMin);
                    boatToFire = enemies[r.Next(enemies.Count)];
                }
            }

        }
        /// <summary>
        /// Rebuilds all per-level state for level i and runs Program.menu[6] with the level number
        /// before placing anything. Every level puts the boat into buffer, then the enemies, then
        /// the cursor and the score text.
        /// </summary>
        void setLevel(int i)
        {
            balls = new List<Animation>();
            enemies = new List<Sprite>();
            subs = new List<Sub>();
            // Cleared so that fireZeMissles picks from the new enemy list instead of keeping a
            // sprite from the last level.
            boatToFire = null;
            buffer = new Layer();
            resetLevelScore();
            // A new cursor each level, starting at column 40, row 4 and visible.
            cursor1 = new Still("Graphics\\Library\\Cursor2", 40, 4);
            msg.dataI = level;
            Program.menu[6].runLayer(msg);
            switch (i)
            {
                case 1:
                    // Ships take 3 hits and give 25 points, subs give 50, and ships whose speed is
                    // set to 8 move every 12 frames (100 / 8).
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b1 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 70, 25);
                    b1.health = 3; b1.points = 25; b1.flipped = false; 
                    enemies.Add(b1);
                    buffer.add(boat);
                       foreach(Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 2:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b2 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 70, 25);
                    b2.health = 3; b2.points = 25; enemies.Add(b2);
                    Sprite b3 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 90, 45);
                    b3.health = 3; b3.points = 25; enemies.Add(b3);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 3:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b4 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 70, 25);
                    b4.health = 3; b4.points = 25; b4.speed = 8; enemies.Add(b4);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 4:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b5 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 62, 35);
                    b5.health = 3; b5.points = 25; b5.speed = 8; enemies.Add(b5);
                    Sprite b6 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 95, 41);
                    b6.health = 3; b6.points = 25; b6.speed = 8; enemies.Add(b6);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 5:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b7 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 60, 25);
                    b7.health = 3; b7.points = 25; enemies.Add(b7);
                    Sprite b8 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 90, 45);
                    b8.health = 3; b8.points = 25; enemies.Add(b8);
                    Sprite b9 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 12, 41);
                    b9.health = 3; b9.points = 25; b9.speed = 8; enemies.Add(b9);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 6:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b10 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 62, 35);
                    b10.health = 3; b10.points = 25; b10.speed = 8; enemies.Add(b10);
                    Sprite b11 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 95, 41);
                    b11.health = 3; b11.points = 25; b11.speed = 8; enemies.Add(b11);
                    Sprite b12 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 70, 5);
                    b12.health = 3; b12.points = 25; b12.speed = 8; enemies.Add(b12);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 7:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b13 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 62, 35);
                    b13.health = 3; b13.points = 25; enemies.Add(b13);
                    Sprite b14 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 95, 41);
                    b14.health = 3; b14.points = 25; b14.speed = 8; enemies.Add(b14);
                    Sprite b15 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 70, 5);
                    b15.health = 3; b15.points = 25; b15.speed = 8; enemies.Add(b15);
                    Sprite b16 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 10, 48);
                    b16.health = 3; b16.points = 25; enemies.Add(b16);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 8:
                    // Enemy fire is switched on here and stays on for every later level until
                    // the game is over.
                    fire = true; 
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    // Subs get speed 10, so each one moves once every 10 frames on its own offset.
                    Sub sub1 = new Sub(100, 52, false);
                    sub1.health = 3; sub1.points = 50; sub1.speed = 10; sub1.flipped = true; 
                    subs.Add(sub1); enemies.Add(sub1);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 9:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sub sub2 = new Sub(100, 52, false);
                    sub2.health = 3; sub2.points = 50; sub2.speed = 10; sub2.flipped = true;
                    subs.Add(sub2); enemies.Add(sub2);
                    Sprite b17 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 70, 5);
                    b17.health = 3; b17.points = 25; b17.speed = 8; enemies.Add(b17);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 10:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sub sub3 = new Sub(100, 52, false);
                    sub3.health = 3; sub3.points = 50; sub3.speed = 10; sub3.flipped = true;
                    subs.Add(sub3); enemies.Add(sub3);
                    Sub sub4 = new Sub(75, 19, false);
                    sub4.health = 3; sub4.points = 50; sub4.speed = 10; sub4.flipped = true;
                    subs.Add(sub4); enemies.Add(sub4);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 11:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b18 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 62, 35);
                    b18.health = 3; b18.points = 25; enemies.Add(b18);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 12:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b19 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 82, 45);
                    b19.health = 3; b19.points = 25; b19.speed = 8; enemies.Add(b19);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 13:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sub sub5 = new Sub(100, 52, false);
                    sub5.health = 3; sub5.points = 50; sub5.speed = 10; sub5.flipped = true;
                    subs.Add(sub5); enemies.Add(sub5);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 14:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Still b20 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 82, 45);
                    // Speed 50 gives a period of 100 / 50 = 2, so as the only enemy this ship
                    // moves on every odd value of enemyClock.
                    b20.health = 3; b20.points = 25; b20.speed = 50; enemies.Add(b20);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 15:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sub sub6 = new Sub(100, 52, false);
                    sub6.health = 3; sub6.points = 50; sub6.speed = 10; sub6.flipped = true;
                    subs.Add(sub6); enemies.Add(sub6);
                    Still b21 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 20, 45);
                    b21.health = 3; b21.points = 25; b21.speed = 8; enemies.Add(b21);
                    Sprite b22 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 80, 5);
                    b22.health = 3; b22.points = 25;  enemies.Add(b22);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 16:
                    // Level 16 is a defence: the boat starts at the bottom left, a scenery sprite
                    // is drawn at (0, 2), and a bomb with 10 health flies along a fixed arc. The
                    // level fails if the bomb is disabled before it is shot down.
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 50); 
                    Sprite b23 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 97, 50);
                    b23.health = 3; b23.points = 25; enemies.Add(b23);
                    Animation bomb = new Animation("Graphics\\Library\\bomb_L");
                    // The arc has 400 points. x steps linearly from 92 toward 15, and y climbs
                    // from row 48 with the square root of the step. At step 100: x = 92 + 100 *
                    // -77 / 400 = 73 (integer division), and y = (int)(48 - 43 * 10 / 20) = 26. At
                    // step 399: x = 16, y = 5.
                    int x1 = 92; int y1 = 48; int x2 = 15; int v0 = 5;
                    for (int x = 0; x < 400; x++)
                    {
                        bomb.xPs.Add(x1 + (x * (x2 - x1) / 400));
                        double q = ((y1 - v0) * Math.Sqrt(x) / 20);
                        bomb.yPs.Add((int)(y1 - q));
                    }
                    bomb.repeat = false;
                    bomb.flipped = true;
                    // cursor2 keeps the bomb so that inctimer can check it; it is also in enemies,
                    // so the player's shots can wear it down.
                    cursor2 = bomb;
                    cursor2.health = 10;
                    enemies.Add(cursor2);
                    buffer.add(boat);
                    buffer.add(new Still("Graphics\\Library\\NY", 0, 2));
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 17:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b24 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 130, 15);
                    b24.health = 3; b24.points = 25; enemies.Add(b24);
                    Sprite b25 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 62, 35);
                    b25.health = 3; b25.points = 25; enemies.Add(b25);
                    Sprite b26 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 2, 50);
                    b26.health = 3; b26.points = 25; enemies.Add(b26);
                    Sprite b27 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 10, 45);
                    b27.health = 3; b27.points = 25; enemies.Add(b27);
                    Sprite b28 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 121, 49);
                    b28.health = 3; b28.points = 25; enemies.Add(b28);
                    Sprite b29 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 55, 20);
                    b29.health = 3; b29.points = 25; enemies.Add(b29);
                    Sprite b30 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 80, 2);
                    b30.health = 3; b30.points = 25; enemies.Add(b30);
                    Sprite b31 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 90, 35);
                    b31.health = 3; b31.points = 25; enemies.Add(b31);
                    // fireMin and fireMax set here carry into the following levels until the game
                    // is over.
                    fireMax = 250; fireMin = 20;
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 18:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b32 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 102, 45);
                    b32.health = 3; b32.points = 25; b32.speed = 8; enemies.Add(b32);
                    Sprite b33 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 60, 52);
                    b33.health = 3; b33.points = 25; b33.speed = 8; enemies.Add(b33);
                    Sprite b34 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 82, 1);
                    b34.health = 3; b34.points = 25; b34.speed = 8; enemies.Add(b34);
                    Sprite b35 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 25, 34);
                    b35.health = 3; b35.points = 25; b35.speed = 8; enemies.Add(b35);
                    Sprite b36 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 5, 52);
                    b36.health = 3; b36.points = 25; b36.speed = 8; enemies.Add(b36);
                    buffer.add(boat);
                    // Unlike fireMax and fireMin set on level 17, these replace those values for
                    // levels 18 to 20.
                    fireMax = 200; fireMin = 10;
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 19:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sub sub7 = new Sub(100, 42, false);
                    sub7.health = 3; sub7.points = 50; sub7.speed = 10; sub7.flipped = true;
                    subs.Add(sub7); enemies.Add(sub7);
                    Sub sub8 = new Sub(112, 2, false);
                    sub8.health = 3; sub8.points = 50; sub8.speed = 10; sub8.flipped = true;
                    subs.Add(sub8); enemies.Add(sub8);
                    Sub sub9 = new Sub(105, 52, false);
                    sub9.health = 3; sub9.points = 50; sub9.speed = 10; sub9.flipped = true;
                    subs.Add(sub9); enemies.Add(sub9);
                    Sub sub10 = new Sub(90, 31, false);
                    sub10.health = 3; sub10.points = 50; sub10.speed = 10; sub10.flipped = true;
                    subs.Add(sub10); enemies.Add(sub10);
                    Sub sub11 = new Sub(75, 14, false);
                    sub11.health = 3; sub11.points = 50; sub11.speed = 10; sub11.flipped = true;
                    subs.Add(sub11); enemies.Add(sub11);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
                case 20:
                    boat = new Still("Graphics\\Library\\Boats\\Boat_USA_R", 2, 2);
                    Sprite b37 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 130, 15);
                    b37.health = 3; b37.points = 25; enemies.Add(b37);
                    Sprite b38 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 62, 35);
                    b38.health = 3; b38.points = 25; enemies.Add(b38);
                    Sprite b39 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 2, 50);
                    b39.health = 3; b39.points = 25; enemies.Add(b39);
                    Sprite b40 = new Still("Graphics\\Library\\Boats\\Boat_Russian_L", 10, 45);
                    b40.health = 3; b40.points = 25; enemies.Add(b40);
                    Sprite b41 = new Still("Graphics\\Library\\Boats\\Boat_Russian_R", 121, 35);
                    b41.health = 3; b41.points = 25; enemies.Add(b41);
                    Sprite b42 = new Still("Graphics\\Library\\Boats\\Boat_French_R", 25, 34);
                    b42.health = 3; b42.points = 25; b42.speed = 8; enemies.Add(b42);
                    Sprite b43 = new Still("Graphics\\Library\\Boats\\Boat_French_L", 45, 52);
                    b43.health = 3; b43.points = 25; b43.speed = 8; enemies.Add(b43);
                    Sub sub12 = new Sub(112, 2, false);
                    sub12.health = 3; sub12.points = 50; sub12.speed = 10; sub12.flipped = true;
                    subs.Add(sub12); enemies.Add(sub12); enemies.Add(b37);
                    Sub sub13 = new Sub(105, 47, false);
                    sub13.health = 3; sub13.points = 50; sub13.speed = 10; sub13.flipped = true;
                    subs.Add(sub13); enemies.Add(sub13); enemies.Add(b37);
                    // The final target is placed in the bottom-right corner so that its image just
                    // fits inside the 120 by 60 field.
                    Sprite b44 = new Still("Graphics\\Library\\Moscow");
                    b44.xP = 120 - b44.image[0].Length; b44.yP = 60 - b44.image.Length;
                    // It takes 20 hits and gives 5000 points on sinking. Speed 1 gives a period of
                    // 100 frames, and since its path contains neither "Boat" nor "Sub" it never
                    // moves or fires.
                    b44.health = 20; b44.points = 5000; b44.speed = 1; enemies.Add(b44);
                    buffer.add(boat);
                    foreach (Sprite s in enemies)
                        buffer.add(s);
                    break;
            }
            // The cursor is added after the level's sprites, and the score text after it.
            buffer.add(cursor1);
            // Adds to the time left over from the last level: a fresh game starts level 1 at 30,
            // and a level finished with 12 left gives the next one 27. From level 14 on, 5 more
            // are added.
            if (timeEnforced) time += 15;
            if (level >= 14) time += 5;
            buffer.add(scoreDis);
                
        }
    }
}
