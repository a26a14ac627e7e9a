/*
 * What the game keeps between runs, in the storage folder: the signed-in player's record, the
 * high-score table and award progress, each saved by one game and read back by the next; the
 * notice shown when no storage device can be had; and the rules of the table and the awards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Calvolor.Tests.Harness;

namespace Calvolor.Tests
{
    /// <summary>
    /// Checks what survives between games and the rules of the high-score table and the awards.
    /// Each test first points saves at a new folder, then runs one or two games through Play; in
    /// the two-game tests, the first game's script changes state and ends, and the second game's
    /// script checks that the change was read back from disk. Scripts yield frames of held keys and
    /// assert between frames. An assertion thrown inside a script is caught by the harness driver,
    /// which exits the game, and Play throws it again once the game is disposed. Private fields of
    /// screens and components are read by reflection.
    /// </summary>
    public class RecordTests
    {
        [Fact]
        public void SigningInOnPadOneLoadsTheRecordThatSigningOutSaved()
        {
            // The folder from the harness's static constructor is shared by every test in the
            // process, so a new one keeps the file count below to this test's own record.
            UseFreshSaves();
            Play(ChangeRecord);
            // GetFiles uses the user name as its search pattern over every subfolder, so exactly
            // one file by that name must exist once the first game has ended.
            Assert.Single(Directory.GetFiles(Saves, Environment.UserName, SearchOption.AllDirectories));
            Play(ReadRecord);
        }

        IEnumerable<Keys[]> ChangeRecord(NetworkStateManagementGame game)
        {
            // The game runs one frame before the record is changed; the script then ends, so the
            // driver exits the game on the next update.
            yield return Nothing;
            game.playerRecords[0].kills = 7;
            game.playerRecords[0].maxlevel = 10;
        }

        IEnumerable<Keys[]> ReadRecord(NetworkStateManagementGame game)
        {
            // These checks come before any frame is yielded, so they run in the second game's
            // first Update; by then pad one is signed in under the user name and holds the values
            // from the first game.
            Assert.True(game.playerList[0].IsSignedIn);
            Assert.Equal(Environment.UserName, game.playerList[0].Gamertag);
            Assert.Equal(7, game.playerRecords[0].kills);
            Assert.Equal(10, game.playerRecords[0].maxlevel);
            yield break;
        }

        [Fact]
        public void AGameOverRecordsTheScoreThatTheHighScoresOfANewGameList()
        {
            UseFreshSaves();
            Play(PlayToGameOver);
            Play(ListHighScores);
        }

        IEnumerable<Keys[]> PlayToGameOver(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in Reach<MainMenuScreen>(game))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Reach<LobbyScreen>(game))
                yield return frame;
            // Two presses are given in the lobby, A and then Enter, each followed by two empty
            // frames.
            foreach (Keys[] frame in Press(Keys.A).Concat(Press(Keys.Enter)))
                yield return frame;
            foreach (Keys[] frame in Reach<LevelSelectScreen>(game))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Reach<SplashOpenScreen>(game))
                yield return frame;

            // The cut scene is skipped by a press that follows a frame with no button down.
            foreach (Keys[] frame in Wait(1).Concat(Press(Keys.A)))
                yield return frame;
            foreach (Keys[] frame in Reach<GameplayScreen>(game))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.Enter))
                yield return frame;
            foreach (Keys[] frame in Reach<PauseMenuScreen>(game))
                yield return frame;

            // The hero has earned nothing standing still; give him a score while play is paused.
            Hero(game).score = 1234;

            // Quit Game, then OK: the game's own game over.
            foreach (Keys[] frame in Press(Keys.Down).Concat(Press(Keys.A)))
                yield return frame;
            // Choosing Quit Game opens a message box, and its OK is what reaches the game over.
            foreach (Keys[] frame in Reach<MessageBoxScreen>(game))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Reach<GameOverScreen>(game))
                yield return frame;

            Highscore[] highs = new Highscore[10];
            // GetHighscores fills the ten-slot array and returns the number of entries; one game
            // over gives exactly one.
            Assert.Equal(1, HighscoreComponent.Global.GetHighscores(highs));
            Assert.Equal(1234, highs[0].Score);
            Assert.Equal(Environment.UserName, highs[0].Gamer);
        }

        IEnumerable<Keys[]> ListHighScores(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in Reach<MainMenuScreen>(game))
                yield return frame;
            // Two Downs from the first entry select the main menu's third entry.
            foreach (Keys[] frame in Press(Keys.Down).Concat(Press(Keys.Down)).Concat(Press(Keys.A)))
                yield return frame;
            foreach (Keys[] frame in Reach<HighscoreScreen>(game))
                yield return frame;

            // The screen lists rank, score, gamer and message per row, as Text items.
            Text[] rows = (Text[])typeof(HighscoreScreen).GetField("data_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Top(game));
            // The first four Text items form the single entry's row: rank "1 :", the score, the
            // gamer, and an empty message, each trimmed before comparing.
            Assert.Equal(new[] { "1 :", "1234", Environment.UserName, "" }, rows.Take(4).Select(t => t.Data.Trim()));
            // The fifth item is null, so no second row was built.
            Assert.Null(rows[4]);
        }

        [Fact]
        public void AwardProgressIsAnnouncedOnceAndTheAwardsScreenOfANewGameShowsItUnlocked()
        {
            UseFreshSaves();
            Play(EarnAward);
            Play(OpenAwards);
        }

        IEnumerable<Keys[]> EarnAward(NetworkStateManagementGame game)
        {
            yield return Nothing;
            Award award = game.awards.GetAwardByName("Mostly Harmless");

            // As GameplayScreen does when a monster dies and when a level starts.
            game.awards.storage_ = HighscoreComponent.Global.Storage;
            // Two calls of one progress each give exactly one message, so the award is not
            // announced again once it is unlocked.
            game.awards.AddAwardProgress(award, game.playerList[0].Gamertag, 1);
            game.awards.AddAwardProgress(award, game.playerList[0].Gamertag, 1);
            // The progress is written through the storage set above, which is where the next game
            // looks for it.
            game.awards.SaveAwardProgress("relicraider_awards");

            Assert.Equal(new[] { Environment.UserName + " Earned: Mostly Harmless" }, Messages(game));
        }

        IEnumerable<Keys[]> OpenAwards(NetworkStateManagementGame game)
        {
            Award award = game.awards.GetAwardByName("Mostly Harmless");
            foreach (Keys[] frame in Reach<MainMenuScreen>(game))
                yield return frame;
            // At the main menu the saved progress does not yet show as unlocked; the check after
            // the awards screen opens shows that it does by then.
            Assert.False(game.awards.IsAwardUnlocked(award, Environment.UserName));

            // Three Downs select the main menu's fourth entry.
            foreach (Keys[] frame in Press(Keys.Down).Concat(Press(Keys.Down)).Concat(Press(Keys.Down)).Concat(Press(Keys.A)))
                yield return frame;
            foreach (Keys[] frame in Reach<AwardsScreen>(game))
                yield return frame;

            Assert.True(game.awards.IsAwardUnlocked(award, game.playerList[0].Gamertag));
            Assert.False(game.awards.IsAwardUnlocked(game.awards.GetAwardByName("Killer"), game.playerList[0].Gamertag));
            // Loading progress that was already unlocked queues no new message.
            Assert.Empty(Messages(game));

            // With a gamer signed in on pad 3 too, the second entry lists that slot's awards.
            SignedInGamer third = new SignedInGamer("Third", PlayerIndex.Three);
            SignedInGamer.SignIn(third);
            try
            {
                // The screen is built while two gamers are signed in, so its list has an entry for
                // each slot.
                AwardsScreen screen = new AwardsScreen(game.screenManager);
                game.screenManager.AddScreen(screen, PlayerIndex.One);
                foreach (Keys[] frame in Until(() => Top(game) == screen && screen.ScreenState == ScreenState.Active, "the awards of two players"))
                    yield return frame;
                foreach (Keys[] frame in Press(Keys.Down).Concat(Press(Keys.A)))
                    yield return frame;
                // Down and A choose the second entry; PlayerIndex.Three has the value 2, so the
                // listed slot is 2.
                Assert.Equal(2, ListedSlot(screen));
            }
            finally
            {
                // An exception thrown from an assertion in the try block passes through this
                // finally as it leaves MoveNext, so the extra gamer is signed out even when the
                // test fails.
                SignedInGamer.SignOut(third);
            }

            // With nobody signed in, nobody's awards are listed.
            SignedInGamer.SignOut(Gamer.SignedInGamers[PlayerIndex.One]);
            // With pad one signed out as well, a new screen lists no slot and its index stays at
            // -1.
            Assert.Equal(-1, ListedSlot(new AwardsScreen(game.screenManager)));
        }

        static int ListedSlot(AwardsScreen screen)
        {
            return (int)typeof(AwardsScreen).GetField("currentIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        [Fact]
        public void WithoutAStorageDeviceANoticeAsksForOneAndItsOkAsksAgain()
        {
            // No folder can be made where a regular file stands, so the selector finds no device.
            string blocker = Path.Combine(Path.GetTempPath(), "calvolor-" + Guid.NewGuid().ToString("N"));
            // Setting the data folder to a file's path makes every attempt to create the storage
            // folder fail.
            File.WriteAllText(blocker, "");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", blocker);
            try
            {
                Play(AskForStorage);
            }
            finally
            {
                // Later tests get a usable folder again before the blocking file is removed.
                UseFreshSaves();
                File.Delete(blocker);
            }
        }

        IEnumerable<Keys[]> AskForStorage(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in Reach<NotificationBoxScreen>(game))
                yield return frame;
            GameScreen notice = Top(game);
            // While the notice is shown, the high-score component has no storage.
            Assert.Null(HighscoreComponent.Global.Storage);

            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            // Pressing OK makes the game look for storage again; the attempt fails again and shows
            // a new notice, which is a different object from the first.
            foreach (Keys[] frame in Until(() => Top(game) is NotificationBoxScreen && Top(game) != notice, "the notice again"))
                yield return frame;
            Assert.Null(HighscoreComponent.Global.Storage);

            // The folder is made usable before the second OK, so the next attempt finds a device
            // and the game goes on to the main menu.
            UseFreshSaves();
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            Assert.NotNull(HighscoreComponent.Global.Storage);
            Assert.False(Has<NotificationBoxScreen>(game));
        }

        [Fact]
        public void TheTableKeepsTheTenBestScoresBestFirst()
        {
            UseFreshSaves();
            Play(EnterScores);
        }

        IEnumerable<Keys[]> EnterScores(NetworkStateManagementGame game)
        {
            yield return Nothing;
            // Eleven scores from 10 to 110 are entered, and the table keeps ten, so 10 drops out
            // and the table holds 20 to 110.
            foreach (int score in new[] { 30, 110, 10, 70, 50, 90, 20, 100, 60, 80, 40 })
                HighscoreComponent.Global.SetNewScore(PlayerIndex.One, score, score.ToString());
            // A score of 5 is below the lowest kept score, 20, so it does not enter the table.
            HighscoreComponent.Global.SetNewScore(PlayerIndex.One, 5, "too low");
            // A second 70 is placed after the 70 already there, and that pushes 20 out, so the
            // table ends at 30.
            HighscoreComponent.Global.SetNewScore(PlayerIndex.One, 70, "tie");

            // The array has twelve slots, but the count returned is still ten.
            Highscore[] highs = new Highscore[12];
            Assert.Equal(10, HighscoreComponent.Global.GetHighscores(highs));
            Assert.Equal(new[] { "110", "100", "90", "80", "70", "tie", "60", "50", "40", "30" }, highs.Take(10).Select(h => h.Message));
        }

        [Fact]
        public void AnAwardUnlocksAtItsProgressNeededAndNotBefore()
        {
            UseFreshSaves();
            Play(EarnInSteps);
        }

        IEnumerable<Keys[]> EarnInSteps(NetworkStateManagementGame game)
        {
            yield return Nothing;
            // The new award is added to the component's list so that progress can be counted for
            // it.
            Award award = new Award() { Name = "Three Steps", ProgressNeeded = 3 };
            game.awards.Awards.Add(award);
            string gamertag = game.playerList[0].Gamertag;

            // Two of the three steps needed are not enough to unlock it, and nothing is announced.
            game.awards.AddAwardProgress(award, gamertag, 2);
            Assert.False(game.awards.IsAwardUnlocked(award, gamertag));
            Assert.Empty(Messages(game));

            // The third step reaches ProgressNeeded; the unlock applies only to this gamertag, not
            // to another one.
            game.awards.AddAwardProgress(award, gamertag, 1);
            Assert.True(game.awards.IsAwardUnlocked(award, gamertag));
            Assert.False(game.awards.IsAwardUnlocked(award, "Player 2"));
            Assert.Single(Messages(game));
        }

        /// <summary>
        /// Waits until T is the top screen; menus take input while they slide on.
        /// </summary>
        static IEnumerable<Keys[]> Reach<T>(NetworkStateManagementGame game) where T : GameScreen
        {
            // Unlike UntilScreen, this stops as soon as the screen is on top, without waiting for
            // it to be active, and it gives up after the default 600 frames.
            return Until(() => Top(game) is T, typeof(T).Name);
        }

        static string[] Messages(NetworkStateManagementGame game)
        {
            // Single throws unless the game has exactly one message display; its private queue is
            // copied so the check does not change it.
            MessageDisplayComponent display = game.Components.OfType<MessageDisplayComponent>().Single();
            return ((Queue<string>)typeof(MessageDisplayComponent).GetField("messages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(display)).ToArray();
        }
    }
}
