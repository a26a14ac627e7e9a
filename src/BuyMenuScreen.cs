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
    /// The screen shown when the trial is over.
    /// </summary>
    class BuyMenuScreen : MenuScreen
    {
        MenuEntry buyMenuEntry = new MenuEntry(Resources.BuyGame);
        MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);
        MenuEntry quitGameMenuEntry = new MenuEntry(Resources.QuitGame);
        MenuEntry lobbyMenuEntry = new MenuEntry(Resources.ReturnToLobby);
        MenuEntry leaveSessionMenuEntry;

        Texture2D titleTexture;

        NetworkSession networkSession;
        /// <summary>
        /// Constructor.
        /// </summary>
        public BuyMenuScreen(NetworkSession networkSession)
            : base(Resources.TrialOver)
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            this.networkSession = networkSession;
            IsPopup = true;

            // Create our menu entries.

            if (Guide.IsTrialMode)
            {
                buyMenuEntry.Selected += BuyMenuEntrySelected;
                buyMenuEntry.Selected += OnCancel;
                MenuEntries.Add(buyMenuEntry);
            }
            else
            {
                resumeGameMenuEntry.Selected += OnCancel;
                MenuEntries.Add(resumeGameMenuEntry);
            }

            // Add entries to the menu.
            if (networkSession == null)
            {
                // If we are not in a network session, Quit option appears on the pause screen.

                    quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                    MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                lobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                MenuEntries.Add(lobbyMenuEntry);
                string leaveSessionMenuEntryText =
                    networkSession.IsHost ?
                    Resources.EndSession : Resources.LeaveSession;

                leaveSessionMenuEntry = new MenuEntry(leaveSessionMenuEntryText);
                leaveSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(leaveSessionMenuEntry);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            ContentManager content = ScreenManager.Game.Content;
            titleTexture = content.Load<Texture2D>(@"sprites/ui/title_trialover");
        }

        #region Handle Input

        /// <summary>
        /// Event handler for when the Buy Game menu entry is selected.
        /// </summary>
        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Gamer.SignedInGamers[e.PlayerIndex] != null &&
                Gamer.SignedInGamers[e.PlayerIndex].Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                MessageBoxScreen messageBox =
                    new MessageBoxScreen(Resources.NotPrivilegedToBuy, false);
                ScreenManager.AddScreen(messageBox, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(Resources.ConfirmQuitGame);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                                                           new MainMenuScreen());
        }

        /// <summary>
        /// Event handler for when the Return to Lobby menu entry is selected.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // if the game is actually in progress, ends it
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                networkSession.EndGame();
            }
        }

        /// <summary>
        /// Event handler for when the Leave Session menu entry is selected.
        /// </summary>
        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }
        #endregion

        #region Draw


        /// <summary>
        /// Draws the trial over screen. This darkens down the gameplay screen
        /// that is underneath us, then draws the menu and the title.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150, 150);

            // Slide the menu onto the screen when active, off when inactive.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;


            spriteBatch.Begin();
            
            Rectangle menuborder = new Rectangle((int)position.X - 16, (int)position.Y - 32, 0, 0);
            
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];
                
                if (font.MeasureString(menuEntry.Text).X > menuborder.Width) 
                { menuborder.Width = (int)font.MeasureString(menuEntry.Text).X; }
                menuborder.Height = menuborder.Height + menuEntry.GetHeight(this);
            }
            
            menuborder.Width = menuborder.Width + 64;
            menuborder.Height = menuborder.Height + 8;
            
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

 
       Vector2 position2 = new Vector2(640, 144);
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);
            
            position2.Y -= transitionOffset * 100;
            
            spriteBatch.Draw(titleTexture, position2, titleColor);
            
            spriteBatch.End();

        }
        #endregion
    }
}
