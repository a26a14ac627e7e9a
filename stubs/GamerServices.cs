/*
 * Stands in for Microsoft.Xna.Framework.GamerServices, the Xbox LIVE host's gamer services, which
 * MonoGame does not have. The game runs in trial mode and the marketplace buys nothing. One local
 * profile, named after the user's login, signs in on PlayerIndex.One when the game initialises and
 * signs out when it exits; players Two to Four are never signed in. The storage device selector
 * gives the one device of Storage.cs at once, or none when its folder cannot be made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition
    {
        TopCenter
    }

    public static class Guide
    {
        // Trial, always: nothing here sets it. A test that needs the full game flips it by
        // reflection.
        static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Where the host would show its notifications; there are none here.
        /// </summary>
        public static NotificationPosition NotificationPosition
        {
            set { }
        }

        /// <summary>
        /// Buys nothing, so the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Completes at once, calling the callback before it returns. Gives no device when the
        /// folder cannot be made.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            TaskCompletionSource<StorageDevice> selection = new TaskCompletionSource<StorageDevice>(state);
            StorageDevice device = null;
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                          Environment.SpecialFolderOption.Create);
                device = new StorageDevice(Directory.CreateDirectory(folder).FullName);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            selection.SetResult(device);

            if (callback != null)
                callback(selection.Task);
            return selection.Task;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    public abstract class Gamer
    {
        static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges
        {
            get { return new GamerPrivileges(); }
        }

        internal static void SignIn(SignedInGamer gamer)
        {
            SignedInGamers.gamers.Add(gamer);
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>
        /// Raises SignedOut only for a gamer who was signed in, so a second call does nothing.
        /// </summary>
        internal static void SignOut(SignedInGamer gamer)
        {
            if (SignedInGamers.gamers.Remove(gamer) && SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        internal List<SignedInGamer> gamers = new List<SignedInGamer>();

        /// <summary>
        /// The gamer signed in on that pad, or null if nobody is.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(gamer => gamer.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Signs the local profile in when the game initialises and out when it exits, and drives the
    /// virtual pad from the keyboard.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        SignedInGamer gamer;
        KeyboardState lastKeys;

        public GamerServicesComponent(Game game)
            : base(game)
        {
            // Attached here rather than in Initialize: MonoGame opens new pads only in its pass of
            // SDL events, and RunOneFrame makes that pass just once, right before Initialize.
            VirtualGamePad.Attach();

            // Fed before the screens read input, so that a key and the pad button it stands for
            // show in the same frame rather than as two presses.
            UpdateOrder = -1;

            game.Exiting += delegate { SignedInGamer.SignOut(gamer); };
        }

        public override void Initialize()
        {
            gamer = new SignedInGamer(Environment.UserName, PlayerIndex.One);
            SignedInGamer.SignIn(gamer);

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Fed only when the keys change, so a state fed by a test holds until then.
            KeyboardState keys = Keyboard.GetState();
            if (keys != lastKeys)
                VirtualGamePad.Feed(keys);
            lastKeys = keys;

            base.Update(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            SignedInGamer.SignOut(gamer);

            base.Dispose(disposing);
        }
    }
}
