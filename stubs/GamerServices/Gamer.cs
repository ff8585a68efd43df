// Stand-in for the signed-in profiles of XNA's GamerServices (Xbox LIVE sign-in, not rebuilt here).
// One local profile, named after the OS user, is signed in on PlayerIndex.One and may buy content;
// nobody is signed in on the other pads.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(new SignedInGamer(Environment.UserName, PlayerIndex.One));

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPrivileges Privileges { get; private set; }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(params SignedInGamer[] gamers)
            : base(gamers)
        {
        }
    }
}
