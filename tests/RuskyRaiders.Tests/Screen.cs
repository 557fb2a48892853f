/*
 * Runs the built RuskyRaiders.exe under Mono inside a tmux session and reads its screen back as
 * text. The constructor starts the session and the game and waits up to 60 s for the main menu;
 * Keys, Lines, Line and WaitFor then drive and read it, and Dispose kills the game and the session
 * before the folder is disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace RuskyRaiders.Tests
{
    /// <summary>
    /// The built game started in a detached 120x60 tmux session, in a temporary working folder.
    /// </summary>
    public class Screen : IDisposable
    {
        readonly Folder folder = new Folder();
        /// <summary>
        /// A random eight-character suffix keeps each session's name apart on the shared rrtests
        /// tmux server.
        /// </summary>
        readonly string session = "rr" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public Screen()
        {
            Assert.Contains("\"127.0.0.1\"", File.ReadAllText(Path.Combine(Folder.Bin, "RuskyRaiders.exe.config")));
            tmux("-f /dev/null new-session -d -s " + session + " -x 120 -y 60");
            // With the status line off, all 60 rows belong to the game.
            tmux("set -t " + session + " status off");
            // The script records its shell's pid for Dispose and echoes a marker once mono exits,
            // which ScreenTests waits for.
            File.WriteAllText("start", "echo $$ > pid; MONO_IOMAP=all mono " + Path.Combine(Folder.Bin, "RuskyRaiders.exe") + "; echo GAME$((1+1))ENDED\n");
            // The quotes make tmux send the command as one string of literal keys before Enter.
            Keys("\"cd " + folder.Path + "; sh start\"", "Enter");
            WaitFor("-- Start Game --", 60);
        }

        static string tmux(string args)
        {
            Process p = Process.Start(new ProcessStartInfo("tmux", "-L rrtests " + args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// Sends each argument apart; an argument may hold several keys separated by spaces.
        /// </summary>
        public void Keys(params string[] keys)
        {
            foreach (string key in keys)
            {
                tmux("send-keys -t " + session + " " + key);
                // The 150 ms pause after each argument gives the game time to take a key before
                // the next.
                Thread.Sleep(150);
            }
        }

        public string[] Lines()
        {
            return tmux("capture-pane -p -t " + session).Split('\n');
        }

        public string Line(string containing)
        {
            return Lines().FirstOrDefault(l => l.Contains(containing));
        }

        public string[] WaitFor(string text, int seconds = 15)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string[] lines;
            // Polls the pane every 200 ms; past the limit the Assert fails, naming the text sought
            // and showing the whole screen.
            while (!(lines = Lines()).Any(l => l.Contains(text)))
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "\"" + text + "\" not shown on:\n" + string.Join("\n", lines));
                Thread.Sleep(200);
            }
            return lines;
        }

        public void Dispose()
        {
            // pkill -P ends the children of the recorded shell, among them mono, before the
            // session is killed.
            Process.Start("pkill", "-P " + File.ReadAllText("pid").Trim()).WaitForExit();
            tmux("kill-session -t " + session);
            Thread.Sleep(500);
            folder.Dispose();
        }
    }
}
