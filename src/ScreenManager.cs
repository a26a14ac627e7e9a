/*
 * Owns the stack of game screens and drives them each frame. Update reads input once, then walks
 * the screens from top to bottom: only the topmost screen that is transitioning on or active
 * handles input, and every screen below a non-popup is told it is covered. Draw then paints the
 * visible screens from bottom to top. The manager also loads the shared fonts, textures and songs,
 * starts the title music, and watches the trial state, so that leaving trial mode outside a game
 * sends the player back to the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace Calvolor
{
    public class ScreenManager : DrawableGameComponent
    {
        public const float musicVolume = 0.5f;

        public NetworkStateManagementGame game;
        int tutorialIndex;

        /// <summary>
        /// Set true by the splash cutscene; while it is true, a trial unlock does not reload the
        /// main menu.
        /// </summary>
        public bool gameOn;

        public bool bForceGameOver;

        /// <summary>
        /// bWasTrial records trial mode at initialisation; bTrialUpdated marks the frame on which
        /// trial mode was seen to end.
        /// </summary>
        bool bTrialUpdated;
        bool bWasTrial;

        public int iStartLevel = 1;

        public int TutorialIndex
        {
            get { return tutorialIndex; }
            set { tutorialIndex = value; }
        }

        /// <summary>
        /// Ordered bottom to top; the last element is the topmost screen.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Per-frame working copy, consumed from its end during Update.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        SpriteBatch spriteBatch;
        SpriteFont font;
        SpriteFont fontSmall;

        public Texture2D blankTexture;
        public Texture2D scrollTexture;
        public Texture2D gradientTexture;

        bool isInitialized;

        bool traceEnabled;

        InputState input = new InputState();

        int screenSize = 2;
        public int ScreenSize
        {
            get { return screenSize; }
            set { screenSize = value; }
        }

        Random rnd = new Random();

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        public SpriteFont FontSmall
        {
            get { return fontSmall; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public InputState Input
        {
            get { return input; }
        }

        public Song songTitle;
        public Song[] songGame;

        /// <summary>
        /// An index from 0 to 2 into songGame, picked at random once per manager.
        /// </summary>
        public int currentSong;

        public ScreenManager(NetworkStateManagementGame game) : base(game)
        {
            this.game = game;
            currentSong = rnd.Next(3);
        }

        public override void Initialize()
        {
            // base.Initialize calls LoadContent, so songTitle is loaded before it is played below.
            base.Initialize();

            MediaPlayer.Stop();
            MediaPlayer.Volume = musicVolume;
            MediaPlayer.Play(songTitle);
            MediaPlayer.IsRepeating = true;
 
            // Captured here so Update can spot the switch from trial to full.
            bWasTrial = Guide.IsTrialMode;

            isInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("menufont");
            fontSmall = content.Load<SpriteFont>("numberfont");
            blankTexture = content.Load<Texture2D>("blank");
            scrollTexture = content.Load<Texture2D>("scroll");
            gradientTexture = content.Load<Texture2D>("gradient");

            songGame = new Song[3];
            songGame[0] = content.Load<Song>("music/ProfessorKliq_MothReturns");
            songGame[1] = content.Load<Song>("music/ProfessorKliq_Configuration");
            songGame[2] = content.Load<Song>("music/ProfessorKliq_Mindcrawl");
            songTitle = content.Load <Song>("music/ProfessorKliq_TickleMePink");

            // Screens added before initialisation load here, because AddScreen skips LoadContent
            // until then.
            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Fires only once, because bWasTrial is cleared below and this test cannot pass again.
            if (bWasTrial && !Guide.IsTrialMode)
            {
                bTrialUpdated = true;
            }

            if (bTrialUpdated)
            {
                bTrialUpdated = false;
                bWasTrial = false;

                // Mid-game the unlock is only noted; outside a game the screens are replaced by
                // the background and the main menu.
                if (!gameOn)
                    LoadingScreen.Load(this, false, null, new BackgroundScreen(), new MainMenuScreen());
            }

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            // The copy keeps screens added or removed during this pass from disturbing the walk.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // When the game window is not active, no screen receives input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Hidden screens and screens transitioning off neither take input nor cover the
                // screens below.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        // Only the first screen reached gets HandleInput; a popup still takes
                        // input but leaves coveredByOtherScreen unchanged.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }

        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            System.Diagnostics.Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                // List order makes lower screens draw first and higher ones draw over them.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // IsExiting is cleared on every add.
            screen.IsExiting = false;

            if (isInitialized)
                screen.LoadContent();

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();

            screens.Remove(screen);
            // Also removed from the working copy, so a screen removed during Update is not updated
            // later in the same pass.
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy, so callers can iterate over it while screens are added or removed.
            return screens.ToArray();
        }

        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            spriteBatch.Begin();
            // The cast to byte keeps only the low eight bits, so callers pass 0 to 255: 0 leaves
            // the image unchanged and 255 blacks it out.
            spriteBatch.Draw(blankTexture,
                                new Rectangle(0, 0, viewport.Width, viewport.Height),
                                new Color(0, 0, 0, (int)(byte)alpha));
            spriteBatch.End();
        }
    }
}
