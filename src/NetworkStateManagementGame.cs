/*
 * Starts the game. It builds four player slots and their saved records and registers the award
 * list. It then adds the screen manager, message, gamer-services, text and high-score components,
 * and queues the first screens through the loading screen. Every player record is wired to the
 * high-score component's storage, so records are saved and loaded through it. Gamer events are
 * then handled: sign-in reloads a slot's record, sign-out saves it and then clears it, and
 * accepted invitations go to the network session component.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LantaVo;

namespace Calvolor
{
    public class NetworkStateManagementGame : Microsoft.Xna.Framework.Game
    {
        #region properties

        enum SessionProperty
        {
            GameMode
        }

        enum GameMode
        {
            Playing,
            Scoring
        }

        /// <summary>
        /// Indexed by PlayerIndex cast to int, so slots 0..3 match controllers One..Four. Both
        /// arrays must stay at length 4 for the event handlers to index them.
        /// </summary>
        public Player[] playerList;
        public PlayerRecord[] playerRecords;

        /// <summary>
        /// Added as a component so it takes part in the game loop. Awards are registered below in
        /// the order shown.
        /// </summary>
        public AwardsComponent awards;

        GraphicsDeviceManager graphics;

        public ScreenManager screenManager;

        UnsafeAreaOverlayComponent safeArea;

        #endregion

        #region methods

        public NetworkStateManagementGame()
        {
            playerList = new Player[4];
            playerList[ 0 ] = new Player( PlayerIndex.One );
            playerList[ 1 ] = new Player( PlayerIndex.Two );
            playerList[ 2 ] = new Player( PlayerIndex.Three );
            playerList[ 3 ] = new Player( PlayerIndex.Four );

            // Called for every slot at startup, so each slot starts with whatever gamer is signed
            // in then. The sign-in and sign-out handlers call it again later.
            playerList[ 0 ].SetGamer();
            playerList[ 1 ].SetGamer();
            playerList[ 2 ].SetGamer();
            playerList[ 3 ].SetGamer();

            playerRecords = new PlayerRecord[ 4 ];
            playerRecords[ 0 ] = new PlayerRecord();
            playerRecords[ 1 ] = new PlayerRecord();
            playerRecords[ 2 ] = new PlayerRecord();
            playerRecords[ 3 ] = new PlayerRecord();

            // Asset names loaded through Content are relative to this folder.
            Content.RootDirectory = "Content";

            // Bootstrap in all of our core XNA app services.
            graphics = new GraphicsDeviceManager(this);
            // Requests a 1280x720 back buffer, applied when the graphics device is created.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            safeArea = new UnsafeAreaOverlayComponent( this );

            awards = new AwardsComponent( this );
            Components.Add( awards );
            // Kill awards go from one to seven monsters per scroll. Bikini awards go from one girl
            // up to fifty.
            awards.Awards.Add( new Award() { Name = "Mostly Harmless", Description = "Kill a monster", TextureAssetName = "Awards/award-kills-1" } );
            awards.Awards.Add( new Award() { Name = "Killer", Description = "Kill two monsters with one scroll", TextureAssetName = "Awards/award-kills-2" } );
            awards.Awards.Add( new Award() { Name = "Assassin", Description = "Kill three monsters with one scroll", TextureAssetName = "Awards/award-kills-3" } );
            awards.Awards.Add( new Award() { Name = "Terminator", Description = "Kill four monsters with one scroll", TextureAssetName = "Awards/award-kills-4" } );
            awards.Awards.Add( new Award() { Name = "Dangerous", Description = "Kill five monsters with one scroll", TextureAssetName = "Awards/award-kills-5" } );
            awards.Awards.Add( new Award() { Name = "Deadly", Description = "Kill six monsters with one scroll", TextureAssetName = "Awards/award-kills-6" } );
            awards.Awards.Add( new Award() { Name = "Elite", Description = "Kill seven monsters with one scroll", TextureAssetName = "Awards/award-kills-7" } );
            awards.Awards.Add( new Award() { Name = "Damsel Out Of Distress", Description = "Rescue a bikini girl", TextureAssetName = "Awards/award-bikini-1" } );
            awards.Awards.Add( new Award() { Name = "Beach Party", Description = "Rescue ten bikini girls", TextureAssetName = "Awards/award-bikini-2" } );
            awards.Awards.Add( new Award() { Name = "Beach Volleyball", Description = "Rescue twenty bikini girls", TextureAssetName = "Awards/award-bikini-3" } );
            awards.Awards.Add( new Award() { Name = "Beach Football", Description = "Rescue thirty bikini girls", TextureAssetName = "Awards/award-bikini-4" } );
            awards.Awards.Add( new Award() { Name = "We're Gonna Need A Bigger Beach", Description = "Rescue forty bikini girls", TextureAssetName = "Awards/award-bikini-5" } );
            awards.Awards.Add( new Award() { Name = "Hef Says Hi", Description = "Rescue fifty bikini girls", TextureAssetName = "Awards/award-bikini-6" } );
            awards.Awards.Add( new Award() { Name = "Keymaster", Description = "Collect fifty keys", TextureAssetName = "Awards/award-keys" } );
            awards.Awards.Add( new Award() { Name = "Gatekeeper", Description = "Unlock fifty exits", TextureAssetName = "Awards/award-exit" } );
            awards.Awards.Add( new Award() { Name = "Librarian", Description = "Use fifty scrolls", TextureAssetName = "Awards/award-scrolls" } );
            awards.Awards.Add( new Award() { Name = "God of Rebirth", Description = "Find fifty Ankhs", TextureAssetName = "Awards/award-ankhs" } );
            awards.Awards.Add( new Award() { Name = "Romeo", Description = "Collect fifty extra lives", TextureAssetName = "Awards/award-hearts" } );
            // Level awards step by five, from 5 to 50, and have empty descriptions.
            awards.Awards.Add( new Award() { Name = "Beat 5 Levels", Description = "", TextureAssetName = "Awards/award-beat5" } );
            awards.Awards.Add( new Award() { Name = "Beat 10 Levels", Description = "", TextureAssetName = "Awards/award-beat10" } );
            awards.Awards.Add( new Award() { Name = "Beat 15 Levels", Description = "", TextureAssetName = "Awards/award-beat15" } );
            awards.Awards.Add( new Award() { Name = "Beat 20 Levels", Description = "", TextureAssetName = "Awards/award-beat20" } );
            awards.Awards.Add( new Award() { Name = "Beat 25 Levels", Description = "", TextureAssetName = "Awards/award-beat25" } );
            awards.Awards.Add( new Award() { Name = "Beat 30 Levels", Description = "", TextureAssetName = "Awards/award-beat30" } );
            awards.Awards.Add( new Award() { Name = "Beat 35 Levels", Description = "", TextureAssetName = "Awards/award-beat35" } );
            awards.Awards.Add( new Award() { Name = "Beat 40 Levels", Description = "", TextureAssetName = "Awards/award-beat40" } );
            awards.Awards.Add( new Award() { Name = "Beat 45 Levels", Description = "", TextureAssetName = "Awards/award-beat45" } );
            awards.Awards.Add( new Award() { Name = "Beat 50 Levels", Description = "", TextureAssetName = "Awards/award-beat50" } );
            awards.Awards.Add( new Award() { Name = "Victory!", Description = "Earn every Award", TextureAssetName = "Awards/award-victory" } );

            // Create the screen manager component.
            screenManager = new ScreenManager(this);
            // Must exist before LoadingScreen.Load below, which queues the first screens on it.
            Components.Add(screenManager);

            Components.Add(new MessageDisplayComponent(this));
            // Supplies the gamer profile services behind the SignedInGamer events and the gamer
            // data used by the handlers below.
            Components.Add(new GamerServicesComponent(this));

            // Activate the first screens.
            LoadingScreen.Load( screenManager, false, null, new BackgroundScreen(), new MainMenuScreen());

            // Create Text component
            Components.Add(new TextManager(this));

            // Create Highscore component
            NetworkSessionProperties hsprop = new NetworkSessionProperties( );
            hsprop[ (int)SessionProperty.GameMode ] = (int)GameMode.Scoring;
            HighscoreComponent hs = new HighscoreComponent( this, hsprop, "Relic Raider" );
            Components.Add( hs );

            // All four records share the one storage object from the high-score component, so that
            // component must be created before this point.
            playerRecords[ 0 ].storage = hs.Storage;
            playerRecords[ 1 ].storage = hs.Storage;
            playerRecords[ 2 ].storage = hs.Storage;
            playerRecords[ 3 ].storage = hs.Storage;

            // These are static events subscribed once for the process lifetime, so the handlers
            // keep this game referenced.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>( SignInEvent );
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>( SignOutEvent );

            // The lambda reads the screenManager field when an invite is accepted, not when it is
            // subscribed.
            NetworkSession.InviteAccepted += ( sender, e ) => NetworkSessionComponent.InviteAccepted( screenManager, e );

            // Set last, so Global refers to a fully constructed game; it stays null until this
            // constructor finishes.
            Global = this;
        }

        public static NetworkStateManagementGame Global;

        public const int MaxPlayers = 4;

        protected override void Draw( GameTime gameTime )
        {
            // Clears to black each frame before the components draw, so areas no screen covers
            // stay black.
            graphics.GraphicsDevice.Clear( Color.Black );
            base.Draw( gameTime );
        }

        private void SignInEvent( object sender, SignedInEventArgs e )
        {
            // Order matters. The slot is refreshed first so IsSignedIn and Gamertag describe the
            // new gamer. The old record is cleared, and only then is the new gamer's record
            // loaded.
            playerList[ (int)e.Gamer.PlayerIndex ].SetGamer();
            playerRecords[ (int)e.Gamer.PlayerIndex ].Reset();
            if( playerList[ (int)e.Gamer.PlayerIndex ].IsSignedIn )
            {
                playerRecords[ (int)e.Gamer.PlayerIndex ].LoadRecord( playerList[ (int)e.Gamer.PlayerIndex ].Gamertag );
            }
        }

        private void SignOutEvent( object sender, SignedOutEventArgs e )
        {
            // The reverse order: the record is saved under the slot's current gamertag before
            // Reset clears it and before SetGamer refreshes the slot.
            if( playerList[ (int)e.Gamer.PlayerIndex ].IsSignedIn )
            {
                playerRecords[ (int)e.Gamer.PlayerIndex ].SaveRecord( playerList[ (int)e.Gamer.PlayerIndex ].Gamertag );
            }
            playerRecords[ (int)e.Gamer.PlayerIndex ].Reset();
            playerList[ (int)e.Gamer.PlayerIndex ].SetGamer();
        }
        #endregion
    }
}
