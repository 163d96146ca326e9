// Stand-in for Microsoft.Xna.Framework.GamerServices (the Xbox 360 sign-in, trial and marketplace
// services), which MonoGame does not have. Only the members the game calls are here. Profiles are
// local and never on Xbox LIVE; the game stays a trial and the marketplace sells nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Registers the gamer services with the game and starts the stand-in controller.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            VirtualController.Attach();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            VirtualController.Update();
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// The system guide. Nothing is ever bought here, so the game always runs as a trial.
    /// </summary>
    public static class Guide
    {
        public static bool IsTrialMode
        {
            get { return true; }
        }

        /// <summary>
        /// The guide opens no window, so it is never visible.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs one local profile in at the lowest free player index.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                if (Gamer.SignedInGamers[playerIndex] == null)
                {
                    SignedInGamer gamer = new SignedInGamer(playerIndex);
                    Gamer.SignedInGamers.Add(gamer);
                    SignedInGamer.OnSignedIn(gamer);
                    return;
                }
            }
        }

        /// <summary>
        /// Shows nothing and buys nothing.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// A local profile, signed in on one controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        #region Fields

        private PlayerIndex playerIndex;
        private GamerPrivileges privileges = new GamerPrivileges();

        #endregion

        #region Events

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        #endregion

        internal SignedInGamer(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        #region Properties

        public PlayerIndex PlayerIndex
        {
            get { return this.playerIndex; }
        }

        /// <summary>
        /// There is no Xbox LIVE here, so no profile is ever signed in to it.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return this.privileges; }
        }

        #endregion

        /// <summary>
        /// Signs this profile out and raises SignedOut.
        /// </summary>
        public void SignOut()
        {
            if (Gamer.SignedInGamers.Remove(this) && SignedOut != null)
            {
                SignedOut(null, new SignedOutEventArgs(this));
            }
        }

        internal static void OnSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
            {
                SignedIn(null, new SignedInEventArgs(gamer));
            }
        }
    }

    /// <summary>
    /// The signed-in profiles, also looked up by the controller they are signed in on.
    /// </summary>
    public class SignedInGamerCollection : Collection<SignedInGamer>
    {
        /// <summary>
        /// The profile signed in on that controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// Local profiles may buy content; without Xbox LIVE they never get to.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        private SignedInGamer gamer;

        public SignedInEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer
        {
            get { return this.gamer; }
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        private SignedInGamer gamer;

        public SignedOutEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer
        {
            get { return this.gamer; }
        }
    }
}
