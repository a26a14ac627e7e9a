/*
 * Holds the award list and every gamer's progress towards each award. LoadContent loads the award
 * icons and the font the Awards screen draws with. AddAwardProgress announces an award through the
 * MessageDisplayComponent when it becomes unlocked. SaveAwardProgress and LoadAwardProgress keep
 * the progress as a plain-text file in the storage device's container, three lines per entry
 * (award name, gamertag, progress); like PlayerRecord they do nothing without a connected device,
 * and loading leaves the progress as it is when the file doesn't exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    public class AwardsComponent : DrawableGameComponent
    {
        public List<Award> Awards { get; private set; }

        public SpriteFont announcementFont;

        /// <summary>
        /// Must be assigned and connected before SaveAwardProgress or LoadAwardProgress does
        /// anything.
        /// </summary>
        public StorageDevice storage_;

        List<AwardProgress> progress_ = new List<AwardProgress>();

        public AwardsComponent(Game game)
            : base(game)
        {
            Awards = new List<Award>();
        }

        protected override void LoadContent()
        {
            announcementFont = Game.Content.Load<SpriteFont>("gamefont");
            foreach (Award award in Awards)
                award.Texture = Game.Content.Load<Texture2D>(award.TextureAssetName);
        }

        /// <summary>
        /// Returns the first item that matches, or the default value when none does.
        /// </summary>
        public static T Find<T>(IEnumerable<T> items, Predicate<T> match)
        {
            return new List<T>(items).Find(match);
        }

        public Award GetAwardByName(string name)
        {
            return Awards.Find(a => a.Name == name);
        }

        AwardProgress GetProgress(Award award, string gamertag)
        {
            AwardProgress progress = progress_.Find(p => p.Award == award && p.Gamertag == gamertag);
            if (progress == null)
            {
                progress = new AwardProgress() { Award = award, Gamertag = gamertag };
                progress_.Add(progress);
            }
            return progress;
        }

        public void AddAwardProgress(Award award, string gamertag, int amount)
        {
            AwardProgress progress = GetProgress(award, gamertag);
            bool wasUnlocked = progress.IsUnlocked;
            progress.Progress += amount;

            if (!wasUnlocked && progress.IsUnlocked)
            {
                MessageDisplayComponent messages = Find<IGameComponent>(Game.Components,
                    c => c is MessageDisplayComponent) as MessageDisplayComponent;
                messages.ShowMessage(Resources.MessageGamerAward, gamertag, award.Name);
            }
        }

        public bool IsAwardUnlocked(Award award, string gamertag)
        {
            AwardProgress progress = progress_.Find(p => p.Award == award && p.Gamertag == gamertag);
            return progress != null && progress.IsUnlocked;
        }

        public void SaveAwardProgress(string fileName)
        {
            if (storage_ == null || !storage_.IsConnected)
                return;

            using (StorageContainer container = storage_.OpenContainer("Relic Raider"))
            {
                using (StreamWriter stream = new StreamWriter(Path.Combine(container.Path, fileName), false))
                {
                    foreach (AwardProgress progress in progress_)
                    {
                        stream.WriteLine(progress.Award.Name);
                        stream.WriteLine(progress.Gamertag);
                        stream.WriteLine(progress.Progress.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Each entry in the file replaces the progress of its award and gamer; progress that the
        /// file doesn't mention is kept.
        /// </summary>
        public void LoadAwardProgress(string fileName)
        {
            if (storage_ == null || !storage_.IsConnected)
                return;

            using (StorageContainer container = storage_.OpenContainer("Relic Raider"))
            {
                string fullFilename = Path.Combine(container.Path, fileName);
                if (!File.Exists(fullFilename))
                    return;

                using (StreamReader stream = new StreamReader(fullFilename))
                {
                    string name;
                    while ((name = stream.ReadLine()) != null)
                    {
                        AwardProgress progress = GetProgress(GetAwardByName(name), stream.ReadLine());
                        progress.Progress = Convert.ToInt32(stream.ReadLine());
                    }
                }
            }
        }
    }
}
