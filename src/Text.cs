/*
 * Keeps a list of text items and draws them above the rest of the game every frame. A Text
 * registers itself with the manager held in TextManager.Global when it is created and removes
 * itself on Dispose, so a TextManager must exist before any Text is made. Line wrapping is worked
 * out lazily: setting Data clears the cached lines, and the next Draw rebuilds them from the font
 * and the x position. Each line is drawn twice, first as a black shadow and then in its own
 * colour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    public class TextManager : DrawableGameComponent
    {
        /// <summary>
        /// Set by the most recently constructed manager. Text uses it to register and unregister
        /// itself.
        /// </summary>
        public static TextManager Global;

        NetworkStateManagementGame game_;
        List<Text> texts_ = new List<Text>();

        public TextManager(NetworkStateManagementGame g)
            : base(g)
        {
            game_ = g;
            // A high draw order makes this component draw after components with lower values, so
            // the text sits on top.
            DrawOrder = 100000;
            Global = this;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch sb = game_.screenManager.SpriteBatch;
            sb.Begin();

            for (int i = 0, n = texts_.Count; i != n; ++i)
            {
                Text t = texts_[i];
                if (t.Visible)
                {
                    if (t.lines_ == null)
                    {
                        CalculateLines(t);
                    }

                    Vector2 pos = t.Pos;
                    Rectangle r = new Rectangle((int)(pos.X) - 4, (int)(pos.Y), (int)(t.Font.MeasureString(t.Data).X), t.Font.LineSpacing);

                    foreach (string str in t.lines_)
                    {
                        // This is true only when i, the item's index in the list rather than a
                        // line number, is a multiple of 4. For i = 4, 1 * 4 equals 4.0; for i = 5,
                        // 4 differs from 5.0. Items that pass get a translucent grey bar behind
                        // each of their lines.
                        if (i / 4 * 4 == i / 4.0f * 4)
                        {
                            //background for text!
                            r = new Rectangle((int)(pos.X) - 524, (int)(pos.Y) + 8, 600, 30);
                            sb.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, r, new Color(64, 64, 64, 64));
                        }
                        // A black copy drawn 2 pixels right and down gives the shadow behind the
                        // coloured text drawn next.
                        sb.DrawString(t.Font, str, pos + new Vector2(2, 2), Color.Black);
                        sb.DrawString(t.Font, str, pos, t.Color);
                        pos.Y += t.Font.LineSpacing;
                    }
                }
            }
            sb.End();
        }

        void CalculateLines(Text t)
        {
            var lines = new List<string>();
            string text = t.data_;

            // The wrap width is the room left up to x = 1152, but never less than 320. For
            // example, Pos.X = 900 gives 252, which is raised to 320.
            int lineWidth = (int)(1152 - t.Pos.X);
            if (lineWidth < 320) lineWidth = 320;

            while (text != "")
            {
                Vector2 size = t.Font.MeasureString(text);
                if (size.X > lineWidth)
                {
                    // Guesses the split point by proportion. For example, 100 characters measuring
                    // 1280 wide with a width of 500 give 100 * 500 / 1280 = 39 characters. The
                    // guess is then kept between 10 and the text length.
                    int pos = (int)(text.Length * lineWidth / size.X);

                    if (pos < 10) pos = 10;
                    if (pos > text.Length)
                        pos = text.Length;

                    // First moves past the characters that are not letters, stopping at the first
                    // letter.
                    while (pos < text.Length)
                    {
                        if (IsNotLetter(text[pos]))
                            ++pos;
                        else
                            break;
                    }

                    // Then moves past the letters, so the cut falls at the first character after
                    // them that is not a letter. The remaining text goes round the outer loop
                    // again.
                    while (pos < text.Length)
                    {
                        if (IsNotLetter(text[pos]))
                            break;
                        ++pos;
                    }

                    lines.Add(text.Substring(0, pos));
                    text = text.Substring(pos);
                }
                else
                {
                    lines.Add(text);
                    text = "";
                }
            }
            // When Data is empty the loop never runs, so the array is empty and Draw shows nothing
            // for this item.
            t.lines_ = lines.ToArray();
        }

        public void RemoveAllText()
        {
            // Replaces the list rather than clearing it. A later Dispose on an old Text finds
            // nothing to remove, and List.Remove then just returns false.
            texts_ = new List<Text>();
        }

        public static bool IsNotLetter(char ch)
        {
            // Returns true for any character outside A–Z and a–z, such as a space or a digit, and
            // false for letters.
            return (ch < 'A' || (ch > 'Z' && ch < 'a') || ch > 'z');
        }

        public Text NewText(string text, Vector2 pos)
        {
            // Uses white and the screen manager's font as defaults.
            return NewText(text, pos, Color.White, game_.screenManager.Font);
        }
        public Text NewText(string text, Vector2 pos, Color color)
        {
            return NewText(text, pos, color, game_.screenManager.Font);
        }
        public Text NewText(string text, Vector2 pos, Color color, SpriteFont font)
        {
            // The Text constructor registers the new item with Global itself, so the returned Text
            // is drawn without any further call.
            return new Text(text, pos, color, font);
        }
        internal void RemoveText(Text t)
        {
            texts_.Remove(t);
        }
        internal void AddText(Text t)
        {
            texts_.Add(t);
        }
    }



    public class Text : IDisposable
    {
        internal string data_;
        public void Dispose()
        {
            TextManager.Global.RemoveText(this);
        }

        public string Data
        {
            get { return data_; }
            // Clearing lines_ makes the next Draw wrap the new text again.
            set { data_ = value; lines_ = null; }
        }

        internal string[] lines_;

        public Vector2 Pos;
        public Color Color;
        public SpriteFont Font;
        public bool Visible;

        internal Text(string text, Vector2 pos, Color color, SpriteFont font)
        {
            // Registration happens before the fields are set. This works because Draw only reads
            // the item later.
            TextManager.Global.AddText(this);
            Data = text;
            Pos = pos;
            Color = color;
            Font = font;
            Visible = true;
        }
    }
}
