/*
 * Runs the main menu: the title is drawn once per visit from a separate layer, and the animated
 * layer with five menu items is redrawn every frame. msg.nextLayerIndex holds the selected item, 1
 * to 5, and is what the caller receives on return. The cursor row is 25 + 2 × index, so item 1
 * puts it at row 27 and item 5 at row 35. Escape selects 5 and returns; Space or Enter returns
 * with the current selection. The static animations list is also read by LevelComplete as its
 * background.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RuskyRaiders;
using Graphics;
using Menus;

namespace Menus
{
    public class MainMenu : GameLayer
    {
        /// <summary>
        /// Static and replaced by every MainMenu constructor; LevelComplete keeps whichever list
        /// existed when it was built.
        /// </summary>
        public static List<Sprite> animations;
        /// <summary>
        /// Drawn once at the start of each visit, not every frame.
        /// </summary>
        protected Layer staticBuffer =new Layer();
        Word continueLabel = new Word(" -- Continue -- ", 52, 28);
        public MainMenu()
        {
            buffer = new Layer();
            animations = new MainMenuAnimation().animations;
            buffer.add(animations);
            staticBuffer.add(new Still(@"Graphics\Library\title", 10, 1));
            buffer.add(new Word("-- Start Game --", 52, 28));
            buffer.add(new Word("-- Game Options --", 51, 30));
            buffer.add(new Word("-- Tutorial --", 53, 32));
            buffer.add(new Word("-- High Scores --", 51, 34));
            buffer.add(new Word("-- Quit --", 55, 36));
            cursor1 = new Animation(@"Graphics\Library\menuselector");
            cursor1.xP = 44;
            cursor1.yP = 27;
            buffer.add(cursor1);
        }

        public override void runLayer(LayerArgs sender)
        {
            // Shown over "Start Game" at the same spot while the game is past level 1.
            buffer.remove(continueLabel);
            // Program.menu[1] is cast to Game; its level decides whether the continue label is
            // shown.
            if (((Game)Program.menu[1]).level > 1)
                buffer.add(continueLabel);
            msg.dataI = 1;
            Console.Clear();
            buffer.image = new char[120, 60];
            staticBuffer.image = new char[120, 60];
            staticBuffer.readyPrint();
            staticBuffer.print();
            bool exit = false;
            Stopwatch watch = new Stopwatch();

            // Discards keys left over from the previous screen so they don't pick an item.
            while (Console.KeyAvailable)
                Console.ReadKey(true);

            while (!exit)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo key = Console.ReadKey(true);
                    switch (key.Key)
                    {
                        case ConsoleKey.UpArrow:
                            // Wraps both ways: Up from 1 gives 0 and becomes 5, Down from 5 gives
                            // 6 and becomes 1; index 3 puts the cursor at row 31.
                            if ((msg.nextLayerIndex -= 1) == 0)
                                msg.nextLayerIndex = 5;
                            cursor1.yP = 25 + msg.nextLayerIndex * 2;
                            break;
                        case ConsoleKey.DownArrow:
                            if ((msg.nextLayerIndex += 1) == 6)
                                msg.nextLayerIndex = 1;
                            cursor1.yP = 25 + msg.nextLayerIndex * 2;
                            break;
                        case ConsoleKey.M:
                            Sound.Player.mute = !Sound.Player.mute;
                            break;
                        case ConsoleKey.N:
                            if (Sound.Player.availableSoundCard)
                                Sound.Player.useSoundCard = !Sound.Player.useSoundCard;
                            break;
                        case ConsoleKey.Escape:
                            // Escape jumps to the last item, Quit, and returns.
                            msg.nextLayerIndex = 5;
                            return;
                        case ConsoleKey.Spacebar:
                        case ConsoleKey.Enter:
                            return;
                    }
                }
                buffer.readyPrint();
                watch.Stop();
                // Tops each frame up to 40 ms, so a frame that took 15 ms sleeps 25 ms.
                if (watch.Elapsed.Milliseconds < 40)
                    System.Threading.Thread.Sleep(40 - watch.Elapsed.Milliseconds);
                watch.Reset();
                watch.Start();
                buffer.print();
            }
        }
    }
}
