/*
 * Plays a short intro cutscene as a popup screen: a hero with a randomly tinted overlay walks
 * right, turns back at a fixed point as a jingle and a bat sound play, and four bats fly in from
 * the right. Update advances positions and animation frames on each call, and Draw renders the
 * scene from those fields. The screen exits once the first bat has moved past the left edge.
 * Assets come from a ContentManager owned by this screen, so UnloadContent releases them without
 * touching the game's shared content.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Calvolor
{
    class SplashBatScreen : GameScreen
    {
        /// <summary>
        /// Created on the first LoadContent and unloaded in UnloadContent, so these assets live
        /// only as long as the screen.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;
        Random rnd;

        /// <summary>
        /// Four-frame walk cycles; indices 0 and 2 load the same texture, so the cycle alternates
        /// that shared frame with the other two.
        /// </summary>
        private Texture2D[] heroRight;
        private Texture2D[] heroLeft;
        private Texture2D[] heroOverRight;
        private Texture2D[] heroOverLeft;
        private Texture2D[] baddyRight;
        private Texture2D[] baddyLeft;

        /// <summary>
        /// Hero x offset in pixels from 320, and its step per Update call; the sign of heroDir also
        /// picks the left- or right-facing sprites.
        /// </summary>
        private float heroPos;
        /// <summary>
        /// Fractional animation frame kept in [0, 4) and truncated to index the four-entry arrays.
        /// </summary>
        private float heroFrame;
        private float heroDir;

        /// <summary>
        /// Parallel arrays for four bats, filled with random values on the first Update or Draw.
        /// </summary>
        private float[] baddyPos;
        private float[] baddyFrame;
        private float[] baddyDir;

        private SoundEffect sfxBaddy;
        private SoundEffect sfxJingle;
        private bool bJinglePlayed;

        /// <summary>
        /// Tints the hero overlay. colorIndex stays -1 until a random entry from 0 to 7 is chosen,
        /// and that -1 also flags the one-time bat setup.
        /// </summary>
        Color[] colorTable = new Color[] { Color.Turquoise, Color.Red, Color.Orange, Color.Green, Color.Cyan, 
                                           Color.Yellow, Color.LimeGreen, Color.Maroon };
        int colorIndex = -1;

        public SplashBatScreen()
        {
            // A 1.5 second fade in; Draw scales the background and overlay brightness, and the
            // black fade, by the transition.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
            heroPos = 0;
            heroFrame = 0;
            heroDir = 4;
            baddyPos = new float[4];
            baddyFrame = new float[4];
            baddyDir = new float[4];

            rnd = new Random();
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            sfxBaddy = content.Load<SoundEffect>("sfx/bat");
            sfxJingle = content.Load<SoundEffect>("sfx/money_0");

            backgroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_inside");
            foregroundTexture = content.Load<Texture2D>("blank");
            overlayTexture = content.Load<Texture2D>("cutscene_bg/cutscene_overlay");
            heroLeft = new Texture2D[4];
            heroLeft[0] = content.Load<Texture2D>("sprites/hero/hero_w0_goblet");
            heroLeft[1] = content.Load<Texture2D>("sprites/hero/hero_w1_goblet");
            heroLeft[2] = content.Load<Texture2D>("sprites/hero/hero_w0_goblet");
            heroLeft[3] = content.Load<Texture2D>("sprites/hero/hero_w2_goblet");
            heroRight = new Texture2D[4];
            heroRight[0] = content.Load<Texture2D>("sprites/hero/hero_e0");
            heroRight[1] = content.Load<Texture2D>("sprites/hero/hero_e1");
            heroRight[2] = content.Load<Texture2D>("sprites/hero/hero_e0");
            heroRight[3] = content.Load<Texture2D>("sprites/hero/hero_e2");
            heroOverLeft = new Texture2D[4];
            heroOverLeft[0] = content.Load<Texture2D>("sprites/hero/overlay_w0");
            heroOverLeft[1] = content.Load<Texture2D>("sprites/hero/overlay_w1");
            heroOverLeft[2] = content.Load<Texture2D>("sprites/hero/overlay_w0");
            heroOverLeft[3] = content.Load<Texture2D>("sprites/hero/overlay_w2");
            heroOverRight = new Texture2D[4];
            heroOverRight[0] = content.Load<Texture2D>("sprites/hero/overlay_e0");
            heroOverRight[1] = content.Load<Texture2D>("sprites/hero/overlay_e1");
            heroOverRight[2] = content.Load<Texture2D>("sprites/hero/overlay_e0");
            heroOverRight[3] = content.Load<Texture2D>("sprites/hero/overlay_e2");
            baddyLeft = new Texture2D[4];
            baddyLeft[0] = content.Load<Texture2D>("sprites/bat/bat_w0_noshadow");
            baddyLeft[1] = content.Load<Texture2D>("sprites/bat/bat_w1_noshadow");
            baddyLeft[2] = content.Load<Texture2D>("sprites/bat/bat_w0_noshadow");
            baddyLeft[3] = content.Load<Texture2D>("sprites/bat/bat_w1_noshadow");
            baddyRight = new Texture2D[4];
            baddyRight[0] = content.Load<Texture2D>("sprites/bat/bat_e0");
            baddyRight[1] = content.Load<Texture2D>("sprites/bat/bat_e1");
            baddyRight[2] = content.Load<Texture2D>("sprites/bat/bat_e0");
            baddyRight[3] = content.Load<Texture2D>("sprites/bat/bat_e1");
        }
        public override void UnloadContent()
        {
            content.Unload();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Exit condition: bat 0 starts between 2080 and 2279 and moves 4 to 5.5 pixels per
            // Update call. For example, starting at 2100 and moving 5 per call, it reaches -128
            // after 446 calls. Movement is per call, not scaled by elapsed time.
            if (baddyPos[0] <= -128)
            {
                ScreenManager.gameOn = true;
                IsExiting = true;
            }

            // Same one-time setup as in Draw, so whichever of Update or Draw runs first fills the
            // bat arrays and colorIndex before Draw indexes colorTable.
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);
                for (int j = 0; j < 4; j++)
                {
                    baddyPos[j] = 2080 + rnd.Next(200);
                    baddyFrame[j] = rnd.Next(4);
                    baddyDir[j] = (-4) - (float)(rnd.NextDouble() * 1.5);
                }
            }
            ScreenManager.gameOn = true;

            heroPos += heroDir;

            // Starting at 0 and moving 4 per call, the hero reaches 680 after 170 calls and 720
            // after 180. The bJinglePlayed flag keeps the jingle to one play.
            if (heroPos >= 680 && !bJinglePlayed)
            {
                sfxJingle.Play();
                bJinglePlayed = true;
            }
            // The reversal drops heroPos to 716 on the next call, so this branch and the bat sound
            // run only once.
            if (heroPos >= 720)
            {
                heroDir = -4;
                sfxBaddy.Play();
            }
            // 0.005 frames per millisecond is 5 frames per second, about 0.083 per 60 Hz update.
            // The loop wraps the value back into [0, 4) so it always indexes the four-frame
            // arrays.
            heroFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);

            while (heroFrame >= 4)
            {
                heroFrame -= 4;
            }

            for (int j = 0; j < 4; j++)
            {
                baddyPos[j] += baddyDir[j];
                baddyFrame[j] += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);

                while (baddyFrame[j] >= 4)
                {
                    baddyFrame[j] -= 4;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);
                for (int j = 0; j < 4; j++)
                {
                    baddyPos[j] = 2080 + rnd.Next(200);
                    baddyFrame[j] = rnd.Next(4);
                    baddyDir[j] = (-4) - (float)(rnd.NextDouble() * 1.5);
                }
            }
            // Clears to dark gray, because the background fills only the centered half-size
            // subscreen rectangle.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               new Color(32, 32, 32), 0, 0);
            // Draw the background rectangle.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreenRectangle = new Rectangle(0, 0,
                                                           viewport.Width, viewport.Height);

            Rectangle subscreen = new Rectangle(viewport.Width / 4, viewport.Height / 4,
                                                           viewport.Width / 2, viewport.Height / 2);

            // Using TransitionAlpha for all three color channels darkens the background and
            // overlay in step with the transition.
            byte fade = TransitionAlpha;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);


            spriteBatch.Draw(backgroundTexture, subscreen,
                             new Color(fade, fade, fade));

            // Hero x is 320 plus heroPos, so the hero starts at 320 and turns around at 1040; y
            // and size are fixed.
            Rectangle heroRectangle = new Rectangle(320 + (int)heroPos, 224, 64, 128);
            if (heroDir < 0)
            {
                spriteBatch.Draw(heroLeft[(int)heroFrame], heroRectangle, Color.White);
                spriteBatch.Draw(heroOverLeft[(int)heroFrame], heroRectangle, colorTable[colorIndex]);
            }
            if (heroDir >= 0)
            {
                spriteBatch.Draw(heroRight[(int)heroFrame], heroRectangle, Color.White);
                spriteBatch.Draw(heroOverRight[(int)heroFrame], heroRectangle, colorTable[colorIndex]);
            }
            for (int j = 0; j < 4; j++)
            {
                heroRectangle = new Rectangle(320 + (int)baddyPos[j], 224, 64, 128);
                // Every bat direction is set between -4 and -5.5, so this branch always draws the
                // left-facing frames.
                if (baddyDir[j] < 0)
                {
                    spriteBatch.Draw(baddyLeft[(int)baddyFrame[j]], heroRectangle, Color.White);
                }
            }
           
            spriteBatch.Draw(overlayTexture, fullscreenRectangle,
                                         new Color(fade, fade, fade));

            spriteBatch.End();

            // While a transition is in progress, fades the finished frame toward black by the
            // inverse of TransitionAlpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

    }
}
