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
            // Progress text is overwritten in place by moving the cursor back over the previous
            // percentage.
            Console.Write("Background Animation - 0%");
            // Each boat has two animations, one per facing. At any moment one of them is parked at
            // (-20, -20) off screen, so every setPath on one must be matched by an off-screen
            // setPath of the same length on the other.
            Animation US_md5 = new Animation(@"Graphics\Library\Boats\Boat_USA_R");
            Animation US_dm5 = new Animation(@"Graphics\Library\Boats\Boat_USA_L");
            setPath(-20, 50, 30, 50, 45, US_md5);//off screen to on screen
            setPath(-20, -20, -20, -20, 45, US_dm5);
            setPath(30, 51, 5, 51, 25, US_dm5);//bop in
            setPath(-20, -20, -20, -20, 25, US_md5);
            setPath(5, 52, 10, 52, 5, US_md5);//bop out
            setPath(10, 52, 10, 52, 40, US_md5);//stop
            setPath(-20, -20, -20, -20, 45, US_dm5);
            setPath(10, 52, 70, 52, 60, US_md5);//travel to center
            setPath(70, 52, 90, 52, 30, US_md5);//go back
            setPath(-20, -20, -20, -20, 90, US_dm5);
            setPath(90, 51, 70, 49, 80, US_dm5);//travel to center
            setPath(-20, -20, -20, -20, 80, US_md5);//wait for chance
            setPath(70, 49, 94, 48, 90, US_md5);//travel to french boat
            setPath(-20, -20, -20, -20, 90, US_dm5);
            setPath(94, 48, 94, 48, 30, US_dm5);//go in and back
            setPath(-20, -20, -20, -20, 30, US_md5);//wait for rus submarine
            setPath(94, 48, -20, 53, 70, US_dm5);
            setPath(-20, -20, -20, -20, 70, US_md5);//wait for chance
            setPath(-20, -20, -20, -20, 30, US_md5);//wait for release
            setPath(-20, -20, -20, -20, 30, US_dm5);//wait for release
            setPath(30, 62, 40, 53, 70, US_md5);//go to center
            setPath(-20, -20, -20, -20, 70, US_dm5);//wait for chance
            setPath(40, 53, 40, 53, 50, US_md5);//do something
            setPath(-20, -20, -20, -20, 50, US_dm5);//wait for md5 end
            setPath(40, 53, 5, 46, 20, US_dm5);//go to medium
            setPath(-20, -20, -20, -20, 20, US_md5);
            setPath(5, 46, 40, 49, 20, US_md5);//return
            setPath(-20, -20, -20, -20, 20, US_dm5);//wait for md5end
            setPath(40, 50, 7, 55, 20, US_dm5);//slow only
            setPath(-20, -20, -20, -20, 20, US_md5);
            setPath(7, 55, 48, 43, 20, US_md5);//slow only
            setPath(-20, -20, -20, -20, 20, US_dm5);//wait for md5end
            setPath(48, 43, 12, 50, 20, US_dm5);//slow only
            setPath(-20, -20, -20, -20, 20, US_md5);
            setPath(12, 50, 32, 51, 20, US_md5);
            setPath(-20, -20, -20, -20, 20, US_dm5);
            setPath(32, 51, 52, 52, 30, US_md5);//come back
            setPath(-20, -20, -20, -20, 30, US_dm5);
            setPath(52, 52, 52, 52, 50, US_md5);//done
            setPath(-20, -20, -20, -20, 50, US_dm5);
            setPath(52, 52, -20, 47, 40, US_dm5);//go off screen to side
            setPath(-20, -20, -20, -20, 40, US_md5);
            setPath(-20, -20, -20, -20, 400, US_md5);
            setPath(-20, -20, -20, -20, 400, US_dm5);

            animations.Add(US_md5);
            animations.Add(US_dm5);
            Console.CursorLeft -= 2;
            Console.Write("15%");
            Animation RF_dm5 = new Animation(@"Graphics\Library\Boats\Boat_Russian_L");
            Animation RF_md5 = new Animation(@"Graphics\Library\Boats\Boat_Russian_R");
            setPath(120, 52, 94, 50, 55, RF_dm5);
            setPath(-20, -20, -20, -20, 55, RF_md5);
            setPath(94, 50, 100, 49, 30, RF_md5);
            setPath(-20, -20, -20, -20, 30, RF_dm5);
            setPath(100, 49, 100, 49, 30, RF_dm5);
            setPath(-20, -20, -20, -20, 30, RF_md5);

            // The remainder of the frames is padded with off-screen positions up to the 1265-frame
            // total.
            setPath(-20, -20, -20, -20, 1265 - RF_dm5.xPs.Count, RF_dm5);
            setPath(-20, -20, -20, -20, 1265 - RF_md5.xPs.Count, RF_md5);
            animations.Add(RF_dm5);
            animations.Add(RF_md5);
            Animation RF_dm5_sink = new Animation(@"Graphics\Library\Boats\Boat_Russian_L_Sink");
            RF_dm5_sink.repeat = true;
            // The sinking animation repeats, so its path, wait and padding must add up to 1265
            // entries in total.
            setPath(100, 49, 100, 49, RF_dm5_sink.frames.Count, RF_dm5_sink);
            setFramesWait(105, RF_dm5_sink);
            setFramesPath(150, 80, 150, 80, 1265 - RF_dm5_sink.frames.Count, RF_dm5_sink);
            animations.Add(RF_dm5_sink);
            Console.CursorLeft -= 3;
            Console.Write("30%");
            Animation FR_dm5 = new Animation(@"Graphics\Library\Boats\Boat_French_L");
            Animation FR_md5 = new Animation(@"Graphics\Library\Boats\Boat_French_R");
            setPath(-20, -20, -20, -20, 285, FR_dm5);
            setPath(-20, -20, -20, -20, 285, FR_md5);
            setPath(40, 60, 20, 50, 90, FR_dm5);
            setPath(-20, -20, -20, -20, 90, FR_md5);
            Animation cannon = new Animation();
            cannon.image = new string[1]{"|/"};
            cannon.frames.Add(cannon.image);
            // 375 + 25 + 865 = 1265 frames.
            setPath(-20, -20, -20, -20, 375, cannon);
            setPath(28, 50, 28, 50, 25, cannon);
            setPath(-20, -20, -20, -20, 865, cannon);

            setPath(20, 50, 20, 50, 15, FR_md5);
            setPath(-20, -20, -20, -20, 15, FR_dm5);
            setPath(20, 50, -20, 54, 40, FR_dm5);
            setPath(-20, -20, -20, -20, 40, FR_md5);
            setPath(120, 42, 90, 48, 70, FR_dm5);
            setPath(-20, -20, -20, -20, 70, FR_md5);
            setPath(90, 48, 100, 49, 60, FR_md5);
            setPath(-20, -20, -20, -20, 60, FR_dm5);
            setPath(100, 49, 100, 49, 180, FR_md5);
            setPath(-20, -20, -20, -20, 180, FR_dm5);
            setPath(-20, -20, -20, -20, 525, FR_md5);
            setPath(-20, -20, -20, -20, 525, FR_dm5);
            Animation FR_md5_sink = new Animation(@"Graphics\Library\Boats\Boat_French_R_Sink");
            FR_md5_sink.repeat = true;
            setPath(100, 49, 100, 49, FR_md5_sink.frames.Count, FR_md5_sink);
            setFramesWait(740, FR_md5_sink);
            setFramesPath(-20, -20, -20, -20, 1265 - FR_md5_sink.frames.Count, FR_md5_sink);
            animations.Add(FR_dm5);
            animations.Add(FR_md5);
            animations.Add(cannon);
            animations.Add(FR_md5_sink);
            Console.CursorLeft -= 3;
            Console.Write("45%");
            Animation S_md5 = new Animation(@"Graphics\Library\Boats\Sub_German_L");
            Animation S_dm5 = new Animation(@"Graphics\Library\Boats\Sub_German_R");
            S_md5.repeat = true;
            S_dm5.repeat = true;
            // The sub runs its frames exactly once along a straight path, then sits off screen
            // until the timeline wraps.
            setPath(80, 40, 40, 42, S_md5.frames.Count, S_md5);
            setPath(40, 44, 80, 46, S_dm5.frames.Count, S_dm5);
            setFramesWait(838, S_md5);
            setFramesWait(S_md5.frames.Count, S_dm5);
            setFramesPath(-20, -20, -20, -20, 1265 - S_md5.frames.Count, S_md5);
            setFramesPath(-20, -20, -20, -20, 1265 - S_dm5.frames.Count, S_dm5);
            animations.Add(S_md5);
            animations.Add(S_dm5);
            Animation torpR = new Animation(@"Graphics\Library\torp_L", 58, 41);
            Animation torpL = new Animation(@"Graphics\Library\torp_R", 64, 44);
            torpR.flipped = true;
            // Each torpedo is passed itself as the sub, so the launch point comes from its own
            // position and width.
            torpR.setTorpedoPath(torpR);
            torpL.setTorpedoPath(torpL);
            setFramesWait(940, torpR);
            setFramesWait(1100, torpL);
            setFramesPath(-20, -20, -20, -20, 1265 - torpR.frames.Count, torpR);
            setFramesPath(-20, -20, -20, -20, 1265 - torpL.frames.Count, torpL);
            // Repeat is switched on only after setTorpedoPath, which turns it off.
            torpR.repeat = true;
            torpL.repeat = true;
            animations.Add(torpR);
            animations.Add(torpL);
            Console.CursorLeft -= 3;
            Console.Write("60%");
            addBall(10, 52, 100, 52, 73);
            Animation fr_Ball = new Animation();
            fr_Ball.setCannonBallPath(50, 54, 94, 54);
            fr_Ball.repeat = true;
            setFramesWait(580, fr_Ball);
            setFramesPath(150, 80, 150, 80, 1265 - fr_Ball.frames.Count, fr_Ball);
            animations.Add(fr_Ball);
            Random rand = new Random();
            Console.CursorLeft -= 3;
            Console.Write("75%");
            // Each volley starts at the United States boat's position at that frame, from getX and
            // getY, and is aimed at a random point around the boats near column 100.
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
            
            Console.CursorLeft -= 5;
            Console.WriteLine("created");
        }

        /// <summary>
        /// Linear interpolation with integer division; the first entry is one step past (x, y) and
        /// the last entry is exactly (i, j).
        /// </summary>
        private void setPath(int x, int y, int i, int j, int frames, Animation a)
        {
            for (int c = 1; c <= frames; c++)
            {
                a.xPs.Add(x + (i - x) * c / frames);
                a.yPs.Add(y + (j - y) * c / frames);
            }
        }

        /// <summary>
        /// Places the waiting frames in front of the existing path, parked at (150, 80) off screen.
        /// </summary>
        private void setWait(int frames, Animation a)
        {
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
        /// Adds a path with empty frames and solids, so the object is invisible and has no
        /// collision while the timeline plays out.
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
        /// Prepends the same number of parked positions and empty frames, keeping the position and
        /// frame lists the same length.
        /// </summary>
        private void setFramesWait(int frames, Animation a)
        {

            setWait(frames, a);
            System.Collections.Generic.LinkedList<string[]> frameslist = new System.Collections.Generic.LinkedList<string[]>(a.frames);
            System.Collections.Generic.LinkedList<string[]> solids = new System.Collections.Generic.LinkedList<string[]>(a.solids);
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
        /// The explosion starts right when the ball lands, that is at time plus the ball's flight
        /// length, and is drawn centred on the target.
        /// </summary>
        private void addBall(int x, int y, int i, int j, int time)
        {
            Animation cannonBall = new Animation();
            cannonBall.setCannonBallPath(x, y, i, j);
            Animation explode = new Animation(@"Graphics\Library\Explosion");
            setPath(i - 3, j - 4, i - 3, j - 4, explode.frames.Count, explode);
            // The explosion is delayed before the ball is, because its wait uses the ball's frame
            // count from before padding.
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
        /// Uses whichever United States animation is on screen at that frame. The off-screen one
        /// holds -20, which fails the range check.
        /// </summary>
        private int getX(int time)
        {
            if (((Animation)animations[0]).xPs[time] > 0 && ((Animation)animations[0]).xPs[time] < 120) return ((Animation)animations[0]).xPs[time];
            return ((Animation)animations[1]).xPs[time];
        }

        private int getY(int time)
        {
            if (((Animation)animations[0]).yPs[time] > 0 && ((Animation)animations[0]).yPs[time] < 60) return ((Animation)animations[0]).yPs[time];
            return ((Animation)animations[1]).yPs[time];
        }

    }
}
