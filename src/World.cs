using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calvolor
{
    #region World class
    //class World that stores the data of the current world being played
    partial class World : DrawableGameComponent
    {
        //Sprites contained in game
        public Texture2D scrollSprite, keySprite, heartSprite, ankhSprite;
        Texture2D[] tileTexList;
        Texture2D[] treasureList;
        Texture2D floorTileOverlay;
        Texture2D sandTexture;

        Texture2D[][] heroSpriteList, overSpriteList, baddySpriteList,
                     snakeSpriteList, batSpriteList, crocSpriteList,
                     bikiniSpriteList, bikiniOverSpriteList,
                     laraSpriteList, laraOverSpriteList, bladeSpriteList;
        Texture2D glowSprite;
        Texture2D glowRoomSprite;
        Texture2D glowRelicSprite;
        Texture2D overworldOutdoorBG;
        Texture2D[] relicSprite;
        Texture2D[] museumTiles, museumWall;
        //Fonts
        SpriteFont gameFont, levelFont, levelFont_a;

        //timers for sun shine effects
        public float timeRelic, timeKey, timeExit, timeScroll, timeTitle, timeHeart, timeAnkh;
        public int bfUnlockFlags;
        bool bShutDownThreads;
        public int numLaras = 0;

        public bool bOverWorld = false;

        public int cashCtr = 0;
        public int roomsUnlocked = 0;
        //trap counting
        public int trapCtr = 0;

        //keep track of where players start
        public Vector2[] startLocations = new Vector2[NetworkStateManagementGame.MaxPlayers];
        public Vector2[] exitLocations = new Vector2[NetworkStateManagementGame.MaxPlayers];

        //stores the general identifier that is unique for all entities created
        public Int16 nextUID;
        //stores the uniqueID of the current host
        public int currentUID;

        public string titleString = "";
        int relicType = 0;

        public int width, height, offset_x, offset_y;
        public int unlocked;

        public int numBaddies = 0;

        //stores the number of remaining treasures to be collected in the level
        public int numTreasures = 0;

        public int numBaddyRooms = 0;

        public NetworkStateManagementGame baseGame;
        //stores if the level is a tutorial
        private bool bTutorial = false;

        //stores the index of the room the LARA is currently in 
        public int roomIndex;

        //stores the number of players present
        public int numPlayers;

        //stores the current map in the form of a single dimensional array
        public int[] current_map;

        int soldLives;
        public int[] CurrentMap
        {
            get { return current_map; }
        }

        //sound effects in the game
        SoundEffect sfxMoney_0 ,
            sfxMoney_1 ,
            sfxRelic ,
            sfxKey ,
            sfxHit, sfxDoor , sfxLife ,
            sfxGetScroll , sfxUseScroll, sfxGetKey;

        SoundEffect sfxMummy, sfxBat, sfxSnake, sfxBikiniGiggle, sfxBikiniScream, sfxBuzzsaw, sfxBuzzsawCut;
        public SoundEffect SfxBuzzsaw
        {
            get
            {
                return sfxBuzzsaw;
            }

        }

        public SoundEffect SfxBuzzsawCut
        {
            get
            {
                return sfxBuzzsawCut;
            }

        }



        public SoundEffect SfxBikiniGiggle
        {
            get
            {
                return sfxBikiniGiggle;
            }

        }
        public SoundEffect SfxBikiniScream
        {
            get
            {
                return sfxBikiniScream;
            }

        }

        public SoundEffect SfxGetKey
        {
            get
            {
                return sfxGetKey;
            }

        }

        public SoundEffect SfxMummy
        {
            get
            {
                return sfxMummy;
            }

        }


        public SoundEffect SfxSnake
        {
            get
            {
                return sfxSnake;
            }

        }

        public SoundEffect SfxBat
        {
            get
            {
                return sfxBat;
            }

        }


        public SoundEffect SfxHit
        {
            get
            {
                return sfxHit;
            }

        }

        public SoundEffect SfxGetScroll
        {
            get
            {
                return sfxGetScroll;
            }

        }

        public SoundEffect SfxUseScroll
        {
            get
            {
                return sfxUseScroll;
            }

        }

        public SoundEffect SfxLife
        {
            get
            {
                return sfxLife;
            }

        }


        public int SoldLives
        {
            get { return soldLives; }
            set { soldLives = value; }
        }

        //list of all entities in the game currently

        public List<Entity> Entlist
        {
            get { return entlist; }
        }
    }
    #endregion
}
