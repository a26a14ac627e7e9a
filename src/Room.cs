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
            YAWEL_ENEMY = 0,    // a player's hero
            BAKER = 1,          // mummy
            SNAKE = 2,
            HARMON = 3,         // hostage
            BAT = 5,
            LOUGAN = 6,         // crocodile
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
