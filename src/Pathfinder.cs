/*
 * Keeps a fixed 73 by 33 grid of squares and gives each open square its distance, counted in
 * four-way steps, from the hero square. It can then trace a route from a monster square down those
 * distances. Callers run SetupMap to take the world's size, then ClearLogic to mark walls from the
 * map and from enemy positions and to reset distances and path flags, then Pathfind, then
 * HighlightPath. Hero and Monster content is never set here, so it must be placed through Squares
 * first. Pathfind and HighlightPath both write neighbour coordinates into _movements as scratch
 * space.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    class Pathfinder
    {
        /// <summary>
        /// InitMovements fills it with direction offsets. Pathfind and HighlightPath then overwrite
        /// its first four entries with absolute neighbour coordinates.
        /// </summary>
        Point[] _movements;//Movement: adjacent horizontally, vertically and diagonally
        /// <summary>
        /// Indexed [x, y]; only the part from 0 to width-1 and 0 to height-1 is used.
        /// </summary>
        CompleteSquare[,] _squares;//Data structure used to store Path Finder algorithm.
        /// <summary>
        /// Exposes the array itself, so callers edit square contents directly; a replacement array
        /// must cover at least width by height.
        /// </summary>
        public CompleteSquare[,] Squares
        {
            get
            {
                return _squares;
            }

            set
            {
                _squares = value;
            }
        }

        /// <summary>
        /// Both are zero until SetupMap, so every grid loop does nothing before then.
        /// </summary>
        int width, height;//Map Length, Map Width

        public Pathfinder()
        {
            InitMovements(4);
            // Fixed size, so a world given to SetupMap must be no wider than 73 and no taller than
            // 33.
            _squares = new CompleteSquare[73, 33];
            for (int x = 0; x < 73; ++x)
            {
                for (int y = 0; y < 33; ++y)
                {
                   _squares[x, y] = new CompleteSquare();
                }
            }
        }

        // Indicate that movement is diagonal or vertical/horizontal
        public void InitMovements(int movementCount)
        {
            // Any count other than 4 gives eight directions, clockwise from up-left, diagonals
            // included.
            if (movementCount == 4)
            {
                _movements = new[]
                                    {
                                        new Point(0, -1),
                                        new Point(1, 0),
                                        new Point(0, 1),
                                        new Point(-1, 0),
                                    };

            }
            else
            {
                _movements = new[]
                                     {
                                         new Point(-1, -1),
                                         new Point(0, -1),
                                         new Point(1, -1),
                                         new Point(1, 0),
                                         new Point(1, 1),
                                         new Point(0, 1),
                                         new Point(-1, 1),
                                         new Point(-1, 0)
                                     };
            }

        }

        /// <summary>
        /// Resets only the distances; content codes and IsPath flags are kept.
        /// </summary>
        public void ClearSquares()//Clear Information for clearSquares()
        {
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // 10000 marks a square as not reached, and HighlightPath uses the same value
                    // as its starting minimum.
                    _squares[x, y].DistanceSteps = 10000;
                }
            }
        }

        /// <summary>
        /// Must run before the other calls, since every loop is bounded by these sizes.
        /// </summary>
        public void SetupMap(World w)
        {
             width = w.width;
             height = w.height;
        }

        public void ClearLogic(World w)//Clear Information from the World Class
        {
            #region Parse through the current Map coordinates
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // The map is stored row by row, w.width entries per row, so square (3, 2) on a
                    // width of 40 is element 83. Codes below 65 count as Empty and all others as
                    // Wall.
                    if (w.CurrentMap[y * w.width + x] < 65)
                    {
                        _squares[x, y].ContentCode = SquareContent.Empty;
                    }
                    else
                    {
                        _squares[x, y].ContentCode = SquareContent.Wall;
                    }

                    _squares[x, y].DistanceSteps = 10000;
                    _squares[x, y].IsPath = false;
                }
            }
            #endregion

            #region Parse through Entity List to keep Baddies away from our Path Finder
            int currX, currY;
            for (int i = 0; i < w.Entlist.Count; ++i)
            {
                if (w.Entlist[i].bBaddy)
                {
                    // Dividing the location by 160 gives the square; an enemy at (500, 330) lands
                    // in square (3, 2).
                    currX = (int)w.Entlist[i].Location.X / 160;
                    currY = (int)w.Entlist[i].Location.Y / 160;
                    // Enemy squares become Wall after the map pass, so distances do not flow
                    // through them and routes go around other enemies.
                    _squares[currX, currY].ContentCode = SquareContent.Wall;
                }
            }

            #endregion
        }

        public void Pathfind()
        {
           // find the player square
           int playerX = -1, playerY = -1;
           int x, y;//Currents coordinates

           // If several squares hold Hero, the last in scan order (largest x, then largest y) is
           // used.
           for (x = 0; x < width; ++x)
           {
               for (y = 0; y < height; ++y)
               {
                   if (_squares[x, y].ContentCode == SquareContent.Hero)
                   {
                       playerX = x;
                       playerY = y;
                   }
               }
           }


           // if there's no player, then nothing to do!
           if (playerX == -1 || playerY == -1)
               return;

           // Other squares must already be 10000 from ClearLogic or ClearSquares, or smaller
           // values left from an earlier run survive.
           _squares[playerX, playerY].DistanceSteps = 0;//Update distance to reach player squares.

           #region Calculate steps to reach Player Squares
           bool bFoundOne;
            // Sweeps repeat until a full pass changes nothing, because one pass is not enough.
            // With the hero at (5, 5), columns are scanned upward, so (3, 5) is visited before the
            // hero gives (4, 5) a distance of 1, and it only gets 2 on the next pass.
            do
            {
                bFoundOne = false;
                //Parse through whole map
                for (x = 0; x < width; ++x)
                {
                    for (y = 0; y < height; ++y)//Check if we can Traverse Though
                    {
                        // A square that is still unreached would offer 10001, which never beats
                        // 10000, so only reached squares spread distances.
                        if (SquareOpen(x, y))
                        {
                            int ourDistance = _squares[x, y].DistanceSteps;//Distance from us
                            #region How to traverse to Adjacent Squares
                            // Writes the absolute coordinates of the neighbours above, right,
                            // below and left.
                            _movements[0].X = x;
                            _movements[0].Y = y - 1;

                            _movements[1].X = x + 1;
                            _movements[1].Y = y;

                            _movements[2].X = x;
                            _movements[2].Y = y + 1;

                            _movements[3].X = x - 1;
                            _movements[3].Y = y;
                            #endregion
                            for (int k = 0; k < 4; ++k)
                            {
                                #region Update Distance Array - to Save Time in the Next Path Finder
                                if (ValidCoordinates(_movements[k].X, _movements[k].Y))
                                {
                                    if (SquareOpen(_movements[k].X, _movements[k].Y))
                                    {

                                        int x2 = _movements[k].X;
                                        int y2 = _movements[k].Y;

                                        int distance = ourDistance + 1;
                                        // Only a strict improvement sets bFoundOne. Distances only
                                        // ever fall, so the sweeps end.
                                        if (_squares[x2,y2].DistanceSteps > distance)
                                        {
                                            _squares[x2, y2].DistanceSteps = distance;
                                            bFoundOne = true;
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            while (bFoundOne);
            #endregion
        }
        private bool ValidCoordinates(int x, int y)//Validate is current X, Y is inside Range of Map
        { 
            if (x < 0) return false;
            if (y < 0) return false;
            if (x >= width) return false;
            if (y >= height) return false;

            return true;
        }

        //Checks if current Square contains a monster, hero, or an empty block
        private bool SquareOpen(int x, int y)
        {
            // Hero and Monster squares count as open, so distances reach and pass through them;
            // Wall and any other code blocks.
            switch (_squares[x, y].ContentCode)
            {
                case SquareContent.Empty:
                case SquareContent.Hero:
                case SquareContent.Monster:
                    return true;
                default:
                    return false;
            }
        }

        //Returns the coordinate of the Square we are searching for.
        private Point FindCode(SquareContent contentIn)
        {
            // Returns the first match in order of x, then y, or (-1, -1) if none.
            foreach (Point pos in AllSquares())
            {
                if (_squares[pos.X, pos.Y].ContentCode == contentIn)
                {
                    return new Point(pos.X, pos.Y);
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Starts from the last Monster square in scan order and steps each time to the open
        /// neighbour with the smallest distance. A monster at distance 3 marks the squares at
        /// distances 2, 1 and 0, which ends on the hero.
        /// </summary>
        public void HighlightPath()//Find Path to Player, Only call this function if there's a path to reach player
        {
            int monsterX = -1, monsterY = -1;
            #region Get MonsterX, MonsterY
            for (int x = 0; x < width; ++x)
            { 
                for (int y = 0; y < height; ++y)
                {
                    if (_squares[x, y].ContentCode == SquareContent.Monster)
                    {
                        monsterX = x;
                        monsterY = y;
                    }
                }
            }
            #endregion

            // The two values are set together, so both are -1 only when there is no monster.
            if (monsterX == -1 && monsterY == -1)//No MonsterX, MonsterY
                return;

            Point mvmnt;
            do
            {
                mvmnt = new Point(0, 0);
                // Starting at the unreached value means only neighbours that Pathfind reached can
                // be chosen.
                int distance = 10000;//Infinite Distance
                
                #region Get how to traverse to adjacent squares.
                _movements[0].X = monsterX;
                _movements[0].Y = monsterY - 1;

                _movements[1].X = monsterX + 1;
                _movements[1].Y = monsterY;

                _movements[2].X = monsterX;
                _movements[2].Y = monsterY + 1;

                _movements[3].X = monsterX - 1;
                _movements[3].Y = monsterY;
                #endregion
                 

                // The strict comparison keeps the first of equal neighbours in the order up,
                // right, down, left.
                for (int i = 0; i < 4; ++i)
                {
                    //Parses through the adjacent squares
                    if (ValidCoordinates(_movements[i].X, _movements[i].Y))//Validate we are within  range
                    {
                        if (SquareOpen(_movements[i].X, _movements[i].Y))//Validate we have a Square to traverse on
                        {
                            int distanceAdjacent = _squares[_movements[i].X, _movements[i].Y].DistanceSteps;
                            if (distanceAdjacent < distance)
                            {
                                distance = distanceAdjacent;
                                mvmnt = _movements[i];
                            }
                        }
                    }
                }

                // No reached open neighbour means the trace stops before the hero.
                if (distance == 10000)//Hit a wall, return (should never occur though) 
                {
                    break;
                }
                
                // Each square stepped onto is marked, including the hero square on the last step,
                // but the monster's starting square is not.
                _squares[mvmnt.X, mvmnt.Y].IsPath = true;//Square is part of the Path
                monsterX = mvmnt.X;//Update Monsters X,Y
                monsterY = mvmnt.Y;

            } while (_squares[monsterX, monsterY].ContentCode != SquareContent.Hero);//Iterate until it finds hero.
        }

        /// <summary>
        /// Lazily yields every coordinate, x in the outer loop and y in the inner loop; FindCode
        /// walks it.
        /// </summary>
        private IEnumerable<Point> AllSquares()
        {
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                   yield return new Point(x, y);
                }
            }
        }

        /// <summary>
        /// Adds each _movements entry to (x, y) and yields only results that lie inside the map and
        /// are open.
        /// </summary>
        private IEnumerable<Point> ValidMoves(int x, int y)
        {
            foreach (Point mvmnt in _movements)
            {
                int nextX = x + mvmnt.X;
                int nextY = y + mvmnt.Y;
                if (ValidCoordinates(nextX, nextY) && SquareOpen(nextX, nextY))
                    yield return new Point(nextX, nextY);
            }
        }
    }
}
