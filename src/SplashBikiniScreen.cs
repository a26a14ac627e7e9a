/*
 * Plays a short cutscene with a desert backdrop in the centre of the viewport. Four walkers start
 * off to the left of the scene, each with a random tint. Every update moves them right by a fixed
 * step and cycles their four animation frames, and a sound plays as each one passes the scene's
 * zero point. Draw gives each walker its random start on the first call, using -1 in baddyColor to
 * mark a walker that has not been set up yet. Once the first walker reaches 550 units, the screen
 * exits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    /// <summary>
    /// A splash cutscene screen: tinted characters walk across a desert scene
    /// in front of a pyramid, after which the screen exits.
    /// </summary>
    class SplashBikiniScreen : GameScreen
    {
        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;

        /// <summary>
        /// One generator serves every random choice in Draw, so walkers created in the same frame
        /// still get different values.
        /// </summary>
        System.Random rnd;

        Texture2D[] heroRight;
        Texture2D[] heroLeft;
        Texture2D[] heroOverRight;
        Texture2D[] heroOverLeft;
        Texture2D[] baddyRight;
        Texture2D[] baddyLeft;
        float heroPos;
        float heroFrame;
        float heroDir;
        float[] baddyPos;
        float[] baddyFrame;
        float[] baddyDir;
        /// <summary>
        /// Holds -1 until the first Draw sets it. After that it is an index into colorTable.
        /// </summary>
        int[] baddyColor;

        /// <summary>
        /// Eight entries, matching the range 0 to 7 of rnd.Next(8) used when walkers are set up.
        /// </summary>
        Color[] colorTable = new Color[]{
            Color.Turquoise, Color.Red, Color.Orange, Color.Green,
            Color.Cyan, Color.Yellow, Color.LimeGreen, Color.Maroon
        };

        int colorIndex = -1;

        SoundEffect sfxBaddy;
        SoundEffect sfxJingle;
        bool bJinglePlayed;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SplashBikiniScreen()
        {
            // A 1.5 second fade in and a 0.5 second fade out; these drive TransitionAlpha, which
            // Draw uses for tinting and for fading to black.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;

            heroPos = 0f;
            heroFrame = 0;
            heroDir = 4f;
            baddyPos = new float[4];
            baddyFrame = new float[4];
            baddyDir = new float[4];
            baddyColor = new int[4];
            // All four walkers move right at 2 units per update. The -1 colour marks them for
            // set-up in the first Draw, and that set-up also replaces the -320 start position
            // given here.
            for (int i = 0; i < 4; ++i)
            {
                baddyPos[i] = -320f;
                baddyDir[i] = 2f;
                baddyColor[i] = -1;
            }

            rnd = new System.Random();
        }



        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            sfxBaddy = content.Load<SoundEffect>("sfx/giggle");
            sfxJingle = content.Load<SoundEffect>("sfx/money_0");

            backgroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_desert");
            foregroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_pyramid");
            overlayTexture = content.Load<Texture2D>("cutscene_bg/cutscene_overlay");

            // The frame order 0, 1, 0, 2 brings the middle pose back between the two stride poses,
            // which gives a four-step walk cycle indexed by the truncated frame counter.
            heroLeft = new Texture2D[4];
            heroLeft[0] = content.Load<Texture2D>("sprites/bikini/bikini_w0");
            heroLeft[1] = content.Load<Texture2D>("sprites/bikini/bikini_w1");
            heroLeft[2] = content.Load<Texture2D>("sprites/bikini/bikini_w0");
            heroLeft[3] = content.Load<Texture2D>("sprites/bikini/bikini_w2");

            heroRight = new Texture2D[4];
            heroRight[0] = content.Load<Texture2D>("sprites/bikini/bikini_e0");
            heroRight[1] = content.Load<Texture2D>("sprites/bikini/bikini_e1");
            heroRight[2] = content.Load<Texture2D>("sprites/bikini/bikini_e0");
            heroRight[3] = content.Load<Texture2D>("sprites/bikini/bikini_e2");

            // The overlay frames follow the same 0, 1, 0, 2 order, so each overlay lines up with
            // its base frame. The overlay is the part that Draw tints.
            heroOverLeft = new Texture2D[4];
            heroOverLeft[0] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            heroOverLeft[1] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w1");
            heroOverLeft[2] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            heroOverLeft[3] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_w2");
            heroOverRight = new Texture2D[4];
            heroOverRight[0] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            heroOverRight[1] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e1");
            heroOverRight[2] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            heroOverRight[3] = content.Load<Texture2D>("sprites/bikini/bikinioverlay_e2");

            // The bat frames alternate 0 and 1 twice, so they fit the same four-slot frame
            // counter.
            baddyLeft = new Texture2D[4];
            baddyLeft[0] = content.Load<Texture2D>("sprites/bat/bat_w0");
            baddyLeft[1] = content.Load<Texture2D>("sprites/bat/bat_w1");
            baddyLeft[2] = content.Load<Texture2D>("sprites/bat/bat_w0");
            baddyLeft[3] = content.Load<Texture2D>("sprites/bat/bat_w1");
            baddyRight = new Texture2D[4];
            baddyRight[0] = content.Load<Texture2D>("sprites/bat/bat_e0");
            baddyRight[1] = content.Load<Texture2D>("sprites/bat/bat_e1");
            baddyRight[2] = content.Load<Texture2D>("sprites/bat/bat_e0");
            baddyRight[3] = content.Load<Texture2D>("sprites/bat/bat_e1");
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Frees everything loaded through this screen's own ContentManager.
            content.Unload();
        }



        /// <summary>
        /// Updates the cutscene: advances the walk animation and positions,
        /// and exits once the first walker has crossed the scene.
        /// </summary>
        public override void Update(GameTime gameTime,
                                                         bool otherScreenHasFocus,
                                                         bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            ScreenManager.gameOn = true;

            // At 0.005 frames per millisecond the animation runs at five frames per second; a 16.7
            // ms update adds about 0.083. The while loop wraps the counter into the range 0 to 4,
            // so it can index the four-slot arrays.
            heroFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            while (heroFrame >= 4f) heroFrame -= 4f;

            for (int i = 0; i < 4; ++i)
            {
                // The position moves a fixed 2 units per update, while the frame counter below is
                // based on elapsed time.
                baddyPos[i]+= baddyDir[i];
                baddyFrame[i] += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                while (baddyFrame[i] >= 4f) baddyFrame[i] -= 4f;

                // The window from 0 to under 2 is as wide as one step, so a walker moving in steps
                // of 2 lands inside it once as it crosses 0. Given Draw's offset, that is screen x
                // 320, and the sound plays then.
                if (baddyPos[i] >= 0f && baddyPos[i] < 2f) sfxBaddy.Play();
            }

            // Only walker 0 ends the scene. For example, a walker starting at -200 needs (550 +
            // 200) / 2 = 375 updates to get there.
            if (baddyPos[0] >= 550f)
            {
                ScreenManager.gameOn = true;
                IsExiting = true;
            }
        }



        /// <summary>
        /// Draws the cutscene screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears the whole target to dark grey, so the area outside the centred backdrop does
            // not keep the previous frame.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               new Color(32, 32, 32), 0, 0);
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0,
                                                 viewport.Width,
                                                 viewport.Height);
            // A centred rectangle of half width and half height; on a 1280x720 viewport this is
            // (320, 180, 640, 360).
            Rectangle screen = new Rectangle(viewport.Width / 4, viewport.Height / 4,
                                                 viewport.Width / 2, viewport.Height / 2);
            byte fade = TransitionAlpha;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Wrap addressing comes with Begin and applies to every draw of this batch.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);
            spriteBatch.Draw(backgroundTexture, screen,
                             new Color(fade, fade, fade));

            Rectangle r = new Rectangle(320 + (int)heroPos, 224, 64, 128);
            for (int i = 0; i < 4; ++i)
            {
                // On the first Draw each walker gets a colour from 0 to 7, a position from -320 to
                // -61 and a starting frame from 0 to 3. The random frames keep the walkers out of
                // step with each other.
                if (baddyColor[i] == -1)
                {
                    baddyColor[i] = rnd.Next(8);
                    baddyPos[i] = -320 + rnd.Next(260);
                    baddyFrame[i] = rnd.Next(4);
                }

                // Each walker is drawn 48x96 at x = 320 + position and y = 252, so a position of
                // -320 puts it at screen x 0.
                r = new Rectangle(320 + (int)baddyPos[i], 252, 48, 96);
                if (baddyDir[i] >= 0f)
                {
                    // The base sprite is drawn in white, then the overlay goes on top, tinted with
                    // the walker's colour, so only the overlay's pixels take the colour.
                    spriteBatch.Draw(heroRight[(int)baddyFrame[i]], r,
                        Color.White);
                    spriteBatch.Draw(heroOverRight[(int)baddyFrame[i]], r,
                        colorTable[baddyColor[i]]);
                }
            }

            // The pyramid is drawn after the walkers, so it covers them where they overlap. The
            // overlay comes last and spans the full viewport.
            spriteBatch.Draw(foregroundTexture, screen,
                             new Color(fade, fade, fade));
            spriteBatch.Draw(overlayTexture, fullscreen,
                             new Color(fade, fade, fade));



            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

    }
}
