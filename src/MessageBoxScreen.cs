#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Calvolor
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;

        // We could just load these directly, but sharing
        // a single copy of the content between multiple screens
        // saves a few textures worth of memory.
        Texture2D gradientTexture;
        Texture2D AButton;
        Texture2D BButton;
        bool bConfirmCancelMessage;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message) : this(message, true) { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                bConfirmCancelMessage = true;
            }
            else
            {
                bConfirmCancelMessage = false;
            }

            this.message = message;
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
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
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Rectangle gradientRectangle;
            if (bConfirmCancelMessage)
            {
                gradientRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                      (int)textSize.X + 64, (int)textSize.Y + 112);
            }
            else
            {
                gradientRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64, (int)textSize.Y + 32);
            }
            Rectangle shadowRectangle = new Rectangle(gradientRectangle.X + 40, gradientRectangle.Y + 48,
                                                     gradientRectangle.Width, gradientRectangle.Height);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();
            // Draw a "shadow" gradient
            spriteBatch.Draw(ScreenManager.blankTexture, shadowRectangle,
                             new Color(0, 0, 0, 64));

            // Draw the message box gradient.
            spriteBatch.Draw(gradientTexture, gradientRectangle,
                                 color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            // Draw the A, B buttons.
            if (bConfirmCancelMessage)
            {
                spriteBatch.Draw(AButton, textPosition + new Vector2(textSize.X / 4, textSize.Y) + new Vector2(0, 16), Color.White);
                spriteBatch.DrawString(font, "OK", textPosition + new Vector2(textSize.X / 4, textSize.Y) + new Vector2(96, 32), color);

                spriteBatch.Draw(BButton, textPosition + new Vector2(textSize.X / 4, textSize.Y) + new Vector2(192, 16), Color.White);
                spriteBatch.DrawString(font, "Cancel", textPosition + new Vector2(textSize.X / 4, textSize.Y) + new Vector2(288, 32), color);
            }

            spriteBatch.End();
        }


        #endregion
    }
}
