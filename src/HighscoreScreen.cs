/*
 * Menu screen that lists up to ten high scores from the game's HighscoreComponent and switches
 * between a local and a global list. The constructor finds that component among the game
 * components, subscribes to its change event and enables it. Rebuild turns the current scores into
 * Text objects, four columns per row, and runs again on every menu switch and every change
 * notification. Leaving through OnCancel disposes those texts, unsubscribes, disables the
 * component and loads the main menu. Draw paints only the menu panel, the entries and the list
 * title texture.
 */
using System;

namespace Calvolor
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    class HighscoreScreen : MenuScreen
    {
        Texture2D lsTexture;
        Texture2D gsTexture;
        Texture2D highlightTexture;

        /// <summary>
        /// Filled by Rebuild: indexes 4*i to 4*i+3 hold rank, score, gamer and message for row i;
        /// unused slots stay null, and the dispose loops skip them.
        /// </summary>
        Text[] data_;
        Text instructions_;

        /// <summary>
        /// true for the local list and false for the global one; Draw uses it to choose the title
        /// texture.
        /// </summary>
        bool showingOwn_ = true;

        HighscoreComponent hsc_;

        /// <summary>
        /// Reset to 0 whenever the list is rebuilt from a menu choice.
        /// </summary>
        int clearState_ = 0;

        int currentIndex = -1;

        public HighscoreScreen()
            : base("Your Scores")
        {
            // Find scans the game's component list using FilterHighscore as the test; a result
            // that is not a HighscoreComponent becomes null through as.
            hsc_ = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterHighscore) as HighscoreComponent;
            if (hsc_ == null)
                throw new InvalidOperationException("You must have initialized the highscore component to use HighscoreScreen.");
            // Subscribed here and removed in OnCancel; removing it with a new delegate works
            // because delegates compare equal by target and method.
            hsc_.HighscoresChanged += new HighscoresChanged(hsc_HighscoresChanged);
            hsc_.Enabled = true;

            clearState_ = 0;
            // Builds the list once at construction, before the menu entries are added.
            Rebuild();

            MenuEntry localMenuEntry = new MenuEntry(Resources.LocalScores);
            MenuEntry networkMenuEntry = new MenuEntry(Resources.NetworkScores);
            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);

            localMenuEntry.Selected += localScoresMenuEntrySelected;
            networkMenuEntry.Selected += networkScoresMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(localMenuEntry);
            MenuEntries.Add(networkMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            ContentManager content = ScreenManager.Game.Content;
            highlightTexture = content.Load<Texture2D>("highlight");
            lsTexture = content.Load<Texture2D>("sprites/ui/title_localscores");
            gsTexture = content.Load<Texture2D>("sprites/ui/title_globalscores");
        }

        void localScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuTitle = "Your Scores";
            showingOwn_ = true;
            clearState_ = 0;
            Rebuild();
        }

        void networkScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuTitle = "Global Scores";
            showingOwn_ = false;
            clearState_ = 0;
            Rebuild();
        }

        /// <summary>
        /// The null checks matter because slots for rows beyond the returned count were never
        /// filled.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            foreach (Text t in data_)
                if (t != null)
                    t.Dispose();
            data_ = null;
            instructions_.Dispose();
            instructions_ = null;

            hsc_.HighscoresChanged -= new HighscoresChanged(hsc_HighscoresChanged);
            hsc_.Enabled = false;

            // Replaces the screens with a fresh background and main menu rather than only removing
            // this screen.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            // Dims what lies behind to two thirds of the transition alpha, for example 170 when
            // the screen is fully on.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch sb = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(150, 150);
            // Squaring TransitionPosition eases the slide: at the halfway point (0.5) it gives
            // 0.25 of the full offset, which is up to 256 pixels left when coming on and 512 right
            // when going off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            sb.Begin();

            Rectangle selectRect;

            // The panel rectangle is sized from the entries: its width becomes the widest entry
            // text and its height the sum of the entry heights.
            selectRect = new Rectangle((int)position.X - 16,
                                       (int)position.Y - 32,
                                       0,
                                       0);
            for (int i = 0; i < MenuEntries.Count; ++i)
            {
                MenuEntry menuEntry = MenuEntries[i];

                if (font.MeasureString(menuEntry.Text).X > selectRect.Width)
                    selectRect.Width = (int)font.MeasureString(menuEntry.Text).X;
                selectRect.Height += menuEntry.GetHeight(this);
            }

            // After padding, a shadow copy offset by (40, 48) is drawn first in translucent black,
            // so the gradient panel drawn over it looks raised.
            selectRect.Width += 64;
            selectRect.Height += 8;
            Rectangle shadowRect = new Rectangle(
                selectRect.X + 40,
                selectRect.Y + 48,
                selectRect.Width,
                selectRect.Height);

            sb.Draw(NetworkStateManagementGame.Global.screenManager.blankTexture, shadowRect, new Color(0, 0, 0, 64));
            sb.Draw(NetworkStateManagementGame.Global.screenManager.gradientTexture, selectRect, Color.White);

            // Draw each menu entry in turn.
            for (int i = 0; i < MenuEntries.Count; ++i)
            {
                MenuEntry menuEntry = MenuEntries[i];

                selectRect.X = (int)position.X - 48;
                selectRect.Y = (int)position.Y - 18;
                selectRect.Width = 32;
                selectRect.Height = 32;

                bool isSelected = IsActive && (i == SelectedEntry);

                // The highlight sits 48 pixels left of the entry at currentIndex and is separate
                // from the selection passed to MenuEntry.Draw.
                if (i == currentIndex)
                    sb.Draw(highlightTexture, selectRect, Color.White);

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetHeight(this);
            }

            Vector2 titlePos = new Vector2(640,72);
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);

            // The title rises by up to 100 pixels with the same squared offset.
            titlePos.Y -= transitionOffset * 100;
            if (showingOwn_)
                sb.Draw(lsTexture, titlePos, titleColor);
            else
                sb.Draw(gsTexture, titlePos, titleColor);
            sb.End();
        }

        void Rebuild()
        {
            // When storage is absent or disconnected, the component is only flagged to load; the
            // scores below are read from whatever it holds now.
            if (hsc_.Storage == null || !hsc_.Storage.IsConnected)
                hsc_.userWantsToLoad_ = true;

            if (data_ != null)
            {
                foreach (Text t in data_)
                    if (t != null)
                        t.Dispose();
                instructions_.Dispose();
            }
            // Forty slots: ten rows times four columns, matching the ten-entry buffer below.
            data_ = new Text[40];
            instructions_ = TextManager.Global.NewText((showingOwn_ ? "Your highscores" : "Network highscores"), new Vector2(150, 150));
            instructions_.Visible = false;

            Highscore[] highs = new Highscore[10];
            // GetHighscores fills highs and returns how many entries are valid; only that many
            // rows are built.
            int count = hsc_.GetHighscores(highs);

            Color color;

            int n = 0;
            int x = 550;
            // Row i is at y = 250 + 30*i (row 2 at 310), with columns starting at x 550, 600, 750
            // and 1050.
            for (int i = 0; i != count; ++i)
            {
                color = Color.White;

                // Format widths: rank left-aligned in 2 characters plus a colon ("3 :"), score
                // left-aligned in 9, gamer right-aligned in 30, message right-aligned in 6.
                data_[n] = TextManager.Global.NewText(string.Format("{0,-2}:", i + 1), new Vector2(x, 250 + i * 30), color, NetworkStateManagementGame.Global.screenManager.FontSmall);
                // Visibility is fixed at build time, taken from whether the screen is active at
                // that moment.
                data_[n].Visible = IsActive;
                n++;
                data_[n] = TextManager.Global.NewText(string.Format("{0,-9}", highs[i].Score), new Vector2(x + 50, 250 + i * 30), color, NetworkStateManagementGame.Global.screenManager.FontSmall);
                data_[n].Visible = IsActive;
                n++;
                data_[n] = TextManager.Global.NewText(string.Format("{0,30}", highs[i].Gamer), new Vector2(x + 200, 250 + i * 30), color, NetworkStateManagementGame.Global.screenManager.FontSmall);
                data_[n].Visible = IsActive;
                n++;
                data_[n] = TextManager.Global.NewText(string.Format("{0,6}", highs[i].Message), new Vector2(x + 500, 250 + i * 30), color, NetworkStateManagementGame.Global.screenManager.FontSmall);
                data_[n].Visible = IsActive;
                n++;
            }
        }

        /// <summary>
        /// Any change in the component's scores rebuilds the whole list.
        /// </summary>
        void hsc_HighscoresChanged(HighscoreComponent sender, Highscore highestScore)
        {
            Rebuild();
        }

        /// <summary>
        /// Predicate for Find: true only for HighscoreComponent instances.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }
    }
}
