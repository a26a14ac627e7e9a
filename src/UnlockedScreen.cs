using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    /// <summary>
    /// The message box displayed for success when unlocking a new item.
    /// </summary>
    class UnlockedScreen : GameScreen
    {
        #region Fields

        int type;
        string message;
        string title;


        #endregion

        #region Events


        /// <summary>
        /// Event raised when the message box has been accepted.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        /// <summary>
        /// Event raised when the message box has been cancelled.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        private Texture2D gradientTexture;
        private Texture2D AButton;
        private Texture2D picture;

        /// <summary>
        /// Constructor picks the title and message for the unlocked item type.
        /// </summary>
        public UnlockedScreen(int t)
        {
            type = t;
            switch (type)
            {
                case (int)World.UnlockTypes.exitUnlocked:
                    title = "Exit Unlocked";
                    message = Resources.UnlockedExit;
                    break;
                case (int)World.UnlockTypes.keyUnlocked:
                    title = "Key Unlocked";
                    message = Resources.UnlockedKey;
                    break;
                case (int)World.UnlockTypes.relicUnlocked:
                    title = "Relic Unlocked";
                    message = Resources.UnlockedRelic;
                    break;
                case (int)World.UnlockTypes.scrollUnlocked:
                    title = "Scroll Unlocked";
                    message = Resources.UnlockedScroll;
                    break;
                case (int)World.UnlockTypes.baddyUnlocked:
                    title = "Guardian Unlocked";
                    message = Resources.UnlockedGuardian;
                    break;
                case (int)World.UnlockTypes.snakeUnlocked:
                    title = "Snake Unlocked";
                    message = Resources.UnlockedSnake;
                    break;
                case (int)World.UnlockTypes.batUnlocked:
                    title = "Bat Unlocked";
                    message = Resources.UnlockedBat;
                    break;
                case (int)World.UnlockTypes.crocUnlocked:
                    title = "Crocodile Unlocked";
                    message = Resources.UnlockedCroc;
                    break;
                case (int)World.UnlockTypes.bikiniUnlocked:
                    title = "Tourist Unlocked";
                    message = Resources.UnlockedBikini;
                    break;
                case (int)World.UnlockTypes.laraUnlocked:
                    title = "Dr Jones Unlocked";
                    message = Resources.UnlockedLara;
                    break;

                default:
                    title = "No title";
                    message = "No message";
                    break;

            }
            // Flag that there is no need for the game to transition
            // off when the unlocked screen is displayed.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent UnlockedScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("gradient");

            AButton = content.Load<Texture2D>("sprites/ui/xboxControllerButtonA");

            switch (type)
            {
                case (int)World.UnlockTypes.exitUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_exit");
                    break;
                case (int)World.UnlockTypes.keyUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_key");
                    break;
                case (int)World.UnlockTypes.relicUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_relic");
                    break;
                case (int)World.UnlockTypes.scrollUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_scroll");
                    break;
                case (int)World.UnlockTypes.baddyUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_guardian");
                    break;
                case (int)World.UnlockTypes.crocUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_croc");
                    break;
                case (int)World.UnlockTypes.batUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_bat");
                    break;
                case (int)World.UnlockTypes.snakeUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_snake");
                    break;
                case (int)World.UnlockTypes.bikiniUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_bikini");
                    break;
                case (int)World.UnlockTypes.laraUnlocked:
                    picture = content.Load<Texture2D>("sprites/ui/unlocked_lara");
                    break;

                default:
                    picture = null;
                    break;
            }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted
            // event, so it can tell which player triggered it.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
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

            // Center the unlocked screen in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 unlockedSize = new Vector2(900, 450);
            Vector2 position = (viewportSize - unlockedSize) / 2;

            Rectangle destinationBG = new Rectangle((int)position.X - 32,
                                                    (int)position.Y - 16,
                                                    (int)unlockedSize.X + 32,
                                                    (int)unlockedSize.Y + 16);
            Rectangle destinationFG = new Rectangle(destinationBG.X + 40,
                                                    destinationBG.Y + 48,
                                                    destinationBG.Width,
                                                    destinationBG.Height);


            Rectangle destinationPic = new Rectangle(destinationBG.X + destinationBG.Width - 32 - 256,
                                                     destinationBG.Y + 64, 256, 256);
            Rectangle destinationPicBack = new Rectangle(destinationPic.X - 4,
                                                         destinationPic.Y - 4, destinationPic.Width + 8, 
                                                         destinationPic.Height + 8);


            Color colour = new Color(255, 255, 255, (int)TransitionAlpha);

            // Draw the background rectangle.

            spriteBatch.Begin();

            spriteBatch.Draw(ScreenManager.blankTexture, destinationFG, new Color(0, 0, 0, 64));

            spriteBatch.Draw(gradientTexture, destinationBG, colour);


            if (picture != null)
            {
                spriteBatch.Draw(ScreenManager.blankTexture, destinationPicBack, new Color(0, 0, 0, (int)TransitionAlpha));
                spriteBatch.Draw(ScreenManager.gradientTexture, destinationPic, new Color(192, 192, 192, (int)TransitionAlpha));
                spriteBatch.Draw(picture, destinationPic, colour);
            }


            // Draw the title text
            spriteBatch.DrawString(font, title, position, colour);


            //Draw the intro text
            position.Y += font.LineSpacing * 2;


            spriteBatch.DrawString(font, message, position, colour);

            // Draw the A button prompt

            spriteBatch.Draw(AButton, position + new Vector2(unlockedSize.X/4*3, unlockedSize.Y) - new Vector2(0, AButton.Height + 16)*2, Color.White);
            spriteBatch.DrawString(font, "OK", position + new Vector2(unlockedSize.X/4*3, unlockedSize.Y) - new Vector2(0, AButton.Height + 16)*2 + new Vector2(96, 32), colour);

            spriteBatch.End();

        }


        #endregion
    }
}
