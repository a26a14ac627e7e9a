/*
 * Shows a menu with one entry per signed-in player plus Back, and beside it the award list for the
 * player whose row is highlighted, with locked awards drawn in dark grey. The constructor builds
 * the entries and sets currentIndex. LoadContent finds the awards and highscore components among
 * the game's components and has the awards component load progress from the highscore component's
 * storage. Selecting a player entry resets the scroll and moves currentIndex, HandleInput shifts
 * firstAward with the right thumbstick, and Draw clamps firstAward before drawing up to five
 * awards from it. Back or cancel loads the main menu behind a loading screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Calvolor
{
    class AwardsScreen : MenuScreen
    {
        // Additional member variables.
        int firstAward = 0;//index of first displayed award
        /// <summary>
        /// Drawn as a 32 by 32 marker to the left of the menu row whose slot in indices equals
        /// currentIndex.
        /// </summary>
        Texture2D highlightTexture;

        Texture2D titleTexture;

        Texture2D rightStickTexture;  // show right stick on the screen
        Texture2D upArrowTexture;     // show up arrow on the screen
        Texture2D downArrowTexture;   // show down arrow on the screen

        /// <summary>
        /// Latch so that one push of the right stick scrolls by exactly one award; HandleInput
        /// clears it only once the stick comes back near centre.
        /// </summary>
        bool bMoved = false;
        
        /// <summary>
        /// Both are looked up once, in the first LoadContent, and kept for later loads.
        /// </summary>
        AwardsComponent ac;
        HighscoreComponent hsc;

        int[] indices;//Store index of the four players
        /// <summary>
        /// Stays -1 while the constructor counts signed-in players. Afterwards it is the playerList
        /// index whose gamertag decides which awards show as unlocked, and the row holding that
        /// slot in indices gets the highlight texture; at -1 Draw skips the award list.
        /// </summary>
        int currentIndex = -1;

        // Constructor to store the default entities.
        public AwardsScreen(ScreenManager s) : base(Resources.Awards)
        {
            // One slot per possible signed-in player, filled in menu order.
            indices = new int[4];
            // Stays -1 when no player is signed in.
            int firstIndex = -1;

            MenuEntry[] playerAwards = new MenuEntry[4];
            for (int i = 0; i < 4; ++i)
            {

                // Slots that are not signed in add no entry, so the player entries sit next to
                // each other in the menu.
                if (s.game.playerList[i].IsSignedIn)
                {
                    // Records the slot of the first signed-in player, before currentIndex moves
                    // off -1.
                    if (currentIndex == -1)
                        firstIndex = i;
                    // currentIndex counts signed-in players so far, starting at 0, so it equals
                    // the new entry's position in the menu; with slots 0 and 2 signed in, their
                    // entries get positions 0 and 1.
                    currentIndex++;

                    playerAwards[currentIndex] = new MenuEntry(s.game.playerList[i].Gamertag);
                    
                    // Each case stores the player's slot at the entry's position in indices, and
                    // hooks a handler. The default case cannot be reached because there are at
                    // most four players.
                    switch (currentIndex)
                    {
                        case 0:
                            indices[currentIndex] = i;
                            playerAwards[currentIndex].Selected += Player1MenuEntrySelected;
                            break;
                        case 1:
                            indices[currentIndex] = i;
                            playerAwards[currentIndex].Selected += Player2MenuEntrySelected;
                            break;
                        case 2:
                            indices[currentIndex] = i;
                            playerAwards[currentIndex].Selected += Player3MenuEntrySelected;
                            break;
                        case 3:
                            indices[currentIndex] = i;
                            playerAwards[currentIndex].Selected += Player4MenuEntrySelected;
                            break;
                        default:
                            break;
                    }
                    MenuEntries.Add(playerAwards[currentIndex]);

                }
            }
            // Add to the default entities.
            MenuEntry back = new MenuEntry(Resources.Back);
            // After the loop currentIndex becomes the slot of the first signed-in player; with
            // slots 1 and 3 signed in it is 1, and with nobody signed in it is -1.
            currentIndex = firstIndex;
            // Choosing Back runs the same path as cancelling.
            back.Selected += OnCancel;
            MenuEntries.Add(back);
        }

        // Additional Load functions
        public override void LoadContent()
        {
            // The base menu content is loaded before this screen's own textures.
            base.LoadContent();
            
            // Add in the additional Texture2Ds.
            ContentManager content = ScreenManager.Game.Content;
            highlightTexture = content.Load<Texture2D>("highlight");
            titleTexture = content.Load<Texture2D>("sprites/ui/title_awards");
            upArrowTexture = content.Load<Texture2D>("sprites/ui/uparrow");
            downArrowTexture = content.Load<Texture2D>("sprites/ui/downarrow");
            rightStickTexture = content.Load<Texture2D>("sprites/ui/xboxControllerRightThumbstick");

            // Load the awards.
            if (ac == null)
            {
                // Find is given a predicate that accepts only the wanted component type, and the
                // result is cast with as, so any other result becomes null.
                ac = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
                hsc = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterHighscore) as HighscoreComponent;
            }

            // Connect to the prior storage device, if possible.
            if (hsc.Storage == null || hsc.Storage.IsConnected == false)
            {
                // Raises the highscore component's userWantsToLoad_ flag when there is no storage
                // or it is disconnected. The award load below still runs with whatever Storage
                // holds.
                hsc.userWantsToLoad_ = true;
            }
            // The awards component is handed the same storage the highscores use before it reads
            // the awards file.
            ac.storage_ = hsc.Storage;
            ac.LoadAwardProgress("relicraider_awards");
        }

        /// <summary>
        /// Resets the award scroll and sets currentIndex from indices at the selected row, so
        /// currentIndex becomes the slot of the selected player.
        /// </summary>
        void Player1MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            firstAward = 0;
            currentIndex = indices[SelectedEntry];
        }

        /// <summary>
        /// Same steps as Player1MenuEntrySelected, for the second entry.
        /// </summary>
        void Player2MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            firstAward = 0;
            currentIndex = indices[SelectedEntry];
        }

        /// <summary>
        /// Same steps as Player1MenuEntrySelected, for the third entry.
        /// </summary>
        void Player3MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            firstAward = 0;
            currentIndex = indices[SelectedEntry];
        }

        /// <summary>
        /// Same steps as Player1MenuEntrySelected, for the fourth entry.
        /// </summary>
        void Player4MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            firstAward = 0;
            currentIndex = indices[SelectedEntry];
        }

        // Additional OnCancel function to return to the Main Menu.
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Instead of only closing this screen, cancelling loads a new background and main menu
            // through the loading screen.
            LoadingScreen.Load(ScreenManager, false, null,
                               new BackgroundScreen(),
                               new MainMenuScreen());

        }

        /// <summary>
        /// Predicate handed to Find in LoadContent to pick out the highscore component.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        /// <summary>
        /// Predicate handed to Find in LoadContent to pick out the awards component.
        /// </summary>
        protected static bool FilterAwards(IGameComponent gc)
        {
            return gc is AwardsComponent;
        }

        // Draw routine which magically displays everything
        public override void Draw(GameTime gameTime)
        {
            // make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Anchor of the menu column before the transition shift.
            Vector2 position = new Vector2(150, 150);

            // Squaring the transition position eases the slide; at position 0.5 the offset factor
            // is 0.25, which is 64 pixels while coming on.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // An entering screen slides in from up to 256 pixels to the left, and a leaving one
            // slides out up to 512 pixels to the right.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            //draw menu entries
            // Make the main spritebatch call.
            spriteBatch.Begin();

            // Each box in turn: the menu panel, the selected player's marker, the award icons and the
            // stick and arrow pictures
            Rectangle rect = new Rectangle();
            {
                // The first pass sizes the menu box from the widest entry text and the summed
                // entry heights. For example, a widest text of 200 and three entries 40 high give
                // 264 by 128 after the padding below.
                rect = new Rectangle((int)position.X - 16, (int)position.Y - 32, 0, 0);
                for (int i = 0; i < MenuEntries.Count; ++i)
                {
                    MenuEntry entry = MenuEntries[i];

                    if (font.MeasureString(entry.Text).X > rect.Width)
                        rect.Width = (int)font.MeasureString(entry.Text).X;
                    rect.Height += entry.GetHeight(this);
                }

                rect.Width += 64;
                rect.Height += 8;

                // A translucent black board, offset 40 right and 48 down, is drawn before the
                // gradient box so that it sits behind it.
                Rectangle backBoard = new Rectangle(rect.X + 40, rect.Y + 48, rect.Width, rect.Height);
                spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, backBoard, new Color(0, 0, 0, 64));
                spriteBatch.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture, rect, Color.White);
            }

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // The same rectangle is reused as the 32 by 32 marker square left of each row.
                rect.X = (int)position.X - 48;
                rect.Y = (int)position.Y - 18;
                rect.Width = 32;
                rect.Height = 32;

                // isSelected drives the entry's own cursor highlight, which is separate from the
                // texture marker on the row of currentIndex that shows whose awards are listed.
                bool isSelected = IsActive && (i == SelectedEntry);

                if (i < MenuEntries.Count - 1 && indices[i] == currentIndex)
                    spriteBatch.Draw(highlightTexture, rect, Color.White);
                menuEntry.Draw(this, position, isSelected, gameTime);
                // Rows are stacked by each entry's own height.
                position.Y += menuEntry.GetHeight(this);
            }

            // The award column starts at (640, 200).
            position = new Vector2(640, 200);
            // firstAward is clamped here because HandleInput changes it without bounds; with 12
            // awards it stays within 0 to 11.
            if (firstAward < 0)
                firstAward = 0;
            if (firstAward >= ac.Awards.Count)
                firstAward = ac.Awards.Count - 1;

            //Draw awards
            if (currentIndex != -1)
            {
                // At most five awards are drawn from firstAward on; firstAward 9 with 12 awards
                // draws awards 9, 10 and 11.
                for (int i = firstAward; i < ac.Awards.Count && i < firstAward + 5; ++i)
                {
                    rect.X = (int)position.X;
                    rect.Y = (int)position.Y;
                    rect.Width = 64;
                    rect.Height = 64;

                    // Unlock state is checked against the gamertag of playerList[currentIndex].
                    if (ac.IsAwardUnlocked(ac.Awards[i], this.ScreenManager.game.playerList[currentIndex].Gamertag) == true)
                    {
                        // Unlocked awards draw a full-colour icon, and each text is drawn twice: a
                        // black copy offset by 2 pixels as a shadow, then white on top.
                        spriteBatch.Draw(ac.Awards[i].Texture, rect, Color.White);

                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Name,
                                                position + new Vector2(70, 0) + new Vector2(2, 2),
                                                Color.Black);
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Description,
                                                position + new Vector2(100, 32) + new Vector2(2, 2),
                                                Color.Black);
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Name,
                                                position + new Vector2(70, 0) , Color.White);
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Description,
                                                position + new Vector2(100, 32) , Color.White);
                    }
                    else
                    {
                        // Locked awards draw the icon and text tinted dark grey over the same
                        // black shadow.
                        spriteBatch.Draw(ac.Awards[i].Texture, rect, new Color(48, 48, 48));
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Name,
                                                position + new Vector2(70, 0) + new Vector2(2, 2),
                                                Color.Black);
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Description,
                                                position + new Vector2(100, 32) + new Vector2(2, 2),
                                                Color.Black);
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Name,
                                                position + new Vector2(70, 0), new Color(48, 48, 48));
                        spriteBatch.DrawString(ac.announcementFont, ac.Awards[i].Description,
                                                position + new Vector2(100, 32), new Color(48, 48, 48));
                    }
                    // Each row takes 70 pixels: a 64-pixel icon plus a 6-pixel gap.
                    position.Y += 70;
                }

                //draw the right stick picture
                rect = new Rectangle(1050, 280, 115, 120);
                // The stick picture is drawn whenever the award list is, as the scroll hint.
                spriteBatch.Draw(rightStickTexture, rect, Color.White);

                // The up arrow appears only when earlier awards are scrolled past.
                if (firstAward > 0)
                {
                    rect = new Rectangle(1050, 240, 115, 30);
                    spriteBatch.Draw(upArrowTexture, rect, Color.White);
                }

                // The down arrow shows whenever firstAward is not on the last award, even if all
                // remaining awards already fit.
                if (firstAward < ac.Awards.Count - 1)
                {
                    rect = new Rectangle(1050, 440, 115, 30);
                    spriteBatch.Draw(downArrowTexture, rect, Color.White);
                }
            }

            // Handles the title bit later.
            Vector2 titlePosition = new Vector2(640, 72);
            // The title fades with TransitionAlpha and rises by up to 100 pixels during the
            // transition.
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);

            titlePosition.Y -= transitionOffset * 100;
            spriteBatch.Draw(titleTexture, titlePosition, titleColor);

            // End the publicly designated spritebatch call.
            spriteBatch.End();
        }

        public override void HandleInput(InputState input)
        {
            // Base handling runs first, so menu navigation and selection happen before the stick
            // scroll.
            base.HandleInput(input);
            //allow for right thumbstick scroll in the menu
            GamePadState gps = input.CurrentGamePadStates[(int)ControllingPlayer];
            // A push past 0.5 downward (negative Y) moves forward one award and a push upward
            // moves back one, and either push latches bMoved.
            if (bMoved == false)
            {
                if (gps.ThumbSticks.Right.Y < -.5)
                {
                    firstAward++;
                    bMoved = true;
                }

                if (gps.ThumbSticks.Right.Y > .5)
                {
                    firstAward--;
                    bMoved = true;
                }
            }
            else
            {
                // The latch is cleared only inside ±0.2, so a stick resting between 0.2 and 0.5
                // neither scrolls nor re-arms.
                if (gps.ThumbSticks.Right.Y > -.2 && gps.ThumbSticks.Right.Y < .2)
                    bMoved = false;
            }
        }
    }
}
