/*
 * Keeps the ten best scores and the storage device that the high scores, the player records and
 * the awards are saved to. The device is asked for when the component is constructed, and again
 * from Update whenever userWantsToLoad_ is set and no device is connected; then the table is
 * loaded. When no device can be had, a notice asks for one, and its OK sets userWantsToLoad_ again.
 * The table is a plain-text file in the game's container, three lines per score (score, gamer,
 * message), best first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highest);

    public class Highscore
    {
        public int Score;
        public string Gamer;
        public string Message;
    }

    public class HighscoreComponent : GameComponent
    {
        const int MaxHighscores = 10;
        const string FileName = "highscores";

        /// <summary>
        /// Set by the most recently constructed component.
        /// </summary>
        public static HighscoreComponent Global;

        /// <summary>
        /// Set to ask Update for a device, if none is connected, and for the table to be loaded.
        /// </summary>
        public bool userWantsToLoad_;

        public event HighscoresChanged HighscoresChanged;

        string gameName_;
        StorageDevice storage_;
        List<Highscore> highscores_ = new List<Highscore>();

        public HighscoreComponent(Game game, NetworkSessionProperties properties, string gameName)
            : base(game)
        {
            gameName_ = gameName;
            storage_ = SelectDevice();
            // The game's constructor is still running, so the table is loaded, or the notice
            // shown, from the first Update.
            userWantsToLoad_ = true;
            Global = this;
        }

        public StorageDevice Storage
        {
            get { return storage_; }
        }

        public static T Find<T>(IEnumerable<T> items, Predicate<T> match)
        {
            return new List<T>(items).Find(match);
        }

        static StorageDevice SelectDevice()
        {
            return Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
        }

        public override void Update(GameTime gameTime)
        {
            if (userWantsToLoad_)
            {
                userWantsToLoad_ = false;
                if (storage_ == null || !storage_.IsConnected)
                    storage_ = SelectDevice();

                if (storage_ == null)
                    NetworkStateManagementGame.Global.screenManager.AddScreen(new NotificationBoxScreen(Resources.NeedStorage), null);
                else
                    LoadHighscores();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Ends the component's work at once: Update does nothing more until it is enabled again.
        /// </summary>
        public void StopImmediately()
        {
            Enabled = false;
        }

        /// <summary>
        /// Fills highs with the best scores, best first, and returns how many it filled.
        /// </summary>
        public int GetHighscores(Highscore[] highs)
        {
            int count = Math.Min(highs.Length, highscores_.Count);
            highscores_.CopyTo(0, highs, 0, count);
            return count;
        }

        /// <summary>
        /// Enters the score under the gamertag signed in on that pad, if it is among the ten best.
        /// </summary>
        public void SetNewScore(PlayerIndex playerIndex, int score, string message)
        {
            int rank = 0;
            while (rank < highscores_.Count && highscores_[rank].Score >= score)
                rank++;
            if (rank == MaxHighscores)
                return;

            highscores_.Insert(rank, new Highscore() { Score = score, Gamer = Gamer.SignedInGamers[playerIndex].Gamertag, Message = message });
            if (highscores_.Count > MaxHighscores)
                highscores_.RemoveAt(MaxHighscores);

            OnHighscoresChanged();
            SaveHighscores();
        }

        void OnHighscoresChanged()
        {
            if (HighscoresChanged != null)
                HighscoresChanged(this, highscores_[0]);
        }

        void SaveHighscores()
        {
            if (storage_ == null || !storage_.IsConnected)
                return;

            using (StorageContainer container = storage_.OpenContainer(gameName_))
            {
                using (StreamWriter stream = new StreamWriter(Path.Combine(container.Path, FileName), false))
                {
                    foreach (Highscore highscore in highscores_)
                    {
                        stream.WriteLine(highscore.Score.ToString());
                        stream.WriteLine(highscore.Gamer);
                        stream.WriteLine(highscore.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the table with the file's; the table is left as it is when there is no file.
        /// </summary>
        void LoadHighscores()
        {
            if (!storage_.IsConnected)
                return;

            using (StorageContainer container = storage_.OpenContainer(gameName_))
            {
                string fullFilename = Path.Combine(container.Path, FileName);
                if (!File.Exists(fullFilename))
                    return;

                highscores_.Clear();
                using (StreamReader stream = new StreamReader(fullFilename))
                {
                    string line;
                    while ((line = stream.ReadLine()) != null)
                        highscores_.Add(new Highscore() { Score = Convert.ToInt32(line), Gamer = stream.ReadLine(), Message = stream.ReadLine() });
                }
            }
            if (highscores_.Count > 0)
                OnHighscoresChanged();
        }
    }
}
