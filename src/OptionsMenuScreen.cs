/*
 * Options menu with an entry that toggles GameSettings.DisplayAvatar and a BACK entry that exits.
 * It loads the main menu's background, line, mask and effect assets and draws the same layers with
 * the same fade math, then MenuScreen draws the entries and title. BACK and cancel both call
 * ExitScreen, which with a one-second TransitionOffTime fades the screen before GameScreen removes
 * it.
 */
namespace MoodLight
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The options screen is brought up over the top of the main menu screen.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        Texture2D menu_BackgroundTexture;
        Texture2D menu_LampTexture;
        Texture2D menu_linesTexture;
        Texture2D menu_linesMaskTexture;
        Texture2D menu_loadingTexture;

        Effect menu_linesEffect;

        MenuEntry avatarOnOff;

        float totalTime;
        #endregion Fields

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(string title) : base(title)
        {
            this.Darken = false;
            this.IsPopup = false;

            // The label names what selecting it will do, so it is always the opposite of the
            // current setting.
            avatarOnOff = new MenuEntry("");

            if (GameSettings.DisplayAvatar == true)
            {
                avatarOnOff.Text = "TURN OFF";
            }
            else
            {
                avatarOnOff.Text = "TURN ON";
            }

            avatarOnOff.Selected += this.AvatarOnOff;

            // The toggle is index 0 and BACK is index 1, so the toggle is highlighted first.
            this.MenuEntries.Add(avatarOnOff);
            
            // Set after the MenuScreen constructor, replacing its 0.5-second transitions.
            this.TransitionOnTime = 1;
            this.TransitionOffTime = 1;

            MenuEntry exitEntry = new MenuEntry("BACK");

            exitEntry.Selected += CancelMenu;

            this.MenuEntries.Add(exitEntry);
        }

        public override void LoadContent()
        {
            this.menu_BackgroundTexture = this.ScreenManager.Content.Load<Texture2D>("menu_Background");
            this.menu_LampTexture = this.ScreenManager.Content.Load<Texture2D>("menu_Lamp");

            this.menu_linesTexture = this.ScreenManager.Content.Load<Texture2D>("menu_lines");
            this.menu_linesMaskTexture = this.ScreenManager.Content.Load<Texture2D>("menu_linesMask");
            this.menu_loadingTexture = this.ScreenManager.Content.Load<Texture2D>("menu_loadingTxt");
            this.menu_linesEffect = this.ScreenManager.Content.Load<Effect>("Effects/meterEffect");

            // Reset elapsed time counter.
            this.ScreenManager.Game.ResetElapsedTime();

            // base.LoadContent sets the flag that lets GameScreen.Update start the transition, so
            // it follows all asset loading.
            base.LoadContent();
        }


        #endregion Initialization

        #region Handle Input

        /// <summary>
        /// AvatarOnOff Switch
        /// </summary>
        protected void AvatarOnOff(object sender, EventArgs e)
        {
            // With DisplayAvatar true the label reads TURN OFF; selecting it sets the value to
            // false and the label to TURN ON.
            GameSettings.DisplayAvatar = !GameSettings.DisplayAvatar;

            if (GameSettings.DisplayAvatar)
            {
                avatarOnOff.Text = "TURN OFF";
            }
            else
            {
                avatarOnOff.Text = "TURN ON";
            }
        }

        /// <summary>
        /// Exit current screen.
        /// </summary>
        protected override void OnCancel()
        {
            this.ExitScreen();
        }

        /// <summary>
        /// Exit current screen.
        /// </summary>
        protected void CancelMenu(object sender, EventArgs e)
        {
            this.ExitScreen();
        }

        #endregion Handle Input

        #region Update and Draw

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            float fade = 1f;

            if (this.ScreenState == ScreenState.TransitionOn)
            {
                // During TransitionOn the lamp factor is positive once TransitionPosition is below
                // 2/3 and reaches 1 at 0; otherwise it is positive only below 1/6, so p = 0.1
                // gives 0.4.
                fade = 0.5f + (Math.Min(1, (1 - this.TransitionPosition) * 3 - 2) * 0.5f);
            }
            else
            {
                fade = Math.Min(1, ((1 - this.TransitionPosition) * 6) - 5);
            }

            // Fade the background texture when not in menu
            float inScreenMeterFade = 1 - Math.Min(1, TransitionPosition * 2 - 1f);

            // Time
            totalTime += elapsedTime;

            // Rendering
            ScreenManager.SpriteBatch.Begin();

            // Background factor: p = 0.75 gives 1 - 0.5 = 0.5, p = 1 gives 0, and p below 0.5
            // gives more than 1.
            ScreenManager.SpriteBatch.Draw(this.menu_BackgroundTexture, Vector2.Zero, null, Color.White * inScreenMeterFade, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
            
            ScreenManager.SpriteBatch.End();

            this.menu_linesEffect.Parameters["fadeValue"].SetValue(40f);
            this.menu_linesEffect.Parameters["scale"].SetValue(this.TransitionPosition);

            // The mask goes in slot 1 because SpriteBatch binds only the sprite texture to slot 0;
            // menu_linesEffect is applied to the next batch.
            this.ScreenManager.SpriteBatch.GraphicsDevice.Textures[1] = this.menu_linesMaskTexture;

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, this.menu_linesEffect);
            ScreenManager.SpriteBatch.Draw(this.menu_linesTexture, Vector2.Zero, null, Color.White, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();

            ScreenManager.SpriteBatch.Begin();

            // Unlike the main menu, the lamp is always drawn here and no loading image is shown.
            ScreenManager.SpriteBatch.Draw(this.menu_LampTexture, new Vector2(860 * GameSettings.Scale, GameSettings.ScreenCenter.Y), null, Color.White * fade, 0, new Vector2(this.menu_LampTexture.Width * 0.5f, this.menu_LampTexture.Height * 0.5f),
                GameSettings.Scale, SpriteEffects.None, 0);

            ScreenManager.SpriteBatch.End();

            // MenuScreen.Draw adds the entries and title; Darken is false, so the back buffer is
            // not faded first.
            base.Draw(elapsedTime);

        }
        #endregion Update and Draw
    }
}
