/*
 * Plays a short cutscene and then hands over to gameplay. LoadContent fills this screen's own
 * content manager. Each Update moves the hero and four chasers by fixed steps per call and
 * advances their flipbook frames by elapsed time. Draw layers the background, the sprites with
 * tinted overlays and a full-screen overlay, with the backdrops dimmed by the transition alpha.
 * Whichever of Update or Draw runs first while colorIndex is -1 randomizes the chasers. The screen
 * exits once the first chaser passes -128.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Calvolor
{
    class SplashBikiniChaseScreen : GameScreen
    {
        #region Variables

        /// <summary>
        /// Created on first load and owned by this screen, so UnloadContent can release everything
        /// loaded here in one call.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture, foregroundTexture, overlayTexture;
        Random rnd;
        /// <summary>
        /// Each array has four frames that are indexed by the truncated frame counter, and each
        /// overlay array must match its body array frame for frame.
        /// </summary>
        Texture2D[] heroRight, heroLeft, heroOverRight, heroOverLeft;
        Texture2D[] baddyRight, baddyLeft, baddyOverRight, baddyOverLeft;
        /// <summary>
        /// heroPos is an x offset added to 320 when drawing, and heroDir is the pixels moved per
        /// Update, with its sign choosing the facing.
        /// </summary>
        float heroPos, heroFrame, heroDir;
        float[] baddyPos, baddyFrame, baddyDir;
        /// <summary>
        /// Indexes into colorTable, so values must stay in 0..7.
        /// </summary>
        int[] baddyColor;
        SoundEffect sfxBaddy, sfxJingle;
        bool bJinglePlayed;

        /// <summary>
        /// Eight entries, matching the rnd.Next(8) calls that pick indexes into it.
        /// </summary>
        Color[] colorTable = {
                                  Color.Turquoise,
                                  Color.Red,
                                  Color.Orange,
                                  Color.Green,
                                  Color.Cyan,
                                  Color.Yellow,
                                  Color.LimeGreen,
                                  Color.Maroon
                              };

        /// <summary>
        /// -1 means the chasers are not yet randomized, and afterwards it holds the hero overlay's
        /// tint index.
        /// </summary>
        int colorIndex = -1;

        #endregion

        #region Initialization


        public SplashBikiniChaseScreen()
        {

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
            heroPos = 0;
            heroFrame = 0;
            // The hero starts at offset 0 walking right at 4 pixels per update.
            heroDir = 4;
            // Every per-chaser loop assumes exactly four entries.
            baddyPos = new float[4];
            baddyFrame = new float[4];
            baddyDir = new float[4];
            baddyColor = new int[4];
            rnd = new Random();
        }

        /// <summary>
        /// Load graphics content for cutscene.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            sfxBaddy = content.Load<SoundEffect>("sfx/giggle");
            sfxJingle = content.Load<SoundEffect>("sfx/money_0");

            backgroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_inside");
            foregroundTexture = content.Load<Texture2D>("blank");
            overlayTexture = content.Load<Texture2D>("cutscene_bg/cutscene_overlay");

            // Sprite
            heroLeft = new Texture2D[4];
            // The order w0, w1, w0, w2 makes a four-step walk in which the middle pose returns
            // between the two strides.
            heroLeft[0] = content.Load<Texture2D>("sprites/hero/hero_w0");
            heroLeft[1] = content.Load<Texture2D>("sprites/hero/hero_w1");
            heroLeft[2] = content.Load<Texture2D>("sprites/hero/hero_w0");
            heroLeft[3] = content.Load<Texture2D>("sprites/hero/hero_w2");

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
            // Chasers have only two poses, so the four-entry cycle simply alternates them.
            baddyLeft[0] = content.Load<Texture2D>("sprites/bikini/bikini_w0");
            baddyLeft[1] = content.Load<Texture2D>("sprites/bikini/bikini_w1");
            baddyLeft[2] = content.Load<Texture2D>("sprites/bikini/bikini_w0");
            baddyLeft[3] = content.Load<Texture2D>("sprites/bikini/bikini_w1");

            baddyRight = new Texture2D[4];
            baddyRight[0] = content.Load<Texture2D>("sprites/bikini/bikini_e0");
            baddyRight[1] = content.Load<Texture2D>("sprites/bikini/bikini_e1");
            baddyRight[2] = content.Load<Texture2D>("sprites/bikini/bikini_e0");
            baddyRight[3] = content.Load<Texture2D>("sprites/bikini/bikini_e1");

            baddyOverLeft = new Texture2D[4];
            baddyOverLeft[0] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            baddyOverLeft[1] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w1");
            baddyOverLeft[2] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            baddyOverLeft[3] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w1");

            baddyOverRight = new Texture2D[4];
            baddyOverRight[0] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            baddyOverRight[1] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e1");
            baddyOverRight[2] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            baddyOverRight[3] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e1");

        }

        #endregion

        #region Unload
        public override void UnloadContent()
        {
            // Releases every texture and sound loaded through this manager.
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates cutscene.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only chaser 0 is tested. At -128 it is drawn at x 192, and the test runs before this
            // call's movement.
            if (baddyPos[0] <= -128 )
            {
                ScreenManager.gameOn = true;
                IsExiting = true;
            }

            if (colorIndex == -1)
            {
                // Next(8) yields 0..7, a valid colorTable index.
                colorIndex = rnd.Next(8);

                for (int i = 0; i < 4; i++)
                {
                    // The start lies in 1640..1839, which is drawn at x 1960..2159. For example, a
                    // start of 1700 at speed 4 reaches -128 after (1700 + 128) / 4 = 457 updates.
                    baddyPos[i] = 1640 + rnd.Next(200);
                    // A random starting frame keeps the chasers from stepping in unison.
                    baddyFrame[i] = rnd.Next(4);
                    // NextDouble is in [0, 1), so the speed falls in (-4.5, -3]. It is always
                    // negative, which Draw needs to show the chaser.
                    baddyDir[i] = -3 - (float)rnd.NextDouble() * 1.5f;
                    baddyColor[i] = rnd.Next(8);
                }
            }

            ScreenManager.gameOn = true;
            // Animate Hero
            heroPos = heroPos + heroDir;
            // Starting at 0 and moving +4, the hero reaches 720 after 180 updates. Nothing sets
            // heroDir positive again, so he then walks left for the rest of the scene.
            if (heroPos >= 720)
            {
                heroDir = -4;
            }

            // The rate is 0.005 frames per millisecond, which is 5 frames a second. At about 16.7
            // ms per update, a full four-frame cycle takes 0.8 s.
            heroFrame = heroFrame + (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            // A loop rather than one subtraction keeps the index in 0..3 even after a long frame
            // adds more than 4.
            while (heroFrame >= 4)
            {
                heroFrame = heroFrame - 4;
            }

            // Animate Baddies
            for (int i = 0; i < 4; i++)
            {
                baddyPos[i] = baddyPos[i] + baddyDir[i];
                baddyFrame[i] = baddyFrame[i] + (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                while (baddyFrame[i] >= 4)
                {
                    baddyFrame[i] = baddyFrame[i] - 4;
                }


                // Each window is 2 pixels wide while a step is 3 to 4.5, so a chaser plays each
                // giggle at most once and may skip it. For example, 603.5 - 3.2 = 600.3 plays, and
                // the next position, 597.1, does not.
                if (baddyPos[i] >= 600 && baddyPos[i] <= 602)
                    sfxBaddy.Play();
                if (baddyPos[i] >= 400 && baddyPos[i] <= 402)
                    sfxBaddy.Play();
                if (baddyPos[i] >= 200 && baddyPos[i] <= 202)
                    sfxBaddy.Play();
            }

        }


        /// <summary>
        /// Draws cutscene
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This repeats Update's setup so that a Draw arriving first never indexes
            // colorTable[-1].
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);

                for (int i = 0; i < 4; i++)
                {
                    baddyPos[i] = 1640 + rnd.Next(200);
                    baddyFrame[i] = rnd.Next(4);
                    baddyDir[i] = -3 - (float)rnd.NextDouble() * 1.5f;
                    baddyColor[i] = rnd.Next(8);
                }
            }

            // Clears only the colour target, to a dark grey.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(32, 32, 32), 0, 0);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // This is a centred half-size rectangle. For example, an 800x600 viewport gives (200,
            // 150, 400, 300).
            Rectangle subscreen = new Rectangle(viewport.Width / 4, viewport.Height / 4, viewport.Width / 2, viewport.Height / 2);

            // The transition alpha is used as a grey level, so the background and overlay darken
            // during transitions while the sprites stay at full brightness.
            byte fade = TransitionAlpha;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Immediate mode draws in call order, so each overlay lands on its body and the final
            // overlay covers everything.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);


            // Draw Background
            spriteBatch.Draw(backgroundTexture, subscreen, new Color(fade, fade, fade));


            // Draw hero sprite
            Rectangle heroRect = new Rectangle(320 + (int)heroPos, 224, 64, 128);

            // The facing depends only on the sign of heroDir. The body is drawn untinted and the
            // overlay tinted, both in the same rectangle.
            if (heroDir < 0)
            {
                spriteBatch.Draw(heroLeft[(int)heroFrame], heroRect, Color.White);
                spriteBatch.Draw(heroOverLeft[(int)heroFrame], heroRect, this.colorTable[this.colorIndex]);
            }
            if (heroDir >= 0)
            {
                spriteBatch.Draw(heroRight[(int)heroFrame], heroRect, Color.White);
                spriteBatch.Draw(heroOverRight[(int)heroFrame], heroRect, this.colorTable[this.colorIndex]);
            }

            // Draw Baddy Sprites
            for (int i = 0; i < 4; i++)
            {
                // The hero rectangle variable is reused for each chaser at the same y and size.
                heroRect = new Rectangle(320 + (int)baddyPos[i], 224, 64, 128);

                // Chasers are drawn only while moving left, which their randomized speed always
                // guarantees.
                if (baddyDir[i] < 0)
                {
                    spriteBatch.Draw(baddyLeft[(int)baddyFrame[i]], heroRect, Color.White);
                    spriteBatch.Draw(baddyOverLeft[(int)baddyFrame[i]], heroRect, this.colorTable[this.baddyColor[i]]);
                }
            }

            // Draw Overlay
            spriteBatch.Draw(overlayTexture, fullscreen, new Color(fade, fade, fade));


            spriteBatch.End();

            // If the screen is in the process of transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion
    }
}
