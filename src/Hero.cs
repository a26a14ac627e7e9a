/*
 * The Entity.Input bits that steer a hero, the same for a player's pad (GameplayScreen) and for
 * the second hero's pathfinder thread (World).
 */
namespace Calvolor
{
    static class Hero
    {
        public static class Input
        {
            public enum HeroInput
            {
                Nothing = 0,
                Left = 1,
                Right = 2,
                Up = 4,
                Down = 8
            }
        }
    }
}
