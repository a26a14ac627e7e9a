/*
 * Play as GameplayScreen runs it: the hero walks by the pad and paints a room open, key and relic
 * let him out into the next level, monsters and scrolls, the base-camp intermission and its cut
 * scene, the trial's end at phase 2, a buzzsaw trap, a rescued hostage, the second hero on her
 * pathfinder's way, and pausing to quit. Each test starts the game as the level select does, then
 * sets up its case on the first level's map: no monsters or traps but its own, no unlock popups.
 * Last, the map rules that iUpdateMap and Create_Map rest on.
 *
 * Map cells are (row, column); a tile is 160 units. On the first maps (31 x 22) player 1 starts
 * at (0, 6); the room anchored at (5, 1) fills rows 2-5, columns 1-5, and its ring is rows 1 and 6,
 * columns 0-6, and columns 0 and 6 between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Calvolor.Tests.Harness;

namespace Calvolor.Tests
{
    public class GameplayTests
    {
        #region Helpers

        static int Cell(World world, int row, int column)
        {
            return world.current_map[row * world.width + column];
        }

        static void SetCell(World world, int row, int column, int code)
        {
            world.current_map[row * world.width + column] = code;
        }

        static Vector2 Tile(int row, int column)
        {
            return new Vector2(column * 160, row * 160);
        }

        /// <summary>
        /// Player 1 readies as in the lobby, the phase is chosen as in the level select, and A cuts
        /// the opening scene short. Then the first level is cleared of monsters and traps, and every
        /// unlock counts as seen, so no popup stops play.
        /// </summary>
        static IEnumerable<Keys[]> StartGame(NetworkStateManagementGame game, int phase)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            game.playerList[0].bReady = true;
            game.screenManager.iStartLevel = phase;
            LoadingScreen.Load(game.screenManager, true, null, new SplashOpenScreen());
            foreach (Keys[] frame in Until(() => Top(game) is SplashOpenScreen, "the opening scene"))
                yield return frame;
            foreach (Keys[] frame in Wait(2))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Until(() => Top(game) is GameplayScreen && Hero(game) != null, "the first level"))
                yield return frame;

            World world = WorldOf(game);
            world.Entlist.RemoveAll(e => e.bBaddy);
            for (int n = 0; n < world.trapList.Length; n++)
                world.trapList[n].alive = false;
            world.bfUnlockFlags = 4095;
        }

        /// <summary>
        /// Holds the arrow until the hero is on his last tile of the way, then lets go and waits
        /// until he stands on its centre.
        /// </summary>
        static IEnumerable<Keys[]> Walk(NetworkStateManagementGame game, Keys arrow, int tiles)
        {
            Entity hero = Hero(game);
            Vector2 step = arrow == Keys.Left ? new Vector2(-160, 0) : arrow == Keys.Right ? new Vector2(160, 0) :
                           arrow == Keys.Up ? new Vector2(0, -160) : new Vector2(0, 160);
            Vector2 target = hero.Location + step * tiles;
            for (int i = 0; Vector2.Distance(hero.Location, target) >= 160; i++)
            {
                if (i == 30 * tiles)
                    throw new Xunit.Sdk.XunitException("The hero did not walk " + arrow + " from " + hero.Location);
                yield return new Keys[] { arrow };
            }
            foreach (Keys[] frame in Until(() => hero.Location == target, "the hero at " + target, 30))
                yield return frame;
        }

        /// <summary>
        /// Ends the level as if the hero had left it.
        /// </summary>
        static IEnumerable<Keys[]> FinishLevel(NetworkStateManagementGame game)
        {
            World world = WorldOf(game);
            string title = world.titleString;
            Hero(game).bSafe = true;
            foreach (Keys[] frame in Until(() => world.titleString != title, "the level after " + title, 30))
                yield return frame;
        }

        static Entity Mummy(World world, int row, int column, int dir)
        {
            Entity mummy = new Entity();
            mummy.Location = mummy.oldLoc = Tile(row, column);
            mummy.dir = dir;
            mummy.controller = 254;
            mummy.UID = ++world.nextUID;
            mummy.bBaddy = true;
            mummy.type = (byte)Room.EntityType.MUMMY;
            mummy.lives = 1;
            mummy.bEscaped = true;
            world.Entlist.Add(mummy);
            return mummy;
        }

        static Entity Hostage(World world, int row, int column)
        {
            Entity hostage = new Entity();
            hostage.Location = hostage.oldLoc = Tile(row, column);
            hostage.controller = 254;
            hostage.UID = ++world.nextUID;
            hostage.type = (byte)Room.EntityType.BIKINI;
            hostage.bBikini = true;
            hostage.dotNumber = 3;
            hostage.lives = 1;
            hostage.bEscaped = true;
            world.Entlist.Add(hostage);
            return hostage;
        }

        /// <summary>
        /// Opens the exit room anchored at (5, 1) as iUpdateMap does: its doorway is column 3,
        /// entered from the corridor at (6, 3).
        /// </summary>
        static void OpenExitRoom(World world)
        {
            SetCell(world, 5, 1, 500);
            SetCell(world, 4, 3, 32);
            SetCell(world, 5, 3, 32);
        }

        /// <summary>
        /// Paints the ring of the room anchored at (5, 1), but for the cells of column 6 from row 1
        /// down to the given row.
        /// </summary>
        static void PaintRingBut(World world, int lastRowLeft)
        {
            for (int row = 1; row <= 6; row++)
            {
                for (int column = 0; column <= 6; column++)
                {
                    bool ring = row == 1 || row == 6 || column == 0 || column == 6;
                    if (ring && !(column == 6 && row <= lastRowLeft))
                        SetCell(world, row, column, 2);
                }
            }
        }

        #endregion

        [Fact]
        public void HeroPaintsHisWayRoundARoomWhichOpensAndScores()
        {
            UseFreshSaves();
            Play(PaintScript);
        }

        IEnumerable<Keys[]> PaintScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            Entity hero = Hero(game);
            Assert.Equal(Tile(0, 6), hero.Location);
            SetCell(world, 5, 2, 1600);     // the cell by the anchor holds the room's content: treasure
            PaintRingBut(world, 6);         // all but the six cells below the hero

            foreach (Keys[] frame in Walk(game, Keys.Down, 6))
                yield return frame;
            for (int row = 1; row <= 6; row++)
                Assert.Equal(hero.dotNumber, Cell(world, row, 6));
            Assert.Equal((int)World.RoomTypes.TreasureRoom, Cell(world, 5, 1));
            Assert.Equal(100, hero.score);
        }

        [Fact]
        public void KeyAndRelicLetTheHeroOutAndTheNextLevelStarts()
        {
            UseFreshSaves();
            Play(ExitScript);
        }

        IEnumerable<Keys[]> ExitScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            Entity hero = Hero(game);
            Assert.Equal("Level 1", world.titleString);
            OpenExitRoom(world);
            world.unlocked = 1;         // the relic is found
            SetCell(world, 6, 3, 20);   // a key on the floor below the door
            hero.Location = Tile(5, 3);

            // Without the key the door stays shut.
            foreach (Keys[] frame in Walk(game, Keys.Up, 1))
                yield return frame;
            Assert.False(hero.bSafe);
            foreach (Keys[] frame in Walk(game, Keys.Down, 2))
                yield return frame;
            Assert.True(hero.bGotKey);
            foreach (Keys[] frame in Walk(game, Keys.Up, 2))
                yield return frame;
            Assert.True(hero.bSafe);
            Assert.Equal(2, world.unlocked);

            foreach (Keys[] frame in Until(() => world.titleString == "Level 2", "level 2", 30))
                yield return frame;
            Assert.True(world.timeTitle > 0);
            Assert.Equal(world.startLocations[0], hero.Location);
            Assert.False(hero.bSafe);
            Assert.False(hero.bGotKey);
            Assert.Equal(0, world.unlocked);
        }

        [Fact]
        public void AMonsterTouchingTheHeroCostsALifeUnlessHeHoldsAScroll()
        {
            UseFreshSaves();
            Play(MonsterScript);
        }

        IEnumerable<Keys[]> MonsterScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            Entity hero = Hero(game);
            hero.Location = Tile(1, 2);
            hero.bGotScroll = true;
            hero.timeScroll = 10f;

            // (1, 3) is a plain corridor cell: a monster there facing west can only go on west.
            Entity mummy = Mummy(world, 1, 3, Constants.DIRECTION_WEST);
            foreach (Keys[] frame in Until(() => !world.Entlist.Contains(mummy), "the mummy killed by the scroll", 30))
                yield return frame;
            Assert.Equal(5, hero.lives);

            // So does one ahead of the heroes in the list.
            mummy = Mummy(world, 1, 3, Constants.DIRECTION_WEST);
            world.Entlist.Remove(mummy);
            world.Entlist.Insert(0, mummy);
            foreach (Keys[] frame in Until(() => !world.Entlist.Contains(mummy), "the first mummy killed by the scroll", 30))
                yield return frame;
            Assert.Equal(5, hero.lives);

            hero.bGotScroll = false;
            mummy = Mummy(world, 1, 3, Constants.DIRECTION_WEST);
            foreach (Keys[] frame in Until(() => hero.lives == 4, "the hero hit", 30))
                yield return frame;
            Assert.DoesNotContain(mummy, world.Entlist);
            Assert.True(hero.timeRecovering > 0);
        }

        [Fact]
        public void TheFifthLevelEndsInBaseCampWhereAPlaysThePhasesCutScene()
        {
            UseFreshSaves();
            Play(IntermissionScript);
        }

        IEnumerable<Keys[]> IntermissionScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            for (int level = 1; level <= 5; level++)
            {
                Assert.Equal("Level " + level, world.titleString);
                foreach (Keys[] frame in FinishLevel(game))
                    yield return frame;
            }
            Assert.Equal("Base Camp", world.titleString);

            // The camp hands out its lives, then waits for A.
            foreach (Keys[] frame in Until(() => world.unlocked == 2, "base camp waiting for A", 400))
                yield return frame;
            Assert.Equal(6, Hero(game).lives);
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Until(() => Top(game) is SplashSnakeScreen, "the phase 1 cut scene", 10))
                yield return frame;
        }

        [Fact]
        public void PhaseTwoEndsTheTrialButAPaidGameGoesOn()
        {
            try
            {
                UseFreshSaves();
                Play(game => PhaseTwoScript(game, true));
                SetTrial(false);
                Play(game => PhaseTwoScript(game, false));
            }
            finally
            {
                SetTrial(true);
            }
        }

        IEnumerable<Keys[]> PhaseTwoScript(NetworkStateManagementGame game, bool trial)
        {
            foreach (Keys[] frame in StartGame(game, 1))
                yield return frame;
            World world = WorldOf(game);
            for (int i = 0; i < 5; i++)
            {
                foreach (Keys[] frame in FinishLevel(game))
                    yield return frame;
            }
            Assert.Equal("Base Camp", world.titleString);
            world.unlocked = 2;     // the camp's lives handed out, it waits for A
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in Until(() => Top(game) is SplashBatScreen, "the phase 2 cut scene", 10))
                yield return frame;
            // The cut scene takes no input; end it as its own timer would.
            Top(game).ExitScreen();

            foreach (Keys[] frame in Until(() => world.titleString == "Level 11", "level 11", 60))
                yield return frame;
            if (trial)
            {
                foreach (Keys[] frame in Until(() => Top(game) is BuyMenuScreen, "the trial-over screen", 10))
                    yield return frame;
            }
            else
            {
                foreach (Keys[] frame in Wait(30))
                    yield return frame;
                Assert.IsType<GameplayScreen>(Top(game));
                Assert.False(Has<BuyMenuScreen>(game));
            }
        }

        [Fact]
        public void ATrapPlateReleasesASawThatRunsItsRowAndGoes()
        {
            UseFreshSaves();
            Play(TrapScript);
        }

        IEnumerable<Keys[]> TrapScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            Entity hero = Hero(game);
            world.trapList[0].x = 6;
            world.trapList[0].y = 1;
            world.trapList[0].type = 7;
            world.trapList[0].alive = true;

            // Down over the plate at (1, 6) and on, out of the saw's row.
            foreach (Keys[] frame in Walk(game, Keys.Down, 5))
                yield return frame;
            Assert.False(world.trapList[0].alive);
            Entity saw = world.Entlist.Single(e => e.bTrap);
            Assert.Equal(1 * 160, saw.Location.Y);
            Assert.True(saw.Location.X > 20 * 160, "the saw starts at the row's far end, column 30");

            float last = saw.Location.X;
            foreach (Keys[] frame in Until(() => { if (world.Entlist.Contains(saw)) last = saw.Location.X; return !world.Entlist.Contains(saw); }, "the saw gone", 400))
                yield return frame;
            Assert.Equal(0, last);
            Assert.Equal(5, hero.lives);
        }

        [Fact]
        public void ARescuedHostageWhoLeavesWithHerPlayerCounts()
        {
            UseFreshSaves();
            Play(HostageScript);
        }

        IEnumerable<Keys[]> HostageScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            Entity hero = Hero(game);
            OpenExitRoom(world);
            world.unlocked = 2;
            hero.Location = Tile(6, 5);
            Entity found = Hostage(world, 6, 4);
            Entity lost = Hostage(world, 11, 12);

            foreach (Keys[] frame in Walk(game, Keys.Left, 2))
                yield return frame;
            Assert.Equal(hero.UID, found.targetUID);
            foreach (Keys[] frame in Walk(game, Keys.Up, 2))
                yield return frame;

            foreach (Keys[] frame in Until(() => world.titleString == "Level 2", "level 2", 60))
                yield return frame;
            Assert.True(found.bSafe);
            Assert.False(lost.bSafe);
            Assert.Equal(1, hero.saved);
            Assert.Equal(1, game.playerRecords[0].saved);
            Assert.False(world.Entlist.Exists(e => e.bBikini));
        }

        [Fact]
        public void TheSecondHeroWalksThePathHerPathfinderGives()
        {
            UseFreshSaves();
            Play(LaraScript);
        }

        IEnumerable<Keys[]> LaraScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            World world = WorldOf(game);
            SetCell(world, 5, 2, 1703);     // the second hero's room
            PaintRingBut(world, 1);         // all but the cell below the hero
            SetCell(world, 1, 9, 30);   // a scroll, in an earlier row: her pathfinder aims for it first
            SetCell(world, 6, 9, 20);   // a dropped key

            foreach (Keys[] frame in Walk(game, Keys.Down, 1))
                yield return frame;
            Entity lara = world.Entlist.Single(e => e.type == (byte)Entity.ENTTYPE.SECONDARYHERO);
            // She comes out on the room's middle tile, where her pathfinder's thread may already
            // have sent her one step on.
            Assert.InRange(Vector2.Distance(Tile(3, 3), lara.Location), 0, 10);

            // Out of the room by its doorway and round it, 14 tiles; her pathfinder runs on its
            // own thread, in real time.
            foreach (Keys[] frame in Until(() => lara.bGotScroll, "the second hero with the scroll", 600))
                yield return frame;
            Assert.Equal(Tile(1, 9), lara.Location);
            Assert.False(lara.bGotKey);
            foreach (Keys[] frame in Until(() => lara.bGotKey, "the second hero with the key", 600))
                yield return frame;
            Assert.Equal(Tile(6, 9), lara.Location);
            Assert.Equal(0, Cell(world, 6, 9));

            // A monster that comes before her in the list and takes her last life dies with her;
            // the hero stays.
            Entity hero = Hero(game);
            lara.lives = 1;
            lara.bGotScroll = false;
            Entity mummy = Mummy(world, 6, 9, Constants.DIRECTION_WEST);
            world.Entlist.Remove(mummy);
            world.Entlist.Insert(world.Entlist.IndexOf(lara), mummy);
            foreach (Keys[] frame in Until(() => !world.Entlist.Contains(lara), "the second hero killed", 30))
                yield return frame;
            Assert.DoesNotContain(mummy, world.Entlist);
            Assert.Contains(hero, world.Entlist);
        }

        [Fact]
        public void PauseThenQuitEndsInGameOverWhoseMainMenuReturns()
        {
            UseFreshSaves();
            Play(QuitScript);
        }

        IEnumerable<Keys[]> QuitScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in StartGame(game, 0))
                yield return frame;
            // The pad's Back pauses, as Escape does on the keyboard.
            foreach (Keys[] frame in Press(Keys.Back))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<PauseMenuScreen>(game, 30))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.Down))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<MessageBoxScreen>(game, 30))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<GameOverScreen>(game, 60))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.Down))
                yield return frame;
            foreach (Keys[] frame in Press(Keys.A))
                yield return frame;
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game, 120))
                yield return frame;
            Assert.False(Has<GameplayScreen>(game));
        }

        [Fact]
        public void MapsHaveFourStartsAndRoomsThatOpenOnlyOnAFullRing()
        {
            Play(MapScript);
        }

        IEnumerable<Keys[]> MapScript(NetworkStateManagementGame game)
        {
            foreach (Keys[] frame in UntilScreen<MainMenuScreen>(game))
                yield return frame;
            World world = new World(game, 1);
            world.Initialize();
            world.LoadContent();

            for (int adventure = 1; adventure <= 40; adventure++)
            {
                for (int n = 0; n < 4; n++)
                    world.startLocations[n] = new Vector2(-1, -1);
                // Too few rooms would keep Create_Map picking distinct rooms for ever.
                Assert.True(Task.Run(() => world.Create_Map(game.screenManager.ScreenSize, 0, adventure, 0)).Wait(5000),
                            "Create_Map never ends for adventure " + adventure);

                Assert.Equal(4, world.startLocations.Distinct().Count());
                foreach (Vector2 start in world.startLocations)
                {
                    Assert.Equal(0, start.Y);
                    Assert.Equal(32, Cell(world, 0, (int)start.X / 160));
                }

                // Each room's ring, around its 5 x 4 block, is 22 unpainted corridor cells.
                int rooms = 0;
                for (int i = 0; i < world.height; i++)
                {
                    for (int j = 0; j < world.width; j++)
                    {
                        if (Cell(world, i, j) != 100)
                            continue;
                        rooms++;
                        int ring = 0;
                        for (int k = i - 4; k <= i + 1; k++)
                            for (int l = j - 1; l <= j + 5; l++)
                                if (Cell(world, k, l) == 0)
                                    ring++;
                        Assert.True(ring == 22, "adventure " + adventure + ": room at (" + i + ", " + j + ") has a ring of " + ring);
                    }
                }
                Assert.True(rooms >= 10, "adventure " + adventure + " has " + rooms + " rooms");
            }

            // On the first map, 21 painted ring cells leave a treasure room shut; the 22nd opens it.
            world.Create_Map(game.screenManager.ScreenSize, 0, 1, 0);
            SetCell(world, 5, 2, 1600);
            PaintRingBut(world, 1);
            Assert.Equal(0, world.iUpdateMap());
            Assert.Equal(100, Cell(world, 5, 1));
            SetCell(world, 1, 6, 1);
            Assert.Equal(100, world.iUpdateMap());
            Assert.Equal(600, Cell(world, 5, 1));
        }
    }
}
