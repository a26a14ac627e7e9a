/*
 * Fills the World's texture, sound and font fields from the game's shared ContentManager in one
 * pass, so other code in the partial World class can read them afterwards. Single assets go
 * straight into fields. Animated characters go into jagged arrays indexed first by a
 * Constants.DIRECTION_* value and then by a frame number 0 to 3. Tiles and treasures go into flat
 * arrays indexed by a Constants.TILE_* value or a plain number. Each array is sized before it is
 * filled, so every index used here must fit that size. A missing asset makes Load throw, which
 * stops the method and leaves the later fields unset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Calvolor
{
    partial class World : DrawableGameComponent
    {
        /// <summary>
        /// Must run after the game's graphics device exists, because creating each Texture2D and
        /// SpriteFont needs it, and before any code reads these fields. Calling it again builds
        /// fresh arrays. For asset names it has already loaded, the ContentManager returns its
        /// cached objects, so a second call does not read the files again.
        /// </summary>
        public void LoadContent()
        {
            // Uses the Game's own ContentManager rather than a private one, so these assets share
            // its cache and its lifetime: unloading that manager disposes these textures, sounds
            // and fonts as well.
            ContentManager Content = Game.Content;

            // Four slots, but only the slot at Constants.TILE_FLOOR is assigned in this method.
            // That constant must be 0 to 3, or the assignment throws IndexOutOfRangeException. The
            // other slots stay null here.
            museumTiles = new Texture2D[4];
            // Uses the same TILE_FLOOR index as tileTexList below but a different asset path, so
            // the two arrays hold separate floor images.
            museumTiles[Constants.TILE_FLOOR] = Content.Load<Texture2D>("sprites/env/floor");

            // Four slots, of which only index 0 is loaded below; slots 1 to 3 stay null after this
            // method.
            museumWall = new Texture2D[4];
            museumWall[0] = Content.Load<Texture2D>("sprites/env/nicked_tile_wall");

            // All three relic slots name the same asset. ContentManager caches by asset name, so
            // the second and third Load calls return the same Texture2D object as the first, and
            // all three slots share one texture.
            relicSprite = new Texture2D[3];
            relicSprite[0] = Content.Load<Texture2D>("sprites/relics/ui_relic00");
            relicSprite[1] = Content.Load<Texture2D>("sprites/relics/ui_relic00");
            relicSprite[2] = Content.Load<Texture2D>("sprites/relics/ui_relic00");

            // A single background image loaded by its bare asset name from the content root, not
            // from the sprites folders.
            overworldOutdoorBG = Content.Load<Texture2D>("overworld");

            // sound effects
            sfxMummy = Content.Load<SoundEffect>("sfx/mummy");
            // Each sound is kept in its own field. Asset names here, as in every Load call in this
            // method, are relative to the ContentManager's root directory and carry no file
            // extension.
            sfxSnake = Content.Load<SoundEffect>("sfx/snake");
            sfxBat = Content.Load<SoundEffect>("sfx/bat");
            sfxBikiniGiggle = Content.Load<SoundEffect>("sfx/giggle");
            sfxBikiniScream = Content.Load<SoundEffect>("sfx/scream");
            sfxBuzzsaw = Content.Load<SoundEffect>("sfx/buzzsaw");
            sfxBuzzsawCut = Content.Load<SoundEffect>("sfx/buzzsaw_cut");
            sfxDoor = Content.Load<SoundEffect>("sfx/door");
            sfxGetScroll = Content.Load<SoundEffect>("sfx/getscroll");
            sfxUseScroll = Content.Load<SoundEffect>("sfx/usescroll");
            sfxHit = Content.Load<SoundEffect>("sfx/hit");
            sfxLife = Content.Load<SoundEffect>("sfx/extralife");
            sfxKey = Content.Load<SoundEffect>("sfx/keys");
            sfxGetKey = Content.Load<SoundEffect>("sfx/getkey");
            sfxRelic = Content.Load<SoundEffect>("sfx/relic_b");
            // The two money sounds are separate fields rather than an array, so any code that
            // picks between them must name the field directly.
            sfxMoney_0 = Content.Load<SoundEffect>("sfx/money_0");
            sfxMoney_1 = Content.Load<SoundEffect>("sfx/money_1");
            // Fonts are loaded alongside the sounds. The two level-title fonts come from separate
            // assets in the ui folder.
            gameFont = Content.Load<SpriteFont>("menufont");
            levelFont = Content.Load<SpriteFont>("sprites/ui/leveltitle_48");
            levelFont_a = Content.Load<SpriteFont>("sprites/ui/leveltitle_48_a");

            // textures and sprites
            glowSprite = Content.Load<Texture2D>("glow_character");
            // The character glow, room glow and relic glow are three distinct assets, so each kind
            // of glow can be replaced on its own.
            glowRoomSprite = Content.Load<Texture2D>("glow_room");
            glowRelicSprite = Content.Load<Texture2D>("glow_room_blue");
            scrollSprite = Content.Load<Texture2D>("ui_scroll");
            keySprite = Content.Load<Texture2D>("ui_key");
            heartSprite = Content.Load<Texture2D>("ui_heart");
            ankhSprite = Content.Load<Texture2D>("ui_ankh");

            // Sixteen slots for per-tile images, so each Constants.TILE_* value used further down
            // must be below 16. Any tile kind that gets no Load call keeps a null entry.
            tileTexList = new Texture2D[16];
            // Eight slots, but only indexes 0 to 5 are filled at the end of this method. Indexes 6
            // and 7 stay null, so a treasure index must stay within 0 to 5 to get a texture.
            treasureList = new Texture2D[8];

            // Jagged array: the outer index is a direction, which must fall in 0 to 3 to fit the
            // four slots, and the inner index is an animation frame from 0 to 3. Every inner array
            // is created here before any frame is assigned, because assigning into an inner array
            // that does not exist yet throws NullReferenceException.
            heroSpriteList = new Texture2D[4][];
            heroSpriteList[0] = new Texture2D[4];
            heroSpriteList[1] = new Texture2D[4];
            heroSpriteList[2] = new Texture2D[4];
            heroSpriteList[3] = new Texture2D[4];

            // Filled in step with heroSpriteList, position for position, so any [direction][frame]
            // pair that is valid for the body is also valid for its overlay.
            overSpriteList = new Texture2D[4][];
            overSpriteList[0] = new Texture2D[4];
            overSpriteList[1] = new Texture2D[4];
            overSpriteList[2] = new Texture2D[4];
            overSpriteList[3] = new Texture2D[4];

            // The bikini body and overlay arrays use the same four-by-four layout as the hero
            // arrays.
            bikiniSpriteList = new Texture2D[4][];
            bikiniSpriteList[0] = new Texture2D[4];
            bikiniSpriteList[1] = new Texture2D[4];
            bikiniSpriteList[2] = new Texture2D[4];
            bikiniSpriteList[3] = new Texture2D[4];

            bikiniOverSpriteList = new Texture2D[4][];
            bikiniOverSpriteList[0] = new Texture2D[4];
            bikiniOverSpriteList[1] = new Texture2D[4];
            bikiniOverSpriteList[2] = new Texture2D[4];
            bikiniOverSpriteList[3] = new Texture2D[4];

            // The Lara body and overlay arrays use the same four-by-four layout, filled in step
            // with each other.
            laraSpriteList = new Texture2D[4][];
            laraSpriteList[0] = new Texture2D[4];
            laraSpriteList[1] = new Texture2D[4];
            laraSpriteList[2] = new Texture2D[4];
            laraSpriteList[3] = new Texture2D[4];

            laraOverSpriteList = new Texture2D[4][];
            laraOverSpriteList[0] = new Texture2D[4];
            laraOverSpriteList[1] = new Texture2D[4];
            laraOverSpriteList[2] = new Texture2D[4];
            laraOverSpriteList[3] = new Texture2D[4];

            // The enemy arrays have no overlay companion. Each one still gets all four inner
            // arrays, even where only some directions are filled later.
            baddySpriteList = new Texture2D[4][];
            baddySpriteList[0] = new Texture2D[4];
            baddySpriteList[1] = new Texture2D[4];
            baddySpriteList[2] = new Texture2D[4];
            baddySpriteList[3] = new Texture2D[4];
            snakeSpriteList = new Texture2D[4][];
            snakeSpriteList[0] = new Texture2D[4];
            snakeSpriteList[1] = new Texture2D[4];
            snakeSpriteList[2] = new Texture2D[4];
            snakeSpriteList[3] = new Texture2D[4];
            batSpriteList = new Texture2D[4][];
            batSpriteList[0] = new Texture2D[4];
            batSpriteList[1] = new Texture2D[4];
            batSpriteList[2] = new Texture2D[4];
            batSpriteList[3] = new Texture2D[4];
            crocSpriteList = new Texture2D[4][];
            crocSpriteList[0] = new Texture2D[4];
            crocSpriteList[1] = new Texture2D[4];
            crocSpriteList[2] = new Texture2D[4];
            crocSpriteList[3] = new Texture2D[4];
            // All four inner arrays are created, but frames are loaded only for EAST and WEST
            // below, so the NORTH and SOUTH inner arrays hold only nulls.
            bladeSpriteList = new Texture2D[4][];
            bladeSpriteList[0] = new Texture2D[4];
            bladeSpriteList[1] = new Texture2D[4];
            bladeSpriteList[2] = new Texture2D[4];
            bladeSpriteList[3] = new Texture2D[4];
            // hero 
            heroSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/hero/hero_n0");
            // Frames 0 and 2 load the same neutral image, and frames 1 and 3 load the two stepping
            // images. Stepping the frame index 0, 1, 2, 3 therefore shows neutral, step, neutral,
            // other step. The repeated name returns the cached texture rather than a second copy.
            heroSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/hero/hero_n1");
            heroSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/hero/hero_n0");
            heroSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/hero/hero_n2");
            // The north overlay uses one image for all four frames, so it stays still while the
            // north-facing body animates.
            overSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/hero/overlay_n0");
            overSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/hero/overlay_n0");
            overSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/hero/overlay_n0");
            overSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/hero/overlay_n0");

            heroSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/hero/hero_e0");
            heroSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/hero/hero_e1");
            heroSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/hero/hero_e0");
            heroSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/hero/hero_e2");
            // The east overlay follows the body's 0, 1, 0, 2 pattern, so the overlay moves with
            // the walk cycle instead of staying fixed.
            overSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/hero/overlay_e0");
            overSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/hero/overlay_e1");
            overSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/hero/overlay_e0");
            overSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/hero/overlay_e2");

            heroSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/hero/hero_s0");
            heroSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/hero/hero_s1");
            heroSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/hero/hero_s0");
            heroSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/hero/hero_s2");
            // Like north, the south overlay repeats a single image across all four frames.
            overSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/hero/overlay_s0");
            overSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/hero/overlay_s0");
            overSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/hero/overlay_s0");
            overSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/hero/overlay_s0");

            // The west body and overlay both use the animated 0, 1, 0, 2 pattern, matching east.
            heroSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/hero/hero_w0");
            heroSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/hero/hero_w1");
            heroSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/hero/hero_w0");
            heroSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/hero/hero_w2");
            overSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/hero/overlay_w0");
            overSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/hero/overlay_w1");
            overSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/hero/overlay_w0");
            overSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/hero/overlay_w2");
            // bikini
            bikiniSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/bikini/bikini_n0");
            // Bikini frames copy the hero's pattern exactly: body frames 0, 1, 0, 2 in every
            // direction, with the overlay fixed for north and south and animated for east and
            // west.
            bikiniSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/bikini/bikini_n1");
            bikiniSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/bikini/bikini_n0");
            bikiniSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/bikini/bikini_n2");
            // The north overlay repeats one image across all four frames, as for the hero.
            bikiniOverSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_n0");
            bikiniOverSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_n0");
            bikiniOverSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_n0");
            bikiniOverSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_n0");

            bikiniSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/bikini/bikini_e0");
            bikiniSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/bikini/bikini_e1");
            bikiniSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/bikini/bikini_e0");
            bikiniSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/bikini/bikini_e2");
            // The east overlay is animated in step with the body frames.
            bikiniOverSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            bikiniOverSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_e1");
            bikiniOverSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_e0");
            bikiniOverSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_e2");

            bikiniSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/bikini/bikini_s0");
            bikiniSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/bikini/bikini_s1");
            bikiniSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/bikini/bikini_s0");
            bikiniSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/bikini/bikini_s2");
            // The south overlay is one repeated image, so it stays fixed while the body steps.
            bikiniOverSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_s0");
            bikiniOverSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_s0");
            bikiniOverSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_s0");
            bikiniOverSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_s0");

            bikiniSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/bikini/bikini_w0");
            bikiniSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/bikini/bikini_w1");
            bikiniSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/bikini/bikini_w0");
            bikiniSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/bikini/bikini_w2");
            bikiniOverSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            bikiniOverSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_w1");
            bikiniOverSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_w0");
            bikiniOverSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/bikini/bikinioverlay_w2");

            // Lara
            laraSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/heroine/hero_n0");
            // These assets sit in the heroine folder but reuse the hero's file names, so only the
            // folder path separates the two sets. The frame pattern is the same as the hero's.
            laraSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/heroine/hero_n1");
            laraSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/heroine/hero_n0");
            laraSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/heroine/hero_n2");
            // The north and south overlays are each one repeated image, and east and west are
            // animated, mirroring the hero arrays.
            laraOverSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/heroine/overlay_n0");
            laraOverSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/heroine/overlay_n0");
            laraOverSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/heroine/overlay_n0");
            laraOverSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/heroine/overlay_n0");

            laraSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/heroine/hero_e0");
            laraSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/heroine/hero_e1");
            laraSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/heroine/hero_e0");
            laraSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/heroine/hero_e2");
            laraOverSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/heroine/overlay_e0");
            laraOverSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/heroine/overlay_e1");
            laraOverSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/heroine/overlay_e0");
            laraOverSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/heroine/overlay_e2");

            laraSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/heroine/hero_s0");
            laraSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/heroine/hero_s1");
            laraSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/heroine/hero_s0");
            laraSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/heroine/hero_s2");
            laraOverSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/heroine/overlay_s0");
            laraOverSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/heroine/overlay_s0");
            laraOverSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/heroine/overlay_s0");
            laraOverSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/heroine/overlay_s0");

            laraSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/heroine/hero_w0");
            laraSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/heroine/hero_w1");
            laraSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/heroine/hero_w0");
            laraSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/heroine/hero_w2");
            laraOverSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/heroine/overlay_w0");
            laraOverSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/heroine/overlay_w1");
            laraOverSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/heroine/overlay_w0");
            laraOverSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/heroine/overlay_w2");

            // mummy graphics
            baddySpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/mummy/baddy_n0");
            // Mummy images are stored under baddy_* names in the mummy folder and go into
            // baddySpriteList. The cycle again runs 0, 1, 0, 2.
            baddySpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/mummy/baddy_n1");
            baddySpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/mummy/baddy_n0");
            baddySpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/mummy/baddy_n2");

            baddySpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/mummy/baddy_e0");
            baddySpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/mummy/baddy_e1");
            baddySpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/mummy/baddy_e0");
            baddySpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/mummy/baddy_e2");

            baddySpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/mummy/baddy_s0");
            baddySpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/mummy/baddy_s1");
            baddySpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/mummy/baddy_s0");
            baddySpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/mummy/baddy_s2");

            baddySpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/mummy/baddy_w0");
            baddySpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/mummy/baddy_w1");
            baddySpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/mummy/baddy_w0");
            baddySpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/mummy/baddy_w2");
            // croc graphics
            crocSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/crocodile/baddy_n0");
            // Crocodile assets share the baddy_* file names with the mummy set, so the folder path
            // alone decides which set is loaded. Renaming either folder changes which images land
            // here.
            crocSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/crocodile/baddy_n1");
            crocSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/crocodile/baddy_n0");
            crocSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/crocodile/baddy_n2");

            crocSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/crocodile/baddy_e0");
            crocSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/crocodile/baddy_e1");
            crocSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/crocodile/baddy_e0");
            crocSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/crocodile/baddy_e2");

            crocSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/crocodile/baddy_s0");
            crocSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/crocodile/baddy_s1");
            crocSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/crocodile/baddy_s0");
            crocSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/crocodile/baddy_s2");

            crocSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/crocodile/baddy_w0");
            crocSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/crocodile/baddy_w1");
            crocSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/crocodile/baddy_w0");
            crocSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/crocodile/baddy_w2");
            // snake graphics
            snakeSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/snake/snake_n0");
            // The snake uses the same four-frame walk cycle, with its neutral image between the
            // two stepping images.
            snakeSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/snake/snake_n1");
            snakeSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/snake/snake_n0");
            snakeSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/snake/snake_n2");

            snakeSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/snake/snake_e0");
            snakeSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/snake/snake_e1");
            snakeSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/snake/snake_e0");
            snakeSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/snake/snake_e2");

            snakeSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/snake/snake_s0");
            snakeSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/snake/snake_s1");
            snakeSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/snake/snake_s0");
            snakeSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/snake/snake_s2");

            snakeSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/snake/snake_w0");
            snakeSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/snake/snake_w1");
            snakeSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/snake/snake_w0");
            snakeSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/snake/snake_w2");

            // Bat graphics
            batSpriteList[Constants.DIRECTION_NORTH][0] = Content.Load<Texture2D>("sprites/bat/bat_n0");
            // The bat alternates frames 0, 1, 0, 1, so it has only two images per direction,
            // unlike the three-image walk cycles above.
            batSpriteList[Constants.DIRECTION_NORTH][1] = Content.Load<Texture2D>("sprites/bat/bat_n1");
            batSpriteList[Constants.DIRECTION_NORTH][2] = Content.Load<Texture2D>("sprites/bat/bat_n0");
            batSpriteList[Constants.DIRECTION_NORTH][3] = Content.Load<Texture2D>("sprites/bat/bat_n1");

            batSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/bat/bat_e0");
            batSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/bat/bat_e1");
            batSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/bat/bat_e0");
            batSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/bat/bat_e1");

            batSpriteList[Constants.DIRECTION_SOUTH][0] = Content.Load<Texture2D>("sprites/bat/bat_s0");
            batSpriteList[Constants.DIRECTION_SOUTH][1] = Content.Load<Texture2D>("sprites/bat/bat_s1");
            batSpriteList[Constants.DIRECTION_SOUTH][2] = Content.Load<Texture2D>("sprites/bat/bat_s0");
            batSpriteList[Constants.DIRECTION_SOUTH][3] = Content.Load<Texture2D>("sprites/bat/bat_s1");

            batSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/bat/bat_w0");
            batSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/bat/bat_w1");
            batSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/bat/bat_w0");
            batSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/bat/bat_w1");
            // Blade
            bladeSpriteList[Constants.DIRECTION_EAST][0] = Content.Load<Texture2D>("sprites/traps/blade_e0");
            // Only EAST and WEST receive frames, and WEST loads the same blade_e assets as EAST.
            // Both directions therefore hold identical textures after this method.
            bladeSpriteList[Constants.DIRECTION_EAST][1] = Content.Load<Texture2D>("sprites/traps/blade_e1");
            bladeSpriteList[Constants.DIRECTION_EAST][2] = Content.Load<Texture2D>("sprites/traps/blade_e0");
            bladeSpriteList[Constants.DIRECTION_EAST][3] = Content.Load<Texture2D>("sprites/traps/blade_e1");

            // These names were already loaded for EAST, so the ContentManager returns those cached
            // textures rather than new objects.
            bladeSpriteList[Constants.DIRECTION_WEST][0] = Content.Load<Texture2D>("sprites/traps/blade_e0");
            bladeSpriteList[Constants.DIRECTION_WEST][1] = Content.Load<Texture2D>("sprites/traps/blade_e1");
            bladeSpriteList[Constants.DIRECTION_WEST][2] = Content.Load<Texture2D>("sprites/traps/blade_e0");
            bladeSpriteList[Constants.DIRECTION_WEST][3] = Content.Load<Texture2D>("sprites/traps/blade_e1");

            // level tiles

            floorTileOverlay = Content.Load<Texture2D>("tile_floorframe");
            // floorTileOverlay and sandTexture are standalone fields that do not depend on
            // tileTexList, so their position in this sequence does not matter.
            sandTexture = Content.Load<Texture2D>("sandtex");


            // Each Constants.TILE_* value picks a slot in the 16-slot array. If two constants
            // shared a value, the later Load would overwrite the earlier one, so these constants
            // must be distinct and below 16.
            tileTexList[Constants.TILE_FLOOR] = Content.Load<Texture2D>("tile_floor");
            tileTexList[Constants.TILE_DOT] = Content.Load<Texture2D>("tile_dot");
            tileTexList[Constants.TILE_EMPTY] = Content.Load<Texture2D>("tile_empty");
            tileTexList[Constants.TILE_KEY] = Content.Load<Texture2D>("tile_key");
            tileTexList[Constants.TILE_MUMMY] = Content.Load<Texture2D>("tile_mummy");
            tileTexList[Constants.TILE_SCROLL] = Content.Load<Texture2D>("tile_scroll");
            tileTexList[Constants.TILE_TREASURE] = Content.Load<Texture2D>("tile_treasure");
            tileTexList[Constants.TILE_EXIT] = Content.Load<Texture2D>("tile_exit");
            // TILE_HIDDENEXIT is given the open-exit image, tile_exit_open, while TILE_EXIT above
            // gets tile_exit.
            tileTexList[Constants.TILE_HIDDENEXIT] = Content.Load<Texture2D>("tile_exit_open");
            tileTexList[Constants.TILE_MURAL] = Content.Load<Texture2D>("tile_mural");
            // TILE_TALISMAN takes its image from the tile_anubis asset, so the constant name and
            // the asset name differ.
            tileTexList[Constants.TILE_TALISMAN] = Content.Load<Texture2D>("tile_anubis");

            // Treasure images are assigned by plain index from 0 to 5, in the same order as the
            // numbered asset names.
            treasureList[0] = Content.Load<Texture2D>("treasure_0");
            treasureList[1] = Content.Load<Texture2D>("treasure_1");
            treasureList[2] = Content.Load<Texture2D>("treasure_2");
            treasureList[3] = Content.Load<Texture2D>("treasure_3");
            treasureList[4] = Content.Load<Texture2D>("treasure_4");
            treasureList[5] = Content.Load<Texture2D>("treasure_5");
        }
    }
}
