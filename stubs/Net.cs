/*
 * Stands in for Microsoft.Xna.Framework.Net, the Xbox LIVE host's network sessions, which MonoGame
 * does not have. No other machine can be reached here: a session holds only the local gamers
 * given to it, in this process, joining an invited session fails with NetworkNotAvailableException,
 * and InviteAccepted is never raised.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing
    }

    public class NetworkSessionProperties
    {
        /// <summary>
        /// Nothing here reads them: no session is searched for.
        /// </summary>
        public int? this[int index]
        {
            set { }
        }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
    }

    public class NetworkNotAvailableException : Exception
    {
    }

    public class NetworkSession : IDisposable
    {
        List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();

        /// <summary>
        /// No invitation can arrive here, so this is never raised.
        /// </summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted
        {
            add { }
            remove { }
        }

        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            throw new NetworkNotAvailableException();
        }

        public NetworkSessionType SessionType
        {
            get { return NetworkSessionType.Local; }
        }

        public NetworkSessionState SessionState { get; private set; }

        public bool IsHost
        {
            get { return true; }
        }

        public IEnumerable<LocalNetworkGamer> LocalGamers
        {
            get { return localGamers; }
        }

        /// <summary>
        /// Every gamer here is local.
        /// </summary>
        public IEnumerable<NetworkGamer> AllGamers
        {
            get { return localGamers; }
        }

        /// <summary>
        /// The first gamer added hosts the session.
        /// </summary>
        public void AddLocalGamer(SignedInGamer gamer)
        {
            localGamers.Add(new LocalNetworkGamer(gamer, (byte)localGamers.Count));
        }

        public void EndGame()
        {
            SessionState = NetworkSessionState.Lobby;
        }

        public void Dispose()
        {
        }
    }

    public class NetworkGamer : Gamer
    {
        public bool IsLocal
        {
            get { return true; }
        }

        public bool IsHost
        {
            get { return Id == 0; }
        }

        public bool IsReady { get; set; }

        public byte Id { get; internal set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(SignedInGamer gamer, byte id)
        {
            SignedInGamer = gamer;
            Gamertag = gamer.Gamertag;
            Id = id;
        }

        public SignedInGamer SignedInGamer { get; private set; }
    }
}
