/*
 * Declares the codes that map building and room opening share, and runs a background loop that
 * steers Lara entities. RoomTypes values are what an opened room anchor holds, UnlockTypes are
 * bits in bfUnlockFlags, and trapTile holds a trap's tile position and, after SetPath, its path
 * ends. ProcessPathfinders loops until bShutDownThreads is set; for each Lara standing exactly on
 * a tile it picks a target square, runs that entity's pathfinder and turns the path into one
 * direction input. It reads entlist and the map, which the update code also changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Calvolor
{
    partial class World : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /* Couple things going on here, first being a couple enumerations. The room types correspond to common room highlights,
         * so there are many rooms with no content (the empty room) and only a couple with an exit room.
         * 
         * The unlock types make it so that not all rooms are available to the player from the get go.
         */
        public enum RoomTypes
        {
            /// <summary>
            /// Create_Map writes these values plus 1000 as room content, and iUpdateMap subtracts
            /// 1000 on opening. BaddyRoom, BonusLifeRoom, AnkhRoom and LaraRoom sit at 700 to 703,
            /// so their content codes are 1700 to 1703.
            /// </summary>
            EmptyRoom = 100, DeadRoom = 150, KeyRoom = 200, MummyRoom = 300, ScrollRoom = 400, ExitRoom = 500, TreasureRoom = 600, BaddyRoom = 700, BonusLifeRoom = 701, AnkhRoom = 702,
            LaraRoom = 703, LifeBuyRoom = 800, LifeDropRoom = 1900
        };
        public enum UnlockTypes
        {
            /// <summary>
            /// Each value is a distinct bit, so the values can be OR-ed together in bfUnlockFlags;
            /// iUpdateMap tests a bit before showing its screen. ProcessPathfinders also compares
            /// the unlocked counter with keyUnlocked (1) and exitUnlocked (2).
            /// </summary>
            keyUnlocked = 1, exitUnlocked = 2, relicUnlocked = 4, heartUnlocked = 8, ankhUnlocked = 16, scrollUnlocked = 32, baddyUnlocked = 64,
            snakeUnlocked = 128, batUnlocked = 256, crocUnlocked = 512, bikiniUnlocked = 1024, laraUnlocked = 2048
        };
        public enum Values
        {
            lifeBuyValue = 2000, lifeSellValue = 1000, scrollSellValue = 3000
        }
        /// <summary>
        /// x and y are tile coordinates set by Create_Map. The start and end fields are filled by
        /// SetPath in world units of 160 per tile. alive marks a used slot in the 64-slot trapList.
        /// </summary>
        public struct trapTile
        {
            public int x;
            public int y;
            public int start_x;
            public int start_y;
            public int end_x;
            public int end_y;
            public bool alive;
            public int type;
        }

        /// <summary>
        /// A single generator shared by map building, room opening and ProcessPathfinders.
        /// </summary>
        public static Random rnd;

        //Work for our extra thread
        private void ProcessPathfinders()
        {
            // There is no wait between passes, and the loop ends only when bShutDownThreads
            // becomes true. entlist.Count is read again on each pass, so entities added in the
            // meantime are picked up.
            while (!bShutDownThreads)
            {
                for (int i = 0; i < entlist.Count; i++)
                {
                    if (entlist[i] != null && entlist[i].type == (int)Entity.EntityTypes.Lara)
                    {
                        // Entities are only steered when both coordinates are whole multiples of
                        // 160, that is, when they stand on a tile; between tiles the last input
                        // stays. On a tile, the input is first reset to Nothing.
                        if (((int)entlist[i].Location.X % 160) == 0 && ((int)entlist[i].Location.Y % 160) == 0)
                        {
                            entlist[i].Input = (int)Hero.Input.HeroInput.Nothing;
                            int x = (int)entlist[i].Location.X / 160;
                            int y = (int)entlist[i].Location.Y / 160;

                            // A new target is chosen when the entity stands on its Hero square, at
                            // random on one pass in 12, or when it is at targetx, targety.
                            // Otherwise the existing target is kept and only the path is redone.
                            if (entlist[i].pathfinder.Squares[x, y].ContentCode == SquareContent.Hero || rnd.Next(12) == 0
                                || (x == entlist[i].targetx && y == entlist[i].targety))
                            {
                                entlist[i].pathfinder.ClearLogic(this);
                                entlist[i].pathfinder.Squares[x, y].ContentCode = SquareContent.Monster;
                                // When unlocked is 2, or is 1 while the entity carries the key,
                                // the target is two tiles right of and two up from an ExitRoom
                                // anchor, moved one more row up if that is the current tile. Every
                                // exit anchor is visited, so the last one in row-major order is
                                // used.
                                if (unlocked == (int)UnlockTypes.exitUnlocked || (unlocked == (int)UnlockTypes.keyUnlocked && entlist[i].bGotKey))
                                {
                                    for (int j = 0; j < height; j++)
                                    {
                                        for (int k = 0; k < width; k++)
                                        {
                                            if (CurrentMap[j * width + k] == (int)World.RoomTypes.ExitRoom)
                                            {
                                                entlist[i].targetx = k + 2;
                                                entlist[i].targety = j - 2;
                                                if (entlist[i].targetx == x && entlist[i].targety == y)
                                                {
                                                    entlist[i].targety--;
                                                }
                                                entlist[i].pathfinder.Squares[entlist[i].targetx, entlist[i].targety].ContentCode = SquareContent.Hero;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise the first tile in row-major order with a value of
                                    // 20 to 27, 31, 40 to 47 or 30 becomes the target, and j =
                                    // height together with the break ends both loops. 31, 30 and
                                    // 40 are the values iUpdateMap writes into opened key, scroll
                                    // and bonus life rooms. bAnyFloor records whether any tile is
                                    // below 65.
                                    bool bFound = false;
                                    bool bAnyFloor = false;
                                    for (int j = 0; j < height; j++)
                                    {
                                        for (int k = 0; k < width; k++)
                                        {
                                            if (CurrentMap[j * width + k] < 65)
                                            {
                                                bAnyFloor = true;
                                            }
                                            if (CurrentMap[j * width + k] >= 20 && CurrentMap[j * width + k] < 28)
                                            {
                                                entlist[i].pathfinder.Squares[k, j].ContentCode = SquareContent.Hero;
                                                entlist[i].targetx = k;
                                                entlist[i].targety = j;
                                                j = height;
                                                k = width;
                                                bFound = true;
                                                break;
                                            }
                                            else if (CurrentMap[j * width + k] == 31)
                                            {
                                                entlist[i].pathfinder.Squares[k, j].ContentCode = SquareContent.Hero;
                                                entlist[i].targetx = k;
                                                entlist[i].targety = j;
                                                j = height;
                                                k = width;
                                                bFound = true;
                                                break;
                                            }
                                            else if (CurrentMap[j * width + k] >= 40 && CurrentMap[j * width + k] < 48)
                                            {
                                                entlist[i].pathfinder.Squares[k, j].ContentCode = SquareContent.Hero;
                                                entlist[i].targetx = k;
                                                entlist[i].targety = j;
                                                j = height;
                                                k = width;
                                                bFound = true;
                                                break;
                                            }
                                            else if (CurrentMap[j * width + k] == 30)
                                            {
                                                entlist[i].pathfinder.Squares[k, j].ContentCode = SquareContent.Hero;
                                                entlist[i].targetx = k;
                                                entlist[i].targety = j;
                                                j = height;
                                                k = width;
                                                bFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    // With no item found, random tiles are drawn until one is 0.
                                    // After 256 draws any tile below 65 is accepted, and count is
                                    // set to 31 so the check below still takes it. bAnyFloor
                                    // guarantees such a tile exists; without one, the old target
                                    // stays.
                                    if (!bFound)
                                    {
                                        int tile = -1;
                                        int count = 0;
                                        int randx = 0;
                                        int randy = 0;
                                        if (bAnyFloor)
                                        {
                                            while (tile != 0)
                                            {
                                                randx = rnd.Next(width);
                                                randy = rnd.Next(height);
                                                tile = CurrentMap[((randy) * width) + randx];
                                                count++;
                                                if (count > 256 && tile < 65)
                                                {
                                                    tile = 0;
                                                    count = 31;
                                                }
                                            }
                                            if (count < 256)
                                            {
                                                entlist[i].targetx = randx;
                                                entlist[i].targety = randy;
                                                entlist[i].pathfinder.Squares[entlist[i].targetx, entlist[i].targety].ContentCode
                                                    = SquareContent.Hero;
                                            }
                                        }
                                    }
                                }
                                // The path is rebuilt here, but Input stays Nothing on this pass;
                                // movement resumes when a later pass goes through the branch
                                // below.
                                entlist[i].pathfinder.Pathfind();
                                entlist[i].pathfinder.HighlightPath();
                            }
                            else
                            {
                                // When the target is kept, the grid is cleared, the entity marked
                                // Monster and the target Hero, and a path is found. If the entity
                                // already stands on the target, nothing is run and Input remains
                                // Nothing.
                                entlist[i].pathfinder.ClearLogic(this);
                                entlist[i].pathfinder.Squares[x, y].ContentCode = SquareContent.Monster;
                                if (entlist[i].targetx != x || entlist[i].targety != y)
                                {
                                    entlist[i].pathfinder.Squares[entlist[i].targetx, entlist[i].targety].ContentCode
                                            = SquareContent.Hero;
                                    entlist[i].pathfinder.Pathfind();
                                    entlist[i].pathfinder.HighlightPath();

                                    // Input follows whichever neighbour lies on the highlighted
                                    // path. The checks run left, right, up, down, so when several
                                    // neighbours qualify the later one wins: path squares both to
                                    // the right and below give Down. The bounds tests keep the
                                    // indices inside Squares.
                                    if (x > 0)
                                    {
                                        if (entlist[i].pathfinder.Squares[x - 1, y].IsPath)
                                            entlist[i].Input = (int)Hero.Input.HeroInput.Left;
                                    }
                                    if (x < width - 1)
                                    {
                                        if (entlist[i].pathfinder.Squares[x + 1, y].IsPath)
                                            entlist[i].Input = (int)Hero.Input.HeroInput.Right;
                                    }

                                    if (y > 0)
                                    {
                                        if (entlist[i].pathfinder.Squares[x, y - 1].IsPath)
                                            entlist[i].Input = (int)Hero.Input.HeroInput.Up;
                                    }
                                    if (y < height - 1)
                                    {
                                        if (entlist[i].pathfinder.Squares[x, y + 1].IsPath)
                                            entlist[i].Input = (int)Hero.Input.HeroInput.Down;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
