/*
 * Shows the quit screen with two pictures and a footer while a background thread types out the
 * credits. runLayer leaves msg.nextLayerIndex at -1, or sets it to 0 when Backspace is pressed.
 * Either way out aborts the credits thread if it is still running.
 */
using System;
using Graphics;
using System.Threading;

namespace Menus
{
    public class QuitSplash: GameLayer
    {
        public QuitSplash()
        {
            buffer = new Graphics.Layer();
            buffer.add(new Word(" 'NY and Moscow' by Lee Harlow ", 89, 59));
            buffer.add(new Still("Graphics\\Library\\Moscow", 65, 40));
            buffer.add(new Still("Graphics\\Library\\NY", 3, 40));
            buffer.add(new Word("-------------------------------------------------", 0, 58));
            buffer.add(new Word("Press any key to quit, or Backspace to return...", 0, 59));
        }
        public override void runLayer(LayerArgs sender)
        {
            Console.Clear();
            buffer.image = new char[120, 60];
            // This value is kept for any key other than Backspace.
            msg.nextLayerIndex = -1;
            bool go = false;
            buffer.readyPrint();
            buffer.print();
            
            Thread t = new Thread(printCredits);
            t.Start();

            // The loop polls without sleeping and ends only on a key press.
            while (!go)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKey key = Console.ReadKey(true).Key;
                    if (key.Equals(ConsoleKey.Backspace))
                    {
                        msg.nextLayerIndex = 0;
                        go = true;
                    }
                    else
                    {
                        if (!t.ThreadState.Equals(ThreadState.Stopped))
                        {
                            t.Abort();
                            // printText shows the cursor while typing and hides it only when it
                            // finishes, so an aborted thread would leave it visible.
                            Console.CursorVisible = false;
                        }
                        return;
                    }

                }
            }

            if (!t.ThreadState.Equals(ThreadState.Stopped))
            {
                t.Abort();
                Console.CursorVisible = false;
            }


        }
        private static void printCredits()
        {
            // Leading backticks are skipped cells in printText, which indents each line without
            // writing over the screen.
            string[] credits = { "```````````````Thanks for Playing!!",
                                "````-------------------------------------------",
                                "```````````Lead Developer - Sam Porter",
                                "",
                                "Audio Coordinator and Head of Research - Lee Harlow",
                                "`````Director of Arrangements - Dana Whitfield",
                                "````````````Beta Tester - Chris Bowman",
                                "`Team India Members - Arun Mehra & Kiran Joshi" };
            // Typed at column 35, row 5, with five scramble characters before each real one.
            Defaults.printText(credits, 35, 5, 5);
        }
    }
}
