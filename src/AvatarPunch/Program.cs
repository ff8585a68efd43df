#region Using Statements
#endregion

namespace AvatarPunch
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The game is disposed when Run returns, which releases its graphics and content
            // resources.
            using (var game = new AvatarPunch())
                game.Run();
        }
    }
}
