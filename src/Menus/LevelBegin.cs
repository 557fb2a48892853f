/*
 * Shows the President's briefing before selected levels. runLayer first calls setLevel with
 * sender.dataI, which fills the static stuff array for levels 1, 5, 8, 11, 16, 17 and 20 and sets
 * exit for any other level, so those levels get no screen. For level 1, setLevel also prompts
 * synchronously for the player's name and stores it in Program.name, which the later briefings
 * insert. The briefing is then typed by printText on a separate thread while runLayer polls keys
 * every 40 ms; Space, Enter or Escape set msg.nextLayerIndex to 0, abort that thread if it has not
 * stopped, and return.
 */
using System;
using RuskyRaiders;
using Menus;
using Graphics;
using System.Threading;

namespace Menus
{
    public class LevelBegin : GameLayer
    {
        /// <summary>
        /// Thread running printText for the current briefing; runLayer aborts it when the player
        /// leaves before the text is done.
        /// </summary>
        private Thread text;
        /// <summary>
        /// Static so the static printText, which also serves as the thread body, can read it;
        /// setLevel replaces it for each briefing.
        /// </summary>
        private static String[] stuff = new String[] { };
        /// <summary>
        /// Text origin for printText; setLevel sets it to column 5, row 30 on every call.
        /// </summary>
        static int x, y;

        public LevelBegin()
        {
            buffer = new Layer();
        }

        public override void runLayer(LayerArgs sender)
        {
            // setLevel must run first, because it fills stuff and decides exit.
            setLevel(sender.dataI);
            // A level with no briefing only stops a leftover text thread and returns without
            // touching msg.nextLayerIndex.
            if (exit)
            {
                if (text != null)
                    if (!text.ThreadState.Equals(ThreadState.Stopped))
                    {
                        text.Abort();
                        Console.CursorVisible = false;
                    }
            }
            else
            {
                buffer.image = new char[120, 60];
                buffer.readyPrint();
                buffer.print();
                // A new Thread on each visit, since a finished Thread can't be restarted; typing
                // in the background lets the loop read keys meanwhile.
                text = new Thread(new ThreadStart(printText));
                text.Start();
                while (!exit)
                {
                    if (Console.KeyAvailable)
                    {
                        ConsoleKeyInfo key = Console.ReadKey(true);
                        switch (key.Key)
                        {
                            case ConsoleKey.Spacebar:
                            case ConsoleKey.Enter:
                            case ConsoleKey.Escape:
                                // All three exit keys lead to layer index 0.
                                msg.nextLayerIndex = 0;
                                if (text != null)
                                    if (!text.ThreadState.Equals(ThreadState.Stopped))
                                    {
                                        text.Abort();
                                        Console.CursorVisible = false;
                                    }
                                return;
                            case ConsoleKey.M:
                                Sound.Player.mute = !Sound.Player.mute;
                                break;
                            case ConsoleKey.N:
                                if (Sound.Player.availableSoundCard)
                                    Sound.Player.useSoundCard = !Sound.Player.useSoundCard;
                                break;
                        }
                    }
                    Thread.Sleep(40);
                }
                if (!text.ThreadState.Equals(ThreadState.Stopped))
                    text.Abort();
            }
        }

        private void setLevel(int i)
        {
            Console.Clear();
            // A row of spaces; written repeatedly from column 5, row 30 to blank the previous
            // prompt and the typed name.
            String blankRow = "                                                                                                                        ";
            // Reset so that a skipped level on an earlier call doesn't carry over.
            exit = false;
            buffer.add(new Still(@"Graphics\Library\Patriot", 4, 2));
            x = 5;
            y = 30;
            switch (i)
            {
                case 1:
                    // Level 1 prints its prompt by calling printText directly, not on the thread,
                    // so the text is complete before ReadLine waits for input.
                    stuff = new String[2];
                    stuff[0] = "Welcome, Captain.  Please enter your name.";
                    stuff[1] = "  Please enter your name: ";
                    // Emptied so the loop below runs at least once even when a name is already
                    // stored.
                    Program.name = "";
                    Console.Clear();
                    buffer.image = new char[120, 60];
                    buffer.readyPrint();
                    buffer.print();
                    printText();
                    // Accepts 1 to 19 characters. An empty entry shows the joke exchange and
                    // prompts again; a 20-character entry gets the shorter-name prompt.
                    while (Program.name == "" || Program.name.Length > 19)
                    {
                        // Discards keys pressed before the prompt so they are not read as part of
                        // the name.
                        while (Console.KeyAvailable)
                            Console.ReadKey(true);

                        // ReadLine returns null at end of input; mapping that to empty sends it
                        // down the re-prompt path.
                        Program.name = Console.ReadLine() ?? "";
                        Console.SetCursorPosition(5, 30);
                        Console.Write(blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow + blankRow);
                        if (Program.name == "")
                        {
                            stuff[0] = "ah... won't give me your name?! hmmm...";
                            stuff[1] = "TRAITOR!  GET THIS COMMI SPY OUT OF HERE!";
                            printText();
                            // Holds the joke on screen for 2.5 s before it is blanked and
                            // replaced.
                            Thread.Sleep(2500);
                            Console.SetCursorPosition(5, 30);
                            Console.Write(blankRow + blankRow + blankRow);
                            stuff[0] = "hah! Just kidding. Now won't you give me your name?";
                            stuff[1] = "  Please enter your name: ";
                            printText();
                        }
                        else if (Program.name.Length > 19)
                        {
                            stuff[0] = "Really?  Don't you have a nick name or something shorter?";
                            stuff[1] = "  Please enter your name: ";
                            printText();
                        }
                    }
                    // Drops keys typed after the name so runLayer does not read one as a skip key.
                    while (Console.KeyAvailable)
                        Console.ReadKey(true);

                    // The level 1 briefing itself is then typed through the normal thread path in
                    // runLayer, after the name is known.
                    stuff = new String[7];
                    stuff[0] = "Captain " + Program.name + ",";
                    stuff[1] = " We need your help. Our sentries have spotted unauthorized ships off the ";
                    stuff[2] = "Atlantic Coast. They appear to be Ruskies.  We are going to need you to ";
                    stuff[3] = "go check it out and see what's going.";
                    stuff[4] = "";
                    stuff[5] = "Good Luck,";
                    stuff[6] = "-The President";
                    break;
                case 5:
                    stuff = new String[6];
                    stuff[0] = "Ruskies and the French? What is going on?";
                    stuff[1] = " Our satelites have picked up more ships heading this way. Captain " + Program.name + ",";
                    stuff[2] = "why don't you go meet them halfway and see what's going on.";
                    stuff[3] = "";
                    stuff[4] = "Best of Luck,";
                    stuff[5] = "-The President";
                    break;
                case 8:
                    stuff = new String[11];
                    stuff[0] = "That's a lot of Ruskies! And that many French in one place usually ";
                    stuff[1] = "only means one thing...";
                    stuff[2] = "";
                    stuff[3] = "Retreat!";
                    stuff[4] = "";
                    stuff[5] = "That many Ruskies and French together can only mean war.";
                    stuff[6] = "Why don't you sail over there and see if you can find out anything";
                    stuff[7] = "useful. Try and use diplomacy.";
                    stuff[8] = "";
                    stuff[9] = "We are counting on you Captain " + Program.name + ",";
                    stuff[10] = "-The President";
                    break;
                case 11:
                    stuff = new String[5];
                    stuff[0] = "French, Ruskies, and the Germans? This could be really bad. ";
                    stuff[1] = "Captain " + Program.name + ", you need to hustle back here. We have incoming!";
                    stuff[2] = "Our southeastern ports are under attack!";
                    stuff[3] = "";
                    stuff[4] = "-The President";
                    break;
                case 16:
                    stuff = new String[6];
                    stuff[0] = "Captain " + Program.name + ",";
                    stuff[1] = "We have intercepted a message indicating that the Ruskies plan on destroying New York.";
                    stuff[2] = "The entire city is counting on you.";
                    stuff[3] = "";
                    stuff[4] = "You must stop them!";
                    stuff[5] = "-The President";
                    break;
                case 17:
                    stuff = new String[5];
                    stuff[0] = "Captain " + Program.name + ",";
                    stuff[1] = "I've had it with all of their uncalled-for attacks!";
                    stuff[2] = "It's about time we got some payback! Let's go after  their fleet!";
                    stuff[3] = "";
                    stuff[4] = "-The President";
                    break;
                case 20:
                    stuff = new String[6];
                    stuff[0] = "Captain " + Program.name + ",";
                    stuff[1] = "Great Work! The American people are proud of you.";
                    stuff[2] = "Let's go ahead and send a message.....";
                    stuff[3] = "We're going after Moscow!";
                    stuff[4] = "";
                    stuff[5] = "-The President";
                    break;
                default:
                    // Any other level number skips the briefing; runLayer only cleans up and
                    // returns.
                    exit = true;
                    break;
            }
        }

        private static void printText()
        {
            // Reads the static stuff, x and y, so setLevel must set them before either the direct
            // call or the thread runs this.
            Defaults.printText(stuff, x, y, 5);
        }
    }

}
