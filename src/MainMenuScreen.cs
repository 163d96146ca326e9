/*
 * Main menu with three entries: one hands over to the light options screen, one opens the options
 * menu on top, and one leaves the game loop. Draw layers a background, a line texture rendered
 * through an effect with a mask in texture slot 1, a lamp and a loading image, all faded by
 * TransitionPosition. MenuScreen then draws the entries and title over them. TURN ON and OPTIONS
 * are ignored while players have joined but the initial load is unfinished, and Update holds the
 * screen near fully off until a player has joined.
 */
namespace MoodLight
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The main menu screen.
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        #region Fields

        Texture2D menu_BackgroundTexture;
        Texture2D menu_LampTexture;
        Texture2D menu_loadingTexture;

        Texture2D menu_linesTexture;
        Texture2D menu_linesMaskTexture;

        Effect menu_linesEffect;

        /// <summary>
        /// When true, Draw hides the lamp until the screen is Active. StartGame sets it, and Update
        /// clears it once the screen is Active.
        /// </summary>
        bool fadeLightOptions = false;
        float totalTime;

        #endregion Fields


        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen(string title, bool _fadeLightOptions)
            : base(title)
        {
            this.Darken = false;
            this.IsPopup = false;
            this.fadeLightOptions = _fadeLightOptions;

            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("TURN ON");
            MenuEntry optionsMenuEntry = new MenuEntry("OPTIONS");
            MenuEntry exitEntry = new MenuEntry("EXIT");

            // Entries are added in this order, so index 0 is TURN ON, which is highlighted first
            // because selectedEntry starts at 0.
            playGameMenuEntry.Selected += this.StartGame;
            optionsMenuEntry.Selected += this.Options;
            exitEntry.Selected += this.ExitGame;

            // Add entries to the menu.
            this.MenuEntries.Add(playGameMenuEntry);
            this.MenuEntries.Add(optionsMenuEntry);
            this.MenuEntries.Add(exitEntry);

            this.TransitionOnTime = 1;
            this.TransitionOffTime = 1;
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            this.menu_BackgroundTexture = ScreenManager.Content.Load<Texture2D>("menu_Background");
            this.menu_LampTexture = ScreenManager.Content.Load<Texture2D>("menu_Lamp");
            this.menu_loadingTexture = ScreenManager.Content.Load<Texture2D>("menu_loadingTxt");

            this.menu_linesTexture = ScreenManager.Content.Load<Texture2D>("menu_lines");
            this.menu_linesMaskTexture = ScreenManager.Content.Load<Texture2D>("menu_linesMask");

            this.menu_linesEffect = ScreenManager.Content.Load<Effect>("Effects/meterEffect");

            // Reset elapsed time counter.
            this.ScreenManager.Game.ResetElapsedTime();

            // base.LoadContent sets the loaded flag that GameScreen.Update checks before moving
            // any transition, so it comes after every asset is assigned.
            base.LoadContent();
        }


        #endregion Initialization


        #region Handle Input

        /// <summary>
        /// Opens the light options screen.
        /// </summary>
        protected void StartGame(object sender, EventArgs e)
        {
            // Selection is ignored while the initial load is unfinished and at least one player
            // has joined; with no players joined it goes ahead.
            if (GameSettings.InitialLoadComplete == false && GameSettings.JoinedPlayers.Count > 0)
                return;

            // We are on the next screen add light controll options
            this.ExitScreen();
            // With TransitionOffTime 1, ExitScreen only starts a one-second fade out, so the new
            // screen is added while this one is still fading.
            this.ScreenManager.AddScreen(new LightOptionsScreen("", true));

            this.fadeLightOptions = true;
        }

        /// <summary>
        /// Opens Options
        /// </summary>
        protected void Options(object sender, EventArgs e)
        {
            if (GameSettings.InitialLoadComplete == false && GameSettings.JoinedPlayers.Count > 0)
                return;

            this.ScreenManager.AddScreen(new OptionsMenuScreen("AVATARS"));
        }

        /// <summary>
        /// Handler for buying the game; does nothing.
        /// </summary>
        protected void BuyGame(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cancel is ignored on the main menu.
        /// </summary>
        protected override void OnCancel()
        {
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        protected void ExitGame(object sender, EventArgs e)
        {
            GameSettings.RunLoop = false;

            this.ExitScreen();
        }
        #endregion Handle Input

        #region Update and Draw


        /// <summary>
        /// Handles menu input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // ScreenState here is still last frame's value, because base.Update runs at the end of
            // this method.
            if (IsExiting == false && this.ScreenState == ScreenState.Active)
            {
                this.fadeLightOptions = false;
                GameSettings.GameStarted = true;
            }

            // While no player has joined, the position is reset to 1 every frame, so base.Update
            // moves it only one step: with elapsedTime 0.016 and TransitionOnTime 1 it lands at
            // 0.984, and the state is TransitionOn when not covered or exiting. Once the position
            // has reached exactly 0, this reset stops applying.
            if (GameSettings.JoinedPlayers.Count == 0 && TransitionPosition != 0)
            {
                TransitionPosition = 1;
            }

            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu to the game screens
        /// </summary>
        /// <param name="elapsedTime">The time since the last</param>
        public override void Draw(float elapsedTime)
        {
            float fade = 1f;

            if (this.ScreenState == ScreenState.TransitionOn)
            {
                // With p = TransitionPosition, p = 1 gives 0.5 + (-2 * 0.5) = -0.5, p = 0.5 gives
                // 0.25 and p = 0 gives 1, so the lamp factor turns positive only once p is below
                // 2/3.
                fade = 0.5f + (Math.Min(1, (1 - this.TransitionPosition) * 3 - 2) * 0.5f);
            }
            else
            {
                // In every other state the factor is positive only for p below 1/6: p = 0.1 gives
                // 0.9 * 6 - 5 = 0.4, and p = 0 gives 1.
                fade = Math.Min(1, ((1 - this.TransitionPosition) * 6) - 5);
            }

            // Fade the background texture when not in menu
            float inScreenMeterFade = 1- Math.Min(1, TransitionPosition*2 - 1f);

            // Time
            totalTime += elapsedTime;

            // Rendering
            ScreenManager.SpriteBatch.Begin();

            // The background factor 1 - min(1, 2p - 1) is 0 at p = 1, 1 at p = 0.5 and 2 at p = 0.
            ScreenManager.SpriteBatch.Draw(this.menu_BackgroundTexture, Vector2.Zero, null, Color.White * inScreenMeterFade, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
            
            ScreenManager.SpriteBatch.End();

            this.menu_linesEffect.Parameters["fadeValue"].SetValue(40f);
            this.menu_linesEffect.Parameters["scale"].SetValue(this.TransitionPosition);

            // SpriteBatch binds only the sprite texture to slot 0, so the mask is put in slot 1
            // before the batch that applies menu_linesEffect.
            this.ScreenManager.SpriteBatch.GraphicsDevice.Textures[1] = this.menu_linesMaskTexture;

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, this.menu_linesEffect);
            ScreenManager.SpriteBatch.Draw(this.menu_linesTexture, Vector2.Zero, null, Color.White, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();

            if (this.fadeLightOptions == false || this.ScreenState == ScreenState.Active)
            {
                ScreenManager.SpriteBatch.Begin();

                ScreenManager.SpriteBatch.Draw(this.menu_LampTexture, new Vector2(860 * GameSettings.Scale, GameSettings.ScreenCenter.Y), null, Color.White * fade, 0, new Vector2(this.menu_LampTexture.Width * 0.5f, this.menu_LampTexture.Height * 0.5f),
                    GameSettings.Scale, SpriteEffects.None, 0);

                ScreenManager.SpriteBatch.End();
            }
            if (GameSettings.InitialLoadComplete == false || GameSettings.JoinedPlayers.Count == 0)
            {
                ScreenManager.SpriteBatch.Begin();

                ScreenManager.SpriteBatch.Draw(this.menu_loadingTexture, new Vector2(860 * GameSettings.Scale, GameSettings.ScreenCenter.Y), null, Color.White * fade, 0, new Vector2(this.menu_loadingTexture.Width * 0.5f, this.menu_loadingTexture.Height * 0.5f),
                    GameSettings.Scale, SpriteEffects.None, 0);

                ScreenManager.SpriteBatch.End();
            }

            base.Draw(elapsedTime);

        }

        #endregion Update and Draw
    }
}
