/*
 * World's constructor, which makes the arrays the other parts of World fill and starts the
 * pathfinder thread, and the maps Create_Map copies from. Every map of a size is the same regular
 * layout: corridors on every sixth column and every fifth row (from row 1), 5x4 room blocks between
 * them with their anchor (code 1) in the bottom-left cell, and the entrance row 0 walled (9) but for
 * the four start cells (codes 5 to 8).
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;

namespace Calvolor
{
    partial class World : DrawableGameComponent
    {
        // the World whose pathfinder thread runs; a new one stops the last one's
        static World lastWorld;

        // three entries per unlocked room; roomsUnlocked wraps above 64
        int[] rooms = new int[3 * 65];

        static readonly int[] map31x22 = Layout(31, 22, true);
        static readonly int[] map43x22 = Layout(43, 22, true);
        static readonly int[] map43x27 = Layout(43, 27, true);
        static readonly int[] map49x27 = Layout(49, 27, true);

        // Create_Map only reads these, so maps of one size share an array
        int[] adventure_map_01 = map31x22, adventure_map_02 = map31x22, adventure_map_03 = map31x22,
              adventure_map_04 = map31x22, adventure_map_05 = map31x22, adventure_map_06 = map31x22,
              adventure_map_07 = map31x22, adventure_map_08 = map43x22, adventure_map_09 = map43x22,
              adventure_map_10 = map43x22, adventure_map_11 = map43x27, adventure_map_12 = map43x27,
              adventure_map_13 = map43x27, adventure_map_14 = map43x27, adventure_map_15 = map43x27,
              adventure_map_16 = map49x27, adventure_map_17 = map49x27, adventure_map_18 = map49x27,
              adventure_map_19 = map49x27, adventure_map_20 = map49x27, adventure_map_21 = map49x27,
              adventure_map_22 = map49x27, adventure_map_23 = map49x27, adventure_map_24 = map49x27,
              adventure_map_25 = map49x27, adventure_map_26 = map31x22, adventure_map_27 = map31x22,
              adventure_map_28 = map31x22, adventure_map_29 = map31x22, adventure_map_30 = map31x22,
              adventure_map_31 = map43x27, adventure_map_32 = map43x27, adventure_map_33 = map43x27,
              adventure_map_34 = map43x27, adventure_map_35 = map43x27, adventure_map_36 = map49x27,
              adventure_map_37 = map49x27, adventure_map_38 = map49x27, adventure_map_39 = map49x27,
              adventure_map_40 = map49x27;

        // the base map and the overworld take no start codes
        int[] base_map = Layout(73, 32, false);
        int[] outdoor_map = Layout(43, 27, false);
        int[] museum_lobby = Layout(31, 22, false);
        int[] museum_basement = Layout(31, 22, false);

        public World(Game game, int n)
            : base(game)
        {
            rnd = new LockedRandom();
            entlist = new List<Entity>();
            cashEntities = new cashSprite[64];
            trapList = new trapTile[64];
            // GameplayScreen's colours, so the paint matches each player's HUD line
            colorTable = new Color[] { new Color(153, 241, 153), Color.Red, new Color(92, 123, 244), Color.Goldenrod,
                                       Color.Maroon, Color.Yellow, Color.Lime, Color.Pink };

            // The loop reads the entities and the map while the game changes them; an error
            // there only starts it again.
            if (lastWorld != null)
                lastWorld.bShutDownThreads = true;
            lastWorld = this;
            Thread thread = new Thread(() =>
            {
                while (!bShutDownThreads)
                {
                    try
                    {
                        ProcessPathfinders();
                    }
                    catch
                    {
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static int[] Layout(int width, int height, bool starts)
        {
            int[] map = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (y == 0)
                        map[y * width + x] = 9;
                    else if ((y - 1) % 5 == 0 || x % 6 == 0)
                        map[y * width + x] = 0;
                    else if (x % 6 == 1 && (y - 1) % 5 == 4)
                        map[y * width + x] = 1;
                    else
                        map[y * width + x] = 9;
                }
            }
            if (starts)
            {
                map[6] = 5;
                map[width - 7] = 6;
                map[12] = 7;
                map[width - 13] = 8;
            }
            return map;
        }

        // rnd is shared with the pathfinder thread
        class LockedRandom : Random
        {
            public override int Next(int maxValue)
            {
                lock (this)
                {
                    return base.Next(maxValue);
                }
            }
        }
    }
}
