/*
 * Shows a static help screen listing the controls and the three score bonuses, each next to an
 * Animation, along with the shared MainMenu.animations also used in Options. runLayer rebuilds and
 * redraws the layer about every 40 ms and returns on Escape.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Sound;

using Graphics;
namespace Menus
{
    public class Tutorial: GameLayer
    {
        public Tutorial()
        {
            buffer = new Graphics.Layer();
            buffer.add(new Graphics.Word("Tutorial", 1, 1));
            buffer.add(new Graphics.Word("----------------------------------------------", 0, 2));
            buffer.add(new Graphics.Word(" ←,↑,→,↓ - Move your mighty American boat.", 0, 4));
            buffer.add(new Graphics.Word(" A,W,D,S - Move firing cursor", 0, 5));
            buffer.add(new Graphics.Word(" F, Spacebar - FIRE CANNONBALL!.", 0, 6));
            buffer.add(new Graphics.Word(" Escape, P - Pause Game", 0, 7));
            buffer.add(new Graphics.Word(" N - Toggle between soundcard and PC speaker.", 0, 8));
            buffer.add(new Graphics.Word(" M - Toggle mute/unmute.", 0, 9));
            buffer.add(new Animation("Graphics\\Library\\bonus", 1, 11));
            buffer.add(new Graphics.Word(" +50 points for each level where you don't miss.", 16, 11));
            buffer.add(new Animation("Graphics\\Library\\bonus2",1,13));
            buffer.add(new Graphics.Word(" +1 points per cannonball fired, only if you fire more than 30 cannonballs", 15,13));
            buffer.add(new Animation("Graphics\\Library\\bonus3",1,15));
            buffer.add(new Graphics.Word(" +250 points per second left at the end of the game", 12,15));
            buffer.add(MainMenu.animations);
            buffer.add(new Graphics.Word("---------------------------", 0, 58));
            buffer.add(new Graphics.Word("Press 'Esc' to continue...", 0, 59));
        }
        public override void runLayer(LayerArgs sender)
        {
            Console.Clear();
            // A blank grid forces a full redraw after Console.Clear, as in Options.
            buffer.image = new char[120, 60];
            bool go = false;
            buffer.readyPrint();
            buffer.print();
            Stopwatch t = new Stopwatch();
            while (!go)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo key = Console.ReadKey(true);
                    switch (key.Key)
                    {
                        // M and N change the Player flags here too, though nothing on this screen
                        // shows their state.
                        case ConsoleKey.M:
                            Player.mute = !Player.mute;
                            break;
                        case ConsoleKey.N:
                            if (Player.availableSoundCard) Player.useSoundCard = !Player.useSoundCard;
                            break;
                        case ConsoleKey.Escape:
                            return;
                    }
                }
                // readyPrint calls each sprite's onPrint and rebuilds the diff before the wait, so
                // print right after it writes only the changed cells.
                buffer.readyPrint();
                t.Stop();
                // The Stopwatch is started only after the first wait, so the first frame waits the
                // full 40 ms.
                if (t.Elapsed.Milliseconds < 40) Thread.Sleep(40 - t.Elapsed.Milliseconds);
                t.Reset();
                t.Start();
                buffer.print();
            }
        }
    }
}
