/*
 * Popup that shows one centred message and a close hint. It darkens the screens beneath in step
 * with how far it has turned on, and closes on either select or cancel.
 */
namespace MoodLight
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Message Box Screen
    /// </summary>
    internal class MessageBoxScreen : GameScreen
    {
        #region Fields

        private string message;

        #endregion Fields

        #region Constructing

        public MessageBoxScreen(string message)
        {
            this.message = message;

            this.TransitionOnTime = 0.5f;
            this.TransitionOffTime = 0.5f;

            this.IsPopup = true;
        }

        #endregion Constructing

        #region Initialization

        public override void LoadContent()
        {
            // Calling base sets the loaded flag; without it GameScreen.Update would never advance
            // the transition.
            base.LoadContent();
        }

        /// <summary>
        /// Overload our Unload Content
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        #endregion Initialization

        #region Input
        /// <summary>
        /// Closes the message box on select or cancel.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect() || input.IsMenuCancel())
            {
                // With TransitionOffTime 0.5 this only sets IsExiting, and GameScreen.Update
                // removes the screen after the half-second fade.
                this.ExitScreen();
            }

            base.HandleInput(input);
        }
        #endregion Input

        #region Update and Draw

        /// <summary>
        /// Update Game Elements
        /// </summary>
        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Draw the elements
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            base.Draw(elapsedTime);

            // The factor is 0 while fully off and 0.7 when fully on; the second call below uses
            // 0.6.
            this.ScreenManager.FadeBackBufferToBlack((1f - TransitionPosition) * 0.7f);


            Vector2 helptextsize = this.ScreenManager.Font.MeasureString(this.message) * GameSettings.Scale;
            // The measured size is scaled like the drawn string, so on a 1280-wide resolution a
            // 400-pixel line starts at x = 440.
            Vector2 helptextposition = new Vector2(GameSettings.ScreenResolution.X - helptextsize.X, GameSettings.ScreenResolution.Y - helptextsize.Y) * 0.5f;

            this.ScreenManager.FadeBackBufferToBlack((1f - TransitionPosition) * 0.6f);

            this.ScreenManager.SpriteBatch.Begin();

            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, this.message, helptextposition, new Color(255, 255, 255) * TransitionAlpha, 0, Vector2.Zero,
                GameSettings.Scale, SpriteEffects.None, 0);

            // The hint sits 250 scaled pixels from the left edge and 200 above the bottom, and
            // fades with the message through TransitionAlpha.
            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "Press (A) to close", new Vector2(250 * GameSettings.Scale, GameSettings.ScreenResolution.Y - 200 * GameSettings.Scale), new Color(255, 255, 255) * TransitionAlpha, 0, Vector2.Zero,
                GameSettings.Scale, SpriteEffects.None, 0);

            this.ScreenManager.SpriteBatch.End();
        }

        #endregion Update and Draw
    }
}
