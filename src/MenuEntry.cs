/*
 * Represents one menu line whose selectionFade value ramps toward 1 while selected and toward 0
 * otherwise, at four units per second. Draw multiplies a sine pulse by that fade, so only selected
 * or recently selected entries throb, and fades the text with the owning screen's transition.
 * OnSelectEntry raises Selected for the choosing player, and GetHeight gives the menu one font
 * line per entry for layout.
 */
#region Using Directives

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

#endregion

namespace Calvolor
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// Stores the text for this entry.
        /// </summary>
        string text;

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry( PlayerIndex playerIndex)
        {
            // If no handler is attached, selecting the entry does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // there is no such thing as a selected entry on the pause menu. but, we want
            // the effects to spiral to zero, so we have to move in the right direction no
            // matter what.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // Clamped to 0 to 1. Example: at 60 frames per second each step is about 0.067, so a
            // full fade in or out takes 0.25 s.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        public virtual void Draw(MenuScreen screen, Vector2 position,
                                                 bool isSelected, GameTime gameTime)
        {
            // Goldenrod marks the selected entry; the pulse itself depends only on selectionFade.
            var color = isSelected ? Color.Goldenrod : Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;

            // There is no such thing as a selected menu entry on the pause menu.
            // Instead, we just want the effects to spiral to zero over time.
            // So, we have to move in the right direction no matter what!
            float pulsate = (float)Math.Sin(time * 6) + 1;

            // At full fade the scale swings between 1 and 1.1. At zero fade it stays exactly 1.
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Alpha comes from the owning screen's transition, so entries fade in and out with it.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Draw text, vertically centred around the position that gets passed in.

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // An origin of half the line height (integer division) makes position the text's
            // vertical centre.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            // A black shadow copy offset by (2, 2), fading like the text, is drawn under it.
            spriteBatch.DrawString(font, text, position + new Vector2(2, 2),
                new Color(0, 0, 0, (int)screen.TransitionAlpha), 0, origin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, position,
                color, 0, origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            // One font line per entry, whatever the scale is.
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
