/*
 * Represents one of the four controller slots as a player and works out which gamer identity, if
 * any, sits behind it. SetGamer should run after networkSession is assigned or sign-ins change. It
 * tries a local network gamer, then a remote network gamer, then a signed-in profile, and
 * otherwise falls back to a numbered default name. The read-only properties report that binding,
 * while LobbyUpdate toggles the local ready flag from the slot's gamepad each frame.
 */
using System;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    public class Player
    {
        /// <summary>
        /// Searched by SetGamer; leaving it null skips both network lookups.
        /// </summary>
        public NetworkSession networkSession;

        private PlayerIndex index;
        private SignedInGamer si_gamer;
        private NetworkGamer n_gamer;
        private Gamer gamer;
        private bool bRemote;
        /// <summary>
        /// Set and cleared by LobbyUpdate from this slot's gamepad.
        /// </summary>
        public bool bReady;
        private bool bRegular = true;
        private bool bConnected;
        private String gamerTag;
        private Texture2D gamerPicture;

        private ScoreInfo score;
        public ScoreInfo Score
        {
            get { return score; }
            set { score = value; }
        }
        public PlayerIndex Index
        {
            get { return index; }
        }
        public String Gamertag
        {
            get { return gamerTag; }
        }
        public Texture2D Gamerpicture
        {
            get { return gamerPicture; }
        }
        /// <summary>
        /// True only when SetGamer bound the slot through the signed-in profile fallback, so a slot
        /// bound to a network gamer reports false even if that gamer is signed in.
        /// </summary>
        public bool IsSignedIn
        {
            get
            {
                if (si_gamer != null) return true;
                else return false;
            }
        }
        /// <summary>
        /// A bound network gamer's own readiness takes precedence over the locally toggled bReady.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (n_gamer != null) return n_gamer.IsReady;
                return bReady;
            }
        }
        /// <summary>
        /// True until SetGamer binds a remote network gamer, including before SetGamer is ever
        /// called.
        /// </summary>
        public bool IsLocal
        {
            get { return !bRemote; }
        }
        public bool IsNetworkGamer
        {
            get
            {
                if (n_gamer == null) return false;
                else return true;
            }
        }
        public bool IsConnected
        {
            get
            {
                return bConnected;
            }
        }

        /// <summary>
        /// Name and picture stay null until SetGamer runs.
        /// </summary>
        public Player(PlayerIndex playerIndex)
        {
            index = playerIndex;
            bConnected = false;
            networkSession = null;
            si_gamer = null;
            n_gamer = null;
            gamer = null;
        }
        /// <summary>
        /// Clears the previous binding first, so a slot whose gamer has left falls through to a
        /// later case. Each match returns at once, so earlier cases win.
        /// </summary>
        public void SetGamer()
        {
            si_gamer = null;
            n_gamer = null;
            gamer = null;
            bRemote = false;

            if (networkSession != null)
            {
                foreach (LocalNetworkGamer p in networkSession.LocalGamers)
                {
                    if (p.SignedInGamer.PlayerIndex == index)
                    {
                        n_gamer = p;
                        bRegular = false;
                        bRemote = false;
                        gamerPicture = n_gamer.GetProfile().GamerPicture;
                        gamerTag = n_gamer.Gamertag;
                        return;
                    }
                }
                // i counts every gamer in AllGamers, local ones included, so a remote gamer
                // matches when its position in the whole list equals the slot number. For example,
                // if the list holds a local gamer then a remote one, slot Two (1) skips position 0
                // and binds position 1.
                int i = 0;
                foreach (NetworkGamer p in networkSession.AllGamers)
                {
                    if (!p.IsLocal && i == (int)index)
                    {
                        n_gamer = p;
                        bRegular = false;
                        bRemote = true;
                        gamerPicture = n_gamer.GetProfile().GamerPicture;
                        gamerTag = n_gamer.Gamertag;
                        return;
                    }
                    i++;
                }
            }
            if (n_gamer == null)
            {
                foreach (SignedInGamer p in Gamer.SignedInGamers)
                {
                    if (p.PlayerIndex == index)
                    {
                        si_gamer = p;
                        bRegular = false;
                        gamerPicture = si_gamer.GetProfile().GamerPicture;
                        gamerTag = si_gamer.Gamertag;
                        return;
                    }
                }
            }
            // No network or signed-in gamer matched, so the slot gets a numbered default name and
            // no picture.
            if (si_gamer == null)
            {
                bRegular = true;
                gamerPicture = null;
                switch (index)
                {
                    case PlayerIndex.One:
                        gamerTag = "Player 1";
                        break;
                    case PlayerIndex.Two:
                        gamerTag = "Player 2";
                        break;
                    case PlayerIndex.Three:
                        gamerTag = "Player 3";
                        break;
                    case PlayerIndex.Four:
                        gamerTag = "Player 4";
                        break;
                }
            }
        }
        /// <summary>
        /// Reads this slot's gamepad from the global input state. A marks the player ready only
        /// while the pad is connected, and B or a disconnect clears it. Because the clear is
        /// checked second, pressing A and B together leaves the player not ready.
        /// </summary>
        public void LobbyUpdate(GameTime gameTime)
        {
            InputState input = NetworkStateManagementGame.Global.screenManager.Input;
            GamePadState s = input.CurrentGamePadStates[(int)index];

            bConnected = input.bConnected[(int)index];
            
            if (s.Buttons.A == ButtonState.Pressed && bConnected)
            {
                bReady = true;
            }
            if (s.Buttons.B == ButtonState.Pressed || !bConnected)
            {
                bReady = false;
            }
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
