/*
 * The screens as the game joins them: the main menu's entries, the tutorial pages, the high-score
 * and award screens, the lobby, the level select and the cut scene into play, the rebuild when the
 * trial ends, accepted invites, and the menu base's wrapping and cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;
using static Calvolor.Tests.Harness;

namespace Calvolor.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Collects each entry's text in menu order, so an assertion can compare a whole menu as a
        /// string array or check it for one entry.
        /// </summary>
        static string[] Entries(MenuScreen menu)
        {
            return menu.MenuEntries.Select(entry => entry.Text).ToArray();
        }

        /// <summary>
        /// Chains the frames of count separate presses; a count of zero yields no frames. For
        /// example, five Downs from the first main-menu entry reach Exit.
        /// </summary>
        static IEnumerable<Keys[]> Presses(Keys key, int count)
        {
            for (int i = 0; i < count; i++)
                foreach (Keys[] frame in Press(key))
                    yield return frame;
        }

        /// <summary>
        /// Presses the key, then waits until another screen, a T, is on top. Menus take input
        /// while they slide on, so the script need not wait for the slide.
        /// </summary>
        static IEnumerable<Keys[]> PressUntil<T>(NetworkStateManagementGame game, Keys key) where T : GameScreen
        {
            // Remembering the top screen first lets a press that swaps one screen for another of
            // the same type still count, as the how-to-play pages do. Without the check, the wait
            // would end at once on the old page.
            GameScreen before = Top(game);
            foreach (Keys[] frame in Press(key))
                yield return frame;
            // The type name doubles as the description passed to Until.
            foreach (Keys[] frame in Until(() => Top(game) is T && Top(game) != before, typeof(T).Name, 120))
                yield return frame;
        }

        [Fact]
        public void ExitInTrialShowsTheUpsellScreenWhoseAQuits()
        {
            Play(ExitScript);
        }

        IEnumerable<Keys[]> ExitScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Five Downs from the first entry land on Exit, which the next lines check by text
            // before it is pressed.
            foreach (Keys[] frame in Presses(Keys.Down, 5))
                yield return frame;
            MenuScreen menu = (MenuScreen)Top(game);
            Assert.Equal(Resources.Exit, menu.MenuEntries[menu.SelectedEntry].Text);
            // In trial, A on Exit brings up the upsell screen instead of leaving at once.
            foreach (Keys[] frame in PressUntil<AdvertScreen>(game, Keys.A))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            // Reaching the throw means the game still ran 30 frames after A on the upsell screen.
            // The test passes only if the run ends before the script resumes here.
            foreach (Keys[] frame in Wait(30))
                yield return frame;
            throw new Xunit.Sdk.XunitException("A on the upsell screen did not exit the game");
        }

        [Fact]
        public void HowToPlayReturnsToTheMainMenuAfterFiveNext()
        {
            Play(HowToPlayScript);
        }

        IEnumerable<Keys[]> HowToPlayScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // One Down selects the second main-menu entry, the one that opens the how-to-play
            // pages.
            foreach (Keys[] frame in Press(Keys.Down))
                yield return frame;
            foreach (Keys[] frame in PressUntil<HowToPlayScreen>(game, Keys.A))
                yield return frame;
            // Four presses step from page one to page five. Each opens a new HowToPlayScreen that
            // PressUntil tells apart from the old one by instance. The fifth Next, below, returns
            // to the main menu.
            for (int page = 1; page < 5; page++)
            {
                foreach (Keys[] frame in PressUntil<HowToPlayScreen>(game, Keys.A))
                    yield return frame;
            }
            foreach (Keys[] frame in PressUntil<MainMenuScreen>(game, Keys.A))
                yield return frame;
            // Checks that the pages were taken off the screen manager and are not just hidden
            // under the menu.
            Assert.False(Has<HowToPlayScreen>(game));
        }

        [Fact]
        public void HighScoresAndAwardsOpenAndCancelBack()
        {
            Play(ScoresAndAwardsScript);
        }

        IEnumerable<Keys[]> ScoresAndAwardsScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Two Downs select the high-score entry.
            foreach (Keys[] frame in Presses(Keys.Down, 2))
                yield return frame;
            foreach (Keys[] frame in PressUntil<HighscoreScreen>(game, Keys.A))
                yield return frame;
            // B cancels back to the main menu. The Downs that follow must then reach the awards
            // entry.
            foreach (Keys[] frame in PressUntil<MainMenuScreen>(game, Keys.B))
                yield return frame;
            foreach (Keys[] frame in Presses(Keys.Down, 3))
                yield return frame;
            foreach (Keys[] frame in PressUntil<AwardsScreen>(game, Keys.A))
                yield return frame;
            foreach (Keys[] frame in PressUntil<MainMenuScreen>(game, Keys.B))
                yield return frame;
            // Both screens must be removed, not just covered.
            Assert.False(Has<HighscoreScreen>(game) || Has<AwardsScreen>(game));
        }

        [Fact]
        public void BeginLeadsThroughTheLobbyAndLevelSelectIntoTheGame()
        {
            try
            {
                Play(BeginScript);
            }
            finally
            {
                // The record changed here is saved at exit; later tests start from none.
                UseFreshSaves();
            }
        }

        IEnumerable<Keys[]> BeginScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Level 5 passed: the level select offers the second phase too.
            game.playerRecords[0].maxlevel = 5;
            foreach (Keys[] frame in PressUntil<LobbyScreen>(game, Keys.A))
                yield return frame;
            Player player = NetworkStateManagementGame.Global.playerList[0];
            // The ready check that follows depends on the lobby seeing player 1's pad first.
            foreach (Keys[] frame in Until(() => player.IsConnected, "player 1's pad connected in the lobby", 30))
                yield return frame;
            Assert.False(player.IsReady);
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            // Readiness is checked straight after the press frames, so A must toggle it within
            // them.
            Assert.True(player.IsReady);
            // Enter with a ready player moves on from the lobby to the level select.
            foreach (Keys[] frame in PressUntil<LevelSelectScreen>(game, Keys.Enter))
                yield return frame;
            Assert.Equal(new[] { "Level 1", "Level 6" }, Entries((MenuScreen)Top(game)));
            foreach (Keys[] frame in Press(Keys.Down))
                yield return frame;
            // Down then A picks the second entry, Level 6.
            foreach (Keys[] frame in PressUntil<SplashOpenScreen>(game, Keys.A))
                yield return frame;
            // Choosing the second entry, Level 6, leaves 1 here.
            Assert.Equal(1, game.screenManager.iStartLevel);
            // Any button cuts the scene short, once the scene has seen all buttons up.
            foreach (Keys[] frame in Wait(2))
                yield return frame;
            // Two idle frames let the scene see all buttons up, so this A can end it.
            foreach (Keys[] frame in PressUntil<GameplayScreen>(game, Keys.A))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<GameplayScreen>(game, 120))
                yield return frame;
        }

        [Fact]
        public void LevelSelectOffersThePhasesReadyPlayersReachedAndOnlyOneMoreInTrial()
        {
            try
            {
                Play(PhasesScript);
            }
            finally
            {
                // Trial is put back on even when an assertion throws, and the saves changed above
                // are replaced.
                SetTrial(true);
                UseFreshSaves();
            }
        }

        IEnumerable<Keys[]> PhasesScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Player 1 is ready and has passed level 12; player 2 has gone further but isn't ready.
            game.playerList[0].bReady = true;
            game.playerRecords[0].maxlevel = 12;
            game.playerRecords[1].maxlevel = 40;
            SetTrial(false);
            // Building a LevelSelectScreen right after each SetTrial gives its entries for that
            // setting without going through the lobby.
            string[] paid = Entries(new LevelSelectScreen());
            SetTrial(true);
            string[] trial = Entries(new LevelSelectScreen());
            // With level 12 passed, paid play lists the phases starting at 1, 6 and 11. Trial
            // stops at two, the same list a record of 5 gives.
            Assert.Equal(new[] { "Level 1", "Level 6", "Level 11" }, paid);
            Assert.Equal(new[] { "Level 1", "Level 6" }, trial);
        }

        [Fact]
        public void TurningPaidAtTheMainMenuRebuildsItWithoutBuyGame()
        {
            try
            {
                Play(PaidScript);
            }
            finally
            {
                SetTrial(true);
            }
        }

        IEnumerable<Keys[]> PaidScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Keeps the trial menu instance so the wait can tell the rebuilt menu from it.
            GameScreen trialMenu = Top(game);
            Assert.Contains(Resources.BuyGame, Entries((MenuScreen)trialMenu));
            SetTrial(false);
            // Requiring Active waits out the new menu's transition as well as its arrival.
            foreach (Keys[] frame in Until(() => Top(game) is MainMenuScreen && Top(game) != trialMenu &&
                                           Top(game).ScreenState == ScreenState.Active, "the rebuilt menu", 120))
                yield return frame;
            Assert.DoesNotContain(Resources.BuyGame, Entries((MenuScreen)Top(game)));
            // Only BuyGame goes; Exit stays in the paid menu.
            Assert.Contains(Resources.Exit, Entries((MenuScreen)Top(game)));
        }

        [Fact]
        public void AcceptedInviteExplainsWhyItCannotJoin()
        {
            try
            {
                Play(InviteScript);
            }
            finally
            {
                SetTrial(true);
            }
        }

        static string Message(GameScreen box)
        {
            // Reads the private message field by reflection. If the field were renamed, GetField
            // would find nothing and this call would throw rather than return a message.
            return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        IEnumerable<Keys[]> InviteScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            // Calls the handler directly with empty event args while trial is still on.
            NetworkSessionComponent.InviteAccepted(game.screenManager, new InviteAcceptedEventArgs());
            foreach (Keys[] frame in UntilScreen<MessageBoxScreen>(game, 60))
                yield return frame;
            Assert.Equal(Resources.ErrorTrialMode, Message(Top(game)));
            // A dismisses the box and returns to the main menu.
            foreach (Keys[] frame in PressUntil<MainMenuScreen>(game, Keys.A))
                yield return frame;
            // Paid, the join is tried and the stand-in's network is not available.
            SetTrial(false);
            NetworkSessionComponent.InviteAccepted(game.screenManager, new InviteAcceptedEventArgs());
            // Trial goes back on straight after the call, yet the box still reports the network
            // error. The paid path was taken during the call, even though the box shows up in
            // later frames.
            SetTrial(true);
            foreach (Keys[] frame in UntilScreen<MessageBoxScreen>(game, 60))
                yield return frame;
            Assert.Equal(Resources.ErrorNetworkNotAvailable, Message(Top(game)));
        }

        [Fact]
        public void MenuSelectionWrapsAndCancelLeavesTheMenu()
        {
            Play(WrapScript);
        }

        IEnumerable<Keys[]> WrapScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            MenuScreen menu = (MenuScreen)Top(game);
            foreach (Keys[] frame in Press(Keys.Up))
                yield return frame;
            // Up from the first entry wraps to the last.
            Assert.Equal(menu.MenuEntries.Count - 1, menu.SelectedEntry);
            foreach (Keys[] frame in Press(Keys.Down))
                yield return frame;
            // Down from the last entry wraps back to the first.
            Assert.Equal(0, menu.SelectedEntry);
            // The pause menu keeps the base cancel, which takes the menu off the screen manager.
            game.screenManager.AddScreen(new PauseMenuScreen(null), PlayerIndex.One);
            foreach (Keys[] frame in UntilScreen<PauseMenuScreen>(game, 60))
                yield return frame;
            // B cancels. PressUntil returns once the main menu is back on top.
            foreach (Keys[] frame in PressUntil<MainMenuScreen>(game, Keys.B))
                yield return frame;
            // Seeing the main menu on top is not taken as proof that the pause menu was removed,
            // so this waits for it to leave the screen list.
            foreach (Keys[] frame in Until(() => !Has<PauseMenuScreen>(game), "the pause menu gone", 60))
                yield return frame;
            // The very menu from before, not a rebuilt one, must be on top again.
            Assert.Same(menu, Top(game));
        }
    }
}
