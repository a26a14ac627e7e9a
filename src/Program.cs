/*
 * Entry point: creates the game, runs its loop until exit, then disposes it.
 */
namespace Calvolor
{
    static class Program
    {
        static void Main()
        {
            using (NetworkStateManagementGame game = new NetworkStateManagementGame())
            {
                game.Run();
            }
        }
    }
}
