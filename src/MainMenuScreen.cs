/*
 * The main menu: Begin opens the lobby, How To Play starts the tutorial pages, High Scores and
 * Awards open their screens, Buy Game (trial mode only) goes to the marketplace, and Exit (or
 * cancel) shows the upsell screen in trial mode or else asks before quitting the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Calvolor
{
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        public MainMenuScreen()
            : base(Resources.Title)
        {
            MenuEntry beginMenuEntry = new MenuEntry(Resources.Begin);
            MenuEntry howToPlayMenuEntry = new MenuEntry(Resources.HowToPlay);
            MenuEntry highScoresMenuEntry = new MenuEntry(Resources.HighScores);
            MenuEntry awardsMenuEntry = new MenuEntry(Resources.Awards);
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit);

            beginMenuEntry.Selected += BeginMenuEntrySelected;
            howToPlayMenuEntry.Selected += HowToPlayMenuEntrySelected;
            highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            awardsMenuEntry.Selected += AwardsMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(beginMenuEntry);
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(awardsMenuEntry);

            // The screen manager rebuilds this menu when the trial ends, which drops this entry.
            if (Guide.IsTrialMode)
            {
                MenuEntry buyMenuEntry = new MenuEntry(Resources.BuyGame);
                buyMenuEntry.Selected += BuyMenuEntrySelected;
                MenuEntries.Add(buyMenuEntry);
            }

            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        void BeginMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                               new LobbyScreen(null, false));
        }

        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.TutorialIndex = 0;
            ScreenManager.AddScreen(new HowToPlayScreen(0), e.PlayerIndex);
        }

        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighscoreScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// The awards screen reads its controlling player's pad, so the choosing player gets it.
        /// </summary>
        void AwardsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new AwardsScreen(ScreenManager), e.PlayerIndex);
        }

        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Gamer.SignedInGamers[e.PlayerIndex] != null &&
                Gamer.SignedInGamers[e.PlayerIndex].Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                MessageBoxScreen messageBox =
                    new MessageBoxScreen(Resources.NotPrivilegedToBuy, false);
                ScreenManager.AddScreen(messageBox, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Exit and cancel: the upsell screen in trial mode, else a confirmation box.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new AdvertScreen(), playerIndex);
            }
            else
            {
                MessageBoxScreen confirmExitMessageBox =
                    new MessageBoxScreen(Resources.ConfirmExitSample);
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
            }
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
