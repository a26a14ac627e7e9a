/*
 * Plays a short cutscene in two passes. First the hero, wearing a randomly chosen tint, walks left
 * across an interior scene with the mummy behind. Then both reappear from the left walking right,
 * the hero now glowing, while a jingle plays. Update moves both characters a fixed step per call
 * and advances their frames by elapsed time, and Draw reads the same state to pick and place
 * sprites. The sign of each direction field is the scene's phase: negative means the first pass,
 * and non-negative means the return pass.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
	class SplashMummyScrollScreen : GameScreen
	{
        ContentManager content;
        SpriteFont gameFont;
        
        Texture2D backgroundTexture;
        Texture2D foregroundTexture;
        Texture2D overlayTexture;
        
        Random rnd;

        /// <summary>
        /// Each walk array holds four textures with pose 0 repeated at index 2, so frames 0 to 3
        /// play as poses 0, 1, 0, 2; the Over arrays are matching layers drawn on top in the tint
        /// color.
        /// </summary>
        Texture2D[] heroRight;
        Texture2D[] heroLeft;
        Texture2D[] heroOverRight;
        Texture2D[] heroOverLeft;        
        
        Texture2D[] baddyRight;        
        Texture2D[] baddyLeft;
        
        // positions, animation frames and directions of the characters
        float heroPos, heroFrame, heroDir;
        float baddyPos, baddyFrame, baddyDir;
        
        SoundEffect sfxBaddy;
        SoundEffect sfxJingle;
        
        /// <summary>
        /// Without this flag the turnaround would fire again on the following updates, because
        /// right after the reset the hero sits at -500 and the mummy at -100, both still inside the
        /// trigger range.
        /// </summary>
        bool bJinglePlayed;
        
        Texture2D glowTex;
        
        /// <summary>
        /// rnd.Next(8) returns 0 to 7, so an index drawn from it always falls inside these eight
        /// tints.
        /// </summary>
        Color[] colorTable = { Color.Turquoise, Color.Red, Color.Orange, Color.Green, Color.Cyan, Color.Yellow, Color.LimeGreen, Color.Maroon};
        
        /// <summary>
        /// -1 means no tint is chosen yet; Update and Draw both pick one on first call, so it is
        /// set once for the life of the screen.
        /// </summary>
        int colorIndex = -1;
        
        // Create screen, positions, etc.        
        public SplashMummyScrollScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            IsPopup = true;
            
            heroPos = 650;    // initial x position
            heroFrame = 0;   // initial frame
            heroDir = -4;    // hero direction
            
            baddyPos = 700;    // initial x position
            baddyFrame = 0;
            baddyDir = -3;
            
            rnd = new Random();
        }

        // Load graphics, fonts, music and other resources required.
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            sfxBaddy = content.Load<SoundEffect>("sfx/mummy");
            sfxJingle = content.Load<SoundEffect>("sfx/getscroll");
            
            // art
            backgroundTexture = content.Load<Texture2D>("cutscene_bg/cutscene_inside");
            foregroundTexture = content.Load<Texture2D>("blank");
            overlayTexture = content.Load<Texture2D>("cutscene_bg/cutscene_overlay");
            
            glowTex = content.Load<Texture2D>("glow_character");
            
            //
            // hero anims
            //
            heroLeft = new Texture2D[4];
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

            // baddy anims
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

        // Unload graphics, fonts, music and other resources that were loaded by this screen.
        public override void UnloadContent()
        {
            content.Unload();
        }
		
		// Move hero and mummy, animate them and play the sounds.
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // Movement, sounds and the exit check all pause while the Guide overlay is visible, so
            // the scene resumes where it stopped.
            if(!Guide.IsVisible)
            {
                // Allow screen to be dismissed            
                if( heroPos >= 660 )
                {
                    // This exit is reached only on the return pass: starting at -500 and moving +4
                    // per update, the hero reaches 660 after 290 updates, while the first pass
                    // starts at 650 and moves away from it.
                    IsExiting = true;
                    ScreenManager.gameOn = false;
                    return;
                }

                if(colorIndex == -1)
                {
                    colorIndex = rnd.Next(8);
                }
                
                ScreenManager.gameOn = true;

                // The step is fixed per update and not scaled by elapsed time, so walking speed
                // follows the update rate.
                heroPos += heroDir;
                
                // sequential play the sounds
                if(heroPos <= -400 && (baddyPos < -64) && !bJinglePlayed)
                {
                    // This fires on update 263: the hero, at 650 - 4n after its step, first
                    // reaches -402, and the mummy, which is one step behind at 700 - 3(n-1), is
                    // already at -86. Both are then placed off to the left and turned right.
                    sfxJingle.Play();

                    bJinglePlayed = true;

                    heroPos = -500;    // initial x position
                    heroDir = 4;    // hero direction
                    
                    baddyPos = -100;
                    baddyDir = 3;
                }
                
                // Moving from 700 in steps of -3, the mummy lands on 502 and then 499, so this
                // window matches once and the groan plays a single time, only while it walks left.
                if(baddyPos >= 500 && baddyPos <= 502 && baddyDir < 0)
                {
                    sfxBaddy.Play();                     
                }
                

                // At 0.005 frames per millisecond the animation runs at five frames per second,
                // which is about 0.083 of a frame per update at 16.7 ms.
                heroFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * .005);

                // Wrapping keeps the frame below 4 so the int cast in Draw always indexes the
                // four-element arrays; the loop also absorbs a long gap that adds several frames
                // at once.
                while (heroFrame >= 4)    // 4 frames of animation.
                    heroFrame -= 4;

                baddyPos += baddyDir;

                baddyFrame += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * .005);

                while (baddyFrame >= 4)    // 4 frames of animation.
                    baddyFrame -= 4;
            }
        }
        
        public override void Draw(GameTime gameTime)
        {

            // Draw can run before the first Update, and indexing colorTable with -1 would throw,
            // so the tint is chosen here too.
            if(colorIndex == -1)
            {
                colorIndex = rnd.Next(8);
            }
            
            //Clear the screen..
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(32, 32, 32), 0, 0);

            //Gets the viewport data..
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            Rectangle sRect = new Rectangle(viewport.Width / 4, viewport.Height / 4, viewport.Width / 2, viewport.Height / 2);
            
            byte fade = TransitionAlpha;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            // Immediate sorting draws in call order, which the layering relies on: background
            // first, then hero layers and mummy, and the full-screen overlay last, covering both
            // characters.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);

            
            // Background ---------------------------------------------------------------------------
            spriteBatch.Draw(backgroundTexture, sRect, new Color(fade, fade, fade));
            
            // Screen x is 320 plus the position, so the return pass starting at -500 puts the hero
            // at x -180, past the left edge; y and the 64 by 128 size never change.
            Rectangle DestRect = new Rectangle(320 + (int)heroPos, 224, 64, 128);
            
            if(heroDir < 0)
            {                
                spriteBatch.Draw(heroLeft[(int)heroFrame], DestRect, Color.White);
                spriteBatch.Draw(heroOverLeft[(int)heroFrame], DestRect, colorTable[colorIndex]);
            }
            if(heroDir >= 0)
            {
                // The glow is twice the hero's width and shifted 32 pixels left, which centers it
                // behind the sprite; the rectangle is restored before the hero layers are drawn
                // over it.
                DestRect.X -= 32;
                DestRect.Width = 128;
                spriteBatch.Draw(glowTex, DestRect, Color.White);
                DestRect.X += 32;
                DestRect.Width = 64;                
                
                spriteBatch.Draw(heroRight[(int)heroFrame], DestRect, Color.White);
                spriteBatch.Draw(heroOverRight[(int)heroFrame], DestRect, colorTable[colorIndex]);
            }

            DestRect = new Rectangle(320 + (int)baddyPos, 224, 64, 128);

            if(baddyDir < 0)
            {
                spriteBatch.Draw(baddyLeft[(int)baddyFrame], DestRect, Color.White);
            }
            if(baddyDir >= 0)
            {
                spriteBatch.Draw(baddyRight[(int)baddyFrame], DestRect, Color.White);
            }
            
            spriteBatch.Draw(overlayTexture, fullscreen, new Color(fade, fade, fade));
            
            spriteBatch.End();
            
            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
	}
}
