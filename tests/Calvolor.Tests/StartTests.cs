/*
 * The game started as Program starts it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static Calvolor.Tests.Harness;

namespace Calvolor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTheMainMenuWithTheTitleSong()
        {
            Play(Script);
        }

        IEnumerable<Keys[]> Script(NetworkStateManagementGame game)
        {
            // The background and the song are only checked once the main menu is up.
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            Assert.True(Has<BackgroundScreen>(game));
            // Compared by reference: the active song must be the screen manager's own title song
            // object. The next line checks that it is playing, not paused or stopped.
            Assert.Same(game.screenManager.songTitle, MediaPlayer.Queue.ActiveSong);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
