/*
 * Lets the players choose where the game starts: one "Level N" entry per five-level phase, from
 * the first up to the furthest phase any ready player's record has reached (no further than phase
 * 1 in trial mode, where phase 2 is the trial's end). Choosing sets the screen manager's start
 * phase and loads the opening cut scene; cancel returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Calvolor
{
    class LevelSelectScreen : MenuScreen
    {
        #region Initialization

        public LevelSelectScreen()
            : base("Level Select")
        {
            NetworkStateManagementGame game = NetworkStateManagementGame.Global;

            // A record's maxlevel is the number of levels passed, five per phase.
            int lastPhase = 0;

            for (int i = 0; i < 4; ++i)
            {
                if (game.playerList[i].IsReady)
                    lastPhase = Math.Max(lastPhase, game.playerRecords[i].maxlevel / 5);
            }

            if (Guide.IsTrialMode)
                lastPhase = Math.Min(lastPhase, 1);

            // Entry p starts phase p, so the selected index is the phase.
            for (int phase = 0; phase <= lastPhase; ++phase)
            {
                MenuEntry levelMenuEntry = new MenuEntry("Level " + (phase * 5 + 1));
                levelMenuEntry.Selected += LevelMenuEntrySelected;
                MenuEntries.Add(levelMenuEntry);
            }
        }

        #endregion

        #region Handle Input

        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.iStartLevel = SelectedEntry;
            LoadingScreen.Load(ScreenManager, true, null, new SplashOpenScreen());
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                               new MainMenuScreen());
        }

        #endregion
    }
}
