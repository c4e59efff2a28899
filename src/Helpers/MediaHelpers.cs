/*
 * Plays sounds and loads images from folders under the application's assembly directory. Each
 * Audio call that passes the settings checks gets its own MediaPlayer. The player is held in a
 * static list until its end or failure event fires, and the shared handler then closes and removes
 * it. GetImage builds a bitmap from one file. GetImages returns a folder's file paths, or its
 * subfolder paths when it holds no files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace Overload2020.Helpers
{
    internal class MediaHelpers
    {
        /// <summary>
        /// Every path argument in this class is combined under this directory.
        /// </summary>
        static string _root = Path.GetDirectoryName(Application.ResourceAssembly.Location);
        /// <summary>
        /// Keeps a reference to each player until its MediaEnded or MediaFailed fires.
        /// </summary>
        static List<MediaPlayer> _players = new List<MediaPlayer>();

        public static void Audio(string path, string fileName)
        {
            // BattleMode mutes sound even when the Sound setting is on.
            if (AppSettings.bGet("BattleMode")) return;

            if (AppSettings.bGet("Sound"))
            {
                MediaPlayer player = new MediaPlayer();
                player.MediaEnded += _mediaPlayer_MediaEnded;
                // Failure uses the same handler, so a player that cannot open is also closed and
                // released.
                player.MediaFailed += _mediaPlayer_MediaEnded;
                _players.Add(player);

                // For example, path "Sounds" and fileName "hit.wav" become the root directory,
                // then Sounds, then hit.wav.
                path = Path.Combine(_root, path, fileName);
                player.Open(new System.Uri(path));
                player.Play();
            }
        }

        static void _mediaPlayer_MediaEnded(object sender, EventArgs e)
        {
            (sender as MediaPlayer).Close();
            _players.Remove(sender as MediaPlayer);
        }

        public static BitmapImage GetImage(string path, string fileName)
        {
            string file = Path.Combine(_root, path, fileName);
            BitmapImage image = new BitmapImage(new Uri(file));
            return image;
        }

        public static List<string> GetImages(string path)
        {
            List<string> result = new List<string>();
            string folder = Path.Combine(_root, path);

            var data = Directory.GetFiles(folder);
            // Subfolder paths are used only when the folder has no files. Both lists hold full
            // paths, and an empty folder yields an empty list.
            if (data.Length == 0)
            {
                data = Directory.GetDirectories(folder);
            }

            if (data.Length != 0)
            {
                result.AddRange(data);
            }
            return result;
        }
    }
}
