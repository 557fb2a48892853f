/*
 * Entry point. It sets up the console, starts the sound thread and the high-score poller, builds
 * the eight screen layers, and then passes control from layer to layer until one of them asks to
 * quit.
 */
using System;

namespace RuskyRaiders
{
    class Program 
    {
        public static Menus.GameLayer[] menu;
        public static string name = "";
        
        static void Main(string[] args)
        {
            //First, set all configurations needed to launch game...
            Console.CursorVisible = false;
            // A terminal that can't be resized (Mono's) is expected to be 120x60 already.
            try
            {
                Console.SetWindowSize(120, 60);
                Console.SetBufferSize(120, 60);
            }
            catch (Exception) { }
            Console.Title = "Ruskie Raiders v2.0";

            //Initialize Sound and High Scores
            Sound.Player.initialize();
            // Must run before any layer reads the high-score thresholds.
            HighScores.HighScoreClient.watch();

            //Initialize Game
            menu = createMenus();

            //Main Loop for game...
            Sound.Player.Music_FileNames.Enqueue("National_Anthem_Russia");

            Menus.GameLayer p = menu[0];
            p.runLayer(null);

            // Each layer's msg selects the next layer and is passed to it, and -1 ends the game.
            while (p.msg.nextLayerIndex != -1)
            {
               Menus.GameLayer.LayerArgs temp = p.msg;
               p = menu[p.msg.nextLayerIndex];
                p.runLayer(temp);
            }
            // Needed because the sound and high-score threads loop forever as foreground threads
            // and would otherwise keep the process running.
            Environment.Exit(0);
        }

        public static Menus.GameLayer[] createMenus()
        {
            Menus.GameLayer[] temp = new Menus.GameLayer[8];

            Console.WriteLine("Creating Game:");

            temp[0] = new Menus.MainMenu();
            Console.WriteLine(" - Main Menu created");
            // Preset so that, when the main menu leaves msg unchanged, control passes to the game
            // at index 1.
            temp[0].msg.nextLayerIndex = 1;

            // Must stay at index 1, because HighScoreClient.Score reads the game time from
            // Program.menu[1].
            temp[1] = new Menus.Game();
            Console.WriteLine(" - Game Levels created");
            temp[2] = new Menus.Options();
            Console.WriteLine(" - Options created");
            temp[3] = new Menus.Tutorial();
            Console.WriteLine(" - Tutorial created");

            temp[4] = new Menus.HighScore();
            Console.WriteLine(" - High Scores created");
            Console.WriteLine("   - Starting async server fetch...");

            temp[5] = new Menus.QuitSplash();
            Console.WriteLine(" - Quit Splash created");
            temp[6] = new Menus.LevelBegin();
            Console.WriteLine(" - President created");
            temp[7] = new Menus.LevelComplete();
            Console.WriteLine(" - Completion Screens created");

            Graphics.Animation.setTimeTo20 = false;

            return temp;
        }
    }
}
