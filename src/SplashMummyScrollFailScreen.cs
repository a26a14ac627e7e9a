/*
 * Plays a short cutscene that takes no input. The hero walks right with a glow while four mummies
 * cross the room, and a jingle sounds near the turning point. The hero then reverses and walks off
 * left until the screen exits itself. Update moves every position by a fixed amount per call and
 * advances animation frames by elapsed time. Draw mostly reads that state. Both share a one-time
 * setup keyed on colorIndex being -1, so whichever runs first picks the colour and places the
 * mummies.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Calvolor
{
    class SplashMummyScrollFailScreen : GameScreen
    {
        #region fields

        /// <summary>
        /// Owned by this screen, so UnloadContent releases exactly the assets loaded here.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;

        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;

        Random rnd;

        /// <summary>
        /// Each walk cycle has four entries built from three images, with slot 2 repeating slot 0,
        /// so indices 0..3 give a back-and-forth stride. The frame counters stay in [0,4), which
        /// keeps the cast index in range.
        /// </summary>
        Texture2D[] heroRight;
        Texture2D[] heroLeft;
        Texture2D[] heroOverRight;
        Texture2D[] heroOverLeft;
        Texture2D[] baddyRight;
        Texture2D[] baddyLeft;
        /// <summary>
        /// Horizontal offset added to a screen x of 320. heroDir is added once per Update, so speed
        /// follows the update rate, not elapsed time.
        /// </summary>
        float heroPos;
        float heroFrame;
        float heroDir;

        /// <summary>
        /// Per-mummy position, animation phase and signed speed. The sign of baddyDir chooses the
        /// left- or right-facing sprites.
        /// </summary>
        float[] baddyPos;
        float[] baddyFrame;
        float[] baddyDir;
        SoundEffect sfxBaddy;
        SoundEffect sfxJingle;
        /// <summary>
        /// Ensures the jingle plays once, on the outbound walk as heroPos reaches 680.
        /// </summary>
        bool bJinglePlayed;

        Color[] colorTable = new Color[] {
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
        /// -1 means the scene is not yet seeded. Once set to 0..7, it indexes colorTable to tint
        /// the hero's overlay layer, and neither setup block runs again.
        /// </summary>
        int colorIndex = -1;
        Texture2D glowTex;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SplashMummyScrollFailScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            IsPopup = true;

            // Starting at -600 with a step of 4, the hero reaches 680 after 320 updates and
            // exactly 720 after 330.
            heroPos = -600.0f;
            heroFrame = 0.0f;
            heroDir = 4.0f;
            baddyPos = new float[ 4 ];
            baddyFrame = new float[ 4 ];
            baddyDir = new float[ 4 ];

            rnd = new Random();
        }


        /// <summary>
        /// Load graphics content
        /// </summary>
        public override void LoadContent()
        {
            // The ContentManager is created once and reused if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            sfxBaddy = content.Load<SoundEffect>("sfx/mummy");
            sfxJingle = content.Load<SoundEffect>("sfx/usescroll");
            glowTex = content.Load<Texture2D>("glow_character");
            backgroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_inside");
            foregroundTexture = content.Load<Texture2D>("blank");
            overlayTexture = content.Load<Texture2D>("cutscene_bg/cutscene_overlay");
            
            heroLeft = new Texture2D[ 4 ];
            heroLeft[ 0 ] = content.Load<Texture2D>( "sprites/hero/hero_w0" );
            heroLeft[ 1 ] = content.Load<Texture2D>( "sprites/hero/hero_w1" );
            heroLeft[ 2 ] = content.Load<Texture2D>( "sprites/hero/hero_w0" );
            heroLeft[ 3 ] = content.Load<Texture2D>( "sprites/hero/hero_w2" );

            heroRight = new Texture2D[ 4 ];
            heroRight[ 0 ] = content.Load<Texture2D>( "sprites/hero/hero_e0" );
            heroRight[ 1 ] = content.Load<Texture2D>( "sprites/hero/hero_e1" );
            heroRight[ 2 ] = content.Load<Texture2D>( "sprites/hero/hero_e0" );
            heroRight[ 3 ] = content.Load<Texture2D>( "sprites/hero/hero_e2" );

            heroOverLeft = new Texture2D[ 4 ];
            heroOverLeft[0] = content.Load<Texture2D>("sprites/hero/overlay_w0");
            heroOverLeft[1] = content.Load<Texture2D>("sprites/hero/overlay_w1");
            heroOverLeft[2] = content.Load<Texture2D>("sprites/hero/overlay_w0");
            heroOverLeft[3] = content.Load<Texture2D>("sprites/hero/overlay_w2");

            heroOverRight = new Texture2D[ 4 ];
            heroOverRight[0] = content.Load<Texture2D>("sprites/hero/overlay_e0");
            heroOverRight[1] = content.Load<Texture2D>("sprites/hero/overlay_e1");
            heroOverRight[2] = content.Load<Texture2D>("sprites/hero/overlay_e0");
            heroOverRight[3] = content.Load<Texture2D>("sprites/hero/overlay_e2");

            baddyLeft = new Texture2D[ 4 ];
            baddyLeft[ 0 ] = content.Load<Texture2D>( "sprites/mummy/baddy_w0" );
            baddyLeft[ 1 ] = content.Load<Texture2D>( "sprites/mummy/baddy_w1" );
            baddyLeft[ 2 ] = content.Load<Texture2D>( "sprites/mummy/baddy_w0" );
            baddyLeft[ 3 ] = content.Load<Texture2D>( "sprites/mummy/baddy_w2" );

            baddyRight = new Texture2D[ 4 ];
            baddyRight[ 0 ] = content.Load<Texture2D>( "sprites/mummy/baddy_e0" );
            baddyRight[ 1 ] = content.Load<Texture2D>( "sprites/mummy/baddy_e1" );
            baddyRight[ 2 ] = content.Load<Texture2D>( "sprites/mummy/baddy_e0" );
            baddyRight[ 3 ] = content.Load<Texture2D>( "sprites/mummy/baddy_e2" );
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases everything this screen's ContentManager loaded, which covers all of its
            // textures and sounds.
            content.Unload();
        }

        /// <summary>
        /// Updates the state of this uiscreen component.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Uses the position from the previous update. After turning at 720, the hero walks
            // back 1720 units at 4 per update, so the exit comes about 430 updates later. The rest
            // of this update still runs.
            if (heroPos <= -1000.0f)
            {
                ScreenManager.gameOn = true;
                IsExiting = true;
            }

            int i;

            // Runs on the first Update only. Mummy 0 enters from the left at 3 per update. The
            // other three start at 2040..2239 (Next(200) yields 0..199), with a random frame phase
            // and a leftward speed between 3 and 4.5.
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);

                baddyPos[0] = -100.0f;
                baddyDir[0] = 3.0f;
                baddyFrame[0] = 0.0f;
                for (i = 1; i < 4; i++)
                {
                    baddyPos[i] = 2040 + rnd.Next(200);
                    baddyFrame[i] = rnd.Next(4);
                    baddyDir[i] = -3.0f - ((float)rnd.NextDouble() * 1.5f);
                }
            }

            // Set on every update, not only when exiting.
            ScreenManager.gameOn = true;
            heroPos += heroDir;
            if (heroPos >= 680.0f && bJinglePlayed == false)
            {
                sfxJingle.Play();
                bJinglePlayed = true;
            }

            // heroPos lands on 720 exactly, so the reversal and the mummy sound happen on the same
            // update. Afterwards heroPos is 716 and keeps falling, so neither repeats.
            if (heroPos >= 720.0f)
            {
                heroDir = -4.0f;
                sfxBaddy.Play();
            }

            // 0.005 frames per millisecond is one frame per 200 ms, or a full four-frame cycle
            // every 800 ms, whatever the frame rate.
            heroFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            // A loop rather than a single subtraction keeps the value below 4 even after a long
            // stall.
            while (heroFrame >= 4.0f)
            {
                heroFrame -= 4.0f;
            }

            for (i = 0; i < 4; i++)
            {
                // Mummies never turn; each keeps its starting direction for the whole scene.
                baddyPos[i] += baddyDir[i];
                baddyFrame[i] += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                while (baddyFrame[i] >= 4.0f)
                {
                    baddyFrame[i] -= 4.0f;
                }
            }

        }


        /// <summary>
        /// Draws the cutscene.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            int i;

            // Reached only if Draw runs before the first Update has seeded the scene. Here the
            // leftward mummies start at 3640..3839.
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);

                baddyPos[0] = -100.0f;
                baddyDir[0] = 3.0f;
                baddyFrame[0] = 0.0f;
                for (i = 1; i < 4; i++)
                {
                    baddyPos[i] = 3640 + rnd.Next(200);
                    baddyFrame[i] = rnd.Next(4);
                    baddyDir[i] = -3.0f - ((float)rnd.NextDouble() * 1.5f);
                }
            }

            // Clear to dark grey.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(32, 32, 32), 0, 0);

            Viewport screenSize = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, screenSize.Width, screenSize.Height);
            // The background fills the middle of the screen: half the width and height, inset by a
            // quarter on each side.
            Rectangle backRect = new Rectangle(screenSize.Width / 4, screenSize.Height / 4, screenSize.Width / 2, screenSize.Height / 2);
            // The grey tint follows the transition, so the background and overlay fade in and out
            // together.
            byte fade = TransitionAlpha;
            SpriteBatch sb = ScreenManager.SpriteBatch;

            // Wrap addressing comes with Begin and applies to every sprite of this batch.
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);

            sb.Draw(backgroundTexture, backRect, new Color(fade, fade, fade));

            // All figures share one coordinate space: screen x is 320 plus the position, on a
            // fixed row at y 224, sized 64 by 128 pixels.
            Rectangle destRect = new Rectangle(320 + (int)heroPos, 224, 64, 128);
            // Facing follows the sign of heroDir. The plain sprite is drawn first, then the
            // overlay on top, tinted by the colour picked at setup.
            if (heroDir < 0.0f)
            {
                sb.Draw(heroLeft[(int)heroFrame], destRect, Color.White);
                sb.Draw(heroOverLeft[(int)heroFrame], destRect, colorTable[colorIndex]);
            }

            if (heroDir >= 0.0f)
            {
                // Make center-bound
                destRect.X = destRect.X - 32;
                // Widening to 128 while moving X left by 32 centres the glow on the 64-wide
                // sprite. For example, heroPos 0 puts the sprite at 320..384 and the glow at
                // 288..416, both centred on 352. The glow is drawn only while walking right.
                destRect.Width = 128;
                sb.Draw(glowTex, destRect, Color.White);


                // Back to sprite size.
                destRect.X = destRect.X + 32;
                destRect.Width = 64;
                sb.Draw(heroRight[(int)heroFrame], destRect, Color.White);
                sb.Draw(heroOverRight[(int)heroFrame], destRect, colorTable[colorIndex]);
            }

            for (i = 0; i < 4; i++)
            {
                // Mummies are drawn after the hero, so they cover it where they overlap.
                destRect = new Rectangle(320 + (int)baddyPos[i], 224, 64, 128);
                if (baddyDir[i] < 0.0f)
                {
                    sb.Draw(baddyLeft[(int)baddyFrame[i]], destRect, Color.White);
                }

                if (baddyDir[i] >= 0.0f)
                {
                    sb.Draw(baddyRight[(int)baddyFrame[i]], destRect, Color.White);
                }
            }

            // The full-screen overlay is drawn last, so it sits above every sprite.
            sb.Draw(overlayTexture, fullscreen, new Color(fade, fade, fade));
            
            sb.End();

            // During a transition, darkening the back buffer by 255 minus TransitionAlpha also
            // dims the hero and mummies, which were drawn untinted.
            if (TransitionPosition > 0.0f)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}
