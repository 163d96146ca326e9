/*
 * Shows the MoodEnum values over the main menu as a scrollable list, six rows at a time, and lets
 * the player pick one. HandleInput moves selectedMood and the scroll window together. On A it
 * commits the choice to GameSettings.CurrentMode unless trial mode blocks that mood, on B it
 * closes, and on X it exits while inserting a MainMenuScreen beneath. Update clears fadeMainMenu
 * once the screen is fully active. Draw uses TransitionPosition to slide the lamp art outward,
 * stretch the background and fade the list in, reading the same NotInTrialMode list as
 * HandleInput.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework.Input;

namespace MoodLight {
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various ways.
    /// </summary>
    internal class LightOptionsScreen : MenuScreen
    {
        /// <summary>
        /// Number of list rows drawn at once; also the upper limit that every assignment to
        /// scrollStartIndex clamps to.
        /// </summary>
        const int nrOfRows = 6;
        Texture2D menu_settingsBackgroundTexture;
        Texture2D ArrowTexture;
        Texture2D menu_markerTexture;
        Texture2D menu_lampTexture; 
        Texture2D menu_lampATexture;
        Texture2D menu_lampBTexture;
        Texture2D menu_xBtnTexture;
        Texture2D menu_aBtnTexture;
        Texture2D menu_bBtnTexture;
 
        /// <summary>
        /// When true, Draw fades in the full lamp texture and stretches the background during a
        /// transition; the constructor argument and the X exit set it, and Update clears it once
        /// the screen is fully active.
        /// </summary>
        bool fadeMainMenu;
        /// <summary>
        /// Index into MoodEnum of the highlighted row; it is only written back to
        /// GameSettings.CurrentMode when A accepts it.
        /// </summary>
        int selectedMood;
        /// <summary>
        /// First visible row; Draw shows rows scrollStartIndex through scrollStartIndex + nrOfRows
        /// - 1.
        /// </summary>
        int scrollStartIndex;
        Vector2 scrollStartPoint = Vector2.Zero;

        public LightOptionsScreen(string title, bool _fadeFromMainMenu) : base(title)
        {
            fadeMainMenu = _fadeFromMainMenu;
            selectedMood = GameSettings.CurrentMode;
            // The list opens with the current mood as its top row, e.g. CurrentMode 3 shows rows 3
            // to 8, but the start never goes past row nrOfRows.
            scrollStartIndex = Math.Min(selectedMood, nrOfRows);
        }
        public override void LoadContent()
        {
            menu_settingsBackgroundTexture = ScreenManager.Content.Load<Texture2D>("menu_settingsBackground");
            ArrowTexture = ScreenManager.Content.Load<Texture2D>("Arrow");
            menu_markerTexture = ScreenManager.Content.Load<Texture2D>("menu_marker");
            menu_xBtnTexture = ScreenManager.Content.Load<Texture2D>("menu_xBtn");
            menu_aBtnTexture = ScreenManager.Content.Load<Texture2D>("menu_aBtn");
            menu_bBtnTexture = ScreenManager.Content.Load<Texture2D>("menu_bBtn");
            menu_lampTexture = ScreenManager.Content.Load<Texture2D>("menu_Lamp");            
            menu_lampATexture = ScreenManager.Content.Load<Texture2D>("menu_LampA");
            menu_lampBTexture = ScreenManager.Content.Load<Texture2D>("menu_LampB");

            // Resetting the game clock keeps the time spent loading these textures from being
            // treated as one long frame by the next update.
            ScreenManager.Game.ResetElapsedTime();           
            base.LoadContent();
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        public override void HandleInput(InputState input)
        {
            // Detect quit to main menu
            if (input.IsNewKeyRelease(Keys.X) || input.IsNewButtonRelease(Buttons.X))
            {
                // Exits with a one-second transition and the lamp fade enabled, while a new main
                // menu is inserted at the bottom of the stack so it sits behind this screen as it
                // leaves.
                ExitScreen();
                fadeMainMenu = true;
                TransitionOffTime = 1.0f;
             
                ScreenManager.AddScreenFirst(new MainMenuScreen("",true));
            return;
            }

            // Detect Mood Cancel
            if (input.IsNewKeyRelease(Keys.B) || input.IsNewButtonRelease(Buttons.B))
            {
                ExitScreen();
                return;
            }
       
            // Detect Select Mood
            if (input.IsNewKeyRelease(Keys.A) || input.IsNewButtonRelease(Buttons.A))
            {
                // In trial mode a mood listed in NotInTrialMode cannot be chosen; the screen stays
                // open and the trial screen is pushed on top instead.
                bool notRestricted = true;
                if (GameSettings.IsTrial)
                {
                    for(int i = 0; i < GameSettings.NotInTrialMode.Length; i ++)
                    {
                        if(selectedMood == (int)GameSettings.NotInTrialMode[i])
                        {
                            notRestricted = false;
                            break;
                        }
                    }                    
                }
                if (notRestricted)
                {
                    GameSettings.CurrentMode = selectedMood;
                    ExitScreen();            
                }
                else
                {
                    ScreenManager.AddScreen(new TrialScreen());
                }
                return;
            }
            if(input.IsMenuUp())
            {              
                // Moving up stops at index 0; if the selection leaves the top of the window, the
                // window starts at the selection, still capped at nrOfRows.
                selectedMood = Math.Max(0, selectedMood - 1);
                if(selectedMood < scrollStartIndex)
                {
                    scrollStartIndex = Math.Min(selectedMood, nrOfRows);
                }
            }
            else if(input.IsMenuDown())
            {
                // The upper bound is the last mood index.
                selectedMood = Math.Min((int)MoodEnum.enumLength - 1, selectedMood + 1);
                // When the selection passes the last visible row, the window moves so the
                // selection becomes its bottom row: with start 0, moving to 6 gives 6 >= 0 + 6, so
                // start becomes min(6 - 5, 6) = 1 and rows 1 to 6 show.
                if (selectedMood >= scrollStartIndex + nrOfRows)
                {
                    scrollStartIndex = Math.Min(selectedMood - (nrOfRows  - 1), nrOfRows);
                }
            }
        }
        protected override void OnCancel()
        {
            // This cancel path closes the screen without changing the current mood, as B does.
            ExitScreen();
        }
        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
            // Once the screen has fully arrived and is not leaving, the lamp fade is turned off,
            // so a later A or B exit keeps bgAlpha at 0 and the full lamp hidden.
            if (ScreenState == ScreenState.Active && !IsExiting)
            {
                fadeMainMenu = false;
            }
        }
        public override void Draw(float elapsedTime)
        {
            // TransitionPosition runs from 1 (off) to 0 (on); alpha stays 0 until the position
            // drops below 0.25, so the list fades in only in the last quarter, e.g. 0.1 gives 0.9
            // * 4 - 3 = 0.6.
            float alpha = Math.Max(0f, (1f - TransitionPosition) * 4f - 3f);
            // The scrolling-lamp alpha is 0 at TransitionPosition 1, reaches 1 at 0.75 and keeps
            // growing above 1 as the position falls further.
            float scrollLampAlpha = 1f - Math.Min(1, TransitionPosition * 4f - 3f);

            // Both lamps start at x 860 scaled and slide apart to 445 and 1470 scaled as the
            // screen comes on; at position 0.5, lamp A sits at 652.5 * Scale.
            float lampAposition = MathHelper.Lerp(860f * GameSettings.Scale, 445f * GameSettings.Scale, 1f - TransitionPosition);
            float lampBposition = MathHelper.Lerp(860f * GameSettings.Scale, 1470f * GameSettings.Scale, 1f - TransitionPosition);

            float backgroundScaleY = 1f;
            float bgAlpha = 0f;
            // The full lamp becomes visible only when fadeMainMenu is set: its alpha follows
            // TransitionPosition while the background's vertical scale grows from 1 to 1.09;
            // otherwise bgAlpha stays 0.
            if (fadeMainMenu && ScreenState == ScreenState.TransitionOff)
            {              
                bgAlpha = TransitionPosition;
                backgroundScaleY = MathHelper.Lerp(1f, 1.09f, TransitionPosition);
            }
            else if (fadeMainMenu && ScreenState == ScreenState.TransitionOn)
            {              
                bgAlpha = TransitionPosition;
                backgroundScaleY = MathHelper.Lerp(1f,  1.09f, TransitionPosition);
            }
            // The full lamp is drawn at scale 1 at TransitionPosition 1 and shrinks to 0.915 when
            // the screen is fully on.
            float lampScale = MathHelper.Lerp(0.915f , 1f, TransitionPosition);
#region Draw GUI

           // Draw Background
            ScreenManager.SpriteBatch.Begin();
            float textScale = 0.5f * GameSettings.Scale;
            // The background is centred on its own middle, shifts left by up to 100 scaled pixels
            // and narrows horizontally to nothing as TransitionPosition approaches 1.
            ScreenManager.SpriteBatch.Draw(menu_settingsBackgroundTexture, new Vector2 (GameSettings.ScreenCenter.X + ((-100 *GameSettings.Scale)) * TransitionPosition , GameSettings.ScreenCenter.Y), null,
                                           Color.White  , 0, new Vector2(menu_settingsBackgroundTexture.Width * 0.5f, menu_settingsBackgroundTexture.Height * 0.5f)
                                    , new Vector2(1 - TransitionPosition, backgroundScaleY) * GameSettings.Scale, SpriteEffects.None, 0);
            
          
             // Lamps when scrolling 
             ScreenManager.SpriteBatch.Draw(menu_lampATexture, new Vector2(lampAposition, GameSettings.ScreenCenter.Y), null,
                 (Color.White * scrollLampAlpha) * 0.7f, 0, new Vector2(menu_lampATexture.Width * 1.0f, (int)(menu_lampATexture.Height * 0.5f)),
                 GameSettings.Scale, SpriteEffects.None, 0);
             // Lamp A is anchored at its right edge and lamp B at its left edge, so each extends
             // outward from its sliding position.
             ScreenManager.SpriteBatch.Draw(menu_lampBTexture, new Vector2(lampBposition, GameSettings.ScreenCenter.Y), null,
                 (Color.White * scrollLampAlpha) * 0.7f, 0, new Vector2(menu_lampBTexture.Width * 0.0f, (int)(menu_lampBTexture.Height * 0.5f)),
                 GameSettings.Scale, SpriteEffects.None, 0);
             
             // Lamp A
            ScreenManager.SpriteBatch.Draw (menu_lampTexture, new Vector2(lampAposition , GameSettings.ScreenCenter.Y), new Rectangle(0,0,(int)(menu_lampTexture.Width * 0.5f), menu_lampTexture.Height),
                                       Color.White * bgAlpha, 0,new Vector2(((menu_lampTexture.Width * 0.5f) * 1f) , (int)(menu_lampTexture.Height  * 0.5f))
                                       , lampScale * GameSettings.Scale , SpriteEffects.None, 0); 
            // Lamp B
           
            ScreenManager.SpriteBatch.Draw (menu_lampTexture, new Vector2(lampBposition, GameSettings.ScreenCenter.Y),
             new Rectangle((int)(menu_lampTexture.Width * 0.5f),0,(int)(menu_lampTexture.Width * 0.5f), menu_lampTexture.Height),
             (Color.White * bgAlpha), 0, new Vector2(( (menu_lampTexture.Width * 0.5f)  * 0.0f) , (int)(menu_lampTexture.Height  * 0.5f))
             , lampScale * GameSettings.Scale , SpriteEffects.None, 0);          
                  
            // Draws 'scroll up arrow' if there are star/item above 
            ScreenManager.DrawRectangle(new Rectangle((int)((430 ) * GameSettings.Scale), (int)(810 * GameSettings.Scale),
            (int)(1062 * GameSettings.Scale), (1)), Color.White * alpha * 0.5f);

            // scrollStopIndex is exclusive; the up arrow shows when rows are hidden above, and the
            // down arrow shows when the stop index is below the number of moods.
            int scrollStopIndex = scrollStartIndex + nrOfRows;
            if (scrollStartIndex > 0)
            {
                ScreenManager.SpriteBatch.Draw(ArrowTexture, new Vector2
                    (480 * GameSettings.Scale, 190 * GameSettings.Scale), null,
                    Color.White * alpha * 0.7f, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
            }
            // Draws 'scroll down arrow' if there are stars/item below
            if (scrollStopIndex < (int)MoodEnum.enumLength)
            {
                ScreenManager.SpriteBatch.Draw(ArrowTexture, new Vector2
                    (480 * GameSettings.Scale, 760 * GameSettings.Scale), null,
                    Color.White * alpha * 0.7f, 0, Vector2.Zero, GameSettings.Scale, SpriteEffects.FlipHorizontally, 0);
            }        
            // menuOffset is the top-left of the current row and moves down by 1.2 marker heights
            // after each row.
            Vector2 menuOffset = new Vector2(438 * GameSettings.Scale, 230 * GameSettings.Scale);
            for (int i = scrollStartIndex; i < scrollStopIndex; i++)
            {
                Color markerColor = Color.White * alpha;
                bool notRestricted = true;
                // Rows blocked in trial mode are drawn at half alpha and later tagged as
                // full-version only.
                if (GameSettings.IsTrial)
                {
                    for (int k = 0; k < GameSettings.NotInTrialMode.Length; k++)
                    {
                        if (i == (int)GameSettings.NotInTrialMode[k])
                        {
                            notRestricted = false;
                            markerColor = Color.White * alpha * 0.5f;
                            break;
                        }
                    }
                }
                // Only the selected row gets the marker, and its A button hint appears only when
                // that mood can actually be chosen.
                if (i == selectedMood)
                {
                    // Draw marker                   
                    ScreenManager.SpriteBatch.Draw(menu_markerTexture, menuOffset, null, Color.White * alpha, 0f, Vector2.Zero,
                        GameSettings.Scale, SpriteEffects.None, 0);
                    if (notRestricted)
                    {
                        ScreenManager.SpriteBatch.Draw(menu_aBtnTexture, menuOffset +
                                                       new Vector2(1000 * GameSettings.Scale, menu_markerTexture.Height * 0.5f * GameSettings.Scale)
                                                       , null, Color.White * alpha, 0f,
                 new Vector2(menu_xBtnTexture.Width * 0.5f, menu_xBtnTexture.Height * 0.5f), GameSettings.Scale, SpriteEffects.None, 0);
                    }
                }
                // Each row's label is the MoodEnum name for its index, placed 25 scaled pixels
                // right of the marker and vertically at the marker's midline.
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, ((MoodEnum)i).ToString(),
                new Vector2(menuOffset.X + 25 * GameSettings.Scale, menuOffset.Y + menu_markerTexture.Height * 0.5f * GameSettings.Scale),
                markerColor, 0,
                new Vector2(0, ScreenManager.Font.MeasureString(((MoodEnum)GameSettings.CurrentMode).ToString()).Y * .5f),
                textScale, SpriteEffects.None, 0);

                if (GameSettings.IsTrial && !notRestricted)
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "FULLVERSION ONLY",
               new Vector2(menuOffset.X + 500 * GameSettings.Scale, menuOffset.Y + menu_markerTexture.Height * 0.5f * GameSettings.Scale),
               markerColor, 0,
               new Vector2(0, ScreenManager.Font.MeasureString(((MoodEnum)GameSettings.CurrentMode).ToString()).Y * .5f),
               textScale, SpriteEffects.None, 0);
                }

                menuOffset.Y += (menu_markerTexture.Height * GameSettings.Scale) * 1.2f;
            }       
            // Draw Bottom Buttons
            ScreenManager.SpriteBatch.Draw(menu_xBtnTexture, new Vector2(490f * GameSettings.Scale, 860f * GameSettings.Scale), null, Color.White *
                alpha, 0f, new Vector2(menu_xBtnTexture.Width * 0.5f, menu_xBtnTexture.Height * 0.5f), GameSettings.Scale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Exit to Main Menu", new Vector2(530f * GameSettings.Scale, 835f * GameSettings.Scale), Color.White * alpha, 0f, 
                Vector2.Zero, textScale, SpriteEffects.None, 0);
            
            // The B hint at x 1300 scaled matches the B branch in HandleInput, which closes the
            // screen without committing a mood.
            ScreenManager.SpriteBatch.Draw(menu_bBtnTexture, new Vector2(1300f * GameSettings.Scale, 860f * GameSettings.Scale), null, Color.White *
                alpha, 0f, new Vector2(menu_xBtnTexture.Width * 0.5f, menu_xBtnTexture.Height * 0.5f), GameSettings.Scale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Close", new Vector2(1340f * GameSettings.Scale, 835f * GameSettings.Scale), Color.White * alpha, 0f, 
                Vector2.Zero, textScale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();
#endregion
        }
    }
}
