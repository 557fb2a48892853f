/*
 * Plays sound on a single thread through the PC speaker. Each note is one int that packs frequency
 * and duration; effect notes play once and take priority, while music notes cycle so the song
 * loops. Other code queues song and effect names, and this thread loads each one from a text file
 * of tab-separated frequency and duration lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Sound
{
    public class Player
    {
        /// <summary>
        /// Starts muted; while muted, notes still take their full duration, so the timing stays the
        /// same.
        /// </summary>
        public static bool mute = true;
        public static bool useSoundCard = false;
        public static bool availableSoundCard = false;
        public static Queue<int> pcspkr_Music;
        public static Queue<int> pcspkr_FX;
        public static Queue<string> Music_FileNames = new Queue<string>();
        public static Queue<string> FX_FileNames = new Queue<string>();

        private static Thread player = new Thread(runPlayer);

        public static void initialize()
        {
            availableSoundCard = false;
            pcspkr_FX = new Queue<int>();
            pcspkr_Music = new Queue<int>();

            // A Thread can be started only once, so a second call throws.
            player.Start();
        }

        private static void runPlayer()
        {
            string prev = "";

            while (true)
            {
                if (useSoundCard && availableSoundCard) { }
                else
                {//Soft Sound Tones for PC Speaker...
                    if (pcspkr_FX.Count > 0)
                        PCSpkr_Play_Note(pcspkr_FX.Dequeue());
                    else if (pcspkr_Music.Count > 0)
                    {
                        // The note is moved from the front to the back, so the music repeats for
                        // as long as no new song is loaded.
                        PCSpkr_Play_Note(pcspkr_Music.Peek());
                        pcspkr_Music.Enqueue(pcspkr_Music.Dequeue());
                    }
                }

                if (Music_FileNames.Count > 0)
                {//reads in new note array for PC Speaker...
                    string temp = Music_FileNames.Dequeue();
                    // Queuing the song that is already playing does nothing, so it does not
                    // restart.
                    if (temp != prev)
                    {
                        prev = temp;
                        load("Sound\\Songs\\" + temp, true);

                        if (useSoundCard)
                            fade();

                       if (File.Exists("Sound\\Songs\\" + temp + ".ogg"))
                          temp += ".ogg";
                       else if (File.Exists("Sound\\Songs\\" + temp + ".mp3"))
                          temp += ".mp3";
                       else if (File.Exists("Sound\\Songs\\" + temp + ".wav"))
                          temp += ".wav";
                       else
                          temp = "Silence.wav";

                    }
                }
                if (FX_FileNames.Count > 0)
                {//reads in new sound array for FX...
                    string temp = FX_FileNames.Dequeue();
                    load("Sound\\FX\\" + temp, false);

                    if (File.Exists("Sound\\FX\\" + temp + ".ogg"))
                        temp += ".ogg";
                    else if (File.Exists("Sound\\FX\\" + temp + ".mp3"))
                        temp += ".mp3";
                    else if (File.Exists("Sound\\FX\\" + temp + ".wav"))
                        temp += ".wav";
                    else
                        temp = "Silence.wav";
                }
            }
        }
            private static void PCSpkr_Play_Note(int freqdur)
            {//Play one note...
            // Decodes the packing used by load: 440 * 65536 + 200 = 28836040 decodes to freq 440
            // and dur 200, so dur must stay below 65536.
            int freq = freqdur / 65536;
            int dur = freqdur - (65536 * freq);

            if (!mute)
            {
                // Console.Beep accepts only frequencies from 37 to 32767, so other values become
                // silence of the same length.
                if (freq < 37 || freq > 32767)//won't work if freq or dur are too high...
                    Thread.Sleep(dur);
                else
                    Console.Beep(freq, dur);
            }
            else
                Thread.Sleep(dur);
        }
        private static void load(string filepath, bool music)
        {//Gets reads in music to the PCSpkr
            try
            {
                string[] file = Graphics.Defaults.fileToStringArray(filepath);//open file
                Queue<int> temp = new Queue<int>();

                for (int i = 0; i < file.Length; i++)
                    if (!file[i].Contains("//"))
                    {
                        int freq = int.Parse(file[i].Substring(0, file[i].IndexOf("\t")));
                        int dur = int.Parse(file[i].Substring(file[i].IndexOf("\t") + 1, file[i].Length - (file[i].IndexOf("\t") + 1)));

                        temp.Enqueue(freq * 65536 + dur);
                    }

                // The queue is replaced only after the whole file has parsed; any error leaves the
                // previous queue playing.
                if (music)
                    pcspkr_Music = temp;
                else
                    pcspkr_FX = temp;
            }
            catch (Exception) { }
        }
        public static void fade()
        {
        }
    }
}
