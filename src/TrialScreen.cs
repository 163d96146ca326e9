/*
 * Shows the trial-mode purchase prompt as a popup screen that fades in a centred graphic and lets
 * a player open the Marketplace to buy the game. A select press from any controller checks that
 * player's sign-in, Xbox LIVE status and purchase privilege. It then either opens the Marketplace
 * or stacks a message box saying what is missing. Cancel closes the screen, and Update also closes
 * it by itself once GameSettings no longer reports a trial.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MoodLight
{
    class TrialScreen : GameScreen
    {
        #region Private file members

        private Texture2D trialTexture;
        private String message;

        #endregion

        #region Constructor

        public TrialScreen()
            : base()
        {
            message = "";
            TransitionOnTime = 1.0f;
            TransitionOffTime = 0.3f;
            IsPopup = true;
        }

        public TrialScreen(String _message)
            :base()
        {
            message = _message;
            TransitionOnTime = 1.0f;
            TransitionOffTime = 0.3f;
            IsPopup = true;
        }

        #endregion

        #region Load and Unload

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Content;

               // Load the trial graphic
               trialTexture = content.Load<Texture2D>("trialScreen");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // The texture came from the shared ScreenManager.Content, which owns loaded assets, so
            // only the reference is dropped here.
            trialTexture = null;
            base.UnloadContent();
        }

        #endregion

        #region Input Handling

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // Passing null accepts the button from any controller; playerIndex reports which
            // controller pressed it.
            if (input.IsMenuSelect(null, out playerIndex))
            {
                // Show the Market Place
                if (Gamer.SignedInGamers.Count > 0 &&
                    GameSettings.IsPlayerSignedIn(playerIndex))
                {
                    // Any exception while reading this player's gamer or privileges falls to the
                    // catch below, which shows the sign-in message.
                    try
                    {
                        if (Gamer.SignedInGamers[playerIndex].IsSignedInToLive &&
                            Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(playerIndex);
                        }
                        else
                        {
                            // LIVE status is tested first, so a player who is both offline and
                            // restricted sees the sign-in message, not the privilege message.
                            if (!Gamer.SignedInGamers[playerIndex].IsSignedInToLive)
                            {
                                MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                                ScreenManager.AddScreen(messageBox);
                            }
                            else
                            {
                                MessageBoxScreen messageBox = new MessageBoxScreen("Your profile does not\n allow online purchases");
                                ScreenManager.AddScreen(messageBox);
                            }
                        }
                    }
                    catch
                    {
                        MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                        ScreenManager.AddScreen(messageBox);
                    }
                }
                else
                {
                    // Reached when no gamer is signed in at all, or when GameSettings does not
                    // count this controller's player as signed in.
                    MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                    ScreenManager.AddScreen(messageBox);
                }
            }
            else if (input.IsMenuCancel())
            {
                ExitScreen();
            }

            base.HandleInput(input);
        }
        #endregion

        #region Update and Draw

        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // IsExiting stops ExitScreen from being called again on every frame of the closing
            // transition.
            if (!IsExiting && !GameSettings.IsTrial)
            {
                ExitScreen();
            }

            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(float elapsedTime)
        {
            base.Draw(elapsedTime);

            // Fade the black background back from black as we transition on
            ScreenManager.FadeBackBufferToBlack(1.0f - TransitionPosition);

            // Draw the screen
            ScreenManager.SpriteBatch.Begin();
            
                // Drawn at the screen centre with the texture's centre as origin. The scale factor
                // stays at 1 while TransitionPosition is at most 0.5 and falls to 0.5 as it
                // reaches 1; at 0.75, for example, the sprite is drawn at Scale times 0.75.
                ScreenManager.SpriteBatch.Draw(trialTexture, new Vector2(GameSettings.ScreenResolution.X, GameSettings.ScreenResolution.Y) * 0.5f, null,
                    Color.White, 0f, new Vector2(trialTexture.Width, trialTexture.Height) * 0.5f, GameSettings.Scale * (1f - Math.Max(TransitionPosition - 0.5f, 0f)),
                    SpriteEffects.None, 0);
            
            ScreenManager.SpriteBatch.End();
        }
        #endregion
    }
}
