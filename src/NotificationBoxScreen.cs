/*
 * Shows a centred message over the darkened screens beneath it, with an A button picture and "OK"
 * below the text. On menu select it raises Accepted, sets the userWantsToLoad_ flag on the
 * HighscoreComponent and exits. The textures come from the game's shared content, so this screen
 * does no unloading. The usage-text flag only changes how tall the box behind the text is.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    /// <summary>
    /// A popup notification box screen, confirmed with an OK button.
    /// </summary>
    class NotificationBoxScreen : GameScreen
    {
        #region Fields

        string message;

        Texture2D gradientTexture;
        Texture2D AButton;
        Texture2D BButton;

        /// <summary>
        /// Set from includeUsageText. When true, the box is 80 pixels taller (112 instead of 32) so
        /// it encloses the button row.
        /// </summary>
        bool bConfirmCancelMessage;
        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard usage prompt area.
        /// </summary>
        public NotificationBoxScreen(string message)
            : this(message, true)
        {
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// usage prompt area.
        /// </summary>
        public NotificationBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.bConfirmCancelMessage = true;
            }
            else
            {
                this.bConfirmCancelMessage = false;
            }
            this.message = message;

            // As a popup, the screens beneath keep drawing, and Draw darkens them.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent NotificationBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
            AButton = content.Load<Texture2D>("sprites/ui/xboxControllerButtonA");
            BButton = content.Load<Texture2D>("sprites/ui/xboxControllerButtonB");
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting the notification box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // IsMenuSelect reports through playerIndex which player pressed, and that index is
            // passed on to the Accepted handlers.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                // The Accepted handlers run first. Then the highscore component is found among the
                // game's components with the FilterHighscore test and flagged for loading, and
                // only after that does the screen exit.
                var hsc = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components,
                    FilterHighscore) as HighscoreComponent;
                hsc.userWantsToLoad_ = true;
                ExitScreen();
            }
        }
        /// <summary>
        /// The test passed to Find. It matches any component that is a HighscoreComponent, derived
        /// types included.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // At full TransitionAlpha of 255, the darkening below uses 255 * 2 / 3 = 170, so the
            // screens beneath are dimmed but not hidden.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // For example, on a 1280x720 viewport a message measuring 400x30 is placed at (440,
            // 345).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle r;
            // The box pads the text by 32 pixels left and right and 16 above. With the example
            // text this gives (408, 329, 464, 142) when true, and a height of 62 when false.
            if (bConfirmCancelMessage)
            {
                r = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                         (int)textSize.X + 64, (int)textSize.Y + 112);
            }
            else
            {
                r = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                         (int)textSize.X + 64, (int)textSize.Y + 32);

            }

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, r, color);
            spriteBatch.DrawString(font, message, textPosition, color);
            // The button sits at textPosition + (textSize.X / 4 + 192, textSize.Y + 16), which is
            // (732, 391) in the example. It is drawn in plain white, so it does not follow
            // TransitionAlpha, and it is drawn whatever the value of bConfirmCancelMessage.
            spriteBatch.Draw(AButton, textPosition + new Vector2(
                textSize.X / 4, textSize.Y) + new Vector2(192, 16), Color.White);
            // "OK" is placed 96 pixels right of and 16 pixels below the button's corner; in the
            // example that is (828, 407).
            spriteBatch.DrawString(font, "OK", textPosition + new Vector2(
                textSize.X / 4, textSize.Y) + new Vector2(288,32), color);

            spriteBatch.End();
        }


        #endregion
    }
}
