/*
 * Ends a game by showing a Lobby and Main Menu menu beside a panel of each ready player's scores,
 * with a title above. Lobby loads a LobbyScreen for the same network session. Main Menu or cancel
 * stops the highscore component, ends the game if this machine is the host and play is still
 * running, disposes the session and loads the main menu. Final scores add 1000 per level beaten to
 * the stored score.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace Calvolor
{
    /// <summary>
    /// The game over screen.
    /// </summary>
    class GameOverScreen : MenuScreen
    {
        Texture2D titleTexture;

        /// <summary>
        /// May be null; OnCancel checks for that before ending or disposing it, while the Lobby
        /// handler passes it on to LobbyScreen as is.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameOverScreen(NetworkSession n)
            : base(Resources.GameOverMenu)
        {
            networkSession = n;

            MenuEntry lobbyMenuEntry = new MenuEntry(Resources.Lobby);
            MenuEntry mainMenuEntry = new MenuEntry(Resources.MainMenu);

            lobbyMenuEntry.Selected += lobbyMenuEntrySelected;
            // Main Menu shares OnCancel, so selecting it and pressing cancel take the same path.
            mainMenuEntry.Selected += OnCancel;

            MenuEntries.Add(lobbyMenuEntry);
            MenuEntries.Add(mainMenuEntry);

            // Zeroes the motors on every pad so no rumble carries over from gameplay into this
            // menu.
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
            GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
            GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
            GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            ContentManager content = ScreenManager.Game.Content;
            titleTexture = content.Load<Texture2D>(@"sprites/ui/title_gameover");
        }

        void lobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new BackgroundScreen(),
                               new LobbyScreen(networkSession, false));
        }

        /// <summary>
        /// Event handler for when the Main Menu entry is selected or the screen is cancelled.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Searches the game's component collection with FilterHighscore to get the highscore
            // component, then stops it at once.
            HighscoreComponent h = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterHighscore) as HighscoreComponent;
            h.StopImmediately();

            if(networkSession != null)
            {
                // Only the host ends a game still in the Playing state; the session is disposed
                // either way.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    if (networkSession.IsHost)
                        networkSession.EndGame();
                }
                networkSession.Dispose();
            }
                LoadingScreen.Load(ScreenManager, false, null,
                                   new BackgroundScreen(),
                                   new MainMenuScreen());
        }
        /// <summary>
        /// Predicate for the component search in OnCancel: true for any HighscoreComponent.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }


        #region Draw


        /// <summary>
        /// Draws the game over screen: the menu, the scores of the ready
        /// players and the title.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.FontSmall;

            Vector2 position = new Vector2(150, 150);

            // Slide the menu onto the screen when active, off when inactive.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Moves the opposite way to the pause menu: e.g. TransitionPosition 0.5 gives an
            // offset of 0.25, so X is 150 + 64 = 214 while coming on and 150 - 128 = 22 while
            // going off.
            if (ScreenState == ScreenState.TransitionOn)
                position.X += transitionOffset * 256;
            else
                position.X -= transitionOffset * 512;

            spriteBatch.Begin();

            // Starts 16 pixels left of and 32 above the first entry with zero size; the loop grows
            // it to the widest entry text and the summed entry heights, and the lines after it add
            // 96 to the width and 8 to the height as padding.
            Rectangle menuborder = new Rectangle((int)position.X - 16,(int)position.Y - 32, 0, 0);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                if (font.MeasureString(menuEntry.Text).X > menuborder.Width) 
                    { menuborder.Width = (int)font.MeasureString(menuEntry.Text).X; }
                
                menuborder.Height += menuEntry.GetHeight(this);
            }

            menuborder.Width += 96;
            menuborder.Height += 8;
            
            // A copy shifted 40 right and 48 down, drawn first in translucent black as a shadow
            // behind the gradient panel.
            Rectangle stencil = new Rectangle(menuborder.X + 40, menuborder.Y + 48, menuborder.Width, menuborder.Height);
            
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture,
                stencil,
                new Color(0, 0, 0, 64));

            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture,
               menuborder,
                Color.White);


            // Draw each menu entry in turn.
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                bool isSelected = IsActive && (i == SelectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);
                position.Y += menuEntry.GetHeight(this);
            }

            // The score panel starts at (600, 200) and slides the opposite way to the menu by the
            // same offset.
            position = new Vector2(600, 200);

            // Slide the menu off the screen when active, on when inactive.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;
            foreach (Player p in this.ScreenManager.game.playerList)
            {
                if(p.IsReady)
                {
                    ScoreInfo s = p.Score;
                    
                    // Each line is drawn twice: in black 2 pixels down and right as a shadow, then
                    // in white on top.
                    spriteBatch.DrawString(font,p.Gamertag,position+new Vector2(2,2),Color.Black);
                    spriteBatch.DrawString(font,p.Gamertag,position,Color.White);
                    // Lines within one player's block are half a line apart, the score lines are
                    // indented 50 pixels from the gamertag, and a full line separates one player's
                    // block from the next.
                    position.Y += font.LineSpacing/2;
                    string score = "Score: "+s.score;
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y)+new Vector2(2,2),Color.Black);
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y),Color.White);
                    position.Y += font.LineSpacing/2;
                    // Example: levels 3 shows "Levels beaten: 3 * 1000 = 3000"; with score 2500
                    // the next line shows Final Score: 5500.
                    score = "Levels beaten: "+s.levels+" * 1000 = "+s.levels*1000;
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y)+new Vector2(2,2),Color.Black);
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y),Color.White);
                    position.Y += font.LineSpacing/2;
                    score = "Final Score: "+(s.score+s.levels*1000);
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y)+new Vector2(2,2),Color.Black);
                    spriteBatch.DrawString(font,score,new Vector2(position.X+50,position.Y),Color.White);
                    position.Y += font.LineSpacing;

                }
            }
           {
            Vector2 titlePosition = new Vector2(533, 80);
            // Grey title whose alpha follows TransitionAlpha, so it fades with the transition; it
            // also rises by the offset times 100 pixels.
            Color titleColor = new Color(192, 192, 192, (int)TransitionAlpha);

            titlePosition.Y -= transitionOffset * 100;
                
            spriteBatch.Draw(titleTexture, titlePosition, titleColor);
                
            spriteBatch.End();

           }
    
        }

        #endregion
    }
    /// <summary>
    /// Per-player tallies read by the game over screen: the raw score, and the number of levels
    /// beaten, each worth 1000 there.
    /// </summary>
    public class ScoreInfo
    {
        public int score;
        public int levels;
    }
}
