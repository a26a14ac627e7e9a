/*
 * Holds a player's counters and bonus-round unlock bitflags and saves them as a plain-text file in
 * the assigned storage device's container, one integer per line in a fixed order. SaveRecord and
 * LoadRecord return silently when no device is set or it is disconnected. LoadRecord also returns
 * when the file doesn't exist, leaving the fields as they were. AwardProgress pairs an award and a
 * gamertag with a progress count and reports whether the award's threshold is met.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    public class PlayerRecord
    {
        public int score;
        public int levels;
        public int saved;
        public int kills;
        public int maxKills;
        public int keys;
        public int scrolls;
        public int ankhs;
        public int hearts;
        public int exits;

        public int maxlevel;

        /// <summary>
        /// Bonus Round Unlock bitflags.
        /// </summary>
        public int bfUnlockFlags;

        /// <summary>
        /// Must be assigned and connected before SaveRecord or LoadRecord does anything.
        /// </summary>
        public StorageDevice storage;

        public PlayerRecord()
        {
            score = 0;
            levels = 0;
            saved = 0;
            kills = 0;
            maxKills = 0;
            keys = 0;
            scrolls = 0;
            ankhs = 0;
            hearts = 0;
            exits = 0;
            // maxlevel starts at 1, while every counter and the unlock flags start at 0.
            maxlevel = 1;

            bfUnlockFlags = 0;
        }

        /// <summary>
        /// Restores the same values the constructor sets; storage is left as it is.
        /// </summary>
        public void Reset()
        {
            score = 0;
            levels = 0;
            saved = 0;
            kills = 0;
            maxKills = 0;
            keys = 0;
            scrolls = 0;
            ankhs = 0;
            hearts = 0;
            exits = 0;
            maxlevel = 1;

            bfUnlockFlags = 0;
        }

        public void SaveRecord(string filename)
        {
            if (storage == null || !storage.IsConnected)
            {
                return;
            }

            // Save and Load open the same container name, which is how Load finds the file that
            // Save wrote.
            using (StorageContainer container = storage.OpenContainer("Relic Raider"))
            {
                string fullFilename = Path.Combine(container.Path, filename);

                // Open the file, creating it if necessary
                using (StreamWriter stream = new StreamWriter(fullFilename, false))
                {
                    // Convert each int to a string and write it.
                    stream.WriteLine(score.ToString());
                    stream.WriteLine(levels.ToString());
                    stream.WriteLine(saved.ToString());
                    stream.WriteLine(kills.ToString());
                    stream.WriteLine(maxKills.ToString());
                    stream.WriteLine(keys.ToString());
                    stream.WriteLine(scrolls.ToString());
                    stream.WriteLine(ankhs.ToString());
                    stream.WriteLine(hearts.ToString());
                    stream.WriteLine(exits.ToString());
                    stream.WriteLine(maxlevel.ToString());

                    // Written last. LoadRecord reads the same twelve lines in the same order, so a
                    // new field must be appended in both methods.
                    stream.WriteLine(bfUnlockFlags.ToString());
                }
            }
        }

        public void LoadRecord(string filename)
        {
            if (storage == null || !storage.IsConnected)
                return;

            using (StorageContainer container = storage.OpenContainer("Relic Raider"))
            {
                // Get the path of the save game
                string fullFilename = Path.Combine(container.Path, filename);

                // Check to see if the save exists
                if (!File.Exists(fullFilename))
                    // If not, we are done.. Nothing left to do
                    return;

                // A missing line reads as null, which Convert.ToInt32 turns into 0. Non-numeric
                // text throws FormatException.
                using (StreamReader stream = new StreamReader(fullFilename))
                {
                    // Convert each line to an int and store it.
                    score = Convert.ToInt32(stream.ReadLine());

                    levels = Convert.ToInt32(stream.ReadLine());
                    saved = Convert.ToInt32(stream.ReadLine());
                    kills = Convert.ToInt32(stream.ReadLine());
                    maxKills = Convert.ToInt32(stream.ReadLine());
                    keys = Convert.ToInt32(stream.ReadLine());
                    scrolls = Convert.ToInt32(stream.ReadLine());
                    ankhs = Convert.ToInt32(stream.ReadLine());
                    hearts = Convert.ToInt32(stream.ReadLine());
                    exits = Convert.ToInt32(stream.ReadLine());
                    maxlevel = Convert.ToInt32(stream.ReadLine());

                    bfUnlockFlags = Convert.ToInt32(stream.ReadLine());
                }
            }
        }
    }

    public class AwardProgress
    {
        public Award Award { get; set; }
        public string Gamertag { get; set; }
        public int Progress { get; set; }

        public bool IsUnlocked
        {
            // Unlocked once Progress reaches Award.ProgressNeeded. Award must be set, or this
            // throws a NullReferenceException.
            get { return Progress >= Award.ProgressNeeded; }
        }

        public AwardProgress()
        { }
    }
}
