/*
 * The kinds of entity (the value of Entity.type) and the two facings World's drawing compares
 * with Entity.dir.
 */
namespace Calvolor
{
    static class Room
    {
        public enum EntityType
        {
            HERO = 0,           // a player's hero
            MUMMY = 1,
            SNAKE = 2,
            BIKINI = 3,         // hostage
            BAT = 5,
            CROC = 6,
            SWORD = 7,          // buzzsaw trap
            LARA = 9            // second hero
        }

        public static class Dirs
        {
            public const int RIGHT = Constants.DIRECTION_EAST;
            public const int LEFT = Constants.DIRECTION_WEST;
        }
    }
}
