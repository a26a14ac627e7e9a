using System;
using Microsoft.Xna.Framework;


namespace Calvolor
{
    class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }


        PlayerIndex playerIndex;

        /// <summary>
        /// Gets the player index that triggered the event of this instance.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
