/*
 * Runs the lobby where up to four local player slots get ready before play. Each frame, Update
 * lets every Player in the game's playerList run its lobby logic. It then recomputes two flags:
 * whether every connected player is ready, and whether nobody is. HandleInput reads those flags. A
 * ready player pressing Start goes straight to the level select screen, or, if some connected
 * players aren't ready, gets a confirmation box whose acceptance does the same; Back on any
 * connected pad returns to the main menu. Draw slides the panels, the roster and the button
 * prompts in and out with the screen transition, and a SignedIn handler adds newly signed-in
 * gamers to the network session.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    /// <summary>
    /// The lobby screen where players ready up before the game begins
    /// </summary>
    class LobbyScreen : GameScreen
    {
        /// <summary>
        /// Session handed in by the creator; here it is used only to add newly signed-in gamers as
        /// local gamers.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// Loaded once in LoadContent from the shared Game content manager and drawn as the lobby
        /// title.
        /// </summary>
        Texture2D titleTexture;
        /// <summary>
        /// Drawn beside a roster row only while that player is ready.
        /// </summary>
        Texture2D isReadyTexture;
        Texture2D hasVoiceTexture;
        Texture2D isTalkingTexture;
        Texture2D voiceMutedTexture;
        /// <summary>
        /// Controller button images drawn beside the Join, Leave, Start and Main Menu labels in
        /// Draw.
        /// </summary>
        Texture2D AButton;
        Texture2D BButton;
        Texture2D StartButton;
        Texture2D BackButton;

        /// <summary>
        /// Copied from the constructor's bMode argument.
        /// </summary>
        bool bTutorialMode = false;

        /// <summary>
        /// Both flags start true and are reset to true at the top of every Update. If no slot is
        /// connected, both stay true, so Start stays blocked because bNobodyReady is true.
        /// </summary>
        bool bNobodyReady = true;
        bool bEveryoneReady = true;

        /// <summary>
        /// Name colours, indexed in DrawGamer by the player's Index. The eight entries cover
        /// indices 0 to 7.
        /// </summary>
        Color[] colorTable = { new Color(153, 241, 153), Color.Red, new Color(92, 123, 244), Color.Yellow, Color.Cyan, Color.Yellow, Color.Lime, Color.Maroon };

        public LobbyScreen(NetworkSession networkSession, bool bMode)
        {
            this.networkSession = networkSession;

            // Half-second slides on and off. Draw turns the resulting TransitionPosition into
            // pixel offsets.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            bTutorialMode = bMode;

            
            // SignedIn is a static event, so any gamer signing in until this screen is unloaded
            // is routed to GamerJoined.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(GamerJoined);
        }


        /// <summary>
        /// Looks up the gamer who just signed in among all signed-in gamers and adds that gamer to
        /// the session as a local gamer.
        /// </summary>
        void GamerJoined(object sender, SignedInEventArgs e)
        {
            // Any exception from the lookup or from AddLocalGamer is swallowed, so a failed add
            // never reaches the event's caller.
            try
            {
                foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                {
                    // Matches by gamertag string rather than by object reference.
                    if (gamer.Gamertag == e.Gamer.Gamertag)
                    {
                        networkSession.AddLocalGamer(gamer);
                    }
                }
            }
            catch
            {
                // IF we're a second player, getting invited, etc - don't have a local gamer to apply it back to!
                // cannot add the gamer to networkSession - it's already active!
            }
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// </summary>
        public override void LoadContent()
        {
            // The shared Game content manager, so the textures below are not released when this
            // screen goes away.
            ContentManager content = ScreenManager.Game.Content;

            titleTexture = content.Load<Texture2D>("sprites/ui/title_lobby");
            isReadyTexture = content.Load<Texture2D>("chat_ready");
            hasVoiceTexture = content.Load<Texture2D>("chat_able");
            isTalkingTexture = content.Load<Texture2D>("chat_talking");
            voiceMutedTexture = content.Load<Texture2D>("chat_mute");

            AButton = content.Load<Texture2D>("sprites/ui/xboxControllerButtonA");
            BButton = content.Load<Texture2D>("sprites/ui/xboxControllerButtonB");
            StartButton = content.Load<Texture2D>("sprites/ui/xboxControllerStart");
            BackButton = content.Load<Texture2D>("sprites/ui/xboxControllerBack");

            // Clear everyone's ready state before the game begins!
            for (int ixPlayer = 0; ixPlayer < 4; ixPlayer++)
            {
                // Assumes playerList holds at least four entries; slots 0 to 3 are hard-coded here
                // and in every loop below.
                ScreenManager.game.playerList[ixPlayer].bReady = false;
            }
        }

        public override void UnloadContent()
        {
            SignedInGamer.SignedIn -= new EventHandler<SignedInEventArgs>(GamerJoined);
        }



        /// <summary>
        /// Updates the lobby screen, tracking which players are ready,
        /// and transitioning to the splash screen if the game gets started.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                             bool coveredByOtherScreen)
        {
            // Both flags are reset before the scan, and each connected player can only clear them.
            // Example: slots 0 and 2 are connected and only 0 is ready, so bEveryoneReady becomes
            // false and bNobodyReady becomes false.
            bEveryoneReady = true;
            bNobodyReady = true;

            // Tell the base-class to update, which will slide us on/off on inactive states.
            // Let it set IsActive based on focus, etc.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int ixPlayer = 0; ixPlayer < 4; ixPlayer++)
            {

                // Every slot's LobbyUpdate runs, connected or not, before its ready state is read
                // for the flags.
                ScreenManager.game.playerList[ixPlayer].LobbyUpdate(gameTime);

                // A connected player who isn't ready blocks the everyone-ready case. Disconnected
                // slots affect neither flag.
                if (ScreenManager.game.playerList[ixPlayer].IsConnected &&
                    !ScreenManager.game.playerList[ixPlayer].IsReady)
                {
                    bEveryoneReady = false;
                }

                if (ScreenManager.game.playerList[ixPlayer].IsConnected &&
                    ScreenManager.game.playerList[ixPlayer].IsReady)
                {
                    bNobodyReady = false;
                }

            }
            
            // Skipped while the screen is already leaving, so the splash load is not started again
            // during the exit slide.
            if (!IsExiting)
            {
                // If the game has started, go to the splash screen.
                if (ScreenManager.gameOn)
                {
                    // When the screen manager's gameOn is set, the lobby hands over to the splash
                    // screen through the loading screen, with no controlling player.
                    LoadingScreen.Load(ScreenManager, true, null, new SplashOpenScreen());
                    return;
                }
            }
        }

        /// <summary>
        /// Enables pressing START when at least one person is ready.
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(InputState input)
        {
            // Pad indices 0 to 3 line up with playerList indices, so pad n's Start counts only if
            // slot n itself is ready.
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
            {
                GamePadState gamePadState = input.CurrentGamePadStates[(int)player];

                // Pads the input state marks as disconnected are skipped entirely, for Start and
                // Back alike.
                if (input.bConnected[(int)player])
                {
                    // Needs at least one connected ready player and also needs the pressing pad's
                    // own slot to be ready.
                    if (gamePadState.Buttons.Start == ButtonState.Pressed && !bNobodyReady && ScreenManager.game.playerList[(int)player].IsReady)
                    {
                        // Example: slots 0 and 1 are connected and only 0 is ready. Pad 0's Start
                        // opens the confirmation box, and pad 1's Start does nothing.
                        if (!bEveryoneReady)
                        {
                            // Not everyone is ready - ask before forcing the start.
                            MessageBoxScreen confirmStartMessageBox =
                                new MessageBoxScreen(Resources.ConfirmForceStartGame);

                            // Accepting the box runs ConfirmStartGameMessageBoxAccepted, which
                            // takes control for the accepting pad and loads level select.
                            confirmStartMessageBox.Accepted +=
                                ConfirmStartGameMessageBoxAccepted;

                            // The box is bound to the pad that pressed Start.
                            ScreenManager.AddScreen(confirmStartMessageBox,
                                                    player);
                        }
                        else
                        {
                            // Everyone is ready!  Load the level select screen,
                            // which will drive us to the game proper.
                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                               new LevelSelectScreen());
                        }
                    }

                    // Anyone can "Back" out of the lobby at any time
                    if (gamePadState.Buttons.Back == ButtonState.Pressed)
                    {
                        // Replaces the lobby with the background screen and the main menu, with no
                        // controlling player.
                        LoadingScreen.Load(ScreenManager, false, null,
                                                   new BackgroundScreen(),
                                                   new MainMenuScreen());
                    }
                }
            }
        }


        /// <summary>
        /// Sets an active gamer's IsReady status. If the gamer is already ready
        /// and is the host, asks to force the start of the game.
        /// </summary>
        /// <param name="gamer">Gamer which has changed his IsReady status.</param>
        private void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            // IF NOT READY WHEN PUSHING A, THEN READY IT UP!
            if (!gamer.IsReady)
            {
                // A first A press marks the gamer ready.
                gamer.IsReady = true;
            }
            else
            {
                // A second A press from the host opens the force-start confirmation; a second
                // press from a non-host does nothing.
                if (gamer.IsHost)
                {
                    MessageBoxScreen confirmStartMessageBox =
                        new MessageBoxScreen(Resources.ConfirmForceStartGame);

                    confirmStartMessageBox.Accepted +=
                        ConfirmStartGameMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmStartMessageBox,
                                            gamer.SignedInGamer.PlayerIndex);
                }
            }
        }


        void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The accepting pad becomes the controlling player before level select loads.
            ControllingPlayer = e.PlayerIndex;
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                            new LevelSelectScreen());
        }


        /// <summary>
        /// If you're Ready, this clears it; otherwise you leave the session.
        /// </summary>
        /// <param name="gamer"></param>
        private void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Pressing B will toggle between being Ready and Leaving the lobby (yourself)
            if (gamer.IsReady)
            {
                // A B press clears ready first, so a ready gamer needs two presses to leave.
                gamer.IsReady = false;
            }
            else
            {
                PlayerIndex player = gamer.SignedInGamer.PlayerIndex;
                // A gamer who isn't ready leaves the session through NetworkSessionComponent,
                // using that gamer's own pad index.
                NetworkSessionComponent.LeaveSession(ScreenManager, player);
            }
        }



        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims whatever is behind the lobby to two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);
            // Squaring eases the slide. Example: at TransitionPosition 0.5 the offset is 0.25, so
            // content sits 64 px left while sliding on, or 192 px right while sliding off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // When fully active, TransitionPosition is 0, so the else branch adds nothing.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 768;

            spriteBatch.Begin();

            // Let's draw a translucent box beneath the boxes
            // Draws a gigantic box for the gamertags
            Rectangle bigRectangle = new Rectangle((int)position.X - 16 + 40+610+50, 380, 352, 176);
            // With position.X at 100, this translucent black fill starts at x = 784 (100 - 16 + 40
            // + 610 + 50).
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, bigRectangle, new Color(0, 0, 0, 64));

            // DRAW OUTLINE
            bigRectangle.X -= 40;
            // The gradient outline uses the same size, shifted 40 left and 48 up from the fill.
            bigRectangle.Y -= 48;
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture, bigRectangle, Color.White);



            // Draws smaller box for lower-middle part below the gamertags

            Rectangle smallRectangle = new Rectangle((int)position.X + 200 - 16 + 40, 580, 712, 96);

            // Lower panel fill, starting at position.X + 224.
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, smallRectangle, new Color(0, 0, 0, 64));

            // DRAW OUTLINE
            smallRectangle.X -= 40;
            smallRectangle.Y -= 48;
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture, smallRectangle, Color.White);



            // Panel height is four font lines plus 32, enough room for the four roster rows.
            Rectangle middleBigRectangle = new Rectangle((int)position.X - 16 + 40, 190, 432, ScreenManager.Font.LineSpacing * 4 + 32);

            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, middleBigRectangle, new Color(0,0,0,64));
            middleBigRectangle.X -= 40;
            middleBigRectangle.Y -= 48;
            spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture, middleBigRectangle, Color.White);



            // Draw the rectangle list - guys 0 through 3.
            int count = 0;
            // Draws one roster row per slot. Rows for disconnected slots are left blank rather
            // than closed up.
            for (int i = 0; i < 4; i++)
            {
                if (ScreenManager.game.playerList[i].IsConnected)
                    DrawGamer(ScreenManager.game.playerList[i], position);

                if (++count == 8)
                {
                    position.X += 433;
                    position.Y = 150;
                }
                else
                {
                    // Every slot advances one font line whether or not it was drawn, so slot n
                    // always sits at y = 150 + n × LineSpacing.
                    position.Y += ScreenManager.Font.LineSpacing;
                }
            }



            // Draws the lobby title
            // The title texture's top-left corner; it slides vertically with the same eased offset
            // as the panels.
            Vector2 titlePosition = new Vector2(640, 80);
            Vector2 textOrigin;
            // The title's alpha follows the transition, so it fades along with the slide.
            Color titleColor = new Color(255,255,255, (int)TransitionAlpha);
            float titleScale = 1.25f;
                
            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y -= transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 768;

                 spriteBatch.Draw(titleTexture, titlePosition, titleColor);

                 string strStart = Resources.Start;
                 // A zero origin makes each label's position its top-left corner.
                 textOrigin = Vector2.Zero;
                 // The Start prompt slides opposite to the panels: right while sliding on, left
                 // while sliding off.
                 Vector2 StartPos =
                 new Vector2(300,
                         540);



                 if (ScreenState == ScreenState.TransitionOn)
                     StartPos.X += transitionOffset * 256;
                 else
                     StartPos.X -= transitionOffset * 768;

                 spriteBatch.Draw(StartButton, StartPos, Color.White);

                 // The label sits 96 px right of and 24 px below the button icon's top-left
                 // corner.
                 StartPos += new Vector2(96, 24);

                 // A black copy offset by (2, 2) is drawn first as a drop shadow under the white
                 // text.
                 spriteBatch.DrawString(font, strStart,
                 StartPos +
                 new Vector2(2, 2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);

                 spriteBatch.DrawString(font, strStart,
                     StartPos, Color.White,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);

                // BACK BUTTON - MAIN MENU
                 string strMainMenu = Resources.MainMenu;
                 textOrigin = Vector2.Zero;
                 // The Main Menu prompt uses the same layout as Start, 380 px further right.
                 StartPos =
                 new Vector2(
                         680,
                         540);



                 if (ScreenState == ScreenState.TransitionOn)
                     StartPos.X += transitionOffset * 256;
                 else
                     StartPos.X -= transitionOffset * 768;

                 spriteBatch.Draw(BackButton, StartPos, Color.White);

                 StartPos += new Vector2(96, 24);

                 spriteBatch.DrawString(font, strMainMenu,
                 StartPos +
                 new Vector2(2, 2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);

                 spriteBatch.DrawString(font, strMainMenu,
                     StartPos, Color.White,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);


                 // BUTTON A - JOIN GAME!
                 string strJoin = Resources.Join;
                 string strLeave = Resources.Leave;
                 textOrigin = Vector2.Zero;

                 // The Join and Leave prompts are stacked 80 px apart and slide vertically instead
                 // of sideways.
                 Vector2 JoinPos =
                 new Vector2(
                         760,
                         340);
                 Vector2 LeavePos =
                 new Vector2(
                         760,
                         420);


                 if (ScreenState == ScreenState.TransitionOn)
                 {
                     JoinPos.Y += transitionOffset * 256;
                     LeavePos.Y += transitionOffset * 256;
                 }
                 else
                 {
                     JoinPos.Y -= transitionOffset * 768;
                     LeavePos.Y -= transitionOffset * 768;
                 }

                 spriteBatch.Draw(AButton, JoinPos, Color.White);
                 JoinPos += new Vector2(96, 8);
                 // Four black copies at the diagonal offsets form an outline before the white text
                 // is drawn on top.
                 spriteBatch.DrawString(font, strJoin,
                 JoinPos +
                 new Vector2(-2, -2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strJoin,
                 JoinPos +
                 new Vector2(2, -2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strJoin,
                 JoinPos +
                 new Vector2(-2, 2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strJoin,
                     JoinPos +
                     new Vector2(2, 2),
                     Color.Black,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);

                 spriteBatch.DrawString(font, strJoin,
                     JoinPos, Color.White,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);


                 // BUTTON B - LEAVE LOBBY

                 spriteBatch.Draw(BButton, LeavePos, Color.White);
                 LeavePos += new Vector2(96, 8);
                 // The Leave label gets the same four-copy black outline as Join.
                 spriteBatch.DrawString(font, strLeave,
                 LeavePos +
                 new Vector2(-2, -2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strLeave,
                 LeavePos +
                 new Vector2(2, -2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strLeave,
                 LeavePos +
                 new Vector2(-2, 2),
                 Color.Black,
                 0, textOrigin, titleScale, SpriteEffects.None, 0);
                 spriteBatch.DrawString(font, strLeave,
                     LeavePos +
                     new Vector2(2, 2),
                     Color.Black,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);

                 spriteBatch.DrawString(font, strLeave,
                     LeavePos, Color.White,
                     0, textOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws one roster row: a ready icon 12 px below the row position when ready, then the
        /// gamertag 68 px to the right with a shadow.
        /// </summary>
        void DrawGamer(Player gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 isReadyOffset = new Vector2(34, 0);
            Vector2 voiceIconOffset = new Vector2(0, 12);
            Vector2 cursor = position + voiceIconOffset;

            // Here is the user Ready Indicator
            if (gamer.IsReady)
            {
                spriteBatch.Draw(isReadyTexture, cursor,
                    FadeAlphaDuringTransition(Color.Lime));
            }

            // Now advance, so we can draw the other objects
            cursor += isReadyOffset;

            string gamerTag = gamer.Gamertag;
            // Throws if the player's Index falls outside the colour table's 0 to 7 range.
            Color textColor = colorTable[(int)gamer.Index];

            // isReadyOffset * 2 is (68, 0), which leaves room for the icon column.
            spriteBatch.DrawString(font, gamerTag, position + isReadyOffset * 2 +
                new Vector2(2, 2), FadeAlphaDuringTransition(Color.Black));
            spriteBatch.DrawString(font, gamerTag, position + isReadyOffset * 2,
                FadeAlphaDuringTransition(textColor));
        }

        void DrawSignIn(Vector2 position)
        {
        }


        Color FadeAlphaDuringTransition(Color color)
        {
            // Keeps the RGB values and swaps in the screen's TransitionAlpha, so the element fades
            // with the screen.
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }
    }
}
