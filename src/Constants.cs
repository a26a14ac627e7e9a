/*
 * Shared numbers: the four facing directions, which index every sprite array, and the slots of
 * World's tile texture list.
 */
namespace Calvolor
{
    static class Constants
    {
        public const int DIRECTION_NORTH = 0;
        public const int DIRECTION_EAST = 1;
        public const int DIRECTION_SOUTH = 2;
        public const int DIRECTION_WEST = 3;

        public const int TILE_FLOOR = 0;
        public const int TILE_DOT = 1;
        public const int TILE_EMPTY = 2;
        public const int TILE_KEY = 3;
        public const int TILE_MUMMY = 4;
        public const int TILE_SCROLL = 5;
        public const int TILE_TREASURE = 6;
        public const int TILE_EXIT = 7;
        public const int TILE_HIDDENEXIT = 8;
        public const int TILE_MURAL = 9;
        public const int TILE_TALISMAN = 10;
    }
}
