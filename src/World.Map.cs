/*
 * Builds and updates the tile grid for each level. Create_Map picks a source layout, size and draw
 * scale from the adventure number, or from roomIndex in the overworld. It copies that layout into
 * current_map, takes out start, exit and trap positions, and for non-overworld levels deals room
 * contents into the room anchor tiles. iUpdateMap is then called to open any room whose
 * surroundings match, changing tiles, spawning entities and returning the score earned. SetPath
 * turns a sword trap's tile position into a patrol span, Create_Intermission sets only the layout
 * size, and PrepareExit moves between overworld rooms by changing roomIndex and player positions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
	internal partial class World : DrawableGameComponent
	{
		/// <summary>
		/// Resets traps and per-level counters, then replaces current_map with a new array. width,
		/// height and scaleMultiplier are only assigned in the cases that match, so an unmatched
		/// size or overworld roomIndex leaves the previous level's values in place. Room content
		/// codes are the RoomTypes values plus 1000, which iUpdateMap subtracts when the room
		/// opens.
		/// </summary>
		public void Create_Map(int size, int phase, int adventure, int difficulty)
		{
			int[] map = this.base_map;
			this.trapCtr = 0;
			// All 64 trap slots are cleared and trapCtr restarted, because traps are only added
			// during the copy loop below.
			for (int i = 0; i < 64; i++)
			{
				this.trapList[i].alive = false;
			}
			this.bOverWorld = false;
			// Adventure numbers above 40 wrap back into 1 to 40, so 85 becomes 45 and then 5. The
			// reduced value is also the one the trap chance below uses.
			while (adventure > 40)
			{
				adventure -= 40;
			}
			switch (adventure)
			{
			// The base layout uses its size option to choose how much of its 73-column rows to
			// take; the larger grids get the smaller scale.
			case -1:
			{
				map = this.base_map;
				if (size == 0)
				{
					this.width = 49;
					this.height = 27;
					this.scaleMultiplier = 1.25f;
				}
				if (size == 1)
				{
					this.width = 73;
					this.height = 32;
					this.scaleMultiplier = 1f;
				}
				if (size == 2)
				{
					this.width = 31;
					this.height = 22;
					this.scaleMultiplier = 1.5f;
				}
				break;
			}
			// The overworld layout is chosen by roomIndex, which PrepareExit changes: the outdoor
			// map or one of the two museum rooms.
			case 0:
			{
				this.bOverWorld = true;
				switch (this.roomIndex)
				{
				case 0:
				{
					map = this.outdoor_map;
					this.width = 43;
					this.height = 27;
					this.scaleMultiplier = 1.25f;
					break;
				}
				case 1:
				{
					map = this.museum_lobby;
					this.width = 31;
					this.height = 22;
					this.scaleMultiplier = 2f;
					break;
				}
				case 4:
				{
					map = this.museum_basement;
					this.width = 31;
					this.height = 22;
					this.scaleMultiplier = 2f;
					break;
				}
				}
				break;
			}
			// Each adventure maps to its own layout, with size and scale in blocks: 31x22 at 1.5,
			// 43x22 at 1.5, 43x27 at 1.25 and 49x27 at 1.25.
			case 1:
			{
				map = this.adventure_map_01;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 2:
			{
				map = this.adventure_map_02;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 3:
			{
				map = this.adventure_map_03;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 4:
			{
				map = this.adventure_map_04;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 5:
			{
				map = this.adventure_map_05;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 6:
			{
				map = this.adventure_map_06;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 7:
			{
				map = this.adventure_map_07;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 8:
			{
				map = this.adventure_map_08;
				this.width = 43;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 9:
			{
				map = this.adventure_map_09;
				this.width = 43;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 10:
			{
				map = this.adventure_map_10;
				this.width = 43;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 11:
			{
				map = this.adventure_map_11;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 12:
			{
				map = this.adventure_map_12;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 13:
			{
				map = this.adventure_map_13;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 14:
			{
				map = this.adventure_map_14;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 15:
			{
				map = this.adventure_map_15;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 16:
			{
				map = this.adventure_map_16;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 17:
			{
				map = this.adventure_map_17;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 18:
			{
				map = this.adventure_map_18;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 19:
			{
				map = this.adventure_map_19;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 20:
			{
				map = this.adventure_map_20;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 21:
			{
				map = this.adventure_map_21;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 22:
			{
				map = this.adventure_map_22;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 23:
			{
				map = this.adventure_map_23;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 24:
			{
				map = this.adventure_map_24;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 25:
			{
				map = this.adventure_map_25;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 26:
			{
				map = this.adventure_map_26;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 27:
			{
				map = this.adventure_map_27;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 28:
			{
				map = this.adventure_map_28;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 29:
			{
				map = this.adventure_map_29;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 30:
			{
				map = this.adventure_map_30;
				this.width = 31;
				this.height = 22;
				this.scaleMultiplier = 1.5f;
				break;
			}
			case 31:
			{
				map = this.adventure_map_31;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 32:
			{
				map = this.adventure_map_32;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 33:
			{
				map = this.adventure_map_33;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 34:
			{
				map = this.adventure_map_34;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 35:
			{
				map = this.adventure_map_35;
				this.width = 43;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 36:
			{
				map = this.adventure_map_36;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 37:
			{
				map = this.adventure_map_37;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 38:
			{
				map = this.adventure_map_38;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 39:
			{
				map = this.adventure_map_39;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			case 40:
			{
				map = this.adventure_map_40;
				this.width = 49;
				this.height = 27;
				this.scaleMultiplier = 1.25f;
				break;
			}
			}
			// Centres the grid, with each tile 16 pixels times the scale, truncated to an int. At
			// scale 1.25 a tile is 20 pixels, so a 49-wide map on a 1280-pixel viewport gives 640
			// - 24 * 20 = 160, because width / 2 rounds down first.
			this.offset_x = base.GraphicsDevice.Viewport.Width / 2 - this.width / 2 * (int)(16f * this.scaleMultiplier);
			this.offset_y = base.GraphicsDevice.Viewport.Height / 2 - this.height / 2 * (int)(16f * this.scaleMultiplier);
			this.roomsUnlocked = 0;
			this.unlocked = 0;
			this.soldLives = 0;
			this.timeTitle = 8f;
			this.relicType = World.rnd.Next(3);
			int roomCount = 0;
			// One extra row is allocated below the level and filled with 9 after the copy.
			this.current_map = new int[this.width * (this.height + 1)];
			if (adventure == -1)
			{
				// The base layout is stored with a fixed 73-tile row stride, so the smaller sizes
				// copy the top-left width x height corner of it. Each tile equal to 1 counts as a
				// room anchor.
				for (int i = 0; i < this.height; i++)
				{
					for (int j = 0; j < this.width; j++)
					{
						this.current_map[i * this.width + j] = this.base_map[i * 73 + j];
						if (this.base_map[i * 73 + j] == 1)
						{
							roomCount++;
						}
					}
				}
			}
			else if (adventure == 0)
			{
				// In the overworld, marker tiles are read and then replaced by 32. A 1 sets all
				// four start locations, 5 to 8 set exit locations 0 to 3, and 11 and 12 are only
				// cleared. Positions are in world units of 160 per tile, so column 3, row 2
				// becomes (480, 320). If a marker appears twice, the last one in row-major order
				// wins.
				for (int i = 0; i < this.height; i++)
				{
					for (int j = 0; j < this.width; j++)
					{
						this.current_map[i * this.width + j] = map[i * this.width + j];
						if (this.current_map[i * this.width + j] == 1)
						{
							this.startLocations[0] = new Vector2(j * 160, i * 160);
							this.startLocations[1] = new Vector2(j * 160, i * 160);
							this.startLocations[2] = new Vector2(j * 160, i * 160);
							this.startLocations[3] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 5)
						{
							this.exitLocations[0] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 6)
						{
							this.exitLocations[1] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 7)
						{
							this.exitLocations[2] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 8)
						{
							this.exitLocations[3] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 11)
						{
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 12)
						{
							this.current_map[i * this.width + j] = 32;
						}
					}
				}
			}
			else if (adventure > 0)
			{
				// In adventures, tiles equal to 1 are counted as rooms and kept, while markers 5
				// to 8 give the start location for players 0 to 3 and are then cleared to 32.
				for (int i = 0; i < this.height; i++)
				{
					for (int j = 0; j < this.width; j++)
					{
						this.current_map[i * this.width + j] = map[i * this.width + j];
						if (map[i * this.width + j] == 1)
						{
							roomCount++;
						}
						if (this.current_map[i * this.width + j] == 5)
						{
							this.startLocations[0] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 6)
						{
							this.startLocations[1] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 7)
						{
							this.startLocations[2] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						if (this.current_map[i * this.width + j] == 8)
						{
							this.startLocations[3] = new Vector2(j * 160, i * 160);
							this.current_map[i * this.width + j] = 32;
						}
						// Traps only go on 0 tiles in rows where i - 1 is a multiple of 5: rows 1,
						// 6, 11, 16, 21 and 26. Row 0 gives -1, and -1 / 5 * 5 is 0, so it never
						// matches. Each such tile gets a sword trap with chance 1 in (100 -
						// adventure), for example 1 in 95 for adventure 5.
						if (this.current_map[i * this.width + j] == 0)
						{
							int row = i - 1;
							if (row == row / 5 * 5 && World.rnd.Next(100 - adventure) == 0)
							{
								this.trapList[this.trapCtr].x = j;
								this.trapList[this.trapCtr].y = i;
								this.trapList[this.trapCtr].alive = true;
								this.trapList[this.trapCtr].type = (int)Room.EntityType.SWORD;
								this.trapCtr++;
								// trapList works as a 64-slot ring: after the 64th trap the
								// counter wraps, and later traps overwrite the earliest ones.
								if (this.trapCtr == 64)
								{
									this.trapCtr = 0;
								}
							}
						}
					}
				}
			}
			// The extra row is set to 9; the conversion loops below run over the first width *
			// height tiles.
			for (int k = 0; k < this.width; k++)
			{
				this.current_map[this.height * this.width + k] = 9;
			}
			if (adventure != 0)
			{
				// Contents are handed out in the same row-major order in which roomCount was
				// counted, so roomContents[n] belongs to the n-th anchor the tile loop below
				// meets.
				int[] roomContents = new int[roomCount];
				// Three picks are always reserved for the exit, mummy and key rooms, and the
				// optional rooms are added to that count.
				int specialRooms = 3;
				// heartRooms starts in the range 0 to numPlayers. From difficulty 3 up it loses 1
				// to numPlayers + 1 more and is floored at 0. With two players, 2 - 1 leaves one
				// heart room, while 1 - 3 leaves none.
				int heartRooms = World.rnd.Next(this.numPlayers + 1);
				if (difficulty >= 3)
				{
					heartRooms -= 1 + World.rnd.Next(this.numPlayers + 1);
				}
				if (heartRooms < 0)
				{
					heartRooms = 0;
				}
				// A Lara room is possible only at difficulty 4 or more with no Lara present yet;
				// iUpdateMap raises numLaras when one opens.
				int laraRooms = World.rnd.Next(2);
				if (difficulty < 4 || this.numLaras != 0)
				{
					laraRooms = 0;
				}
				int scrollRooms = World.rnd.Next(2);
				int ankhRooms = 0;
				// An ankh room is added when any non-baddy entity other than the secondary hero
				// has no lives left.
				for (int l = 0; l < this.entlist.Count; l++)
				{
					if (this.entlist[l].lives == 0 && !this.entlist[l].bBaddy && this.entlist[l].type != (byte)Entity.ENTTYPE.SECONDARYHERO)
					{
						ankhRooms = 1;
					}
				}
				specialRooms += heartRooms;
				specialRooms += ankhRooms;
				specialRooms += scrollRooms;
				specialRooms += laraRooms;
				// numBaddyRooms is clamped so that the total number of picks does not exceed
				// roomCount, which the distinct-pick loop below needs in order to finish. With 12
				// rooms, 5 specials and 10 baddies requested, it is cut to 7. Because it is a
				// field, the reduced value stays for later builds.
				if (this.numBaddyRooms > roomCount - specialRooms)
				{
					this.numBaddyRooms = roomCount - specialRooms;
				}
				specialRooms += this.numBaddyRooms;
				int[] roomPicks = new int[specialRooms];
				// Every room starts as 1150, the DeadRoom code plus 1000.
				for (int m = 0; m < roomCount; m++)
				{
					roomContents[m] = 1150;
				}
				// Treasure is written max(roomCount / 4, treasureTarget) times at random indices.
				// Repeats can hit the same room, so there may be fewer distinct treasure rooms.
				// With 20 rooms and a target of 3, five writes are made.
				int treasureTarget = World.rnd.Next(roomCount);
				int treasureCtr = 0;
				while (treasureCtr < roomCount / 4 || treasureCtr < treasureTarget)
				{
					roomContents[World.rnd.Next(roomCount)] = 1600;
					treasureCtr++;
				}
				// Distinct room indices are picked by rejection: when a draw matches an earlier
				// pick it is redrawn, and prev = -1 restarts the comparison from the first pick
				// after the loop increment.
				for (int n = 0; n < specialRooms; n++)
				{
					roomPicks[n] = World.rnd.Next(roomCount);
					for (int prev = 0; prev < n; prev++)
					{
						if (roomPicks[n] == roomPicks[prev])
						{
							roomPicks[n] = World.rnd.Next(roomCount);
							prev = -1;
						}
					}
				}
				// Specials overwrite the treasure and default codes in a fixed order: exit (1500),
				// mummy (1300), key (1200), then scroll, ankh, hearts, Laras and baddies. pick
				// ends equal to specialRooms.
				int pick = 0;
				roomContents[roomPicks[pick]] = 1500;
				pick++;
				roomContents[roomPicks[pick]] = 1300;
				pick++;
				roomContents[roomPicks[pick]] = 1200;
				pick++;
				if (scrollRooms != 0)
				{
					roomContents[roomPicks[pick]] = 1400;
					pick++;
				}
				if (ankhRooms != 0)
				{
					roomContents[roomPicks[pick]] = 1702;
					pick++;
				}
				for (int k = 0; k < heartRooms; k++)
				{
					roomContents[roomPicks[pick]] = 1701;
					pick++;
				}
				for (int k = 0; k < laraRooms; k++)
				{
					roomContents[roomPicks[pick]] = 1703;
					pick++;
				}
				for (int k = 0; k < this.numBaddyRooms; k++)
				{
					roomContents[roomPicks[pick]] = 1700;
					pick++;
				}
				// Walks the level in row-major order. Each anchor 1 becomes 100 (EmptyRoom) and
				// the next tile takes the room's content code. The extra tile++ steps move past
				// the tiles just written, so those tiles are not tested again as anchors.
				int roomIdx = 0;
				for (int tile = 0; tile < this.width * this.height; tile++)
				{
					if (this.current_map[tile] == 1)
					{
						this.current_map[tile] = 100;
						tile++;
						this.current_map[tile] = roomContents[roomIdx];
						// A baddy room also writes an enemy code into the tile after its content,
						// and iUpdateMap subtracts 900 from that code to get the entity type. 901
						// is the default, and higher difficulties draw other codes.
						if (this.current_map[tile] == 1700)
						{
							tile++;
							this.current_map[tile] = 901;
							if (difficulty >= 4)
							{
								// Difficulty 4 and up draws from 11 outcomes: 902 for 2, 905 for
								// 1, 903 for 2, 906 for 2 and 901 for 3. Outcome 5 turns the room
								// itself into a bonus life room (1701) and leaves 901 behind it.
								switch (World.rnd.Next(11))
								{
								case 0:
								case 1:
									this.current_map[tile] = 902;
									break;
								case 2:
									this.current_map[tile] = 905;
									break;
								case 3:
								case 4:
									this.current_map[tile] = 903;
									break;
								case 5:
									this.current_map[tile - 1] = 1701;
									break;
								case 6:
								case 7:
									this.current_map[tile] = 906;
									break;
								case 8:
								case 9:
								case 10:
									this.current_map[tile] = 901;
									break;
								}
							}
							else if (difficulty >= 3)
							{
								// Difficulty 3 uses 9 outcomes with the same codes except 906: 902
								// and 903 at 2 in 9 each, 905 and the bonus-life swap at 1 in 9
								// each, and 901 at 3 in 9.
								switch (World.rnd.Next(9))
								{
								case 0:
								case 1:
									this.current_map[tile] = 902;
									break;
								case 2:
									this.current_map[tile] = 905;
									break;
								case 3:
								case 4:
									this.current_map[tile] = 903;
									break;
								case 5:
									this.current_map[tile - 1] = 1701;
									break;
								case 6:
								case 7:
								case 8:
									this.current_map[tile] = 901;
									break;
								}
							}
							else if (difficulty >= 2)
							{
								// Difficulty 2 gives 902 half the time, 905 a quarter of the time,
								// and otherwise keeps the 901 default. Difficulty 1 gives 902 one
								// time in 3, and difficulty 0 always keeps 901.
								switch (World.rnd.Next(4))
								{
								case 0:
								case 1:
									this.current_map[tile] = 902;
									break;
								case 2:
									this.current_map[tile] = 905;
									break;
								}
							}
							else if (difficulty >= 1)
							{
								switch (World.rnd.Next(3))
								{
								case 0:
									this.current_map[tile] = 902;
									break;
								}
							}
						}
						roomIdx++;
					}
					if (this.current_map[tile] == 9)
					{
						this.current_map[tile] = 900;
					}
				}
			}
			else
			{
				// In the overworld no rooms are dealt: 9 tiles become 900 and 0 tiles become 32.
				for (int tile = 0; tile < this.width * this.height; tile++)
				{
					if (this.current_map[tile] == 9)
					{
						this.current_map[tile] = 900;
					}
					if (this.current_map[tile] == 0)
					{
						this.current_map[tile] = 32;
					}
				}
			}
		}

		/// <summary>
		/// Sets the intermission layout to 73x32 at scale 1 (16-pixel tiles) and re-centres it with
		/// the same formula as Create_Map; 73 / 2 * 16 gives 576 pixels to the left of centre. The
		/// map contents are not touched.
		/// </summary>
		public void Create_Intermission()
		{
			this.width = 73;
			this.height = 32;
			this.scaleMultiplier = 1f;
			this.offset_x = base.GraphicsDevice.Viewport.Width / 2 - this.width / 2 * (int)(16f * this.scaleMultiplier);
			this.offset_y = base.GraphicsDevice.Viewport.Height / 2 - this.height / 2 * (int)(16f * this.scaleMultiplier);
		}

		/// <summary>
		/// Only sword traps get a path. It scans left and right along the trap's row from its
		/// column until it reaches a tile above 32 or the row edge, which gives the open span
		/// around the trap. The start is then put at the end of the longer side. For example, a
		/// trap at x = 10 with open tiles 7 to 15 has 3 tiles to its left and 5 to its right, so it
		/// runs from 15 back to 7. Ties keep the left end as the start. Results are in world units
		/// of 160 per tile.
		/// </summary>
		public void SetPath(ref World.trapTile t)
		{
			if (t.type == (int)Room.EntityType.SWORD)
			{
				t.start_y = t.y;
				t.end_y = t.y;
				int x = t.x;
				int tile = 0;
				while (tile <= 32 && x >= 0)
				{
					x--;
					tile = this.current_map[t.y * this.width + x];
				}
				t.start_x = x + 1;
				x = t.x;
				tile = 0;
				while (tile <= 32 && x < this.width)
				{
					x++;
					tile = this.current_map[t.y * this.width + x];
				}
				t.end_x = x - 1;
				int leftSpan = t.x - t.start_x;
				int rightSpan = t.end_x - t.x;
				if (rightSpan > leftSpan)
				{
					int start_x = t.start_x;
					t.start_x = t.end_x;
					t.end_x = start_x;
				}
				t.start_x *= 160;
				t.end_x *= 160;
				t.start_y *= 160;
				t.end_y *= 160;
			}
		}

		/// <summary>
		/// Each still-closed anchor (100) checks a window of 6 rows by 7 columns, from 4 rows above
		/// to 1 row below and from 1 column left to 5 right, 42 tiles in all. When exactly 22 of
		/// them hold values from 1 to 29, the room opens. The anchor takes its content code minus
		/// 1000, so 1600 becomes TreasureRoom's 600; it then no longer matches 100 and cannot open
		/// twice. Returns the summed score of the rooms opened in this call.
		/// </summary>
		public int iUpdateMap()
		{
			int score = 0;
			int tile = -1;
			for (int i = 0; i < this.height; i++)
			{
				for (int j = 0; j < this.width; j++)
				{
					if (this.current_map[i * this.width + j] == 100)
					{
						int solidCount = 0;
						for (int k = i - 4; k <= i + 1; k++)
						{
							for (int l = j - 1; l < j + 6; l++)
							{
								tile = this.current_map[k * this.width + l];
								if (tile > 0 && tile < 30)
								{
									solidCount++;
								}
							}
						}
						if (solidCount == 22)
						{
							this.current_map[i * this.width + j] = this.current_map[i * this.width + j + 1] - 1000;
							// Each opened room is stored as three ints: the last tile value read
							// by the window scan (its bottom-right corner), then the column and
							// the row. The index resets to 0 once the count passes 64.
							this.rooms[this.roomsUnlocked * 3] = tile;
							this.rooms[this.roomsUnlocked * 3 + 1] = j;
							this.rooms[this.roomsUnlocked * 3 + 2] = i;
							this.roomsUnlocked++;
							if (this.roomsUnlocked > 64)
							{
								this.roomsUnlocked = 0;
							}
							int room = this.current_map[i * this.width + j];
							// A treasure room clears its interior to 32, fills the column above
							// the anchor with random codes 900 to 905 and adds 100. It also
							// launches 8 cash particles at j * 16 and i * 16 plus random offsets.
							// cashEntities is a 64-slot ring, so later particles overwrite the
							// oldest.
							if (room == (int)RoomTypes.TreasureRoom)
							{
								this.numTreasures++;
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 32;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j] = World.rnd.Next(6) + 900;
								this.current_map[(i - 2) * this.width + j] = World.rnd.Next(6) + 900;
								this.current_map[(i - 3) * this.width + j] = World.rnd.Next(6) + 900;
								score += 100;
								for (int m = 0; m < 8; m++)
								{
									this.cashEntities[this.cashCtr].location = new Vector2(j * 16 + World.rnd.Next(64), i * 16 - World.rnd.Next(32));
									this.cashEntities[this.cashCtr].verticalSpeed = World.rnd.Next(24);
									this.cashEntities[this.cashCtr].time = 3 + World.rnd.Next(4);
									this.cashEntities[this.cashCtr].scale = (25 + World.rnd.Next(75)) / 100f;
									this.cashEntities[this.cashCtr].bActive = true;
									this.cashCtr++;
									if (this.cashCtr == 64)
									{
										this.cashCtr = 0;
									}
								}
								if (World.rnd.Next(2) == 0)
								{
									this.sfxMoney_0.Play();
								}
								else
								{
									this.sfxMoney_1.Play();
								}
							}
							// An exit room sets timeExit to 5, opens two tiles in its middle
							// column, plays the door sound and adds 100.
							if (room == (int)RoomTypes.ExitRoom)
							{
								this.timeExit = 5f;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								// Each UnlockedScreen is added only while its bit is clear in
								// bfUnlockFlags, and the bit is set right after, so the screen
								// appears once per flag.
								if ((this.bfUnlockFlags & (int)UnlockTypes.exitUnlocked) == 0)
								{
									NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.exitUnlocked), null);
									this.bfUnlockFlags |= (int)UnlockTypes.exitUnlocked;
								}
								this.sfxDoor.Play();
								score += 100;
							}
							// Mummy and key rooms share the final clear of the middle tile on the
							// anchor row. A key room leaves 31 at the top centre, which
							// ProcessPathfinders searches for, and scores 500. A mummy room fills
							// its interior with 65 and increments unlocked, which
							// ProcessPathfinders compares against 1 and 2, and scores 1000.
							if (room == (int)RoomTypes.MummyRoom || room == (int)RoomTypes.KeyRoom)
							{
								if (room == (int)RoomTypes.MummyRoom)
								{
									if ((this.bfUnlockFlags & (int)UnlockTypes.relicUnlocked) == 0)
									{
										NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.relicUnlocked), null);
										this.bfUnlockFlags |= (int)UnlockTypes.relicUnlocked;
									}
									this.timeRelic = 5f;
									this.sfxRelic.Play();
								}
								if (room == (int)RoomTypes.KeyRoom)
								{
									if ((this.bfUnlockFlags & (int)UnlockTypes.keyUnlocked) == 0)
									{
										NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.keyUnlocked), null);
										this.bfUnlockFlags |= (int)UnlockTypes.keyUnlocked;
									}
									this.timeKey = 5f;
									this.sfxKey.Play();
									this.current_map[(i - 2) * this.width + j + 1] = 32;
									this.current_map[(i - 2) * this.width + j + 2] = 31;
									this.current_map[(i - 2) * this.width + j + 3] = 32;
									this.current_map[(i - 1) * this.width + j + 1] = 32;
									this.current_map[(i - 1) * this.width + j + 2] = 32;
									this.current_map[(i - 1) * this.width + j + 3] = 32;
									score += 500;
								}
								else
								{
									this.current_map[(i - 2) * this.width + j + 1] = 65;
									this.current_map[(i - 2) * this.width + j + 2] = 65;
									this.current_map[(i - 2) * this.width + j + 3] = 65;
									this.current_map[(i - 1) * this.width + j + 1] = 65;
									this.current_map[(i - 1) * this.width + j + 2] = 65;
									this.current_map[(i - 1) * this.width + j + 3] = 65;
									this.unlocked++;
									score += 1000;
								}
								this.current_map[i * this.width + j + 2] = 32;
							}
							// Scroll, bonus life and ankh rooms clear their interior except for
							// one tile at the top centre: 30, 40 and 50 respectively, each with
							// its own timer and score.
							if (room == (int)RoomTypes.ScrollRoom)
							{
								if ((this.bfUnlockFlags & (int)UnlockTypes.scrollUnlocked) == 0)
								{
									NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.scrollUnlocked), null);
									this.bfUnlockFlags |= (int)UnlockTypes.scrollUnlocked;
								}
								this.timeScroll = 5f;
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 30;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								score += 150;
								this.sfxRelic.Play();
							}
							if (room == (int)RoomTypes.BonusLifeRoom)
							{
								this.timeHeart = 5f;
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 40;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								score += 200;
								this.sfxRelic.Play();
							}
							if (room == (int)RoomTypes.AnkhRoom)
							{
								this.timeAnkh = 5f;
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 50;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								score += 200;
								this.sfxRelic.Play();
							}
							// The enemy code that Create_Map left two tiles right of the anchor
							// gives the type (code minus 900). The entity spawns at column j + 2,
							// two rows up, in 160-unit world coordinates, with a fresh UID and
							// controller 254.
							if (room == (int)RoomTypes.BaddyRoom)
							{
								int enemyType = this.current_map[i * this.width + j + 2] - 900;
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 32;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								Entity entity = new Entity();
								entity.Location = new Vector2((j + 2) * 160, (i - 2) * 160);
								entity.oldLoc = entity.Location;
								entity.controller = 254;
								entity.UID = ++this.nextUID;
								entity.type = (byte)enemyType;
								// Types other than mummy, snake, bat and croc become non-baddy
								// bikini entities that target currentUID, with dotNumber 1 to 7.
								// Only the four listed types count toward numBaddies.
								if (entity.type != (byte)Room.EntityType.MUMMY && entity.type != (byte)Room.EntityType.SNAKE && entity.type != (byte)Room.EntityType.BAT && entity.type != (byte)Room.EntityType.CROC)
								{
									if ((this.bfUnlockFlags & (int)UnlockTypes.bikiniUnlocked) == 0)
									{
										NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.bikiniUnlocked), null);
										this.bfUnlockFlags |= (int)UnlockTypes.bikiniUnlocked;
									}
									entity.bBaddy = false;
									entity.bBikini = true;
									this.sfxBikiniGiggle.Play();
									entity.dotNumber = 1 + World.rnd.Next(7);
									entity.targetUID = this.currentUID;
								}
								else
								{
									entity.bBaddy = true;
									this.numBaddies++;
									switch (entity.type)
									{
									case (byte)Room.EntityType.MUMMY:
									{
										if ((this.bfUnlockFlags & (int)UnlockTypes.baddyUnlocked) == 0)
										{
											NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.baddyUnlocked), null);
											this.bfUnlockFlags |= (int)UnlockTypes.baddyUnlocked;
										}
										this.sfxMummy.Play();
										break;
									}
									case (byte)Room.EntityType.SNAKE:
									{
										if ((this.bfUnlockFlags & (int)UnlockTypes.snakeUnlocked) == 0)
										{
											NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.snakeUnlocked), null);
											this.bfUnlockFlags |= (int)UnlockTypes.snakeUnlocked;
										}
										this.sfxSnake.Play();
										break;
									}
									case (byte)Room.EntityType.BAT:
									{
										if ((this.bfUnlockFlags & (int)UnlockTypes.batUnlocked) == 0)
										{
											NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.batUnlocked), null);
											this.bfUnlockFlags |= (int)UnlockTypes.batUnlocked;
										}
										this.sfxBat.Play();
										break;
									}
									case (byte)Room.EntityType.CROC:
									{
										if ((this.bfUnlockFlags & (int)UnlockTypes.crocUnlocked) == 0)
										{
											NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.crocUnlocked), null);
											this.bfUnlockFlags |= (int)UnlockTypes.crocUnlocked;
										}
										this.sfxMummy.Play();
										break;
									}
									}
								}
								entity.lives = 1;
								entity.bEscaped = false;
								entity.bNew = true;
								this.entlist.Add(entity);
							}
							// Spawns a secondary hero with five lives and its own Pathfinder. Its
							// square is marked Monster and the square below it Hero, which is the
							// target, so the first path leads one tile down. Squares is indexed
							// [x, y] in tiles of 160 units. The numLaras increment stops
							// Create_Map from adding further Lara rooms.
							if (room == (int)RoomTypes.LaraRoom)
							{
								if ((this.bfUnlockFlags & (int)UnlockTypes.laraUnlocked) == 0)
								{
									NetworkStateManagementGame.Global.screenManager.AddScreen(new UnlockedScreen((int)UnlockTypes.laraUnlocked), null);
									this.bfUnlockFlags |= (int)UnlockTypes.laraUnlocked;
								}
								this.current_map[(i - 2) * this.width + j + 1] = 32;
								this.current_map[(i - 2) * this.width + j + 2] = 32;
								this.current_map[(i - 2) * this.width + j + 3] = 32;
								this.current_map[(i - 1) * this.width + j + 1] = 32;
								this.current_map[(i - 1) * this.width + j + 2] = 32;
								this.current_map[(i - 1) * this.width + j + 3] = 32;
								this.current_map[i * this.width + j + 2] = 32;
								Entity entity2 = new Entity();
								entity2.controller = 254;
								entity2.Location = new Vector2((j + 2) * 160, (i - 2) * 160);
								entity2.UID = ++this.nextUID;
								entity2.bBaddy = false;
								entity2.bBikini = false;
								entity2.type = (byte)Entity.ENTTYPE.SECONDARYHERO;
								entity2.dotNumber = 5;
								entity2.score = 0;
								entity2.lives = 5;
								entity2.bSafe = false;
								entity2.bGotScroll = false;
								entity2.bEscaped = false;
								entity2.bGotKey = false;
								entity2.timeScroll = 0f;
								entity2.bNew = false;
								entity2.timeRecovering = 0f;
								entity2.timeScroll = 0f;
								entity2.oldLoc = entity2.Location;
								entity2.levels = 0;
								entity2.pathfinder = new Pathfinder();
								entity2.pathfinder.SetupMap(this);
								entity2.pathfinder.ClearLogic(this);
								entity2.pathfinder.Squares[(int)entity2.Location.X / 160, (int)entity2.Location.Y / 160].ContentCode = SquareContent.Monster;
								entity2.pathfinder.Squares[(int)entity2.Location.X / 160, (int)(entity2.Location.Y + 160f) / 160].ContentCode = SquareContent.Hero;
								entity2.targetx = (int)entity2.Location.X / 160;
								entity2.targety = (int)(entity2.Location.Y + 160f) / 160;
								entity2.Input = (int)Hero.Input.HeroInput.Up;
								entity2.pathfinder.Pathfind();
								entity2.pathfinder.HighlightPath();
								entity2.state = 1;
								entity2.bNew = true;
								this.entlist.Add(entity2);
								this.numLaras++;
							}
						}
					}
				}
			}
			return score;
		}

		/// <summary>
		/// Leaves an overworld room through exit i. From roomIndex 0, exit 0 leads to 1 and exit 1
		/// sets -1. From 1, exit 0 returns to 0 and exit 2 goes to 4. From 4, exit 0 returns to 1.
		/// Player entities are moved to the new room's entry point in world units, so (2240, 1760)
		/// is tile (14, 11). Any other exit number changes nothing. Create_Map reads roomIndex to
		/// choose the overworld layout.
		/// </summary>
		public void PrepareExit(int i)
		{
			switch (this.roomIndex)
			{
			case 0:
			{
				switch (i)
				{
				case 0:
				{
					this.roomIndex = 1;
					for (int k = 0; k < this.entlist.Count; k++)
					{
						if (this.entlist[k].IsPlayer)
						{
							this.entlist[k].Location = new Vector2(2240f, 1760f);
						}
					}
					break;
				}
				case 1:
				{
					this.roomIndex = -1;
					break;
				}
				}
				break;
			}
			case 1:
			{
				switch (i)
				{
				case 0:
				{
					this.roomIndex = 0;
					for (int k = 0; k < this.entlist.Count; k++)
					{
						if (this.entlist[k].IsPlayer)
						{
							this.entlist[k].Location = new Vector2(1600f, 3200f);
						}
					}
					break;
				}
				case 2:
				{
					this.roomIndex = 4;
					for (int k = 0; k < this.entlist.Count; k++)
					{
						if (this.entlist[k].IsPlayer)
						{
							this.entlist[k].Location = new Vector2(2240f, 1760f);
						}
					}
					break;
				}
				}
				break;
			}
			case 4:
			{
				if (i == 0)
				{
					this.roomIndex = 1;
					for (int k = 0; k < this.entlist.Count; k++)
					{
						if (this.entlist[k].IsPlayer)
						{
							this.entlist[k].Location = new Vector2(2240f, 1760f);
						}
					}
				}
				break;
			}
			}
		}
	}
}
