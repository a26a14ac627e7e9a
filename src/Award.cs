/*
 * One award of the award list: its name, description and icon. An award is unlocked for a gamer
 * once that gamer's progress reaches ProgressNeeded (see AwardProgress in PlayerRecord.cs).
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    public class Award
    {
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Content name of the icon; AwardsComponent.LoadContent loads it into Texture.
        /// </summary>
        public string TextureAssetName { get; set; }
        public Texture2D Texture { get; set; }

        public int ProgressNeeded { get; set; }

        public Award()
        {
            ProgressNeeded = 1;
        }
    }
}
