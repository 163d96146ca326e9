/*
 * Keeps the stack of game screens, with the last list element on top, and routes update, input and
 * drawing to them. LoadContent must run first, since it supplies the content manager, sprite
 * batch, font and textures that the screens and overlays use. Update walks the screens from top to
 * bottom, so only the topmost uncovered screen that is coming on or active can receive input. Draw
 * paints the screens bottom to top, then adds the trial and join-prompt overlays. Screens enter
 * through AddScreen or AddScreenFirst, which load their content at once, and leave through
 * RemoveScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace MoodLight
{
    public class ScreenManager
    {
        ContentManager content;
        public ContentManager Content { get { return content; } }

        SpriteBatch spriteBatch;
        public SpriteBatch SpriteBatch { get { return spriteBatch; } }
  
        SpriteFont font;
        public SpriteFont Font { get { return font; } }

        Game game;
        public Game Game { get { return game; } }

        Texture2D blankTexture;  
        Texture2D yBtnTexture;
        Texture2D startBtnTexture;

        /// <summary>
        /// Index 0 is the bottom screen; screensToUpdate is a per-frame copy that Update consumes
        /// from its end.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        InputState input = new InputState();

        bool hasScreen;
        public bool HasScreen { get { return hasScreen; } }

        public ScreenManager(Game _game)
        {
            game = _game;
        }

        public void LoadContent(ContentManager content, SpriteBatch spriteBatch)
        {
            this.content = content;
            this.spriteBatch = spriteBatch;            
            blankTexture = content.Load<Texture2D>("blank");
             font = content.Load<SpriteFont>("Fonts/BrowalliaNew72");
            font.Spacing = 5;

            yBtnTexture = Content.Load<Texture2D>("buy_yBtn");
            startBtnTexture = Content.Load<Texture2D>("Start_btn");           

            MenuEntry.LoadContent(content);

            // Screens added before this call have their LoadContent run again here.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }
        protected void UnloadContent()
        {
            font = null;
            blankTexture = null;

            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
            content.Unload();
        }
        public void Update(float elapsedTime)
        {
            input.Update();

            if (GameSettings.IsTrial)
            {
                // In trial mode, Y opens the trial screen from anywhere, unless one is already in
                // the stack.
                if (input.IsNewButtonRelease(Buttons.Y) || input.IsNewKeyRelease(Keys.Y))
                {
                    bool hasTrialScreen = false;
                    foreach (GameScreen screen in screens)
                    {
                        if (screen is TrialScreen)
                        {
                            hasTrialScreen = true;
                            break;
                        }
                    }
                    if (!hasTrialScreen)
                    {
                        AddScreen(new TrialScreen());
                    }
                }
            }


            // Working on a copy lets screens add or remove screens during their own Update;
            // RemoveScreen also drops the removed screen from this copy.
            screensToUpdate.Clear();
            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }
            if (screensToUpdate.Count == 0)
            {
                hasScreen = false;
            }

            // Without window focus, every screen still updates but none receives input, since
            // focus counts as already taken.
            bool otherScreenHasFocus = !GameSettings.HasFocus;
            bool coveredByOtherScreen = false;
            GameScreen screenObj;
            while (screensToUpdate.Count > 0)
            {             
                screenObj = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // A screen that is still loading skips Update but still claims focus and covers
                // the screens below it according to its state.
                if (screenObj.LoadComplete)
                {
                    screenObj.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);
                }
                if (screenObj.ScreenState == ScreenState.TransitionOn || screenObj.ScreenState == ScreenState.Active)
                {
                    // The topmost uncovered screen that is coming on or active takes focus, but
                    // HandleInput runs only once that screen is loaded, active and at
                    // TransitionPosition 0, so input is dropped while it slides in.
                    if (!otherScreenHasFocus && !coveredByOtherScreen)
                    {
                        if (screenObj.LoadComplete && screenObj.ScreenState == ScreenState.Active && screenObj.TransitionPosition == 0f)
                        {
                            screenObj.HandleInput(input);
                        }
                        otherScreenHasFocus = true;
                    }
                    // A non-popup screen marks all screens beneath it as covered; hidden or
                    // leaving screens neither take focus nor cover anything.
                    if (!screenObj.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }
        public void Draw(float elapsedTime)
        {
            foreach (GameScreen screen in screens)
            {
                // Screens draw bottom to top; hidden ones are skipped, and ones still loading show
                // their loading view.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                if (screen.LoadComplete)
                {
                    screen.Draw(elapsedTime);
                }
                else
                {
                    screen.DrawLoading(elapsedTime);
                }
            }

            if (GameSettings.IsTrial)
            {
                bool hasTrialScreen = false;
                foreach (GameScreen screen in screens)
                {
                    if (screen is TrialScreen)
                    {
                        hasTrialScreen = true;
                        break;
                    }
                }
                if (!hasTrialScreen)
                {
                    // The buy prompt needs a joined player and no open trial screen; its text is
                    // drawn twice, one pixel apart, in black then white, as a drop shadow.
                    if (GameSettings.JoinedPlayers.Count > 0)
                    {
                        spriteBatch.Begin();
                        spriteBatch.Draw(yBtnTexture, new Vector2(1250f, 130f) * GameSettings.Scale, null, Color.White, 0f, Vector2.Zero, GameSettings.Scale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(font, "Buy Add Some Light", new Vector2(1310f, 115f) * GameSettings.Scale, Color.Black, 0f, Vector2.Zero, GameSettings.Scale * 0.6f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(font, "Buy Add Some Light", new Vector2(1311f, 116f) * GameSettings.Scale, Color.White, 0f, Vector2.Zero, GameSettings.Scale * 0.6f, SpriteEffects.None, 0);
                        spriteBatch.End();
                    }
                }

            }
            if (GameSettings.JoinedPlayers.Count == 0)
            {
                float textAlpha = 1f;
                FadeBackBufferToBlack(0.3f);
                spriteBatch.Begin();
                float textScale = GameSettings.Scale * 0.6f;
                string text = " to Continue";
                Vector2 textSize = font.MeasureString(text);
                // X centres the button and text together: at width 1920, a 100-pixel button at
                // scale 1 and text 300 wide at scale 0.6 give (1920 - 280) / 2 = 820; Y is half
                // the screen height.
                Vector2 textPosition = new Vector2(GameSettings.ScreenResolution.X - (startBtnTexture.Width * GameSettings.Scale + textSize.X * textScale), GameSettings.ScreenResolution.Y) * 0.5f;  
                spriteBatch.Draw(startBtnTexture, textPosition, null,Color.White * textAlpha, 0, new Vector2(0f, startBtnTexture.Height * 0.5f), GameSettings.Scale, SpriteEffects.None, 0);
                textPosition.X += startBtnTexture.Width * GameSettings.Scale;
                spriteBatch.DrawString(font, text, textPosition, Color.White * textAlpha, 0, new Vector2(0, textSize.Y * 0.5f), textScale, SpriteEffects.None, 0);
                spriteBatch.End();
            }
        }
        public void FadeBackBufferToBlack(float alpha)
        {
            spriteBatch.Begin();
            // Unlike DrawRectangle, this opens and closes its own sprite batch, so it must be
            // called outside any Begin/End pair.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, GameSettings.ScreenResolution.X, GameSettings.ScreenResolution.Y), new Color(0, 0, 0) * alpha);
            spriteBatch.End();
        }
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            // Must be called between SpriteBatch.Begin and End, as it draws into the caller's
            // batch.
            spriteBatch.Draw(blankTexture, rectangle, color);
        }

        public void AddScreen(GameScreen screen)
        {
            // The screen is loaded immediately and put on top; unlike AddScreenFirst, this also
            // sets HasScreen.
            screen.ScreenManager = this;
            screen.IsExiting = false;
            screen.LoadContent();
            screens.Add(screen);
            hasScreen = true;
        }
        public void AddScreenFirst(GameScreen screen)
        {
            screen.ScreenManager = this;
            screen.IsExiting = false;
            screen.LoadContent();
            // Inserting at index 0 places the screen at the bottom, so it is drawn first and
            // updated last.
            screens.Insert(0, screen);
        }
        public void RemoveScreen(GameScreen screen)
        {
            // Also removing the screen from the current update copy means a screen removed
            // mid-Update is not updated later in the same frame.
            screen.UnloadContent();
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }
        public GameScreen[] GetScreens()
        {
            // Returns a copy, so changing the array leaves the stack untouched.
            return screens.ToArray();
        }   
        public void applicationWillTerminate()
        {
            foreach (GameScreen screen in screens)
            {
                screen.applicationWillTerminate();
            }
        }
    }
}
