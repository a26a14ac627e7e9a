/*
 * Runs one play session: it loads the world, player records and awards, plays a rotating set of
 * game songs, and each frame moves the game through levels, intermissions and game over. Update
 * works as a state machine around bReady. When bReady is false it builds the next stage: a level
 * through vResetGame, or a rest stage through vResetIntermission after every five levels. While a
 * stage runs it advances entities through UpdateNPC and Entity.Update, or pays out timed rewards
 * during an intermission. HandleInput writes a button bitmask onto each player's entity, which
 * Update reads and then clears. Draw shows the player HUD and either the world or the intermission
 * scroll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace Calvolor
{
    /// <summary>
    /// Screen that owns the World for a session. It keeps the level, intermission and music state
    /// that Update, Draw and the setup methods all read and change.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        enum PACKETTYPE : byte
        {
            MOVE = 1,
            TERMINATE = 7,
            UPDATE_LIVES = 8,
            LOSE_SCROLL = 9,
            UPDATE_SCORE = 10,
            UNLOCK_ROOM = 11,
            NEW_CHARACTER = 13,
            UNLOCK_EXIT = 14,
            FORCE_LEVEL_CHANGE = 15,
            GET_SCROLL = 16,
            MODIFY_TILE = 17,
            LOSE_KEY = 18,
            GET_KEY = 19,
            LEVELDATA = 42,
            SCROLLDATA = 43,
            SKIPTOCUTSCENE = 44
        }
       
        /// <summary>
        /// Only two states exist. Update sets GAME on every active frame, so OVERWORLD is drawn
        /// only before the first active Update.
        /// </summary>
        enum GAMESTATE : byte
        {
            OVERWORLD = 0,
            GAME = 1
        }
                
        /// <summary>
        /// Stored as a byte and compared against the enum cast to byte in both Update and Draw.
        /// </summary>
        byte gameState = (byte)GAMESTATE.OVERWORLD;

        /// <summary>
        /// True whenever a session object was passed in, including local sessions. Host-only work
        /// checks this flag together with networkSession.IsHost.
        /// </summary>
        bool bNetworkGame = false;
        /// <summary>
        /// Set once MediaPlayer reports Playing. A later Stopped state is then read as the song
        /// ending, and the next track starts.
        /// </summary>
        bool musicPlaying = false;

        /// <summary>
        /// Ensures each intermission queues its splash screen at most once. It is reset when a new
        /// intermission begins.
        /// </summary>
        bool bPlayedCutscene = false;
        /// <summary>
        /// Treated like an A press for leaving a finished intermission, and cleared once it has
        /// been used.
        /// </summary>
        bool bSkipToCutScene = false;

        World world;

        /// <summary>
        /// Number of five-level blocks completed, starting from the screen manager's start level.
        /// It rises by one at each intermission and feeds the level number, the difficulty and the
        /// cutscene choice.
        /// </summary>
        int phase;

        /// <summary>
        /// Recomputed in vResetGame as phase capped at 4. The intermission tests it for 3 or more
        /// to decide whether rescue scoring applies.
        /// </summary>
        int difficulty = 0;

        NetworkSession networkSession;

        bool bIntermission = false;
        bool bGameOver = false;

        /// <summary>
        /// Counts the frames in which the game was active and not over.
        /// </summary>
        int frame;
        
        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;

        /// <summary>
        /// False means the next active Update builds a new stage. vResetGame and vResetIntermission
        /// set it back to true once the stage exists.
        /// </summary>
        bool bReady = false;

        /// <summary>
        /// Keeps scores from being submitted more than once while the game-over condition holds
        /// across frames.
        /// </summary>
        bool bHighscoresUpdated = false;

        float musicVolume = .5f;

        #region Color Table

        /// <summary>
        /// Player colours. The HUD indexes it by dotNumber - 1, and the lobby list indexes it by
        /// row for ready gamers.
        /// </summary>
        Color[] colorTable = {  new Color(153, 241, 153), // MEGA_LIGHT_GREEN
                                Color.Red,
                                new Color(92, 123, 244),
                                Color.Goldenrod,
                                Color.Maroon,
                                Color.Yellow,
                                Color.Lime,
                                Color.Pink};

        #endregion

        /// <summary>
        /// Intermission countdown, drained at 0.005 per millisecond, which is 5 units per second.
        /// So 10f lasts two seconds, 5f one second and 15f three seconds.
        /// </summary>
        float timeScroll = 0f;

        /// <summary>
        /// Totals shown on the intermission scroll. The matching current* fields are counters that
        /// Update drains one step at a time.
        /// </summary>
        int intermissionLivesReward;
        int intermissionLivesPenalty;

        int intermissionBikiniReward;

        int currentLivesReward;
        int currentLivesPenalty;

        int currentBikiniReward;

        /// <summary>
        /// Highest saved count among controlled heroes at the start of an intermission, with that
        /// hero's gamertag and Entlist index. The index is later used to grant the bonus lives.
        /// </summary>
        int rescuedGirls;
        string rescueWinner = "";
        int bikiniWinnerIndex = 0;

        Random random = new Random();

        /// <summary>
        /// In non-local network sessions the screen counts as active whenever it is not exiting, so
        /// play continues even while a pause menu covers it. Other games defer to the base rule.
        /// </summary>
        private bool IsActive
        {
            get { if ((networkSession != null) && (networkSession.SessionType != NetworkSessionType.Local))
                return (!IsExiting);
            else
                return base.IsActive; }
        }      

        /// <summary>
        /// Records whether the game had control of MediaPlayer last frame. When control comes back,
        /// Update starts a new game track.
        /// </summary>
        bool bGotMusicControl = true;

        #endregion

        #region Initialization

        /// <summary>
        /// A null session means an offline game, and every host-only branch then runs locally.
        /// </summary>
        public GameplayScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            if (networkSession == null)
                bNetworkGame = false;
            else
                bNetworkGame = true;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        
        /// <summary>
        /// Position of the current level inside its five-level block. It is -1 before the first
        /// build and after each intermission, so the next build raises it to 0.
        /// </summary>
        int worldCount = -1;

        public override void LoadContent()
        {
            // The session starts at the block chosen on the start screen, so level numbers begin
            // at phase * 5 + 1.
            phase = (NetworkStateManagementGame.Global.screenManager.iStartLevel);
           
            worldCount = -1;

            // Clears a forced game over left from an earlier session, so this session does not end
            // on its first frame.
            ScreenManager.bForceGameOver = false;

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // The world is created and loaded fresh for every session, and room 0 is selected
            // before its content is loaded.
            world = new World(ScreenManager.Game, 1);
            world.Initialize();
            world.roomIndex = 0;

            world.LoadContent();

            // Starts with all twelve low bits set. The loop below then narrows the flags to the
            // bits that every signed-in player has unlocked.
            world.bfUnlockFlags = 4095;
            
            #region Picture Item Unlock
            
            for (int i = 0; i < 4; ++i)
            {
                if (ScreenManager.game.playerList[i].IsSignedIn)
                {
                    // Checks each bit from 1 to 2048 and removes it from the world flags when a
                    // signed-in record lacks it. This amounts to a bitwise AND: records holding 3
                    // and 1 leave the world with 1.
                    for (int j = 1; j < 4096; j *= 2)
                        if (((ScreenManager.game.playerRecords[i].bfUnlockFlags & j) != j) && (world.bfUnlockFlags & j) == j)
                            world.bfUnlockFlags -= j;
                }
                // A player who is ready but not signed in clears every unlock, whatever the
                // signed-in records hold.
                if (!ScreenManager.game.playerList[i].IsSignedIn && ScreenManager.game.playerList[i].IsReady)
                {
                    world.bfUnlockFlags = 0;
                }
            }

            #endregion

            gameFont = content.Load<SpriteFont>("gamefont");
            backgroundTexture = content.Load<Texture2D>("gamebg_2");

            // Both components are looked up by type through the filter predicates at the end of
            // the class. Awards and player records then share the highscore component's storage.
            AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
            HighscoreComponent highscores = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterHighscore) as HighscoreComponent;

            // When no storage is connected, the highscore component is flagged so that it can ask
            // for storage to load from.
            if (highscores.Storage == null || !highscores.Storage.IsConnected)
                highscores.userWantsToLoad_ = true;

            awards.storage_ = highscores.Storage;

            awards.LoadAwardProgress("relicraider_awards");

            // Each slot gets the shared storage and refreshes its gamer. Only signed-in slots load
            // a saved record, keyed by gamertag.
            for (int i = 0; i < 4; ++i)
            {
                ScreenManager.game.playerRecords[i].storage = highscores.Storage;
                ScreenManager.game.playerList[i].SetGamer();
                if (ScreenManager.game.playerList[i].IsSignedIn)
                {
                    ScreenManager.game.playerRecords[i].LoadRecord(ScreenManager.game.playerList[i].Gamertag);
                }
            }

            // Resets the elapsed time so the time spent loading is not counted as one long first
            // frame.
            ScreenManager.Game.ResetElapsedTime();

            ScreenManager.gameOn = true;
            // Play the music
            MediaPlayer.Stop();
            MediaPlayer.Volume = musicVolume;
            // Moves to the next of three game songs with wrap-around, so index 2 goes to 0. Each
            // new session starts on a different track.
            ScreenManager.currentSong++;
            if (ScreenManager.currentSong == 3)
                ScreenManager.currentSong = 0;
            MediaPlayer.Play(ScreenManager.songGame[ScreenManager.currentSong]);
            // Repeat is turned off so that Update sees the song stop and moves on to the next
            // track itself.
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Volume = musicVolume;
        }

        /// <summary>
        /// Unloads only this screen's own content manager, then switches the music back to the
        /// title song.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();

            ScreenManager.gameOn = false;
            MediaPlayer.Stop();
            MediaPlayer.Play(ScreenManager.songTitle);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Each call handles the music, then either builds a stage, runs play, or runs the
        /// intermission. Finally it returns to the lobby if the network session has gone back
        /// there.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            Guide.NotificationPosition = NotificationPosition.TopCenter;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Music is managed only during play. The intermission stops the music and clears
            // musicPlaying, so neither check below restarts a song there.
            if (!bIntermission && !bGameOver)
            {
                if (MediaPlayer.State == MediaState.Playing)
                    musicPlaying = true;

                // When the player's own music has taken over, GameHasControl is false. Once
                // control returns, a new game track is started.
                if (MediaPlayer.GameHasControl)
                {
                    if (!bGotMusicControl)
                    {
                        ScreenManager.currentSong++;
                        if (ScreenManager.currentSong >= 3)
                            ScreenManager.currentSong = 0;
                        musicPlaying = false;
                        MediaPlayer.Play(ScreenManager.songGame[ScreenManager.currentSong]);
                        bGotMusicControl = true;
                    }
                }
                else
                    bGotMusicControl = false;

                // A song that was playing and has now stopped has finished, so the next of the
                // three songs is queued.
                if (musicPlaying && MediaPlayer.State == MediaState.Stopped)
                {
                    musicPlaying = false;
                    ScreenManager.currentSong++;
                    if (ScreenManager.currentSong == 3)
                        ScreenManager.currentSong = 0;
                    MediaPlayer.Play(ScreenManager.songGame[ScreenManager.currentSong]);
                }
            }

            if (IsActive)
            {
                // Entity sound instances are resumed on every active frame and stopped in the
                // inactive branch below.
                for (int i = 0; i < world.Entlist.Count; ++i)
                    if (world.Entlist[i].sfxInstance != null)
                        world.Entlist[i].sfxInstance.Play();

                ScreenManager.gameOn = true;

                // Vibration on all four pads is cut while the system guide is open.
                if (Guide.IsVisible)
                {
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
                }

                // Because the state is forced to GAME here, the test below depends only on
                // bGameOver.
                gameState = (byte)GAMESTATE.GAME;

                if (gameState == (byte)GAMESTATE.GAME && !bGameOver)
                {
                    frame++;

                    // In trial mode, reaching block 2 outside an intermission opens the purchase
                    // screen.
                    if (Guide.IsTrialMode && phase == 2 && !bIntermission)
                        ScreenManager.AddScreen(new BuyMenuScreen(networkSession), null);

                    // Stage build. worldCount runs 0 to 4 over five levels. The sixth build raises
                    // it to 5, which starts the intermission and resets it to -1.
                    if (!bReady)
                    {
                        worldCount++;

                        if (worldCount > 0 && worldCount % 5 == 0)
                        {
                            // Music is silenced for the intermission. Clearing musicPlaying keeps
                            // the stopped player from being read as a finished song.
                            MediaPlayer.Stop();
                            musicPlaying = false;

                            vResetIntermission();

                            // world.unlocked counts up to 2 at the end of the payout, and at 2 the
                            // intermission can be left.
                            world.unlocked = 0;
                            // Ten units is two seconds before the first payout step.
                            timeScroll = 10f;

                            // One life plus a draw bounded by numTreasures / 6, which is integer
                            // division, so 17 treasures gives a bound of 2. The treasure count is
                            // then reset for the next block.
                            intermissionLivesReward = 1 + World.rnd.Next(world.numTreasures / 6);
                            world.numTreasures = 0;
                            intermissionBikiniReward = 0;
                            intermissionLivesPenalty = 0;

                            // difficulty still holds the value from the last level. It is 3 or
                            // more only when that block's phase was 3 or higher.
                            if (difficulty >= 3)
                            {
                                rescuedGirls = 0;
                                for (int i = 0; i < world.Entlist.Count; ++i)
                                {
                                    // Keeps the controlled hero with the strictly highest saved
                                    // count, so on a tie the first one in the list wins. The index
                                    // is taken after vResetIntermission has removed the baddies.
                                    if (!world.Entlist[i].bBaddy && world.Entlist[i].controller != 254 && world.Entlist[i].saved > rescuedGirls)
                                    {
                                        rescuedGirls = world.Entlist[i].saved;
                                        rescueWinner = ScreenManager.game.playerList[world.Entlist[i].controller - 250].Gamertag;
                                        bikiniWinnerIndex = i;
                                    }
                                }

                                // With no rescues, the penalty is one plus a draw bounded by the
                                // lives reward. With rescues, the bonus is one plus a draw bounded
                                // by twice the rescued count, so 3 rescued gives a bound of 6.
                                if (rescuedGirls == 0)
                                    intermissionLivesPenalty = World.rnd.Next(intermissionLivesReward) + 1;
                                else
                                {
                                    intermissionBikiniReward = 1 + World.rnd.Next(rescuedGirls * 2);
                                    intermissionLivesPenalty = 0;
                                }
                            }

                            // The totals stay unchanged for the scroll text, while these copies
                            // are counted down by the payout timer.
                            currentBikiniReward = intermissionBikiniReward;
                            currentLivesPenalty = intermissionLivesPenalty;
                            currentLivesReward = intermissionLivesReward;

                            bIntermission = true;
                            worldCount = -1;
                            // Incremented here so that the scroll shows phase * 5 levels cleared.
                            // For example, block 0 becomes phase 1 and the scroll reads 5.
                            phase++;
                            bPlayedCutscene = false;
                        }
                        else
                        {
                            // Rooms with baddies grow with the phase. The count is set before
                            // vResetGame builds the map.
                            world.numBaddyRooms = phase + 1;
                            vResetGame();
                            bIntermission = false;
                        }

                        // Award progress is saved after every stage build, whether a level or an
                        // intermission.
                        AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
                        HighscoreComponent highscores = HighscoreComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterHighscore) as HighscoreComponent;

                        if (highscores.Storage == null || !highscores.Storage.IsConnected)
                            highscores.userWantsToLoad_ = true;

                        awards.storage_ = highscores.Storage;
                        awards.SaveAwardProgress("relicraider_awards");

                        // Each signed-in record takes the session's unlock flags, raises maxlevel
                        // to phase * 5 when that is higher, and is saved under its gamertag.
                        for (int i = 0; i < 4; ++i)
                        {
                            if (ScreenManager.game.playerList[i].IsSignedIn)
                            {
                                ScreenManager.game.playerRecords[i].bfUnlockFlags = world.bfUnlockFlags;
                                if (ScreenManager.game.playerRecords[i].maxlevel < phase * 5)
                                    ScreenManager.game.playerRecords[i].maxlevel = phase * 5;

                                ScreenManager.game.playerRecords[i].storage = awards.storage_;
                                ScreenManager.game.playerRecords[i].SaveRecord(ScreenManager.game.playerList[i].Gamertag);
                            }
                        }

                        // Per-stage kill counts are cleared, and sword entities are removed.
                        // Decrementing i revisits the slot that the next entity shifts into.
                        for (int i = 0; i < world.Entlist.Count; ++i)
                        {
                            world.Entlist[i].currentKills = 0;
                            if (world.Entlist[i].type == (byte)Room.EntityType.SWORD)
                            {
                                world.Entlist.Remove(world.Entlist[i]);
                                i--;
                            }
                        }
                    }
                    else if (!bIntermission)
                    {
                        // The level ends once no unsafe non-baddy with lives remains. The game is
                        // lost when no unsafe non-bikini hero and no safe entity has lives left.
                        bool bLevelOver = true;
                        bool bAllLost = true;

                        for (int i = 0; i < world.Entlist.Count; ++i)
                        {
                            int previousIndex = i;
                            bool bRemove = true;

                            // In network games, an entity whose player slot is not a network gamer
                            // is dropped from the list.
                            if (world.Entlist[i].controller != 254 && bNetworkGame)
                            {
                                if (ScreenManager.game.playerList[world.Entlist[i].controller - 250].IsNetworkGamer)
                                    bRemove = false;

                                if (bRemove)
                                {
                                    world.Entlist.Remove(world.Entlist[i]);
                                    i--;
                                    continue;
                                }
                            }

                            if (world.Entlist[i].controller == 254)
                            {
                                // Only the host, or an offline game, runs NPC logic. Clients
                                // discard NPCs still marked as new.
                                if (!bNetworkGame || networkSession.IsHost)
                                    i = UpdateNPC(i);
                                else if (world.Entlist[i].bNew)
                                {
                                    world.Entlist.Remove(world.Entlist[i]);
                                    i--;
                                    continue;
                                }
                            }

                            // UpdateNPC returns a lower index when it removed entries. In that
                            // case the entity at i is a different one and is not updated again
                            // this frame.
                            if (previousIndex == i)
                            {
                                if (!world.Entlist[i].bSafe)
                                {
                                    if (!world.Entlist[i].bBaddy && world.Entlist[i].lives > 0)
                                    {
                                        bLevelOver = false;
                                        if (!world.Entlist[i].bBikini)
                                            bAllLost = false;
                                    }

                                    float previousTimeExit = world.timeExit;
                                    bool bHadScroll = world.Entlist[i].bGotScroll;

                                    // Update may move the entity and change shared world state
                                    // such as timeExit, which the checks below compare against the
                                    // values saved just before.
                                    world.Entlist[i].Update(gameTime, world);

                                    // If timeExit goes from zero or less to above zero during a
                                    // player's update, that player opened the exit and it counts
                                    // toward their record.
                                    if (previousTimeExit <= 0f && world.timeExit > 0f && world.Entlist[i].IsPlayer)
                                    {
                                        int playerNumber = world.Entlist[i].controller - 250;
                                        if (ScreenManager.game.playerList[playerNumber].IsSignedIn)
                                        {
                                            ScreenManager.game.playerRecords[playerNumber].exits++;
                                            // The award is granted only at exactly 50 exits, so it
                                            // fires once per record.
                                            if (ScreenManager.game.playerRecords[playerNumber].exits == 50)
                                            {
                                                AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
                                                string gamertag = ScreenManager.game.playerList[playerNumber].Gamertag;

                                                awards.AddAwardProgress(awards.GetAwardByName("Gatekeeper"), gamertag, 1);

                                                // The final award is granted only when all eight
                                                // listed awards are unlocked.
                                                if (awards.IsAwardUnlocked(awards.GetAwardByName("Elite"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Hef Says Hi"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Keymaster"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Gatekeeper"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Librarian"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("God of Rebirth"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Romeo"), gamertag) &&
                                                    awards.IsAwardUnlocked(awards.GetAwardByName("Beat 50 Levels"), gamertag))
                                                    awards.AddAwardProgress(awards.GetAwardByName("Victory!"), gamertag, 1);
                                            }
                                        }
                                    }

                                    // The scroll was used up during this update, so the player
                                    // feels a one-second rumble if their pad allows it, and the
                                    // use sound plays.
                                    if (bHadScroll && !world.Entlist[i].bGotScroll)
                                    {
                                        if (world.Entlist[i].IsPlayer && world.Entlist[i].bRumbleSafe)
                                        {
                                            int playerNumber = world.Entlist[i].controller - 250;
                                            if (playerNumber >= 0 && playerNumber < 4)
                                            {
                                                world.Entlist[i].timeRumble = 1f;
                                                GamePad.SetVibration((PlayerIndex)playerNumber, 0.1f, 0.1f);
                                            }
                                        }
                                        world.SfxUseScroll.Play();
                                    }

                                    // Controlled entities have their input cleared after use.
                                    // Without this, a press would be replayed in frames where
                                    // HandleInput stops early, such as after a pause.
                                    if (world.Entlist[i].controller != 254)
                                        world.Entlist[i].Input = (int)Hero.Input.HeroInput.Nothing;
                                }
                                else if (world.Entlist[i].lives > 0)
                                {
                                    bAllLost = false;
                                    world.Entlist[i].Input = (int)Hero.Input.HeroInput.Up;
                                    world.Entlist[i].Update(gameTime, world);
                                }
                            }
                        }

                        // World state is updated after all entities have moved this frame.
                        world.Update(gameTime);

                        // Clearing bReady makes the next Update build the next stage.
                        if (bLevelOver)
                            bReady = false;

                        // A game over can also be forced from outside through the screen manager's
                        // flag.
                        if (bAllLost || ScreenManager.bForceGameOver)
                        {
                            if (!bHighscoresUpdated)
                            {
                                // High Scores
                                for (int i = 0; i < world.Entlist.Count; ++i)
                                {
                                    // Each entity is matched to its player slot by controller -
                                    // 250. The shown score keeps the pre-bonus value, and the
                                    // submitted score adds 1000 per level: 4200 points with 3
                                    // levels submits 7200.
                                    foreach (Player player in ScreenManager.game.playerList)
                                    {
                                        if ((int)player.Index == world.Entlist[i].controller - 250)
                                        {
                                            ScoreInfo scoreInfo = new ScoreInfo();
                                            scoreInfo.score = world.Entlist[i].score;
                                            scoreInfo.levels = world.Entlist[i].levels;

                                            world.Entlist[i].score += 1000 * scoreInfo.levels;

                                            player.Score = scoreInfo;
                                            // Only signed-in players submit to the highscore
                                            // table.
                                            if (player.IsSignedIn)
                                                HighscoreComponent.Global.SetNewScore(player.Index, world.Entlist[i].score, "");
                                        }
                                    }
                                }
                                bHighscoresUpdated = true;
                            }

                            // All rumble and entity sounds are stopped before the game-over screen
                            // is pushed. Setting bGameOver keeps this block from running again.
                            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                            GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                            GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                            GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);

                            for (int i = 0; i < world.Entlist.Count; ++i)
                                if (world.Entlist[i].sfxInstance != null)
                                    world.Entlist[i].sfxInstance.Stop();

                            ScreenManager.AddScreen(new GameOverScreen(networkSession), null);
                            bGameOver = true;
                        }
                    }
                    else
                    {
                        // Intermission payout. Rumble is held off every frame.
                        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                        GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                        GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                        GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);

                        timeScroll -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.005);

                        // Each time the timer expires, one step is paid: lives reward first, then
                        // penalty, then bonus lives. When the last reward step sets 15f and
                        // nothing else is owed, the check below replaces it with 5f.
                        if (timeScroll <= 0)
                        {
                            if (currentLivesReward > 0)
                            {
                                for (int i = 0; i < world.Entlist.Count; ++i)
                                {
                                    if (world.Entlist[i].controller != 254)
                                    {
                                        // Every controlled entity gains a life, and the sound
                                        // plays once per entity.
                                        world.Entlist[i].lives++;
                                        world.SfxLife.Play();
                                    }
                                }

                                currentLivesReward--;

                                if (currentLivesReward == 0)
                                    timeScroll = 15f;
                                else
                                    timeScroll = 5f;
                            }
                            else if (currentLivesPenalty > 0)
                            {
                                for (int i = 0; i < world.Entlist.Count; ++i)
                                {
                                    if (world.Entlist[i].controller != 254)
                                    {
                                        world.Entlist[i].lives--;
                                        world.SfxHit.Play();
                                    }
                                }

                                currentLivesPenalty--;
                                timeScroll = 5f;
                            }
                            else if (currentBikiniReward > 0)
                            {
                                // The bonus lives all go to the top rescuer found when the
                                // intermission began.
                                world.Entlist[bikiniWinnerIndex].lives++;
                                world.SfxLife.Play();

                                currentBikiniReward--;
                                timeScroll = 5f;
                            }
                            // With nothing left to pay, world.unlocked climbs by one per second
                            // until it reaches 2.
                            if (((currentLivesPenalty == 0) && (currentLivesReward == 0)) && (currentBikiniReward == 0))
                            {
                                if (world.unlocked < 2)
                                {
                                    world.unlocked++;
                                    timeScroll = 5f;
                                }
                            }
                        }

                        if (world.unlocked == 2)
                        {
                            for (int i = 0; i < world.Entlist.Count; ++i)
                            {
                                if (!world.Entlist[i].bBaddy)
                                {
                                    // Bit 16 is the A button as set in HandlePlayerInput. Any hero
                                    // pressing it, or the skip flag, leaves the intermission.
                                    if ((world.Entlist[i].Input & 16) == 16 || bSkipToCutScene)
                                    {
                                        if (!bPlayedCutscene)
                                        {
                                            // Cutscenes play only offline or in local sessions.
                                            // phase has already been incremented, so phase 1
                                            // follows the first block.
                                            if ((bNetworkGame == false) || (networkSession.SessionType == NetworkSessionType.Local))
                                            {
                                                if (phase == 1)
                                                    ScreenManager.AddScreen(new SplashSnakeScreen(), null);
                                                if (phase == 2)
                                                    ScreenManager.AddScreen(new SplashBatScreen(), null);
                                                if (phase == 3)
                                                    ScreenManager.AddScreen(new SplashBikiniScreen(), null);
                                                if (phase == 4)
                                                    ScreenManager.AddScreen(new SplashMummyScrollScreen(), null);
                                                if (phase == 5)
                                                    ScreenManager.AddScreen(new SplashMummyScrollFailScreen(), null);
                                                if (phase == 6)
                                                    ScreenManager.AddScreen(new SplashBikiniChaseScreen(), null);

                                                bPlayedCutscene = true;
                                            }
                                        }

                                        // Clearing bReady makes the next Update build the first
                                        // level of the new block, and a new game track starts.
                                        bReady = false;
                                        MediaPlayer.Stop();
                                        MediaPlayer.Volume = musicVolume;
                                        ScreenManager.currentSong++;
                                        if (ScreenManager.currentSong == 3)
                                            ScreenManager.currentSong = 0;
                                        MediaPlayer.Play(ScreenManager.songGame[ScreenManager.currentSong]);
                                        MediaPlayer.IsRepeating = false;
                                        MediaPlayer.Volume = musicVolume;
                                        musicPlaying = false;

                                        bSkipToCutScene = false;

                                        // Saved counts are reset so that the next intermission's
                                        // rescue tally covers only its own block.
                                        for (int j = 0; j < world.Entlist.Count; ++j)
                                            world.Entlist[j].saved = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // While the screen is inactive, all entity sound instances are stopped. They
                // resume on the next active frame.
                for (int i = 0; i < world.Entlist.Count; ++i)
                    if (world.Entlist[i].sfxInstance != null)
                        world.Entlist[i].sfxInstance.Stop();
            }

            // When the network session has returned to its lobby, the lobby screens are loaded.
            if (networkSession != null && !IsExiting && networkSession.SessionState == NetworkSessionState.Lobby)
            {
                LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new LobbyScreen(networkSession, false));
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Polls all four pad slots in order and stops at the first one that opens the pause menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.

            for (int i = 0; i < 4; ++i)
            {
                if (!HandlePlayerInput(input, (PlayerIndex)i, 0))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Handles rumble bookkeeping, detects pause, then builds an input bitmask and writes it to
        /// every entity controlled by this pad. It returns false only when a pause screen was
        /// pushed.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex, byte Id)
        {
            GamePadState gamepadState = input.CurrentGamePadStates[(int)playerIndex];

            for (int i = 0; i < world.Entlist.Count; ++i)
            {
                if (world.Entlist[i].controller == (250 +(int)playerIndex))
                {
                    // Big-button-only controllers turn rumble off for the matching entity.
                    if ((input.BigButtonOnly[(int)playerIndex]))
                        world.Entlist[i].bRumbleSafe = false;

                    if (world.Entlist[i].timeRumble > 0 && world.Entlist[i].bRumbleSafe)
                        world.Entlist[i].bRumbling = true;

                    // Once timeRumble has run out, the pad is stopped once and bRumbling is
                    // cleared, so the stop call is not repeated.
                    if (world.Entlist[i].timeRumble <= 0 && world.Entlist[i].bRumbling && world.Entlist[i].bRumbleSafe)
                    {
                        GamePad.SetVibration(playerIndex, 0,0);
                        world.Entlist[i].bRumbling = false;
                    }
                }
            }

            // A disconnect counts only for normal pads that were connected before and are not
            // connected now.
            bool gamepadDisconnected = (!input.BigButtonOnly[(int)playerIndex] && input.GamePadWasConnected[(int)playerIndex] && !gamepadState.IsConnected);

            // Pause is honoured only for pads that control an entity in the world.
            for (int i = 0; i < world.Entlist.Count; ++i)

                if (world.Entlist[i].controller == (250 + (int)playerIndex))
                    if (input.IsPauseGame(playerIndex) || gamepadDisconnected)
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(networkSession), playerIndex);
                        return false;
                    }

            int buttons = 0;

            // Each axis must pass 0.6 before it counts. Diagonals set two direction bits.
            Vector2 thumbstick = gamepadState.ThumbSticks.Left;
            if (thumbstick.X < -0.6)
                buttons |= (int)Hero.Input.HeroInput.Left;

            if (thumbstick.X > 0.6)
                buttons |= (int)Hero.Input.HeroInput.Right;

            if (thumbstick.Y > 0.6)
                buttons |= (int)Hero.Input.HeroInput.Up;

            if (thumbstick.Y < -0.6)
                buttons |= (int)Hero.Input.HeroInput.Down;

            // The right stick is read only when the left stick gave no direction.
            if (buttons == 0)
            {
                thumbstick = gamepadState.ThumbSticks.Right;
                if (thumbstick.X < -0.6)
                    buttons |= (int)Hero.Input.HeroInput.Left;

                if (thumbstick.X > 0.6)
                    buttons |= (int)Hero.Input.HeroInput.Right;

                if (thumbstick.Y > 0.6)
                    buttons |= (int)Hero.Input.HeroInput.Up;

                if (thumbstick.Y < -0.6)
                    buttons |= (int)Hero.Input.HeroInput.Down;
            }

            // The D-pad is used only when neither stick gave a direction. Left takes priority over
            // right, and up over down.
            if (buttons == 0)
            {
                if (gamepadState.DPad.Left == ButtonState.Pressed)
                    buttons |= (int)Hero.Input.HeroInput.Left;
                else if (gamepadState.DPad.Right == ButtonState.Pressed)
                    buttons |= (int)Hero.Input.HeroInput.Right;

                if (gamepadState.DPad.Up == ButtonState.Pressed)
                    buttons |= (int)Hero.Input.HeroInput.Up;
                else if (gamepadState.DPad.Down == ButtonState.Pressed)
                    buttons |= (int)Hero.Input.HeroInput.Down;
            }

            // A sets 16 and B sets 32. Update reads 16 to leave a finished intermission.
            if (gamepadState.Buttons.A == ButtonState.Pressed)
                buttons |= 16;

            if (gamepadState.Buttons.B == ButtonState.Pressed)
                buttons |= 32;

            for (int i = 0; i < world.Entlist.Count; ++i)
            {
                if (world.Entlist[i].controller == (250 + (int)playerIndex))
                {
                    world.Entlist[i].Input = buttons;
                }
            }
            
            return true;
        }

        #endregion

        #region NPC

        /// <summary>
        /// Runs one NPC and resolves its contacts with heroes. It returns the index adjusted for
        /// any entries removed, so the caller's loop stays aligned.
        /// </summary>
        private int UpdateNPC(int ctr)
        {
            // Dead NPCs are skipped. A new NPC only loses its new flag this frame and acts from
            // the next one.
            if (world.Entlist[ctr].lives <= 0)
                return ctr;

            if (world.Entlist[ctr].bNew)
            {
                world.Entlist[ctr].bNew = false;
                return ctr;
            }

            if (!world.Entlist[ctr].bSafe)
                world.Entlist[ctr].Think(world);

            for (int other = 0; other < world.Entlist.Count; ++other)
            {
                // A baddy touches an unsafe, living hero that is not recovering. Adding (80, 80)
                // to both positions cancels out, so this is the distance between the two
                // locations, under 160.
                if (other != ctr && world.Entlist[ctr].bBaddy && !world.Entlist[other].bBaddy && !world.Entlist[other].bSafe &&
                    world.Entlist[other].lives > 0 && world.Entlist[other].timeRecovering <= 0f &&
                    Vector2.Distance(world.Entlist[ctr].Location + new Vector2(80, 80), world.Entlist[other].Location + new Vector2(80, 80)) < 160f)
                {
                    switch (world.Entlist[ctr].type)
                    {
                        // Each enemy type plays its own sound. Crocodiles reuse the mummy sound.
                        case (byte)Room.EntityType.MUMMY:
                            world.SfxMummy.Play();
                            break;
                        case (byte)Room.EntityType.CROC:
                            world.SfxMummy.Play();
                            break;
                        case (byte)Room.EntityType.SNAKE:
                            world.SfxSnake.Play();
                            break;
                        case (byte)Room.EntityType.BAT:
                            world.SfxBat.Play();
                            break;
                        case (byte)Room.EntityType.SWORD:
                            world.SfxBuzzsawCut.Play(1f, 0f, 0f);
                            break;
                    }

                    // A hero holding a scroll defeats the baddy instead of being hurt, and the
                    // kill counts toward records and awards.
                    if (world.Entlist[other].bGotScroll)
                    {
                        world.SfxUseScroll.Play();

                        if (world.Entlist[other].IsPlayer && world.Entlist[other].bRumbleSafe)
                        {
                            int playerNumber = world.Entlist[other].controller - 250;
                            world.Entlist[other].timeRumble = 1f;

                            // Sword kills play the effects but are not counted as kills.
                            if (world.Entlist[ctr].type != (byte)Room.EntityType.SWORD)
                                world.Entlist[other].currentKills++;

                            AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;

                            if (ScreenManager.game.playerList[playerNumber].IsSignedIn)
                            {
                                string gamertag = ScreenManager.game.playerList[playerNumber].Gamertag;

                                // maxKills keeps the best per-stage count, while kills is the
                                // lifetime total.
                                if (world.Entlist[other].currentKills > ScreenManager.game.playerRecords[playerNumber].maxKills)
                                    ScreenManager.game.playerRecords[playerNumber].maxKills = world.Entlist[other].currentKills;

                                if (world.Entlist[ctr].type != (byte)Room.EntityType.SWORD)
                                    ScreenManager.game.playerRecords[playerNumber].kills++;

                                // Each award fires when the stage kill count reaches exactly 1 to
                                // 7.
                                switch (world.Entlist[other].currentKills)
                                {
                                    case 1:
                                        awards.AddAwardProgress(awards.GetAwardByName("Mostly Harmless"), gamertag, 1);
                                        break;
                                    case 2:
                                        awards.AddAwardProgress(awards.GetAwardByName("Killer"), gamertag, 1);
                                        break;
                                    case 3:
                                        awards.AddAwardProgress(awards.GetAwardByName("Assassin"), gamertag, 1);
                                        break;
                                    case 4:
                                        awards.AddAwardProgress(awards.GetAwardByName("Terminator"), gamertag, 1);
                                        break;
                                    case 5:
                                        awards.AddAwardProgress(awards.GetAwardByName("Dangerous"), gamertag, 1);
                                        break;
                                    case 6:
                                        awards.AddAwardProgress(awards.GetAwardByName("Deadly"), gamertag, 1);
                                        break;
                                    case 7:
                                        awards.AddAwardProgress(awards.GetAwardByName("Elite"), gamertag, 1);
                                        break;
                                }

                                if (awards.IsAwardUnlocked(awards.GetAwardByName("Elite"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Hef Says Hi"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Keymaster"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Gatekeeper"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Librarian"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("God of Rebirth"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Romeo"), gamertag) &&
                                    awards.IsAwardUnlocked(awards.GetAwardByName("Beat 50 Levels"), gamertag))
                                    awards.AddAwardProgress(awards.GetAwardByName("Victory!"), gamertag, 1);
                            }

                            GamePad.SetVibration((PlayerIndex)playerNumber, 0.3f, 0.3f);
                        }
                    }
                    else
                    {
                        if (world.Entlist[other].IsPlayer && world.Entlist[other].bRumbleSafe)
                        {
                            int playerNumber = world.Entlist[other].controller - 250;
                            if (playerNumber >= 0 && playerNumber < 4)
                            {
                                world.Entlist[other].timeRumble = 1f;
                                GamePad.SetVibration((PlayerIndex)playerNumber, 0.7f, 0.7f);
                            }
                        }

                        world.Entlist[other].lives--;
                        world.Entlist[other].timeRecovering = 3f;
                        world.SfxHit.Play();

                        if (world.Entlist[other].bBikini)
                            world.SfxBikiniScream.Play();

                        // The key is dropped into the map cell under the hero. For example, a
                        // location of (480, 320) gives row 2 and column 3, so index 2 * width + 3
                        // is raised by 20.
                        if (world.Entlist[other].lives == 0)
                        {
                            if (world.Entlist[other].bGotKey)
                            {
                                world.Entlist[other].bGotKey = false;
                                int row = (int)world.Entlist[other].Location.Y / 160;
                                int column = (int)world.Entlist[other].Location.X / 160;
                                world.current_map[row * world.width + column] += 20;
                            }

                            // A secondary hero is removed on death. When the removed entry came
                            // before ctr, ctr moves down one so it still points at this NPC.
                            if (world.Entlist[other].type == (byte)Entity.ENTTYPE.SECONDARYHERO)
                            {
                                world.Entlist.Remove(world.Entlist[other]);
                                world.numLaras--;
                                other--;
                                if (other + 1 < ctr)
                                    ctr--;
                            }
                        }
                    }

                    // A non-trap baddy is used up after one contact and removed, and the function
                    // returns at once. Traps stay in the world.
                    if (!world.Entlist[ctr].bTrap)
                    {
                        world.Entlist.Remove(world.Entlist[ctr]);
                        ctr--;
                        world.numBaddies--;
                        return ctr;
                    }
                }

                // A trap with no lives left has its sound stopped and is removed.
                if (world.Entlist[ctr].bTrap && world.Entlist[ctr].lives <= 0)
                {
                    world.Entlist[ctr].sfxInstance.Stop();
                    world.Entlist.Remove(world.Entlist[ctr]);
                    ctr--;
                }
            }

            return ctr;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the faded background, the per-player HUD or the lobby list, then the world or the
        /// intermission scroll, and finally fades the back buffer during transitions.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Gray, 0, 0);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap);

            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            if (gameState == (byte)GAMESTATE.GAME)
            {
                // Slots 0 and 1 sit above the map at x 100 and 700, and slots 2 and 3 sit below
                // it. Below means offset_y + height * 16 * scaleMultiplier + 2, so a height of 10
                // at scale 1 is 162 under offset_y.
                Vector2 position = new Vector2(100, world.offset_y - 32);

                for (int i = 0; i < 4; ++i)
                {
                    Player player = ScreenManager.game.playerList[i];

                    switch (i)
                    {
                        case 0:
                            position = new Vector2(100, world.offset_y - 64);
                            break;
                        case 1:
                            position = new Vector2(700, world.offset_y - 64);
                            break;
                        case 2:
                            position = new Vector2(100, world.offset_y + world.height * 16 * world.scaleMultiplier + 2f);
                            break;
                        case 3:
                            position = new Vector2(700, world.offset_y + world.height * 16 * world.scaleMultiplier + 2f);
                            break;
                    }

                    for (int j = 0; j < world.Entlist.Count; ++j)
                    {
                        if (world.Entlist[j].controller == 250 + i)
                        {
                            // dotNumber runs from 1, so slot 0's hero, with dotNumber 1, uses the
                            // first colour.
                            Color tableColor = colorTable[world.Entlist[j].dotNumber - 1];
                            Color color = new Color(tableColor.R, tableColor.G, tableColor.B, (byte)255);

                            // Layout: picture, then the name and score 64 to the right, then a row
                            // below with the heart, the lives, and scroll and key icons advancing
                            // left to right.
                            string text = player.Gamertag + "    Score: " + world.Entlist[j].score;

                            if (player.Gamerpicture != null)
                                spriteBatch.Draw(player.Gamerpicture, position, Color.White);

                            position += new Vector2(64, 0);
                            spriteBatch.DrawString(gameFont, text, position, color);

                            position += new Vector2(0, 32);
                            spriteBatch.Draw(world.heartSprite, position, Color.White);

                            position += new Vector2(24, 0);
                            text = " " + world.Entlist[j].lives;
                            spriteBatch.DrawString(gameFont, text, position, color);

                            position += new Vector2(96, 0);

                            if (world.Entlist[j].bGotScroll)
                            {
                                spriteBatch.Draw(world.scrollSprite, position, Color.White);
                                position += new Vector2(38, 0);
                            }

                            if (world.Entlist[j].bGotKey)
                            {
                                spriteBatch.Draw(world.keySprite, position, Color.White);
                                position += new Vector2(16, 0);
                            }
                        }
                    }
                }
            }

            if (gameState == (byte)GAMESTATE.OVERWORLD)
            {
                int gamerCount = 0;
                Vector2 position = new Vector2(100, 150);

                // The list slides in from the left while the screen transitions on and out to the
                // right while it transitions off, with a squared offset for easing.
                float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                for (int i = 0; i < 4; ++i)
                {
                    if (ScreenManager.game.playerList[i].IsConnected)
                        DrawGamer(ScreenManager.game.playerList[i], position, gamerCount);

                    // After eight entries, the list continues in a second column 433 to the right.
                    if (++gamerCount == 8)
                    {
                        position.X += 433;
                        position.Y = 150;
                    }
                    else
                        position.Y += ScreenManager.Font.LineSpacing;
                }

                // Connected pads without a signed-in gamer take an empty row, so the row count
                // includes them too.
                for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
                {
                    bool bSkip = false;

                    InputState inputState = new InputState();
                    for (int i = 0; i < 10; ++i)
                        inputState.Update();

                    if (inputState.CurrentGamePadStates[(int)index].IsConnected)
                    {
                        foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                        {
                            if (signedInGamer.PlayerIndex == index)
                                bSkip = true;
                        }
                    }
                    else
                        bSkip = true;

                    if (!bSkip)
                    {
                        if (++gamerCount == 8)
                        {
                            position.X += 433;
                            position.Y = 150;
                        }
                        else
                            position.Y += ScreenManager.Font.LineSpacing;
                    }
                }
            }

            if (!bIntermission)
            {
                world.Draw(spriteBatch);
            }
            else
            {
                Rectangle scrollRect = new Rectangle(200, 80, 880, 560);

                spriteBatch.Draw(ScreenManager.scrollTexture, scrollRect, Color.White);

                string text;
                // The lives text has a one-player form and a multiplayer form. Both show the phase
                // * 5 levels cleared and the lives reward.
                if (world.numPlayers == 1)
                    text = string.Format(Resources.IntermissionLivesOnePlayer, phase * 5, intermissionLivesReward);
                else
                    text = string.Format(Resources.IntermissionLives, phase * 5, intermissionLivesReward);

                spriteBatch.DrawString(gameFont, text, new Vector2(scrollRect.X + 150, scrollRect.Y + 100), Color.SaddleBrown);

                // phase is already incremented here, so phase 4 or more matches the difficulty 3
                // or more test that set the rescue values.
                if (phase >= 4)
                {
                    if (intermissionLivesPenalty == 0)
                    {
                        text = string.Format(Resources.IntermissionRescue, rescueWinner, rescuedGirls, intermissionBikiniReward);
                        spriteBatch.DrawString(gameFont, text, new Vector2(scrollRect.X + 150, scrollRect.Y + 280), Color.SaddleBrown);
                    }
                    else
                    {
                        text = string.Format(Resources.IntermissionNoRescue, intermissionLivesPenalty);
                        spriteBatch.DrawString(gameFont, text, new Vector2(scrollRect.X + 150, scrollRect.Y + 280), Color.SaddleBrown);
                    }
                }

                // The continue prompt appears once the payout has raised world.unlocked to 2.
                if (world.unlocked == 2)
                {
                    text = Resources.PressAToContinue;
                    spriteBatch.DrawString(gameFont, text, new Vector2(scrollRect.X + 350, scrollRect.Y + 440), Color.SaddleBrown);
                }
            }

            spriteBatch.End();

            // The fade is the inverse of TransitionAlpha, so a fully transitioned screen gets no
            // fade.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Draws a gamertag with a black shadow offset by two pixels, 68 pixels in. Local gamers
        /// are white and remote ones yellow, and ready gamers take the colour for their row.
        /// </summary>
        private void DrawGamer(Player gamer, Vector2 position, int realIndex)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 iconWidth = new Vector2(34, 0);

            string text = gamer.Gamertag;

            Color color = gamer.IsLocal ? Color.White : Color.Yellow;
            if (gamer.bReady)
                color = colorTable[realIndex];

            spriteBatch.DrawString(font, text, position + iconWidth * 2 + new Vector2(2, 2), FadeAlphaDuringTransition(Color.Black));
            spriteBatch.DrawString(font, text, position + iconWidth * 2, FadeAlphaDuringTransition(color));
        }

        /// <summary>
        /// Keeps the colour but replaces its alpha with the transition alpha.
        /// </summary>
        private Color FadeAlphaDuringTransition(Color color)
        {
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }

        #endregion

        #region Level Setup

        /// <summary>
        /// Builds the next level. The title and level number are phase * 5 + worldCount + 1, so
        /// phase 1 with worldCount 2 is level 8. Only the host or an offline game rebuilds the map
        /// and entities.
        /// </summary>
        public void vResetGame()
        {
            world.titleString = "Level " + (phase * 5 + worldCount + 1);
            world.cashCtr = 0;

            // All 64 cash entities are deactivated before the new map is made.
            for (int i = 0; i < 64; ++i)
                world.cashEntities[i].bActive = false;

            if (!bNetworkGame || networkSession.IsHost)
            {
                for (int i = 0; i < world.Entlist.Count; ++i)
                {
                    // Bikini entities do not carry over between levels.
                    if (world.Entlist[i].bBikini)
                    {
                        world.Entlist.Remove(world.Entlist[i]);
                        i--;
                    }
                }

                // Difficulty equals phase capped at 4, so phase 2 gives 2 and phase 6 gives 4.
                difficulty = 0;
                if (phase >= 1)
                    difficulty++;
                if (phase >= 2)
                    difficulty++;
                if (phase >= 3)
                    difficulty++;
                if (phase >= 4)
                    difficulty++;

                world.Create_Map(ScreenManager.ScreenSize, phase, worldCount + phase * 5 + 1, difficulty);

                // An empty list means the session's first level. Each ready slot gets a hero with
                // five lives, controller 250 + slot, a colour number of slot + 1 and that slot's
                // start location.
                if (world.Entlist.Count == 0)
                {
                    world.numPlayers = 0;

                    for (int ctr = 0; ctr < 4; ++ctr)
                    {
                        if (ScreenManager.game.playerList[ctr].IsReady)
                        {
                            Entity ply = new Entity();
                            ply.IsPlayer = true;
                            ply.controller = (byte)(250 + ctr);
                            ply.UID = ++world.nextUID;
                            ply.bBaddy = false;
                            ply.bBikini = false;
                            ply.type = (byte)Entity.ENTTYPE.HERO;
                            ply.dotNumber = ctr + 1;
                            ply.score = 0;
                            ply.lives = 5;
                            ply.dir = Constants.DIRECTION_SOUTH;
                            ply.bSafe = false;
                            ply.bGotScroll = false;
                            ply.bGotKey = false;
                            ply.timeScroll = 0f;
                            ply.bNew = false;
                            ply.timeRecovering = 0f;
                            ply.timeScroll = 0f;

                            ply.Location = world.startLocations[ctr];
                            ply.oldLoc = ply.Location;
                            ply.levels = 0;

                            world.Entlist.Add(ply);
                            ++world.numPlayers;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < world.Entlist.Count; ++i)
                    {
                        // Carried-over heroes and secondary heroes go back to a start location,
                        // using i % 4 beyond the first four, and have their per-level state
                        // cleared.
                        if (!world.Entlist[i].bBaddy && (world.Entlist[i].type == (byte)Entity.ENTTYPE.SECONDARYHERO || world.Entlist[i].controller != 254))
                        {
                            if (i < 4)
                                world.Entlist[i].Location = world.startLocations[i];
                            else
                                world.Entlist[i].Location = world.startLocations[i % 4];

                            world.Entlist[i].dir = Constants.DIRECTION_SOUTH;
                            world.Entlist[i].oldLoc = world.Entlist[i].Location;
                            world.Entlist[i].bSafe = false;
                            world.Entlist[i].bGotScroll = false;
                            world.Entlist[i].bGotKey = false;
                            world.Entlist[i].timeRecovering = 0f;
                            world.Entlist[i].timeScroll = 0f;

                            // The secondary hero's pathfinder is rebuilt on the new map, with its
                            // own cell marked Monster and the cell below marked Hero as the
                            // target, before a path is computed.
                            if (world.Entlist[i].type == (byte)Entity.ENTTYPE.SECONDARYHERO)
                            {
                                Entity secondHero = world.Entlist[i];
                                secondHero.pathfinder.SetupMap(world);
                                secondHero.pathfinder.ClearLogic(world);
                                secondHero.pathfinder.Squares[(int)secondHero.Location.X / 160, (int)secondHero.Location.Y / 160].ContentCode = SquareContent.Monster;
                                secondHero.pathfinder.Squares[(int)secondHero.Location.X / 160, (int)(secondHero.Location.Y + 160) / 160].ContentCode = SquareContent.Hero;
                                secondHero.targetx = (int)secondHero.Location.X / 160;
                                secondHero.targety = (int)(secondHero.Location.Y + 160) / 160;
                                secondHero.pathfinder.Pathfind();
                                secondHero.pathfinder.HighlightPath();
                            }

                            // Each surviving player gains a level. Signed-in players also raise
                            // their record and earn milestone awards every five levels up to 50.
                            if (world.Entlist[i].lives > 0 && world.Entlist[i].IsPlayer)
                            {
                                world.Entlist[i].levels++;

                                if (world.Entlist[i].levels >= 1)
                                {
                                    int playerNumber = world.Entlist[i].controller - 250;

                                    if (ScreenManager.game.playerList[playerNumber].IsSignedIn)
                                    {
                                        ScreenManager.game.playerRecords[playerNumber].levels++;

                                        AwardsComponent awards = AwardsComponent.Find<IGameComponent>(NetworkStateManagementGame.Global.Components, FilterAwards) as AwardsComponent;
                                        string gamertag = ScreenManager.game.playerList[playerNumber].Gamertag;

                                        switch (world.Entlist[i].levels)
                                        {
                                            case 5:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 5 Levels"), gamertag, 1);
                                                break;
                                            case 10:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 10 Levels"), gamertag, 1);
                                                break;
                                            case 15:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 15 Levels"), gamertag, 1);
                                                break;
                                            case 20:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 20 Levels"), gamertag, 1);
                                                break;
                                            case 25:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 25 Levels"), gamertag, 1);
                                                break;
                                            case 30:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 30 Levels"), gamertag, 1);
                                                break;
                                            case 35:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 35 Levels"), gamertag, 1);
                                                break;
                                            case 40:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 40 Levels"), gamertag, 1);
                                                break;
                                            case 45:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 45 Levels"), gamertag, 1);
                                                break;
                                            case 50:
                                                awards.AddAwardProgress(awards.GetAwardByName("Beat 50 Levels"), gamertag, 1);
                                                break;
                                        }

                                        if (awards.IsAwardUnlocked(awards.GetAwardByName("Elite"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Hef Says Hi"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Keymaster"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Gatekeeper"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Librarian"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("God of Rebirth"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Romeo"), gamertag) &&
                                            awards.IsAwardUnlocked(awards.GetAwardByName("Beat 50 Levels"), gamertag))
                                            awards.AddAwardProgress(awards.GetAwardByName("Victory!"), gamertag, 1);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other carried entities get a random empty cell: x is a multiple of 6
                            // and y is one more than a multiple of 5. Draws of 2 and 1 give (12,
                            // 6), which the 160 scale turns into (1920, 960).
                            world.Entlist[i].Location = new Vector2(World.rnd.Next(world.width / 6) * 6, 1 + World.rnd.Next(world.height / 5) * 5);
                            while (world.current_map[(int)world.Entlist[i].Location.Y * world.width + (int)world.Entlist[i].Location.X] != 0)
                                world.Entlist[i].Location = new Vector2(World.rnd.Next(world.width / 6) * 6, 1 + World.rnd.Next(world.height / 5) * 5);

                            world.Entlist[i].Location *= new Vector2(160, 160);
                            world.Entlist[i].oldLoc = world.Entlist[i].Location;
                            world.Entlist[i].bEscaped = true;
                        }
                    }
                }

                // One mummy per player, scaled by screen size: size 0 gives times 1.5 truncated,
                // so 3 players get 4, and size 1 doubles. Other sizes stay at one per player.
                int numNewBaddies = world.numPlayers;
                if (ScreenManager.ScreenSize == 0)
                    numNewBaddies = (int)(numNewBaddies * 1.5f);
                if (ScreenManager.ScreenSize == 1)
                    numNewBaddies *= 2;

                for (int i = 0; i < numNewBaddies; ++i)
                {
                    Entity baddy = new Entity();

                    baddy.Location = new Vector2(World.rnd.Next(world.width / 6) * 6, 1 + World.rnd.Next(world.height / 5) * 5);
                    while (world.current_map[(int)baddy.Location.Y * world.width + (int)baddy.Location.X] != 0)
                        baddy.Location = new Vector2(World.rnd.Next(world.width / 6) * 6, 1 + World.rnd.Next(world.height / 5) * 5);

                    baddy.Location *= new Vector2(160, 160);
                    baddy.oldLoc = baddy.Location;
                    // NPCs use controller 254, which Update sends to UpdateNPC. Each mummy has a
                    // single life and is removed after its first contact.
                    baddy.controller = 254;
                    baddy.bNew = false;
                    baddy.UID = ++world.nextUID;
                    baddy.bBaddy = true;
                    baddy.type = (byte)Room.EntityType.MUMMY;
                    baddy.lives = 1;
                    baddy.bEscaped = true;

                    world.Entlist.Add(baddy);
                    world.numBaddies++;
                }

                bReady = true;
            }
        }

        /// <summary>
        /// Builds the base camp stage. Only the host or an offline game rebuilds it: heroes are
        /// moved to the camp entrance and baddies are removed.
        /// </summary>
        public void vResetIntermission()
        {
            world.titleString = "Base Camp";

            if (!bNetworkGame || networkSession.IsHost)
            {
                world.Create_Intermission();

                if (world.Entlist.Count == 0)
                {
                    int counter = 0;
                    world.numPlayers = 0;

                    // For an empty list, one entity is made per session gamer, with the gamer's Id
                    // as its controller.
                    foreach (NetworkGamer gamer in networkSession.AllGamers)
                    {
                        Entity ply = new Entity();
                        ply.controller = gamer.Id;
                        ply.UID = ++world.nextUID;
                        ply.bBaddy = false;
                        ply.dotNumber = counter + 1;
                        ply.score = 0;
                        ply.lives = 5;
                        ply.bSafe = false;
                        ply.bGotScroll = false;
                        ply.bGotKey = false;
                        ply.Location = new Vector2(0, 176);
                        ply.oldLoc = ply.Location;

                        world.Entlist.Add(ply);
                        world.numPlayers++;
                    }
                }
                else
                {
                    for (int i = 0; i < world.Entlist.Count; ++i)
                    {
                        if (!world.Entlist[i].bBaddy)
                        {
                            world.Entlist[i].Location = new Vector2(0, 176);
                            world.Entlist[i].oldLoc = world.Entlist[i].Location;
                            world.Entlist[i].bSafe = false;
                            // Heroes at exactly zero lives are revived with one life, so they play
                            // the next block.
                            if (world.Entlist[i].lives == 0)
                                world.Entlist[i].lives = 1;
                            world.Entlist[i].bGotScroll = false;
                            world.Entlist[i].bGotKey = false;
                            world.Entlist[i].soldLives = 0;
                        }
                        else
                        {
                            // Baddies are removed with the count kept in step. Decrementing i
                            // revisits the slot that the next entity shifts into.
                            world.Entlist.Remove(world.Entlist[i]);
                            world.numBaddies--;
                            i--;
                        }
                    }
                }

                bReady = true;
            }
        }

        /// <summary>
        /// Type predicates passed to the component Find calls to locate the highscore and awards
        /// components.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        protected static bool FilterAwards(IGameComponent gc)
        {
            return gc is AwardsComponent;
        }

        #endregion
    }
}
