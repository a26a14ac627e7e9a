/*
 * Runs the game as Program does, with one more component that plays a test's script. Each step of
 * a script is one frame and names the keys held on the virtual pad in that frame; a script checks
 * the game between its steps. Saves go to a fresh folder through XDG_DATA_HOME.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calvolor.Tests
{
    static class Harness
    {
        public static readonly Keys[] Nothing = new Keys[0];

        public static string Saves;

        static Harness()
        {
            UseFreshSaves();
        }

        public static void UseFreshSaves()
        {
            Saves = Path.Combine(Path.GetTempPath(), "calvolor-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Saves);
        }

        /// <summary>
        /// The stand-in answers trial always; only tests flip its private state.
        /// </summary>
        public static void SetTrial(bool trial)
        {
            typeof(Guide).GetField("isTrialMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, trial);
        }

        public static void Play(Func<NetworkStateManagementGame, IEnumerable<Keys[]>> script)
        {
            NetworkStateManagementGame game = new NetworkStateManagementGame();
            Driver driver = new Driver(game, script(game).GetEnumerator());
            try
            {
                game.Components.Add(driver);
                game.Run();
            }
            finally
            {
                // A song's source goes back to a pool shared by every game in the process; stopping
                // it first keeps the streaming thread from restarting it while it is handed back.
                MediaPlayer.Stop();
                game.Dispose();
                // MonoGame deletes a disposed game's GL context at the next game's first present,
                // after SDL has closed that context's display, which kills the process; the stale
                // context is dropped instead.
                ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
            if (driver.failure != null)
                ExceptionDispatchInfo.Capture(driver.failure).Throw();
        }

        public static IEnumerable<Keys[]> Wait(int frames)
        {
            for (int i = 0; i < frames; i++)
                yield return Nothing;
        }

        public static IEnumerable<Keys[]> Press(Keys key)
        {
            yield return new Keys[] { key };
            yield return Nothing;
            yield return Nothing;
        }

        /// <summary>
        /// Waits until the condition holds, for at most the given number of frames.
        /// </summary>
        public static IEnumerable<Keys[]> Until(Func<bool> condition, string what, int frames = 600)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i == frames)
                    throw new Xunit.Sdk.XunitException("Never came: " + what);
                yield return Nothing;
            }
        }

        public static IEnumerable<Keys[]> UntilScreen<T>(NetworkStateManagementGame game, int frames = 600) where T : GameScreen
        {
            return Until(() => Top(game) is T && Top(game).ScreenState == ScreenState.Active, typeof(T).Name, frames);
        }

        public static GameScreen Top(NetworkStateManagementGame game)
        {
            return game.screenManager.GetScreens().LastOrDefault();
        }

        public static World WorldOf(NetworkStateManagementGame game)
        {
            GameplayScreen screen = game.screenManager.GetScreens().OfType<GameplayScreen>().FirstOrDefault();
            if (screen == null)
                return null;
            return (World)typeof(GameplayScreen).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        public static Entity Hero(NetworkStateManagementGame game)
        {
            World world = WorldOf(game);
            return world == null ? null : world.Entlist.Find(e => e.IsPlayer);
        }

        public static bool Has<T>(NetworkStateManagementGame game) where T : GameScreen
        {
            return game.screenManager.GetScreens().OfType<T>().Any();
        }

        class Driver : GameComponent
        {
            IEnumerator<Keys[]> script;
            public Exception failure;

            public Driver(Game game, IEnumerator<Keys[]> script)
                : base(game)
            {
                this.script = script;
            }

            public override void Update(GameTime gameTime)
            {
                try
                {
                    if (!script.MoveNext())
                    {
                        Game.Exit();
                        return;
                    }
                    VirtualGamePad.Feed(new KeyboardState(script.Current));
                }
                catch (Exception e)
                {
                    failure = e;
                    Game.Exit();
                }
            }
        }
    }
}
