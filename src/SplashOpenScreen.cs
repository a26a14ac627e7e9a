/*
 * Plays a short intro cutscene as a popup screen and then starts gameplay through LoadingScreen.
 * On each update the hero walks right, plays a jingle, turns back at a fixed point and walks left,
 * while the baddy walks left from off to the right. Draw renders the scene from the positions,
 * directions and animation frames that Update keeps. HandleInput lets a connected gamepad skip the
 * scene, but only after every checked button has first been seen released. LoadContent must fill
 * the sprite arrays before Update or Draw run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Calvolor
{
    internal class SplashOpenScreen : GameScreen
    {
        /// <summary>
        /// A private ContentManager, so UnloadContent frees only what this screen loaded and not
        /// the shared Game.Content.
        /// </summary>
        ContentManager content;

        SpriteFont gameFont;

        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;

        Random rnd;

        /// <summary>
        /// Each walk cycle has four entries, and entries 0 and 2 share a texture, so the stride
        /// plays frames 0-1-0-2.
        /// </summary>
        Texture2D[] heroRight;
        Texture2D[] heroLeft;
        Texture2D[] heroOverRight;
        Texture2D[] heroOverLeft;
        Texture2D[] baddyRight;
        Texture2D[] baddyLeft;

        /// <summary>
        /// Positions are pixel offsets added to a fixed x of 320 in Draw, so the baddy's start of
        /// 1360 is drawn at x 1680.
        /// </summary>
        float heroPos;
        float heroFrame;
        float heroDir; // 4 or -4;

        float baddyPos;
        float baddyFrame;
        float baddyDir; // 3 or -3;

        SoundEffect sfxBaddy;
        SoundEffect sfxJingle;

        /// <summary>
        /// Latches so the jingle plays once, because heroPos stays at or above 680 for several
        /// updates.
        /// </summary>
        bool bJinglePlayed;
        /// <summary>
        /// Latches once a frame is seen with no pad buttons held, so a button still down from the
        /// previous screen does not skip the scene at once.
        /// </summary>
        bool bAllUnpressed;

        /// <summary>
        /// Tint for the hero overlay sprites; its eight entries match the 0 to 7 range of
        /// rnd.Next(8).
        /// </summary>
        Color[] colorTable = new Color[]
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
        /// -1 means no tint has been picked yet; Update or Draw picks one, whichever runs first.
        /// </summary>
        int colorIndex = -1;

        public SplashOpenScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
            heroPos = 0f;
            heroFrame = 0f;
            heroDir = 4f;
            baddyPos = 1360f;
            baddyFrame = 0f;
            baddyDir = -3f;
            rnd = new Random();
        }


        public override void LoadContent()
        {
            // Created only once, so a repeated LoadContent call reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            sfxBaddy = content.Load<SoundEffect>("sfx/mummy");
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
            baddyLeft[0] = content.Load<Texture2D>("sprites/mummy/baddy_w0");
            baddyLeft[1] = content.Load<Texture2D>("sprites/mummy/baddy_w1");
            baddyLeft[2] = content.Load<Texture2D>("sprites/mummy/baddy_w0");
            baddyLeft[3] = content.Load<Texture2D>("sprites/mummy/baddy_w2");

            baddyRight = new Texture2D[4];
            baddyRight[0] = content.Load<Texture2D>("sprites/mummy/baddy_e0");
            baddyRight[1] = content.Load<Texture2D>("sprites/mummy/baddy_e1");
            baddyRight[2] = content.Load<Texture2D>("sprites/mummy/baddy_e0");
            baddyRight[3] = content.Load<Texture2D>("sprites/mummy/baddy_e2");

        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Predicate that is true only for HighscoreComponent instances among game components.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Freezes the animation while the system guide is open.
            if (!Guide.IsVisible)
            {
                // The baddy moves 3 px per update from 1360 and passes -64 after 475 updates (1360
                // - 1425 = -65), which ends the scene.
                if (baddyPos <= -64)
                {
                    ScreenManager.gameOn = true;
                    LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(null));
                }
                else
                {
                    if (colorIndex == -1)
                        colorIndex = rnd.Next(8);

                    ScreenManager.gameOn = true;
                    // Movement is a fixed amount per update, not per elapsed time: 4 px per update
                    // gives the jingle at update 170 (680 px) and the turn at update 180 (720 px).
                    heroPos += heroDir;
                    if ((heroPos >= 680) && (!bJinglePlayed))
                    {
                        sfxJingle.Play();
                        bJinglePlayed = true;
                    }

                    // After the turn heroPos drops to 716 on the next update, so the baddy sound
                    // plays once and the hero never turns again.
                    if (heroPos >= 720)
                    {
                        heroDir = -4;
                        sfxBaddy.Play();
                    }

                    // 0.005 frames per millisecond is 5 frames per second, about 0.083 per 16.7 ms
                    // update. Wrapping keeps the value in [0, 4) so that (int)heroFrame indexes 0
                    // to 3.
                    heroFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                    while (heroFrame >= 4.0f)
                        heroFrame -= 4.0f;

                    baddyPos += baddyDir;
                    baddyFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                    while (baddyFrame >= 4.0f)
                        baddyFrame -= 4.0f;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            // Stays true unless a connected pad holds Back, Start, A, B, X or Y; disconnected pads
            // are ignored.
            bool bAllPadsUp = true;

            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                GamePadState pad = input.CurrentGamePadStates[((int)p)];

                if (pad.IsConnected)
                {
                    if ((pad.Buttons.Back == ButtonState.Pressed) ||
                        (pad.Buttons.Start == ButtonState.Pressed) ||
                        (pad.Buttons.A == ButtonState.Pressed) ||
                        (pad.Buttons.B == ButtonState.Pressed) ||
                        (pad.Buttons.X == ButtonState.Pressed) ||
                        (pad.Buttons.Y == ButtonState.Pressed))
                        bAllPadsUp = false;
                }
            }

            if ((bAllPadsUp) && (!bAllUnpressed))
                bAllUnpressed = true;

            // A press is acted on only after the release latch is set.
            if ((bAllUnpressed) && (!bAllPadsUp))
            {
                LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(null));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (colorIndex == -1)
                colorIndex = rnd.Next(8);

            // Clears to dark grey before the framed scene is drawn.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(32, 32, 32), 0, 0);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle destRect = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // A centred rectangle of half the viewport size, for example (320, 180, 640, 360) for
            // a 1280x720 viewport; the background is drawn there and the overlay covers the whole
            // screen.
            Rectangle subscreen = new Rectangle(viewport.Width / 4, viewport.Height / 4, viewport.Width / 2, viewport.Height / 2);
            // TransitionAlpha is used as a grey level, so the background and overlay brighten from
            // black as the screen transitions on.
            byte colourComponent = TransitionAlpha;


            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Immediate mode draws in call order, so the background comes first, the sprites next
            // and the overlay last, on top of them.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);

            spriteBatch.Draw(backgroundTexture, subscreen, new Color(colourComponent, colourComponent, colourComponent));

            // The y position and the 64x128 size are fixed; the hero starts drawn at x 320 and
            // turns at x 1040.
            Rectangle spriteRect = new Rectangle(320 + (int)heroPos, 224, 64, 128);

            // The sign of the direction picks the facing sprite set. The base sprite is drawn
            // untinted and the matching overlay frame is drawn over it in the chosen tint.
            if (heroDir < 0f)
            {
                spriteBatch.Draw(heroLeft[(int)heroFrame], spriteRect, Color.White);
                spriteBatch.Draw(heroOverLeft[(int)heroFrame], spriteRect, colorTable[colorIndex]);
            }
            if (heroDir >= 0f)
            {
                spriteBatch.Draw(heroRight[(int)heroFrame], spriteRect, Color.White);
                spriteBatch.Draw(heroOverRight[(int)heroFrame], spriteRect, colorTable[colorIndex]);
            }

            spriteRect = new Rectangle(320 + (int)baddyPos, 224, 64, 128);

            if (baddyDir < 0f)
            {
                spriteBatch.Draw(baddyLeft[(int)baddyFrame], spriteRect, Color.White);
            }
            if (baddyDir >= 0f)
            {
                spriteBatch.Draw(baddyRight[(int)baddyFrame], spriteRect, Color.White);
            }

            spriteBatch.Draw(overlayTexture, destRect, new Color(colourComponent, colourComponent, colourComponent));

            spriteBatch.End();

            // While a transition is running, darkens the whole frame by the inverse of
            // TransitionAlpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


    }
}
