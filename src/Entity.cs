/*
 * Everything that moves in the maze: the players' heroes, the second hero, monsters, hostages and
 * buzzsaw traps. Location is in 1/160 of a tile. One engine moves them all from tile centre to
 * tile centre over the walkable cells, steered by the Input bits: players' from the pad, the second
 * hero's from World's pathfinder thread, everyone else's from Think. Heroes paint the corridors,
 * pick up what lies on them, spring trap plates and pass the exit; hostages follow the player who
 * found them out of the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Calvolor
{
    class Entity
    {
        public enum ENTTYPE
        {
            HERO = (int)Room.EntityType.HERO,
            SECONDARYHERO = (int)Room.EntityType.LARA
        }

        public enum EntityTypes
        {
            Lara = (int)Room.EntityType.LARA
        }

        public Vector2 Location, oldLoc;
        public int dir;
        public float frame;
        public byte type, controller;
        public short UID;
        public int targetUID;
        public bool IsPlayer, bBaddy, bBikini, bTrap;
        public int lives, score, levels, dotNumber;
        public bool bSafe, bGotKey, bGotScroll;
        public float timeScroll, timeRecovering, timeRumble;
        public bool bRumbling, bRumbleSafe = true;
        // Hero.Input.HeroInput bits, plus 16 for A and 32 for B. The second hero's pathfinder thread
        // writes Nothing as it starts a search from her tile and the way once found, so she keeps
        // only a way searched since she reached her tile.
        public int Input
        {
            get { return input; }
            set
            {
                if (type != (byte)ENTTYPE.SECONDARYHERO)
                    input = value;
                else if (value == (int)Hero.Input.HeroInput.Nothing)
                    searched = true;
                else if (searched)
                    input = value;
            }
        }
        int input;
        bool searched;
        public bool bNew, bEscaped;
        public int saved, currentKills, soldLives, state;
        public Pathfinder pathfinder;
        // the second hero's target tile; a saw's last column
        public int targetx, targety;
        public SoundEffectInstance sfxInstance;

        // tile steps and input bits by direction: north, east, south, west
        static readonly int[] StepX = { 0, 1, 0, -1 };
        static readonly int[] StepY = { -1, 0, 1, 0 };
        static readonly int[] Bits = { (int)Hero.Input.HeroInput.Up, (int)Hero.Input.HeroInput.Right,
                                       (int)Hero.Input.HeroInput.Down, (int)Hero.Input.HeroInput.Left };

        static readonly string[] SavedAwards = { "Damsel Out Of Distress", "Beach Party", "Beach Volleyball",
                                                 "Beach Football", "We're Gonna Need A Bigger Beach", "Hef Says Hi" };

        bool AtCentre
        {
            get { return (int)Location.X % 160 == 0 && (int)Location.Y % 160 == 0; }
        }

        // whether the next tile in direction d is on the map and walkable
        bool Open(World world, int d)
        {
            int x = (int)Location.X / 160 + StepX[d];
            int y = (int)Location.Y / 160 + StepY[d];
            return x >= 0 && y >= 0 && x < world.width && y < world.height && world.current_map[y * world.width + x] < 65;
        }

        public void Update(GameTime gameTime, World world)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            timeRecovering -= seconds;
            timeRumble -= seconds;
            if (bGotScroll)
            {
                timeScroll -= seconds;
                if (timeScroll <= 0)
                    bGotScroll = false;
            }

            if (lives <= 0 || bSafe)
                return;

            // at a tile centre take a way Input asks for, a turn before straight on; between
            // centres keep going
            if (AtCentre)
            {
                int pressed = Input;
                int way = -1;
                for (int turn = 1; turn >= 0 && way < 0; turn--)
                {
                    for (int d = 0; d < 4; d++)
                    {
                        if ((pressed & Bits[d]) != 0 && (d + dir) % 2 == turn && Open(world, d))
                            way = d;
                    }
                }
                if (way < 0)
                    return;
                dir = way;
            }

            int speed = bTrap ? 16 : bBaddy ? 8 : 10;
            Location += new Vector2(StepX[dir], StepY[dir]) * speed;
            frame = (frame + (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005)) % 4;

            if (AtCentre)
            {
                // the second hero waits for a way searched from this tile
                if (type == (byte)ENTTYPE.SECONDARYHERO)
                {
                    input = (int)Hero.Input.HeroInput.Nothing;
                    searched = false;
                }
                if (!bBaddy && !bBikini)
                    Arrive(world);
            }
        }

        // a hero on a new tile: paint it, pick up what lies there, spring a trap plate, pass the exit
        void Arrive(World world)
        {
            int x = (int)Location.X / 160;
            int y = (int)Location.Y / 160;
            int tile = y * world.width + x;
            int code = world.current_map[tile];
            PlayerRecord record = Record();

            if (code == 0)
            {
                world.current_map[tile] = dotNumber;
                score += world.iUpdateMap();
            }
            else if (code == 31 || code >= 10 && code < 18 || code >= 20 && code < 28)
            {
                // a room's key leaves floor, a dropped key the paint under it
                world.current_map[tile] = code == 31 ? 32 : code % 10;
                bGotKey = true;
                world.SfxGetKey.Play();
                if (record != null && ++record.keys == 50)
                    Award("Keymaster");
            }
            else if (code == 30)
            {
                world.current_map[tile] = 32;
                bGotScroll = true;
                timeScroll = 10f;
                world.SfxGetScroll.Play();
                if (record != null && ++record.scrolls == 50)
                    Award("Librarian");
            }
            else if (code >= 40 && code < 48)
            {
                world.current_map[tile] = code - 40;
                lives++;
                world.SfxLife.Play();
                if (record != null && ++record.hearts == 50)
                    Award("Romeo");
            }
            else if (code >= 50 && code < 58)
            {
                // the ankh brings every fallen player back here
                world.current_map[tile] = code - 50;
                foreach (Entity e in world.Entlist)
                {
                    if (e.lives <= 0 && !e.bBaddy && !e.bBikini && e.type != (byte)ENTTYPE.SECONDARYHERO)
                    {
                        e.lives = 1;
                        e.timeRecovering = 3f;
                        e.Location = Location;
                    }
                }
                world.SfxLife.Play();
                if (record != null && ++record.ankhs == 50)
                    Award("God of Rebirth");
            }

            for (int n = 0; n < 64; n++)
            {
                if (world.trapList[n].alive && world.trapList[n].x == x && world.trapList[n].y == y)
                {
                    world.trapList[n].alive = false;
                    world.SetPath(ref world.trapList[n]);

                    Entity saw = new Entity();
                    saw.type = (byte)Room.EntityType.SWORD;
                    saw.bBaddy = true;
                    saw.bTrap = true;
                    saw.controller = 254;
                    saw.UID = ++world.nextUID;
                    saw.lives = 1;
                    saw.Location = new Vector2(world.trapList[n].start_x, world.trapList[n].start_y);
                    saw.oldLoc = saw.Location;
                    saw.targetx = world.trapList[n].end_x / 160;
                    saw.dir = world.trapList[n].end_x < world.trapList[n].start_x ? Constants.DIRECTION_WEST : Constants.DIRECTION_EAST;
                    saw.sfxInstance = world.SfxBuzzsaw.CreateInstance();
                    world.Entlist.Add(saw);
                }
            }

            // the cell above an exit room's doorway: the relic opens it to key holders, who open it for all
            if (x >= 2 && world.current_map[(y + 1) * world.width + x - 2] == (int)World.RoomTypes.ExitRoom)
            {
                if (world.unlocked == 1 && bGotKey)
                {
                    world.unlocked = 2;
                    world.timeExit = 5f;
                }
                if (world.unlocked == 2)
                    bSafe = true;
            }
        }

        // Sets Input for monsters, hostages and saws at tile centres. The second hero's Input
        // comes from World's pathfinder thread.
        public void Think(World world)
        {
            if (type == (byte)ENTTYPE.SECONDARYHERO || !AtCentre)
                return;

            if (bTrap)
            {
                if ((int)Location.X / 160 == targetx)
                    lives = 0;
                else if ((int)Location.X / 160 < targetx)
                    Input = (int)Hero.Input.HeroInput.Right;
                else
                    Input = (int)Hero.Input.HeroInput.Left;
                return;
            }

            // out of the room it appeared in: straight down to the corridor below its door
            if (!bEscaped)
            {
                if (((int)Location.Y / 160 - 1) % 5 != 0)
                {
                    Input = (int)Hero.Input.HeroInput.Down;
                    return;
                }
                bEscaped = true;
            }

            if (bBaddy)
            {
                Entity prey = null;
                foreach (Entity e in world.Entlist)
                {
                    if (!e.bBaddy && e.lives > 0 && !e.bSafe &&
                        (prey == null || Vector2.Distance(Location, e.Location) < Vector2.Distance(Location, prey.Location)))
                        prey = e;
                }
                Roam(world, World.rnd.Next(2) == 0 ? prey : null);
                return;
            }

            // a hostage waits for a player to find her, then follows him out
            Entity leader = world.Entlist.Find(e => targetUID != 0 && e.UID == targetUID);
            if (leader != null && leader.bSafe)
            {
                bSafe = true;
                leader.saved++;
                PlayerRecord record = leader.Record();
                if (record != null && (++record.saved == 1 || record.saved % 10 == 0 && record.saved <= 50))
                    leader.Award(SavedAwards[record.saved / 10]);
                return;
            }
            if (leader != null && leader.lives <= 0)
            {
                targetUID = 0;
                leader = null;
            }
            if (leader == null)
            {
                leader = world.Entlist.Find(e => e.IsPlayer && e.lives > 0 && !e.bSafe && Vector2.Distance(Location, e.Location) < 160f);
                if (leader != null)
                {
                    targetUID = leader.UID;
                    world.SfxBikiniGiggle.Play();
                }
            }
            // left behind once no hero is still in the maze
            if (!world.Entlist.Exists(e => !e.bBaddy && !e.bBikini && e.lives > 0 && !e.bSafe))
                lives = 0;

            Input = (int)Hero.Input.HeroInput.Nothing;
            if (leader != null && Vector2.Distance(Location, leader.Location) > 160f)
                Roam(world, leader);
        }

        // picks an open way, not back unless at a dead end: the one nearest goal, or at random
        void Roam(World world, Entity goal)
        {
            int way = (dir + 2) % 4;
            float best = float.MaxValue;
            for (int d = 0; d < 4; d++)
            {
                if (d == (dir + 2) % 4 || !Open(world, d))
                    continue;
                float rank = goal == null ? World.rnd.Next(100) :
                    Vector2.Distance(Location + new Vector2(StepX[d], StepY[d]) * 160, goal.Location);
                if (rank < best)
                {
                    best = rank;
                    way = d;
                }
            }
            Input = Bits[way];
        }

        // the record of a signed-in local player, else null
        PlayerRecord Record()
        {
            if (!IsPlayer || !NetworkStateManagementGame.Global.playerList[controller - 250].IsSignedIn)
                return null;
            return NetworkStateManagementGame.Global.playerRecords[controller - 250];
        }

        void Award(string name)
        {
            AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
            string gamertag = NetworkStateManagementGame.Global.playerList[controller - 250].Gamertag;

            awards.AddAwardProgress(awards.GetAwardByName(name), gamertag, 1);
        }

        static bool FilterAwards(IGameComponent gc)
        {
            return gc is AwardsComponent;
        }
    }
}
