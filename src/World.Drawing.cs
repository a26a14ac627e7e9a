/*
 * Updates and draws World's map and its entities each frame. Update counts down the shared display
 * timers and the '$' sparkles at five units per second, and turns row-0 code 32 cells that no
 * entity reaches into code 66. Draw paints the map in two passes: first floors, colour dots and
 * 5x4 room sprites, then standing items such as keys, hearts, scrolls and ankhs. After the map it
 * draws the live entities, the sparkles and the level title. A cell is 16 * scaleMultiplier pixels
 * and entity Location uses ten units per unscaled pixel, so one cell spans 160 Location units.
 * UnloadContent stops the pathfinder thread that World's constructor starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    partial class World : DrawableGameComponent
    {
        /// <summary>
        /// A pool of 64 sparkles. Update and Draw scan every slot and act only on those with
        /// bActive set, so any inactive slot is free for reuse.
        /// </summary>
        public cashSprite[] cashEntities;

        /// <summary>
        /// Draw darkens any floor cell whose x and y match a trap with alive set. It scans all 64
        /// entries for each floor cell it draws.
        /// </summary>
        public trapTile[] trapList;

        /// <summary>
        /// Multiplies every cell size and offset in Draw. The cell size is cast to int before the
        /// column index multiplies it, so at 1.5 a cell is 24 pixels wide and column 3 starts at
        /// offset_x + 72.
        /// </summary>
        public float scaleMultiplier;


        /// <summary>
        /// One rising '$' sparkle. Its location is in unscaled pixels from the map offset, unlike
        /// Entity.Location, and Draw multiplies it by scaleMultiplier without dividing by ten.
        /// </summary>
        public struct cashSprite
        {
            /// <summary>
            /// Remaining life, which Update lowers by five units per second. The slot goes inactive
            /// at zero or below, and Draw's alpha rises as this value falls.
            /// </summary>
            public float time;
            public bool bActive;
            public Vector2 location;

            public float scale;
            /// <summary>
            /// Rise per time unit. Update subtracts it from location.Y, so positive values move the
            /// sparkle up the screen.
            /// </summary>
            public float verticalSpeed;

        }

        /// <summary>
        /// Eight colours indexed from zero. Dot codes use the cell value minus its band start (0 to
        /// 6), and entities use dotNumber - 1, so dotNumber counts from 1.
        /// </summary>
        private Color[] colorTable;

        //***************************************
        private List<Entity> entlist;
        //***************************************

        protected override void UnloadContent()     // Called when graphics resources need to be unloaded. Override this method to unload any game-specific graphics resources.
        {
            // The pathfinder loop tests this flag before each pass, so the thread ends once its
            // current pass returns.
            bShutDownThreads = true;
        }


        public override void Update(GameTime gameTime)     // Allows the game component to update itself.
        {
            // Each timer loses elapsed milliseconds times 0.005, which is five units per second. A
            // 16.7 ms frame takes off about 0.083, and a timer set to 10 lasts two seconds.
            // Nothing here clamps the timers, so they keep falling below zero. Draw tests them
            // only for being above zero.
            timeRelic -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            timeKey -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            timeExit -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            timeScroll -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
            timeTitle -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);

            // The update runs over all 64 slots, whether or not they are in use.
            for (int i = 0; i < 64; i++)
            {
                if (cashEntities[i].bActive == true)
                {
                    // rnd.Next(16) - 8 gives a sideways step from -8 to 7 units per time unit,
                    // chosen anew each frame, so the sparkle jitters as it rises. rnd locks on
                    // each call because the pathfinder thread shares it.
                    cashEntities[i].location += new Vector2(((rnd.Next(16)) - 8) * (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005), 
                        (-cashEntities[i].verticalSpeed) * (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005));
                    cashEntities[i].time -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);
                    // At zero or below the slot is freed. Draw's fade reaches 250 here.
                    if (cashEntities[i].time <= 0)
                        cashEntities[i].bActive = false;
                }
            }

            //
            // Hide Sand Tiles
            //
            for (int i = 0; i < width; i++)
            {
                // Index i stays below width, so only row 0 is checked. Code 32 is one of the floor
                // codes Draw paints.
                if (current_map[i] == 32)
                {
                    bool bAny = false;
                    for (int j = 0; j < entlist.Count; j++)
                    {
                        // Draw subtracts 160 from Location.Y before dividing by ten, so a value
                        // under 160 puts the entity's drawn top above row 0. An X in [i*160,
                        // (i+1)*160) is column i, so X = 500 falls in column 3.
                        if(entlist[j].Location.Y < 32 * 5)
                            if(entlist[j].Location.X >= i * 160 && entlist[j].Location.X < (i + 1) * 160)
                            {
                                bAny = true;
                            }
                    }
                    // If no entity reaches it, the cell becomes 66, which is not among Draw's
                    // literal floor codes. Nothing here sets 66 back to 32, so the change lasts
                    // for the rest of the map.
                    if(bAny == false)
                    {
                        current_map[i] = 66;
                    }
                }
            }
        }
        //
        //
        //
        public void Draw(SpriteBatch spriteBatch)
        {
            // Draw Outdoors BG for outdoors
            if (bOverWorld == true && roomIndex == 0)
            {
                // Drawn before any tile so the map covers it. It appears only in room 0 of the
                // overworld.
                spriteBatch.Draw(overworldOutdoorBG, Vector2.Zero, Color.White);
            }

            // A width of 0 means no map is loaded; then at most the overworld background is drawn.
            if (width > 0)
            {
                Rectangle rectangle = new Rectangle();
                // The source slice is the cell's own 16x16 pixel position, so sandTexture is read
                // as one image spread over the whole map.
                Rectangle floorSourceRect = new Rectangle();

                floorSourceRect.Width = 16;
                floorSourceRect.Height = 16;

                // The 80x64 default is 5x4 cells, the size the room-sprite branches draw at. Each
                // branch that shrinks the box to one cell restores this size at its end, because
                // the next cell resets only X and Y.
                rectangle.Width = (int)(80 * scaleMultiplier);
                rectangle.Height = (int)(64 * scaleMultiplier);

                // Rows run top to bottom and columns right to left. A room sprite at column i
                // spans columns i to i+4, so it is issued after the same row's cells to its right,
                // which it covers.
                for (int k = 0; k < height; k++)
                {
                    for (int i = width - 1; i >= 0; i--)
                    {
                        // The box starts three rows above the tested cell. It therefore covers
                        // rows k-3 to k and columns i to i+4, with the cell at its bottom-left. A
                        // cell at column 1, row 5 gives a box over rows 2 to 5 and columns 1 to 5,
                        // which is one room block of World's map layout with its anchor.
                        rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                        rectangle.Y = offset_y + (k - 3) * (int)(16 * scaleMultiplier);

                        if (current_map[k * width + i] == 0 ||
                            current_map[k * width + i] == 10 ||
                            current_map[k * width + i] == 20 ||
                            current_map[k * width + i] == 40 ||
                            current_map[k * width + i] == 50 ||
                            current_map[k * width + i] == 32 ||
                            current_map[k * width + i] == 65 ||
                            current_map[k * width + i] == 31)
                        {
                            // Floor cells are drawn one cell in size, at their own row rather than
                            // three rows up. Codes 10, 20, 40 and 50 are floor cells that the
                            // second pass also tops with an item. Code 31 is floor under a key.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);

                            // Inside a room the overlay texture tops the sand; on the overworld
                            // the museum floor tile does.
                            if (bOverWorld == false)
                            {
                                spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(museumTiles[Constants.TILE_FLOOR], rectangle, Color.White);
                            }

                            // A live trap on this cell repaints the sand and the overlay in darker
                            // tints over the floor just drawn.
                            for (int x = 0; x < 64; x++ )
                            {
                                if (trapList[x].x == i && trapList[x].y == k && trapList[x].alive == true)
                                {
                                    // Dead
                                    spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.SlateGray);

                                    // Dead
                                    spriteBatch.Draw(floorTileOverlay, rectangle, Color.WhiteSmoke);

                                }
                            }

                            // Restores the room size, because the next cell resets only X and Y.
                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Colour Dots Maze Floors
                        if (current_map[k * width + i] >= 1 &&
                            current_map[k * width + i] < 1 + 7)
                        {
                            // Five dot bands, 1–7, 11–17, 21–27, 41–47 and 51–57, draw floor plus
                            // a dot. The value minus the band start indexes colorTable, so 23
                            // gives colorTable[2], the (92, 123, 244) blue. The tens digit chooses
                            // what the second pass stands on the cell: a key for 1x and 2x, a
                            // heart for 4x, an ankh for 5x, and nothing for 0x.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);
                            spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            //Draw Dot
                            spriteBatch.Draw(tileTexList[Constants.TILE_DOT], rectangle, colorTable[current_map[k * width + i] - 1]);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Colour Dots Maze Floors
                        if (current_map[k * width + i] >= 11 &&
                            current_map[k * width + i] < 11 + 7)
                        {
                            // The 11–17 band: a dot under a key, which the second pass draws for
                            // codes 10 to 17.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);
                            spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            //Draw Dot
                            spriteBatch.Draw(tileTexList[Constants.TILE_DOT], rectangle, colorTable[current_map[k * width + i] - 11]);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Colour Dots Maze Floors
                        if (current_map[k * width + i] >= 21 &&
                            current_map[k * width + i] < 21 + 7)
                        {
                            // The 21–27 band: a dot under a key. Code 20 is plain floor with a key
                            // and no dot.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);
                            spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            //Draw Dot
                            spriteBatch.Draw(tileTexList[Constants.TILE_DOT], rectangle, colorTable[current_map[k * width + i] - 21]);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Colour Dots Maze Floors
                        if (current_map[k * width + i] >= 41 &&
                            current_map[k * width + i] < 41 + 7)
                        {
                            // The 41–47 band: a dot under the heart the second pass draws for
                            // codes 40 to 47.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);
                            spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            //Draw Dot
                            spriteBatch.Draw(tileTexList[Constants.TILE_DOT], rectangle, colorTable[current_map[k * width + i] - 41]);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Colour Dots Maze Floors
                        if (current_map[k * width + i] >= 51 &&
                            current_map[k * width + i] < 51 + 7)
                        {
                            // The 51–57 band: a dot under the ankh the second pass draws for codes
                            // 50 to 57.
                            rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                            rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);
                            floorSourceRect.X = i * 16;
                            floorSourceRect.Y = k * 16;
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(16 * scaleMultiplier);

                            //Draw Sand Tile from Texture for 3D effect
                            spriteBatch.Draw(sandTexture, rectangle, floorSourceRect, Color.Gray);
                            spriteBatch.Draw(floorTileOverlay, rectangle, Color.White);
                            //Draw Dot
                            spriteBatch.Draw(tileTexList[Constants.TILE_DOT], rectangle, colorTable[current_map[k * width + i] - 51]);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);

                        }

                        // Codes 100 and 150 draw the empty-room tile over the full 80x64 box. Code
                        // 150 is tinted burlywood.
                        if (current_map[k * width + i] == 100)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_EMPTY], rectangle, Color.White);
                        }

                        if (current_map[k * width + i] == 150)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_EMPTY], rectangle, Color.BurlyWood);
                        }


                        // Vase
                        if (current_map[k * width + i] == (int)RoomTypes.KeyRoom)
                        {
                            // The room glows while the cell two columns right of and two rows
                            // above the anchor still holds 31. That cell lies inside the room
                            // block, and the second pass draws a key on it.
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);

                            if (current_map[(k - 2) * width + i + 2] == 31)
                            {
                                // The glow box is raised by two cells and made two cells taller,
                                // 80x96 at scale 1, which matches the 80x96 source slice. A random
                                // source X from 0 to 79 each frame shifts the glow between frames.
                                // The source size then returns to 16x16 because the floor branches
                                // set only its X and Y.
                                rectangle.Y -= (int)(32 * scaleMultiplier);
                                rectangle.Height += (int)(32 * scaleMultiplier);

                                floorSourceRect.X = rnd.Next(80);
                                floorSourceRect.Y = 0;
                                floorSourceRect.Width = 80;
                                floorSourceRect.Height = 96;

                                spriteBatch.Draw(glowRoomSprite, rectangle, floorSourceRect, Color.White);
                                floorSourceRect.Width = 16;
                                floorSourceRect.Height = 16;
                            }
                        }

                        // Vase
                        if (current_map[k * width + i] == (int)RoomTypes.MummyRoom)
                        {
                            // The mummy room glows only while timeRelic is above zero, which is
                            // timeRelic / 5 seconds after it is set.
                            spriteBatch.Draw(tileTexList[Constants.TILE_MUMMY], rectangle, Color.White);
                            if (timeRelic > 0)
                            {
                                rectangle.Y -= (int)(32 * scaleMultiplier);
                                rectangle.Height += (int)(32 * scaleMultiplier);

                                floorSourceRect.X = rnd.Next(80);
                                floorSourceRect.Y = 0;
                                floorSourceRect.Width = 80;
                                floorSourceRect.Height = 96;
                                spriteBatch.Draw(glowRoomSprite, rectangle, floorSourceRect, Color.LightGray);
                                floorSourceRect.Width = 16;
                                floorSourceRect.Height = 16;
                            }
                        }

                        // Vase
                        if (current_map[k * width + i] == (int)RoomTypes.ScrollRoom)
                        {
                            // The scroll room glows the same way, driven by timeScroll.
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);
                            if (timeScroll > 0)
                            {
                                rectangle.Y -= (int)(32 * scaleMultiplier);
                                rectangle.Height += (int)(32 * scaleMultiplier);

                                floorSourceRect.X = rnd.Next(80);
                                floorSourceRect.Y = 0;
                                floorSourceRect.Width = 80;
                                floorSourceRect.Height = 96;
                                spriteBatch.Draw(glowRoomSprite, rectangle, floorSourceRect, Color.White);
                                floorSourceRect.Width = 16;
                                floorSourceRect.Height = 16;
                            }
                        }


                        // Bonus-life and ankh rooms draw the plain treasure tile with no glow.
                        if (current_map[k * width + i] == (int)RoomTypes.BonusLifeRoom ||
                            current_map[k * width + i] == (int)RoomTypes.AnkhRoom)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);
                        }

                        // Exit
                        if (current_map[k * width + i] == (int)RoomTypes.ExitRoom)
                        {
                            // Code 2 in unlocked swaps in the hidden-exit tile.
                            if (unlocked == 2)
                            {
                                spriteBatch.Draw(tileTexList[Constants.TILE_HIDDENEXIT], rectangle, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(tileTexList[Constants.TILE_EXIT], rectangle, Color.White);
                            }
                            // This block is entered while timeExit is above zero or unlocked is at
                            // least 1. Only unlocked values 1 and 2 draw a glow. With 1, the glow
                            // is drawn once for each entity holding a key, and not at all when
                            // none does.
                            if (timeExit > 0 || unlocked >= 1)
                            {
                                rectangle.Y -= (int)(32 * scaleMultiplier);
                                rectangle.Height += (int)(32 * scaleMultiplier);

                                floorSourceRect.X = rnd.Next(80);
                                floorSourceRect.Y = 0;
                                floorSourceRect.Width = 80;
                                floorSourceRect.Height = 96;

                                if (unlocked == 1)
                                {
                                    for (int x = 0; x < entlist.Count; x++)
                                    {
                                        if (entlist[x].bGotKey == true)
                                        {
                                            spriteBatch.Draw(glowRoomSprite, rectangle, floorSourceRect, Color.White);
                                        }
                                    }
                                }
                                if (unlocked == 2)
                                {
                                    spriteBatch.Draw(glowRoomSprite, rectangle, floorSourceRect, Color.White);
                                }

                                floorSourceRect.Width = 16;
                                floorSourceRect.Height = 16;
                            }


                        }

                        // Top Switch
                        if (current_map[k * width + i] == (int)RoomTypes.TreasureRoom)
                        {
                            // The room shows three 16x17 icons along the box's top row, the first
                            // one cell right of its left edge. The icons come from the three cells
                            // above the anchor, nearest first, and each code minus 900 indexes
                            // treasureList. A 902 at row k-1 draws treasureList[2] in the first
                            // slot.
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);

                            // Treasure
                            Rectangle treasureRect = new Rectangle();

                            treasureRect.Width = (int)(16 * scaleMultiplier);
                            treasureRect.Height = (int)(17 * scaleMultiplier);
                            treasureRect.X = rectangle.X + (int)(16 * scaleMultiplier);
                            treasureRect.Y = rectangle.Y;
                            spriteBatch.Draw(
                                treasureList[current_map[(k - 1) * width + i] - 900],
                                treasureRect, Color.White);

                            treasureRect.X += (int)(16 * scaleMultiplier);
                            spriteBatch.Draw(
                                treasureList[current_map[(k - 2) * width + i] - 900],
                                treasureRect, Color.White);

                            treasureRect.X += (int)(16 * scaleMultiplier);
                            spriteBatch.Draw(
                                treasureList[current_map[(k - 3) * width + i] - 900],
                                treasureRect, Color.White);
                        }

                        // Baddy and Lara rooms draw the plain treasure tile.
                        if (current_map[k * width + i] == (int)RoomTypes.BaddyRoom)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);
                        }

                        if (current_map[k * width + i] == (int)RoomTypes.LaraRoom)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.White);
                        }

                        // Life-buy rooms are tinted pink and life-drop rooms blue, to tell them
                        // from the other treasure tiles.
                        if (current_map[k * width + i] == (int)RoomTypes.LifeBuyRoom)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.Pink);
                        }

                        if (current_map[k * width + i] == (int)RoomTypes.LifeDropRoom)
                        {
                            spriteBatch.Draw(tileTexList[Constants.TILE_TREASURE], rectangle, Color.Blue);
                        }
                    }
                }
                //
                // Second Layer (Tall Thing etc).
                //
                for (int k = 0; k < height; k++)
                {
                    // The second pass runs after every floor and room sprite is down, so items
                    // stand on top of them. Each item branch lifts the box and sets its own size;
                    // the next cell resets X and Y.
                    for (int i = 0; i < width; i++)
                    {
                        rectangle.X = offset_x + i * (int)(16 * scaleMultiplier);
                        rectangle.Y = offset_y + k * (int)(16 * scaleMultiplier);

                        // Codes 31 and 20 to 27 draw a 16x30 key whose top sits 14 scaled pixels
                        // above the cell.
                        if (current_map[k * width + i] == 31 ||
                            current_map[k * width + i] >= 20 &&
                            current_map[k * width + i] < 20 + 8)
                        {

                            floorSourceRect.X = 0;
                            floorSourceRect.Y = 0;
                            // Increase screen space only
                            rectangle.Y -= (int)(14 * scaleMultiplier);
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(30 * scaleMultiplier);
                            spriteBatch.Draw(keySprite, rectangle, Color.White);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);
                        }

                        // Code 30 draws a 37x18 scroll. Moving it 10 left makes it span -10 to 27
                        // at scale 1, overhanging the 16-pixel cell on both sides.
                        if (current_map[k * width + i] == 30)
                        {
                            floorSourceRect.X = 0;
                            floorSourceRect.Y = 0;
                            // Increase screen space only
                            rectangle.X -= (int)(10 * scaleMultiplier);
                            rectangle.Y -= (int)(4 * scaleMultiplier);
                            rectangle.Width = (int)(37 * scaleMultiplier);
                            rectangle.Height = (int)(18 * scaleMultiplier);
                            spriteBatch.Draw(scrollSprite, rectangle, Color.White);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);
                        }

                        // Codes 10 to 17 draw the same key as 20 to 27.
                        if (current_map[k * width + i] >= 10 &&
                            current_map[k * width + i] < 10 + 8)
                        {
                            floorSourceRect.X = 0;
                            floorSourceRect.Y = 0;
                            // Increase screen space only
                            rectangle.Y -= (int)(14 * scaleMultiplier);
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(30 * scaleMultiplier);
                            spriteBatch.Draw(keySprite, rectangle, Color.White);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);
                        }

                        // Codes 40 to 47 draw a 24x24 heart. Moving it 4 left makes it span -4 to
                        // 20, centred on the cell.
                        if (current_map[k * width + i] >= 40 &&
                            current_map[k * width + i] < 40 + 8)
                        {
                            floorSourceRect.X = 0;
                            floorSourceRect.Y = 0;
                            // Increase screen space only
                            rectangle.X -= (int)(4 * scaleMultiplier);
                            rectangle.Y -= (int)(14 * scaleMultiplier);
                            rectangle.Width = (int)(24 * scaleMultiplier);
                            rectangle.Height = (int)(24 * scaleMultiplier);
                            spriteBatch.Draw(heartSprite, rectangle, Color.White);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);
                        }


                        //
                        // ANKH
                        //
                        if (current_map[k * width + i] >= 50 &&
                            current_map[k * width + i] < 50 + 8)
                        {
                            // Codes 50 to 57 draw a 16x30 ankh, raised like the key.
                            floorSourceRect.X = 0;
                            floorSourceRect.Y = 0;
                            // Increase screen space only
                            rectangle.Y -= (int)(14 * scaleMultiplier);
                            rectangle.Width = (int)(16 * scaleMultiplier);
                            rectangle.Height = (int)(30 * scaleMultiplier);
                            spriteBatch.Draw(ankhSprite, rectangle, Color.White);

                            rectangle.Width = (int)(80 * scaleMultiplier);
                            rectangle.Height = (int)(64 * scaleMultiplier);
                        }

                    }
                }
                

                // The source size is reset after the item pass; the entity draws below take whole
                // textures.
                floorSourceRect.Width = 16;
                floorSourceRect.Height = 16;
                for (int n = 0; n < entlist.Count; n++)
                {
                    // Entities with no lives left, or with bSafe set, are not drawn.
                    if(entlist[n].lives > 0 && entlist[n].bSafe == false)
                    {
                        // Location is divided by ten and scaled, with 160 taken off Y first.
                        // Location (480, 640) at scale 1 gives (48, 48), the top-left of column 3,
                        // row 3. The box is one cell wide and two cells tall.
                        float x = ((entlist[n].Location.X) / 10.0f) * scaleMultiplier;
                        float y = ((entlist[n].Location.Y - 32 * 5) / 10.0f) * scaleMultiplier;

                        rectangle.X = (int)x + offset_x;
                        rectangle.Y = (int)y + offset_y;
                        rectangle.Width = (int)(16 * scaleMultiplier);
                        rectangle.Height = (int)(32 * scaleMultiplier);

                        // Baddies

                        if(entlist[n].bBaddy)
                        {
                            // baddy
                            if (entlist[n].type == (int)Room.EntityType.MUMMY)
                            {
                                // Each sprite list is indexed by facing first, then by the
                                // animation frame truncated to int.
                                spriteBatch.Draw(baddySpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                            }

                            // Sword
                            if (entlist[n].type == (int)Room.EntityType.SWORD)
                            {
                                spriteBatch.Draw(bladeSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                            }

                            // Crocodile Monster
                            if (entlist[n].type == (int)Room.EntityType.CROC)
                            {
                                // A croc facing right or left doubles its width to 32 at scale 1.
                                // Growing it by 4 on each side then gives 40x40 when horizontal
                                // and 24x40 otherwise.
                                if(entlist[n].dir == Room.Dirs.RIGHT || entlist[n].dir == Room.Dirs.LEFT)
                                {
                                    rectangle.Width *= 2;
                                }

                                rectangle.X -= (int)(4 * scaleMultiplier);
                                rectangle.Y -= (int)(4 * scaleMultiplier);
                                rectangle.Width += (int)(8 * scaleMultiplier);
                                rectangle.Height += (int)(8 * scaleMultiplier);

                                spriteBatch.Draw(crocSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                            }


                            // snake
                            if (entlist[n].type == (int)Room.EntityType.SNAKE)
                            {
                                // A horizontal snake moves 8 left and doubles to 32 wide, spanning
                                // -8 to 24, which centres it over the cell.
                                if (entlist[n].dir == Room.Dirs.RIGHT || entlist[n].dir == Room.Dirs.LEFT)
                                {
                                    rectangle.X -= (int)(8 * scaleMultiplier);
                                    rectangle.Width *= 2;
                                }

                                spriteBatch.Draw(snakeSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                            }

                            // Bat
                            if (entlist[n].type == (int)Room.EntityType.BAT)
                            {
                                // The bat grows by 4 on each side, to 24x40 at scale 1.
                                rectangle.X -= (int)(4 * scaleMultiplier);
                                rectangle.Y -= (int)(4 * scaleMultiplier);
                                rectangle.Width += (int)(8 * scaleMultiplier);
                                rectangle.Height += (int)(8 * scaleMultiplier);

                                spriteBatch.Draw(batSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                            }
                        }

                            // Bikini Vixen !!!
                            else if (entlist[n].type == (int)Room.EntityType.BIKINI)
                            {
                                // The hostage is grown like the bat and drawn twice. The second,
                                // overlay sprite is tinted with colorTable[dotNumber - 1].
                                rectangle.X -= (int)(4 * scaleMultiplier);
                                rectangle.Y -= (int)(4 * scaleMultiplier);
                                rectangle.Width += (int)(8 * scaleMultiplier);
                                rectangle.Height += (int)(8 * scaleMultiplier);

                                spriteBatch.Draw(bikiniSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);


                                spriteBatch.Draw(bikiniOverSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle,
                                    colorTable[entlist[n].dotNumber -1]);
                            }

                            else        // Start Drawing Good Guys
                            {
                                // A hero holding the scroll gets a 48x48 glow centred on the 16x32
                                // box, and the box is then reset for the sprite. This branch does
                                // no recovery flashing.
                                if (entlist[n].bGotScroll == true)
                                {
                                    rectangle.X -= (int)(16 * scaleMultiplier);
                                    rectangle.Y -= (int)(8 * scaleMultiplier);
                                    rectangle.Width += (int)(32 * scaleMultiplier);
                                    rectangle.Height += (int)(16 * scaleMultiplier);
                                    spriteBatch.Draw(glowSprite, rectangle, Color.White);
                                    rectangle.X = (int)x + offset_x;
                                    rectangle.Y = (int)y + offset_y;
                                    rectangle.Width = (int)(16 * scaleMultiplier);
                                    rectangle.Height = (int)(32 * scaleMultiplier);


                                    // The hero is drawn in two layers. The overlay sprite takes
                                    // the player's colour.
                                    if (entlist[n].type == (int)Room.EntityType.HERO)
                                    {
                                        spriteBatch.Draw(heroSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                                        spriteBatch.Draw(overSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle,
                                            colorTable[entlist[n].dotNumber - 1]);
                                    }

                                    // Apologies for this.
                                    if (entlist[n].type == (int)Room.EntityType.LARA)
                                    {
                                        // LARA is grown by 4 on each side, like the hostage,
                                        // before both layers are drawn.
                                        rectangle.X -= (int)(4 * scaleMultiplier);
                                        rectangle.Y -= (int)(4 * scaleMultiplier);
                                        rectangle.Width += (int)(8 * scaleMultiplier);
                                        rectangle.Height += (int)(8 * scaleMultiplier);

                                        spriteBatch.Draw(laraSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, Color.White);
                                        spriteBatch.Draw(laraOverSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle,
                                            colorTable[entlist[n].dotNumber - 1]);
                                    }

                                    // The scroll time is shown at half size, 10 scaled pixels
                                    // above the box. The int cast truncates, so 3.9 shows as 3.
                                    spriteBatch.DrawString(gameFont, string.Format("{0}", (int)entlist[n].timeScroll),
                                        new Vector2(rectangle.X, rectangle.Y - 10 * scaleMultiplier), Color.White,
                                        0, new Vector2(0, 0), new Vector2(0.5f, 0.5f), SpriteEffects.None, 0.0f);
                                }
                                else
                                {
                                    // The hero is drawn opaque unless it is recovering.
                                    byte alpha = 0xFF;

                                    if (entlist[n].timeRecovering > 0.0f)
                                    {

                                        // The alpha alternates every 0.1 of timeRecovering. At
                                        // 1.25 the product is 12, which is even, giving 0x80. At
                                        // 1.35 it is 13, giving 0x40.
                                        if ((int)(entlist[n].timeRecovering * 10) % 2 == 0)
                                        {
                                            alpha = 0x80;
                                        }
                                        else
                                        {
                                            alpha = 0x40;
                                        }
                                    }

                                    // Only HERO and LARA are drawn in this branch; any other
                                    // non-baddy type draws nothing.
                                    if (entlist[n].type == (int)Room.EntityType.HERO)
                                    {
                                        spriteBatch.Draw(heroSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, new Color(0xFF, 0xFF, 0xFF, (int)alpha));
                                        // The overlay keeps the player colour's RGB and takes the
                                        // flash alpha.
                                        spriteBatch.Draw(overSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle,
                                            new Color(colorTable[entlist[n].dotNumber - 1].R, colorTable[entlist[n].dotNumber - 1].G, colorTable[entlist[n].dotNumber - 1].B, alpha));
                                    }

                                    // Apologies for this.
                                    if (entlist[n].type == (int)Room.EntityType.LARA)
                                    {
                                        rectangle.X -= (int)(4 * scaleMultiplier);
                                        rectangle.Y -= (int)(4 * scaleMultiplier);
                                        rectangle.Width += (int)(8 * scaleMultiplier);
                                        rectangle.Height += (int)(8 * scaleMultiplier);

                                        spriteBatch.Draw(laraSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle, new Color(0xFF, 0xFF, 0xFF, (int)alpha));
                                        spriteBatch.Draw(laraOverSpriteList[entlist[n].dir][(int)entlist[n].frame], rectangle,
                                            new Color(colorTable[entlist[n].dotNumber - 1].R, colorTable[entlist[n].dotNumber - 1].G, colorTable[entlist[n].dotNumber - 1].B, alpha));
                                    }
                                }
                            }
                    }
                }

                //
                // Draw Sparkles as well at this layer
                //
                for (int kk = 0; kk < 64; kk++)
                {
                    // Sparkles are drawn after the entities, so they appear on top.
                    if (cashEntities[kk].bActive == true)
                    {
                        // Alpha rises as life runs out. A time of 1 gives 200, a time of 0.2 gives
                        // 240, and a time of 5 or more gives 0 or less.
                        float alphaFloat = 250 - 50 * cashEntities[kk].time;

                        // The location is scaled directly, with no division by ten, then offset
                        // like the map.
                        rectangle.X = (int)(cashEntities[kk].location.X * scaleMultiplier) + offset_x;
                        rectangle.Y = (int)(cashEntities[kk].location.Y * scaleMultiplier) + offset_y;
                        rectangle.Width = 16;
                        rectangle.Height = 16;



                        spriteBatch.DrawString(gameFont, "$",
                            new Vector2(rectangle.X, rectangle.Y),
                            new Color(255, 255, 255, (int)alphaFloat),
                            0, new Vector2(0, 0), cashEntities[kk].scale,
                            SpriteEffects.None, 0.0f);

                    }
                }

                //
                // Draw Title
                //
                if (timeTitle > 0 && titleString != null)
                {
                    Vector2 fontSize;

                    // The text is measured once with levelFont. Half that size is the origin for
                    // all six draws, so each centres on its point; the levelFont_a draws are also
                    // centred by levelFont's size.
                    fontSize = levelFont.MeasureString(titleString);

                    // The title is drawn in layers: black shadows 4 pixels down-right in both
                    // fonts, then dark gray, then red levelFont_a, with yellow levelFont last on
                    // top. It is drawn at scale 2 about the fixed point (640, 360), which depends
                    // on neither the viewport nor scaleMultiplier.
                    spriteBatch.DrawString(levelFont, titleString,
                        new Vector2(640 + 4, 360 + 4),
                        Color.Black,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(levelFont_a, titleString,
                        new Vector2(640 + 4, 360 + 4),
                        Color.Black,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(levelFont, titleString,
                        new Vector2(640, 360),
                        Color.DarkGray,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(levelFont_a, titleString,
                        new Vector2(640, 360),
                        Color.DarkGray,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(levelFont_a, titleString,
                        new Vector2(640, 360),
                        Color.Red,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(levelFont, titleString,
                        new Vector2(640, 360),
                        Color.Yellow,
                        0, new Vector2(fontSize.X / 2, fontSize.Y / 2), 2, SpriteEffects.None, 0.0f);

                }
            }
        }
    }
}
