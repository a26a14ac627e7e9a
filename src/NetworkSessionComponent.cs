/*
 * Joins and leaves network sessions for the screens. InviteAccepted joins the invited session and
 * opens its lobby, or explains why it cannot; LeaveSession asks for confirmation, then ends and
 * disposes the joined session and returns to the main menu. The joined session is kept here for
 * LeaveSession; a lobby opened from the main menu has none.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Calvolor
{
    static class NetworkSessionComponent
    {
        static NetworkSession networkSession;

        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                screenManager.AddScreen(new MessageBoxScreen(Resources.ErrorTrialMode, false), null);
                return;
            }

            try
            {
                networkSession = NetworkSession.JoinInvited(NetworkStateManagementGame.MaxPlayers);
            }
            catch (NetworkNotAvailableException)
            {
                screenManager.AddScreen(new MessageBoxScreen(Resources.ErrorNetworkNotAvailable, false), null);
                return;
            }

            LoadingScreen.Load(screenManager, true, null, new BackgroundScreen(),
                               new LobbyScreen(networkSession, false));
        }

        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            string message = (networkSession != null && networkSession.IsHost) ?
                Resources.ConfirmEndSession : Resources.ConfirmLeaveSession;

            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(message);

            confirmMessageBox.Accepted += (sender, e) =>
            {
                if (networkSession != null)
                {
                    if (networkSession.IsHost &&
                        networkSession.SessionState == NetworkSessionState.Playing)
                        networkSession.EndGame();
                    networkSession.Dispose();
                    networkSession = null;
                }

                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(),
                                   new MainMenuScreen());
            };

            screenManager.AddScreen(confirmMessageBox, playerIndex);
        }
    }
}
