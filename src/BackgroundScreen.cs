/*
 * Draws one image over the whole viewport, behind the menu screens. It loads the image through its
 * own ContentManager in LoadContent and frees it in UnloadContent. Its Update override keeps the
 * base transition logic from treating it as covered, so it stays on while other screens sit above
 * it. During its own transitions the image is darkened toward black rather than made see-through.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        /// <summary>
        /// Created on the first LoadContent and kept after that, so this screen's content can be
        /// unloaded on its own without touching the game's shared content.
        /// </summary>
        ContentManager content;

        Texture2D backgroundTexture;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("background");
        }

        /// <summary>
        /// Unload graphics content for the screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }



        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime,
                                                         bool otherScreenHasFocus,
                                                         bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }



        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0,
                                                 viewport.Width,
                                                 viewport.Height);

            // TransitionAlpha runs from 0 to 255 as the screen transitions on. Putting it in all
            // three colour channels scales the image toward black; at 128, for example, each
            // channel is drawn at about half brightness.
            byte fade = TransitionAlpha;

            // Blending is off because the image covers the whole viewport, so alpha plays no part
            // here.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

            spriteBatch.End();
        }
    }
}
