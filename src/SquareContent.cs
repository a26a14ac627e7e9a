/*
 * What a Pathfinder square holds: open floor, a wall, the target (Hero) or the walker (Monster).
 */
namespace Calvolor
{
    enum SquareContent
    {
        Empty,
        Wall,
        Hero,
        Monster
    }
}
