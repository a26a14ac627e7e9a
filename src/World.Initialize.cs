/*
 * Sets up fresh four-slot start and exit location arrays and zeroes the baddie, treasure and
 * unlock counters before the base component initializes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    partial class World: DrawableGameComponent
    {
        public override void Initialize()
        {
            startLocations = new Vector2[4];
            exitLocations = new Vector2[4];
            numBaddies = 0;
            numTreasures = 0;
            roomsUnlocked = 0;
            bfUnlockFlags = 0;
            // Runs last, so the LoadContent call made by XNA's DrawableGameComponent.Initialize
            // sees these fields already reset.
            base.Initialize();
        }
    }
}
