/*
 * Shows a how-to-play menu with a single Next entry. Each Next advances the screen manager's
 * shared tutorial counter, and when the counter reaches five the loading screen rebuilds the
 * background and the main menu.
 */
using Microsoft.Xna.Framework;

namespace Calvolor
{
	class HowToPlayScreen : MenuScreen
	{
	    public HowToPlayScreen(int i) : base(Resources.HowToPlay) // pass in string
		{
			MenuEntry howToPlayEntry = new MenuEntry(Resources.Next);

			howToPlayEntry.Selected += OnNext;
			
			MenuEntries.Add(howToPlayEntry);
		}
		
		void OnNext(object sender, PlayerIndexEventArgs e)
        {
            ++ScreenManager.TutorialIndex;
            
            if (ScreenManager.TutorialIndex == 5)
            {
				LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });                
			}
            else
            {
                ScreenManager.AddScreen(new HowToPlayScreen(ScreenManager.TutorialIndex), ControllingPlayer);
            }
        }       

		/// <summary>
		/// Cancelling returns to the main menu at once and leaves TutorialIndex unchanged.
		/// </summary>
		protected override void OnCancel(PlayerIndex playerIndex)
		{		
			LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
		}
	}

}
