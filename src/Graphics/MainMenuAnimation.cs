/*
 * Builds the title-screen background as one timeline of 1265 steps, printing progress to the
 * console as it goes. Each Animation gets per-step position lists from setPath, and setWait or
 * setFramesWait put (150, 80) parking steps in front of them. setFramesPath adds blank frames at
 * the end until every list is 1265 long, so all sprites stay in step when Animation.onPrint
 * indexes them by its shared counter. getX and getY read the two US boats, which must be the first
 * two entries of animations, to aim the later cannon balls.
 */
using System;
namespace Graphics
{
	/// <summary>
    /// The layer for the title background of the game
    /// </summary>
    public class MainMenuAnimation : Layer
    {
        /// <summary>
        /// A list of animations or sprites used for this animation
        /// </summary>
        public System.Collections.Generic.List<Sprite> animations = new System.Collections.Generic.List<Sprite>();

        /// <summary>
        /// Creates the title layer which sets the paths for the boats, cannon balls, subs, and torpedoes
        /// </summary>
        public MainMenuAnimation()
        {
            // Each later progress step moves the cursor back over the previous percentage and
            // writes the new one in its place.
            Console.Write("Background Animation - 0%");
            Animation usRight = new Animation(@"Graphics\Library\Boats\Boat_USA_R");
            Animation usLeft = new Animation(@"Graphics\Library\Boats\Boat_USA_L");
            // usRight and usLeft take turns. While one moves, the other is parked at (-20, -20)
            // for the same number of steps, so both lists stay aligned. Each list adds up to
            // exactly 1265 steps.
            setPath(-20, 50, 30, 50, 45, usRight);//off screen to on screen
            setPath(-20, -20, -20, -20, 45, usLeft);
            setPath(30, 51, 5, 51, 25, usLeft);//bop in
            setPath(-20, -20, -20, -20, 25, usRight);
            setPath(5, 52, 10, 52, 5, usRight);//bop out
            setPath(10, 52, 10, 52, 40, usRight);//stop
            setPath(-20, -20, -20, -20, 45, usLeft);
            setPath(10, 52, 70, 52, 60, usRight);//travel to center
            setPath(70, 52, 90, 52, 30, usRight);//go back
            setPath(-20, -20, -20, -20, 90, usLeft);
            setPath(90, 51, 70, 49, 80, usLeft);//travel to center
            setPath(-20, -20, -20, -20, 80, usRight);//wait for chance
            setPath(70, 49, 94, 48, 90, usRight);//travel to french boat
            setPath(-20, -20, -20, -20, 90, usLeft);
            setPath(94, 48, 94, 48, 30, usLeft);//go in and back
            setPath(-20, -20, -20, -20, 30, usRight);//wait for rus submarine
            setPath(94, 48, -20, 53, 70, usLeft);
            setPath(-20, -20, -20, -20, 70, usRight);//wait for chance
            // Both boats are parked here for 30 steps, so for that stretch neither US boat is on
            // screen.
            setPath(-20, -20, -20, -20, 30, usRight);//wait for release
            setPath(-20, -20, -20, -20, 30, usLeft);//wait for release
            setPath(30, 62, 40, 53, 70, usRight);//go to center
            setPath(-20, -20, -20, -20, 70, usLeft);//wait for chance
            setPath(40, 53, 40, 53, 50, usRight);//do something
            setPath(-20, -20, -20, -20, 50, usLeft);//wait for usRight to end
            setPath(40, 53, 5, 46, 20, usLeft);//go to medium
            setPath(-20, -20, -20, -20, 20, usRight);
            setPath(5, 46, 40, 49, 20, usRight);//return
            setPath(-20, -20, -20, -20, 20, usLeft);//wait for usRight to end
            setPath(40, 50, 7, 55, 20, usLeft);//slow only
            setPath(-20, -20, -20, -20, 20, usRight);
            setPath(7, 55, 48, 43, 20, usRight);//slow only
            setPath(-20, -20, -20, -20, 20, usLeft);//wait for usRight to end
            setPath(48, 43, 12, 50, 20, usLeft);//slow only
            setPath(-20, -20, -20, -20, 20, usRight);
            setPath(12, 50, 32, 51, 20, usRight);
            setPath(-20, -20, -20, -20, 20, usLeft);
            setPath(32, 51, 52, 52, 30, usRight);//come back
            setPath(-20, -20, -20, -20, 30, usLeft);
            setPath(52, 52, 52, 52, 50, usRight);//done
            setPath(-20, -20, -20, -20, 50, usLeft);
            setPath(52, 52, -20, 47, 40, usLeft);//go off screen to side
            setPath(-20, -20, -20, -20, 40, usRight);
            setPath(-20, -20, -20, -20, 400, usRight);
            setPath(-20, -20, -20, -20, 400, usLeft);

            // getX and getY expect usRight at index 0 and usLeft at index 1, so these must stay
            // the first two entries added.
            animations.Add(usRight);
            animations.Add(usLeft);
            Console.CursorLeft -= 2;
            Console.Write("15%");
            Animation russianLeft = new Animation(@"Graphics\Library\Boats\Boat_Russian_L");
            Animation russianRight = new Animation(@"Graphics\Library\Boats\Boat_Russian_R");
            setPath(120, 52, 94, 50, 55, russianLeft);
            setPath(-20, -20, -20, -20, 55, russianRight);
            setPath(94, 50, 100, 49, 30, russianRight);
            setPath(-20, -20, -20, -20, 30, russianLeft);
            setPath(100, 49, 100, 49, 30, russianLeft);
            setPath(-20, -20, -20, -20, 30, russianRight);

            // This pads the list up to the 1265-step timeline. Here 55 + 30 + 30 = 115 steps
            // already exist, so 1150 parked steps are added.
            setPath(-20, -20, -20, -20, 1265 - russianLeft.xPs.Count, russianLeft);
            setPath(-20, -20, -20, -20, 1265 - russianRight.xPs.Count, russianRight);
            animations.Add(russianLeft);
            animations.Add(russianRight);
            Animation russianLeftSink = new Animation(@"Graphics\Library\Boats\Boat_Russian_L_Sink");
            // A non-repeating Animation disables itself once its counter passes its longest list.
            // Setting repeat to true keeps it looping with the rest of the scene.
            russianLeftSink.repeat = true;
            // The sinking frames play once in place, one position per frame.
            setPath(100, 49, 100, 49, russianLeftSink.frames.Count, russianLeftSink);
            // After the wait, frames.Count includes the 105 blank frames. The padding on the next
            // line therefore brings frames, solids and positions to 1265 together.
            setFramesWait(105, russianLeftSink);
            setFramesPath(150, 80, 150, 80, 1265 - russianLeftSink.frames.Count, russianLeftSink);
            animations.Add(russianLeftSink);
            Console.CursorLeft -= 3;
            Console.Write("30%");
            Animation frenchLeft = new Animation(@"Graphics\Library\Boats\Boat_French_L");
            Animation frenchRight = new Animation(@"Graphics\Library\Boats\Boat_French_R");
            setPath(-20, -20, -20, -20, 285, frenchLeft);
            setPath(-20, -20, -20, -20, 285, frenchRight);
            setPath(40, 60, 20, 50, 90, frenchLeft);
            setPath(-20, -20, -20, -20, 90, frenchRight);
            // No file is loaded here. The single image is added as the only frame so that onPrint
            // keeps drawing it at every position.
            Animation cannon = new Animation();
            cannon.image = new string[1]{"|/"};
            cannon.frames.Add(cannon.image);
            setPath(-20, -20, -20, -20, 375, cannon);
            // The cannon only shows for 25 steps, from step 375 to 400. The 375 + 25 + 865 steps
            // make the full 1265.
            setPath(28, 50, 28, 50, 25, cannon);
            setPath(-20, -20, -20, -20, 865, cannon);

            setPath(20, 50, 20, 50, 15, frenchRight);
            setPath(-20, -20, -20, -20, 15, frenchLeft);
            setPath(20, 50, -20, 54, 40, frenchLeft);
            setPath(-20, -20, -20, -20, 40, frenchRight);
            setPath(120, 42, 90, 48, 70, frenchLeft);
            setPath(-20, -20, -20, -20, 70, frenchRight);
            setPath(90, 48, 100, 49, 60, frenchRight);
            setPath(-20, -20, -20, -20, 60, frenchLeft);
            setPath(100, 49, 100, 49, 180, frenchRight);
            setPath(-20, -20, -20, -20, 180, frenchLeft);
            setPath(-20, -20, -20, -20, 525, frenchRight);
            setPath(-20, -20, -20, -20, 525, frenchLeft);
            Animation frenchRightSink = new Animation(@"Graphics\Library\Boats\Boat_French_R_Sink");
            frenchRightSink.repeat = true;
            setPath(100, 49, 100, 49, frenchRightSink.frames.Count, frenchRightSink);
            // 740 equals the number of steps frenchLeft and frenchRight use before their final 525
            // parked steps. The sinking version therefore starts right as they go away.
            setFramesWait(740, frenchRightSink);
            setFramesPath(-20, -20, -20, -20, 1265 - frenchRightSink.frames.Count, frenchRightSink);
            animations.Add(frenchLeft);
            animations.Add(frenchRight);
            animations.Add(cannon);
            animations.Add(frenchRightSink);
            Console.CursorLeft -= 3;
            Console.Write("45%");
            Animation subLeft = new Animation(@"Graphics\Library\Boats\Sub_German_L");
            Animation subRight = new Animation(@"Graphics\Library\Boats\Sub_German_R");
            subLeft.repeat = true;
            subRight.repeat = true;
            // Each sub moves one position per frame of its own image sequence.
            setPath(80, 40, 40, 42, subLeft.frames.Count, subLeft);
            setPath(40, 44, 80, 46, subRight.frames.Count, subRight);
            setFramesWait(838, subLeft);
            // subLeft.frames.Count already includes its 838 wait steps. So subRight starts only
            // after subLeft has finished its whole sequence.
            setFramesWait(subLeft.frames.Count, subRight);
            setFramesPath(-20, -20, -20, -20, 1265 - subLeft.frames.Count, subLeft);
            setFramesPath(-20, -20, -20, -20, 1265 - subRight.frames.Count, subRight);
            animations.Add(subLeft);
            animations.Add(subRight);
            Animation torpLeft = new Animation(@"Graphics\Library\torp_L", 58, 41);
            Animation torpRight = new Animation(@"Graphics\Library\torp_R", 64, 44);
            torpLeft.flipped = true;
            // Each torpedo is passed itself as the sub, so its own xP, image width and flipped
            // flag choose the direction. With flipped set, it travels toward lower x. If the start
            // is too close to the screen edge, the call disables the torpedo and returns false.
            // That result is ignored here.
            torpLeft.setTorpedoPath(torpLeft);
            torpRight.setTorpedoPath(torpRight);
            // The waits are added after setTorpedoPath has replaced the frames and added the
            // explosion. This way the blank steps come before the whole run.
            setFramesWait(940, torpLeft);
            setFramesWait(1100, torpRight);
            setFramesPath(-20, -20, -20, -20, 1265 - torpLeft.frames.Count, torpLeft);
            setFramesPath(-20, -20, -20, -20, 1265 - torpRight.frames.Count, torpRight);
            // setTorpedoPath sets repeat to false. It is set back to true so the torpedoes loop
            // with the timeline instead of disabling themselves.
            torpLeft.repeat = true;
            torpRight.repeat = true;
            animations.Add(torpLeft);
            animations.Add(torpRight);
            Console.CursorLeft -= 3;
            Console.Write("60%");
            // A ball is fired from (10, 52) toward (100, 52), starting at step 73.
            addBall(10, 52, 100, 52, 73);
            Animation fr_Ball = new Animation();
            fr_Ball.setCannonBallPath(50, 54, 94, 54);
            // setCannonBallPath sets repeat to false. It is turned back on here for the same
            // reason as the torpedoes.
            fr_Ball.repeat = true;
            setFramesWait(580, fr_Ball);
            setFramesPath(150, 80, 150, 80, 1265 - fr_Ball.frames.Count, fr_Ball);
            animations.Add(fr_Ball);
            Random rand = new Random();
            Console.CursorLeft -= 3;
            Console.Write("75%");
            // The ball starts 12 to 15 columns right of, and one row below, whichever US boat is
            // on screen at step 630. rand.Next(100, 111) gives a target x of 100 to 110, and
            // rand.Next(49, 55) gives a target y of 49 to 54.
            addBall(getX(630) + 12 + rand.Next(4), getY(630) + 1, rand.Next(100, 111), rand.Next(49, 55), 630);
            addBall(getX(635) + 12 + rand.Next(4), getY(635) + 1, rand.Next(100, 111), rand.Next(49, 55), 635);
            addBall(getX(640) + 12 + rand.Next(4), getY(640) + 1, rand.Next(100, 111), rand.Next(49, 55), 640);
            addBall(getX(645) + 12 + rand.Next(4), getY(645) + 1, rand.Next(100, 111), rand.Next(49, 55), 645);
            addBall(getX(654) + 12 + rand.Next(4), getY(654) + 1, rand.Next(100, 111), rand.Next(49, 55), 654);
            addBall(getX(655) + 12 + rand.Next(4), getY(655) + 1, rand.Next(100, 111), rand.Next(49, 55), 655);
            addBall(getX(660) + 12 + rand.Next(4), getY(660) + 1, rand.Next(100, 111), rand.Next(49, 55), 660);
            addBall(getX(662) + 12 + rand.Next(4), getY(662) + 1, rand.Next(100, 111), rand.Next(49, 55), 662);
            addBall(getX(669) + 12 + rand.Next(4), getY(669) + 1, rand.Next(100, 111), rand.Next(49, 55), 669);
            addBall(getX(673) + 12 + rand.Next(4), getY(673) + 1, rand.Next(100, 111), rand.Next(49, 55), 673);
            addBall(getX(680) + 12 + rand.Next(4), getY(680) + 1, rand.Next(100, 111), rand.Next(49, 55), 680);
            Console.CursorLeft -= 3;
            Console.Write("90%");
            addBall(getX(681) + 12 + rand.Next(4), getY(681) + 1, rand.Next(100, 111), rand.Next(49, 55), 681);
            addBall(getX(683) + 12 + rand.Next(4), getY(683) + 1, rand.Next(100, 111), rand.Next(49, 55), 683);
            addBall(getX(689) + 12 + rand.Next(4), getY(689) + 1, rand.Next(100, 111), rand.Next(49, 55), 689);
            addBall(getX(691) + 12 + rand.Next(4), getY(691) + 1, rand.Next(100, 111), rand.Next(49, 55), 691);
            addBall(getX(698) + 12 + rand.Next(4), getY(698) + 1, rand.Next(100, 111), rand.Next(49, 55), 698);
            addBall(getX(699) + 12 + rand.Next(4), getY(699) + 1, rand.Next(100, 111), rand.Next(49, 55), 699);
            addBall(getX(700) + 12 + rand.Next(4), getY(700) + 1, rand.Next(100, 111), rand.Next(49, 55), 700);
            addBall(getX(701) + 12 + rand.Next(4), getY(701) + 1, rand.Next(100, 111), rand.Next(49, 55), 701);
            addBall(getX(702) + 12 + rand.Next(4), getY(702) + 1, rand.Next(100, 111), rand.Next(49, 55), 702);
            addBall(getX(703) + 12 + rand.Next(4), getY(703) + 1, rand.Next(100, 111), rand.Next(49, 55), 703);
            addBall(getX(715) + 12 + rand.Next(4), getY(715) + 1, rand.Next(100, 111), rand.Next(49, 55), 715);
            
            // Moving back five columns overwrites the dash and the percentage, so the line ends
            // with "created".
            Console.CursorLeft -= 5;
            Console.WriteLine("created");
        }

        /// <summary>
        /// This adds frames positions by linear interpolation with integer division. The start
        /// point itself is left out and the end point is included. For example, setPath(-20, 50,
        /// 30, 50, 45) adds -20 + 50*1/45 = -19 first and 30 last. When x equals i, the position
        /// stays fixed for all frames steps.
        /// </summary>
        private void setPath(int x, int y, int i, int j, int frames, Animation a)
        {
            for (int c = 1; c <= frames; c++)
            {
                a.xPs.Add(x + (i - x) * c / frames);
                a.yPs.Add(y + (j - y) * c / frames);
            }
        }

        private void setWait(int frames, Animation a)
        {
            // The positions are copied into linked lists so the parking steps can be put at the
            // front cheaply. The results are then turned back into new lists.
            System.Collections.Generic.LinkedList<int> xs = new System.Collections.Generic.LinkedList<int>(a.xPs);
            System.Collections.Generic.LinkedList<int> ys = new System.Collections.Generic.LinkedList<int>(a.yPs);
            for (int i = 0; i < frames; i++)
            {
                xs.AddFirst(150);
                ys.AddFirst(80);
            }
            a.xPs = new System.Collections.Generic.List<int>(xs);
            a.yPs = new System.Collections.Generic.List<int>(ys);
        }

        /// <summary>
        /// One empty-string frame and solid is added for each position. This keeps frames, solids
        /// and positions the same length, while the sprite draws nothing.
        /// </summary>
        private void setFramesPath(int x, int y, int i, int j, int frames, Animation a)
        {
            setPath(x, y, i, j, frames, a);
            string[] s = new string[1] { "" };
            for (int d = 1; d <= frames; d++)
            {
                a.frames.Add(s);
                a.solids.Add(s);
            }
        }

        /// <summary>
        /// Only positions pass through setWait. Blank frames and solids are put in front separately
        /// here, so all four lists grow by the same count and keep their order.
        /// </summary>
        private void setFramesWait(int frames, Animation a)
        {

            setWait(frames, a);
            System.Collections.Generic.LinkedList<string[]> frameslist = new System.Collections.Generic.LinkedList<string[]>(a.frames);
            System.Collections.Generic.LinkedList<string[]> solids = new System.Collections.Generic.LinkedList<string[]>(a.solids);
            // One shared blank array is used for every added frame and solid.
            string[] s = new string[1] { "" };
            for (int i = 0; i < frames; i++)
            {
                frameslist.AddFirst(s);
                solids.AddFirst(s);
            }
            a.frames = new System.Collections.Generic.List<string[]>(frameslist);
            a.solids = new System.Collections.Generic.List<string[]>(solids);
        }

        /// <summary>
        /// The explosion is placed at (i - 3, j - 4) around the ball's target. It waits time plus
        /// the ball's step count, so it starts just as the ball finishes its flight. Both
        /// animations are then padded to 1265 and set to repeat.
        /// </summary>
        private void addBall(int x, int y, int i, int j, int time)
        {
            Animation cannonBall = new Animation();
            cannonBall.setCannonBallPath(x, y, i, j);
            Animation explode = new Animation(@"Graphics\Library\Explosion");
            setPath(i - 3, j - 4, i - 3, j - 4, explode.frames.Count, explode);
            setFramesWait(time + cannonBall.frames.Count, explode);
            setFramesWait(time, cannonBall);
            setFramesPath(-20, -20, -20, -20, 1265 - explode.frames.Count, explode);
            setFramesPath(-20, -20, -20, -20, 1265 - cannonBall.frames.Count, cannonBall);
            cannonBall.repeat = true;
            explode.repeat = true;
            animations.Add(cannonBall);
            animations.Add(explode);


        }

        /// <summary>
        /// If usRight's x at this step lies strictly between 0 and 120, that value is used. A boat
        /// parked at -20 fails this test, so the value comes from usLeft. time must be less than
        /// the lists' 1265 length.
        /// </summary>
        private int getX(int time)
        {
            if (((Animation)animations[0]).xPs[time] > 0 && ((Animation)animations[0]).xPs[time] < 120) return ((Animation)animations[0]).xPs[time];
            return ((Animation)animations[1]).xPs[time];
        }

        /// <summary>
        /// This works like getX, but with the range 0 to 60 on the y lists. If both boats are
        /// parked, usLeft's -20 is returned.
        /// </summary>
        private int getY(int time)
        {
            if (((Animation)animations[0]).yPs[time] > 0 && ((Animation)animations[0]).yPs[time] < 60) return ((Animation)animations[0]).yPs[time];
            return ((Animation)animations[1]).yPs[time];
        }

    }
}
