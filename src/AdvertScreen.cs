/*
 * Shows a full-screen advert image and waits on the pads: X opens the marketplace for the pressing
 * player, or a message box if that player may not buy; A exits the game; B returns to the main
 * menu through the loading screen. Two release flags gate the input so that an A or B still held
 * from the previous screen does not fire here. The image is loaded in LoadContent and stretched
 * over the viewport in Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Calvolor
{
    class AdvertScreen : MenuScreen
    {
        /// <summary>
        /// Created on the first LoadContent and kept afterwards, so a later LoadContent call reuses
        /// it instead of making another manager.
        /// </summary>
        ContentManager content;
        Texture2D bg;
        /// <summary>
        /// Both start false, so the first frames only watch for A and B to be let go; they become
        /// true together once a frame finds no connected pad holding either button.
        /// </summary>
        bool bAReleased = false;
        bool bBReleased = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AdvertScreen()
            : base("")
        {
        }

        /// <summary>
        /// Loads graphics content for this screen, using a content manager
        /// of its own.
        /// </summary>
        public override void  LoadContent()
        {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                bg = content.Load<Texture2D>(@"buy/buy_me");
        }

        #region Handle Input


        /// <summary>
        /// Event handler for when the Ok button is selected.
        /// </summary>
        void OnNext(object sender, PlayerIndexEventArgs e)
        {
        }

        /// <summary>
        /// Does the same as OnCancel: leaves this screen by loading the background and the main
        /// menu.
        /// </summary>
        void OnReturn(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                               new MainMenuScreen());
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                               new MainMenuScreen());
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                   bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void HandleInput(InputState input)
        {
            if (!bAReleased || !bBReleased)
            {
                // Assumes both buttons are released, then clears the flag for each button a
                // connected pad still holds; e.g. pad one holding B keeps bBReleased false, so
                // neither A nor B is acted on until a later frame finds B up.
                bAReleased = bBReleased = true;
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
                {
                    GamePadState pad = input.CurrentGamePadStates[(int)i];
                    if (pad.IsConnected)
                    {
                        if (pad.Buttons.A == ButtonState.Pressed)
                        {
                            bAReleased = false;
                        }
                        if (pad.Buttons.B == ButtonState.Pressed)
                        {
                            bBReleased = false;
                        }
                    }
                }
            }
            else
            {
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
                {
                    GamePadState pad = input.CurrentGamePadStates[(int)i];
                    if (pad.IsConnected)
                    {
                        if (pad.Buttons.X == ButtonState.Pressed)
                        {
                            // Buying needs a signed-in gamer at this pad index whose privileges
                            // allow purchasing content.
                            if (Gamer.SignedInGamers[i] != null &&
                                Gamer.SignedInGamers[i].Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(i);
                            }
                            else
                            {
                                MessageBoxScreen messageBox =
                                    new MessageBoxScreen(Resources.NotPrivilegedToBuy, false);
                                ScreenManager.AddScreen(messageBox, i);
                            }
                            // Clearing both flags sends the next frames back to waiting for
                            // release, and also skips the A and B checks below for this and later
                            // pads in the same frame.
                            bAReleased = false;
                            bBReleased = false;
                        }
                        if (bAReleased)
                        {
                            if (pad.Buttons.A == ButtonState.Pressed)
                            {
                                // A exits the whole game, not just this screen.
                                ScreenManager.Game.Exit();
                            }
                        }
                        if (bBReleased)
                        {
                            if (pad.Buttons.B == ButtonState.Pressed)
                            {
                                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                                                   new MainMenuScreen());
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Draw


        /// <summary>
        /// Draws the advert screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears to dark grey behind the image; only the target is cleared, so the depth and
            // stencil values passed here have no effect.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, 
                                               new Color(32, 32, 32), 0, 0);
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle r = new Rectangle(0, 0, viewport.Width, viewport.Height);

            SpriteBatch sb = ScreenManager.SpriteBatch;
            // LinearWrap filtering smooths the image as it is scaled to the viewport size.
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);
            
            sb.Draw(bg, r, Color.White);
            
            sb.End();

            // Vignette transition.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion
    }
}
