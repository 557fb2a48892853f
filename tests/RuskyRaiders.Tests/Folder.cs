/*
 * Gives each test its own temporary working folder holding copies of the Graphics and Sound
 * folders from the test binaries, and makes it the current directory. Dispose stops any server
 * process, restores the earlier directory and deletes the folder. The current directory is shared
 * by the whole process, which is why test parallelization is turned off. Flags lets tests reach
 * non-public members by name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RuskyRaiders.Tests
{
    /// <summary>
    /// A temporary working folder holding a copy of the game's data, made the current folder for
    /// the test and deleted afterwards, with the server stand-in when a test starts it.
    /// </summary>
    public class Folder : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rr-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes the current directory, so Dispose can put it
        /// back.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;
        private Process server;

        public Folder()
        {
            // Never let a test reach the fixed address named in HighScoreClient.
            Assert.Equal("127.0.0.1", typeof(HighScores.HighScoreClient).GetField("HOST", Flags.Static).GetValue(null));
            copy(System.IO.Path.Combine(Bin, "Graphics"), System.IO.Path.Combine(Path, "Graphics"));
            copy(System.IO.Path.Combine(Bin, "Sound"), System.IO.Path.Combine(Path, "Sound"));
            Environment.CurrentDirectory = Path;
        }

        /// <summary>
        /// Copies recursively. The source folder must exist, or Directory.GetFiles throws.
        /// </summary>
        static void copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, System.IO.Path.Combine(to, System.IO.Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                copy(d, System.IO.Path.Combine(to, System.IO.Path.GetFileName(d)));
        }

        /// <summary>
        /// Starts the server stand-in on 127.0.0.1 at the port, user and password the game uses.
        /// </summary>
        public void StartServer()
        {
            server = Process.Start(new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(Bin, "Db4oServer.exe") + "\" 6969 YOUR_DB_USER YOUR_DB_PASSWORD \"" + System.IO.Path.Combine(Path, "server.dat") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server writes its first line to standard output, so a test cannot
            // run ahead of that point.
            server.StandardOutput.ReadLine();
        }

        public void StopServer()
        {
            // Returning early lets Dispose run after StopServer has already run, or when
            // StartServer was never called.
            if (server == null) return;
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            server = null;
        }

        public void Dispose()
        {
            StopServer();
            // Leaves the folder before deleting it, so the folder is not the process's current
            // directory while it is removed.
            Environment.CurrentDirectory = previous;
            Directory.Delete(Path, true);
        }
    }

    public static class Flags
    {
        public const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        public const System.Reflection.BindingFlags Instance = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

        public static object Call(object target, string name, params object[] args)
        {
            // A Type target means a static call. For example, Call(typeof(X), "M") invokes the
            // static X.M with a null target, and any other target invokes an instance method. A
            // name with overloads, or a missing name, makes the call fail.
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(name, target is Type ? Static : Instance).Invoke(target is Type ? null : target, args);
        }
    }
}
