/*
 * Shows a two-row settings screen for the sound output and mute flags held by Player. The layer
 * draws the static text, while update writes the check marks and highlight straight to the
 * console. Because Layer.print rewrites only changed cells, those direct writes stay on screen
 * between frames. runLayer polls keys, moves the row or flips Player flags, and returns on Escape.
 */
using System;
using System.Diagnostics;
using Sound;
using System.Threading;

namespace Menus
{
    public class Options: GameLayer
    {
        /// <summary>
        /// Selected row: 0 is the PC speaker option and 1 is mute.
        /// </summary>
        private int row = 0;
        public Options()
        {
            buffer = new Graphics.Layer();
            buffer.add(new Graphics.Word("Game Options",1,1));
            buffer.add(new Graphics.Word("----------------------------------------------",0,2));
            buffer.add(new Graphics.Word(" | |  Enable PC Speaker (toggle with 'S' key)",0,4));
            buffer.add(new Graphics.Word(" | |  Mute (toggle with 'M' key)", 0, 6));
            buffer.add(MainMenu.animations);
            buffer.add(new Graphics.Word("---------------------------",0,58));
            buffer.add(new Graphics.Word("Press 'Esc' to continue...",0,59));
        }
        public override void runLayer(LayerArgs sender)
        {
            Console.Clear();
            // A blank grid makes the first readyPrint treat every drawn cell as changed, so the
            // whole screen is redrawn after Console.Clear.
            buffer.image = new char[120, 60];
            bool go = false;
            buffer.readyPrint();
            buffer.print();
            update();
            
            Stopwatch t = new Stopwatch();
            
            while (!go)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo key = Console.ReadKey(true);
                    switch (key.Key)
                    {
                        case ConsoleKey.UpArrow:
                            // Adding 2 keeps the value non-negative before the modulo, so Up from
                            // row 0 wraps to 1.
                            row = (row + 2 - 1) % 2;
                            update();
                            break;
                        case ConsoleKey.DownArrow:
                            row = (row + 1) % 2;
                            update();
                            break;
                        case ConsoleKey.Spacebar:
                        case ConsoleKey.LeftArrow:
                        case ConsoleKey.RightArrow:
                            // The speaker option toggles only when a sound card is available.
                            if (row == 0 && Player.availableSoundCard) Player.useSoundCard = !Player.useSoundCard;
                            if (row == 1) Player.mute = !Player.mute;
                            update();
                            break;
                        case ConsoleKey.M:
                            Player.mute = !Player.mute;
                            update();
                            break;
                        case ConsoleKey.N:
                            if (Player.availableSoundCard) Player.useSoundCard = !Player.useSoundCard;
                            update();
                            break;
                        case ConsoleKey.Escape:
                            return;
                    }
                }
                buffer.readyPrint();
                t.Stop();
                // Sleeps so frames land about 40 ms apart. The Stopwatch is idle on the first
                // pass, so the first frame waits the full 40 ms.
                if (t.Elapsed.Milliseconds < 40) Thread.Sleep(40 - t.Elapsed.Milliseconds);
                t.Reset();
                t.Start();
                buffer.print();
            }
        }
        /// <summary>
        /// Redraws both check boxes at column 2, rows 4 and 6, with the selected one on dark gray.
        /// The speaker box shows X when useSoundCard is false.
        /// </summary>
        private void update()
        {
            if (row == 0)
            {
                Console.SetCursorPosition(2, 6);
                if (Player.mute) Console.Write("X");
                else Console.Write(" ");

                Console.SetCursorPosition(2, 4);
                Console.BackgroundColor = ConsoleColor.DarkGray;
                Console.ForegroundColor = ConsoleColor.White;

                if (!Player.useSoundCard) Console.Write("X");
                else Console.Write(" ");

                Console.ResetColor();
            }
            else if (row == 1)
            {
                Console.SetCursorPosition(2, 4);
                if (!Player.useSoundCard) Console.Write("X");
                else Console.Write(" ");

                Console.SetCursorPosition(2, 6);
                Console.BackgroundColor = ConsoleColor.DarkGray;
                Console.ForegroundColor = ConsoleColor.White;

                if (Player.mute) Console.Write("X");
                else Console.Write(" ");

                Console.ResetColor();
            }
        }
    }
}
