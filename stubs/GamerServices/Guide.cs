// Stand-in for the Xbox LIVE Guide of XNA's GamerServices (a console service, not rebuilt here).
// The game is always in trial and the store is never paid: only a test's own call may switch
// SimulateTrialMode off. The marketplace and the sign-in screen open nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool simulateTrialMode = true;

        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    /// <summary>
    /// Stand-in for the component that pumped the console's gamer services; there is nothing to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
