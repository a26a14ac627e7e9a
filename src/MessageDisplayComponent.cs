/*
 * Shows short notices, such as unlocked awards, one after another centred at the top of the
 * screen, each for a few seconds. It draws after the screen manager, so above every screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    public class MessageDisplayComponent : DrawableGameComponent
    {
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(3);

        Queue<string> messages = new Queue<string>();

        /// <summary>
        /// How long the first message in the queue has been shown.
        /// </summary>
        TimeSpan shownTime;

        SpriteBatch spriteBatch;
        SpriteFont font;

        public MessageDisplayComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("gamefont");
        }

        /// <summary>
        /// Queues a message; the parameters fill it as string.Format does.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            messages.Enqueue(string.Format(message, parameters));
        }

        public override void Update(GameTime gameTime)
        {
            if (messages.Count > 0)
            {
                shownTime += gameTime.ElapsedGameTime;

                if (shownTime >= showTime)
                {
                    messages.Dequeue();
                    shownTime = TimeSpan.Zero;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (messages.Count > 0)
            {
                string message = messages.Peek();
                Vector2 position = new Vector2((GraphicsDevice.Viewport.Width -
                                                font.MeasureString(message).X) / 2, 16);

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, position + new Vector2(2, 2), Color.Black);
                spriteBatch.DrawString(font, message, position, Color.White);
                spriteBatch.End();
            }
        }
    }
}
