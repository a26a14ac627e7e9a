/*
 * Stands for the overlay that marked the television's unsafe border. The game constructs it but
 * never adds it to its components, so it does nothing.
 */
using Microsoft.Xna.Framework;

namespace LantaVo
{
    public class UnsafeAreaOverlayComponent : DrawableGameComponent
    {
        public UnsafeAreaOverlayComponent(Game game)
            : base(game)
        {
        }
    }
}
