/*
 * Plays a short intro cutscene as a popup screen: a hero walks right across a framed background,
 * turns at a fixed point and walks back, while four snakes slide in from far beyond the right
 * edge. Update moves the sprites and their walk-cycle frames each tick and plays a jingle and a
 * hiss at set hero positions. Draw reads the same fields to place the sprites and tints the hero
 * overlay with one randomly chosen colour. The snakes and the colour are seeded lazily by
 * whichever of Update or Draw first finds colorIndex at -1. Once the first snake passes -128 the
 * screen sets gameOn and starts exiting.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    class SplashSnakeScreen : GameScreen
    {
        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;
        Random rnd;

        /// <summary>
        /// Each walk cycle holds four entries in the order frame 0, 1, 0, 2, so indexing by the
        /// truncated frame counter gives a back-and-forth stride.
        /// </summary>
        Texture2D[] heroRight;
        Texture2D[] heroLeft;
        /// <summary>
        /// Overlay frames match the hero frames one for one and are drawn on top, tinted by
        /// colorTable[colorIndex].
        /// </summary>
        Texture2D[] heroOverRight;
        Texture2D[] heroOverLeft;

        Texture2D[] baddyRight;
        Texture2D[] baddyLeft;

        /// <summary>
        /// heroPos is a pixel offset added to x = 320, heroDir the step added per Update (+4 right,
        /// -4 left), and heroFrame a walk-cycle position from 0 to under 4.
        /// </summary>
        float heroPos;
        float heroFrame;
        float heroDir;

        /// <summary>
        /// One slot per snake, with the same meaning as the hero fields; all three arrays have
        /// length 4 and are indexed together.
        /// </summary>
        float[] baddyPos;
        float[] baddyFrame;
        float[] baddyDir;

        SoundEffect sfxBaddy;
        SoundEffect sfxJingle;

        /// <summary>
        /// Keeps the jingle to one play, since the hero stays at or beyond 680 for several updates.
        /// </summary>
        bool bJinglePlayed;

        /// <summary>
        /// Eight entries, matching rnd.Next(8), which picks an index from 0 to 7.
        /// </summary>
        Color[] colorTable=
        {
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
        /// -1 means the cutscene has not been seeded yet; the first Update or Draw replaces it with
        /// a table index and randomises the snakes.
        /// </summary>
        int colorIndex = -1;

        public SplashSnakeScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // As a popup it does not mark the screens below it as covered in ScreenManager.Update.
            IsPopup = true;

            heroPos = 0;
            heroFrame = 0;
            // Starts walking right at 4 pixels per update.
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
                // A private ContentManager, so UnloadContent releases only this screen's assets.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            sfxBaddy = content.Load<SoundEffect>("sfx/snake");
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
            baddyLeft[0] = content.Load<Texture2D>("sprites/snake/snake_w0");
            baddyLeft[1] = content.Load<Texture2D>("sprites/snake/snake_w1");
            baddyLeft[2] = content.Load<Texture2D>("sprites/snake/snake_w0");
            baddyLeft[3] = content.Load<Texture2D>("sprites/snake/snake_w2");
            baddyRight = new Texture2D[4];
            baddyRight[0] = content.Load<Texture2D>("sprites/snake/snake_e0");
            baddyRight[1] = content.Load<Texture2D>("sprites/snake/snake_e1");
            baddyRight[2] = content.Load<Texture2D>("sprites/snake/snake_e0");
            baddyRight[3] = content.Load<Texture2D>("sprites/snake/snake_e2");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The exit test runs before seeding, and unseeded zero positions are above -128, so
            // they never trigger it. Snake 0 alone ends the scene: starting at 2080 to 2279 and
            // moving 4 to 5.5 pixels left per update, it needs roughly 400 to 600 updates to
            // reach -128.
            if (baddyPos[0] <= -128)
            {
                ScreenManager.gameOn = true;
                IsExiting = true;
            }

            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);
                for (int i = 0; i < 4; i++)
                {
                    // Snakes start 2080 to 2279 pixels right of x = 320, each with a random frame
                    // and a leftward speed between 4 and 5.5 pixels per update.
                    baddyPos[i] = 2080 + rnd.Next(200);
                    baddyFrame[i] = rnd.Next(4);
                    baddyDir[i] = -4-(float)rnd.NextDouble()*1.5f;
                }
            }

            ScreenManager.gameOn = true;

            heroPos += heroDir;
            // From 0 in steps of 4 the hero reaches 680 after 170 updates; the flag stops the
            // jingle from repeating while heroPos stays between 680 and 720.
            if (heroPos >= 680)
            {
                if (!bJinglePlayed)
                {
                    sfxJingle.Play();
                    bJinglePlayed = true;
                }
            }
            // At 720, on update 180, the step turns to -4, so the next update drops heroPos to 716
            // and this branch and its sound run just once.
            if (heroPos >= 720)
            {
                heroDir = -4;
                sfxBaddy.Play();
            }

            // At 0.005 frames per millisecond the cycle runs at five frames a second, about 0.083
            // per 16.7 ms update. The loop wraps the value into 0 to under 4, so (int)heroFrame
            // stays a valid array index.
            heroFrame += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.005f;
            while (heroFrame >= 4)
            {
                heroFrame -= 4;
            }

            for (int i = 0; i < 4; i++)
            {
                // Snake positions move by a fixed amount per update, while their frames advance by
                // elapsed time like the hero's.
                baddyPos[i] += baddyDir[i];
                baddyFrame[i] += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.005f;
                while (baddyFrame[i] >= 4)
                {
                    baddyFrame[i] -= 4;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Same lazy seeding as in Update; it only takes effect if Draw runs before any Update.
            if (colorIndex == -1)
            {
                colorIndex = rnd.Next(8);
                for (int i = 0; i < 4; i++)
                {
                    baddyPos[i] = 2080 + rnd.Next(200);
                    baddyFrame[i] = rnd.Next(4);
                    baddyDir[i] = -4 - (float)rnd.NextDouble() * 1.5f;
                }
            }

            // The background screen should fade into view
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(32, 32, 32), 0, 0);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle sDest = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // fDest is the centred half-size rectangle: on a 1280 by 720 viewport it is 640 by 360
            // at (320, 180).
            Rectangle fDest = new Rectangle(viewport.Width / 4, viewport.Height / 4, viewport.Width / 2, viewport.Height / 2);

            // A grey of alpha in every channel darkens the background and the overlay while the
            // screen transitions.
            byte alpha = TransitionAlpha;

            SpriteBatch s = ScreenManager.SpriteBatch;

            s.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearClamp);
            // Clamp addressing comes with Begin and applies to this batch.

            s.Draw(backgroundTexture, fDest, new Color(alpha, alpha, alpha));

            // The hero is 64 by 128 at y = 224; heroPos 0 puts its left edge at x = 320.
            Rectangle heroDest = new Rectangle(320+(int)heroPos, 224, 64, 128);
            // Exactly one of these two branches runs, choosing the left or the right walk set from
            // the sign of heroDir.
            if (heroDir < 0)
            {
                s.Draw(heroLeft[(int)heroFrame], heroDest, Color.White);
                s.Draw(heroOverLeft[(int)heroFrame], heroDest, colorTable[colorIndex]);
            }
            if (heroDir >= 0)
            {
                s.Draw(heroRight[(int)heroFrame], heroDest, Color.White);
                s.Draw(heroOverRight[(int)heroFrame], heroDest, colorTable[colorIndex]);
            }

            for (int i = 0; i < 4; i++)
            {
                // Snakes reuse heroDest with a 128-pixel width and are drawn from the left-facing
                // set while their step is negative.
                heroDest = new Rectangle(320 + (int)baddyPos[i], 224, 128, 128);
                if (baddyDir[i] < 0)
                {
                    s.Draw(baddyLeft[(int)baddyFrame[i]], heroDest, Color.White);
                }
            }
            
            // The overlay covers the full viewport and is drawn last, so it sits over the hero and
            // the snakes.
            s.Draw(overlayTexture, sDest, new Color(alpha,alpha,alpha));

            s.End();

            // Fade the popup alpha during transitions
            if (TransitionPosition > 0)
            {
                // At TransitionAlpha 255 the fade is 0; as the screen transitions, the fade
                // approaches 255, which is fully black.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}
