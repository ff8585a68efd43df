using Xunit;

namespace AvatarPunch.Tests
{
    /// <summary>
    /// The game owns the window and SDL, so its tests run one at a time.
    /// </summary>
    [CollectionDefinition("Juego", DisableParallelization = true)]
    public class ColeccionJuego
    {
    }
}
