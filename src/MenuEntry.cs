/*
 * Represents one text item of a menu screen, with a small lamp beside it that rocks and glows
 * while the item is selected. Update eases selectionFade toward 1 or 0, and Draw uses that value
 * to scale the lamp's rocking. Each entry keeps its own clock and glow level. The two lamp
 * textures are static and shared, so MenuEntry.LoadContent must run before any entry is drawn;
 * ScreenManager.LoadContent calls it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MoodLight {
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    internal class MenuEntry {   
        string text;
        float selectionFade;
        static Texture2D menu_miniLampOffTexture;
        static Texture2D menu_miniLampOnTexture;

        public string Text {
            get { return text; }
            set { text = value; }
        }
        public event EventHandler<EventArgs> Selected;
        protected internal virtual void OnSelectEntry()
        {
            // Raises Selected with empty arguments; with no subscribers nothing happens.
            if (Selected != null)
            {
                Selected(this, EventArgs.Empty);
            }
        }
        public MenuEntry(string text)
        {
            this.text = text;
        }
        public static void LoadContent(ContentManager content)
        {
            menu_miniLampOffTexture = content.Load<Texture2D>("menu_miniLampOff");
            menu_miniLampOnTexture = content.Load<Texture2D>("menu_miniLampOn");
        }
        public virtual void Update(MenuScreen screen, bool isSelected, float elapsedTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = elapsedTime * 4;
            // selectionFade changes by 4 per second, so a full swing between 0 and 1 takes a
            // quarter second.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }
        /// <summary>
        /// Per-entry clock driving the lamp's rocking, and the lit lamp's current opacity; both are
        /// kept between Draw calls.
        /// </summary>
        float totalTime;
        float lampOnAlpha;
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, float elapsedTime)
        {
            // With TransitionPosition 0 both factors are 1; the text reaches zero once the
            // position reaches 1/3, and the lamps reach zero once it reaches 1/4.
            float transitionAlpha = Math.Min(1, (1f - screen.TransitionPosition) * 3 - 2);
            float alpha = Math.Min(1, (1f - screen.TransitionPosition) * 4 - 3);
            Color color = isSelected ? new Color(255, 255, 255) : Color.Black;
            color *= transitionAlpha;

            totalTime += elapsedTime;
            // rocking swings between 0 and 2, so a fully selected entry tilts by up to 0.1 radians
            // and an unselected one not at all.
            float rocking = (float)Math.Sin(totalTime * 6) + 1f;
            float rotation = rocking * 0.05f * selectionFade;
            
            float textScale = 0.6f * GameSettings.Scale;

            // Draw menu text
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
            // The origin is the text's horizontal middle and half a line height, so position marks
            // the label's centre.
            Vector2 textOrigin = new Vector2(font.MeasureString(text).X * 0.5f, font.LineSpacing / 2);
            spriteBatch.DrawString(font, text, position, color, 0, textOrigin, textScale, SpriteEffects.None, 0);
            
            // Draw lampoff            
            position.X += 150 * GameSettings.Scale;
            position.Y += 25 * GameSettings.Scale;
            // The lit lamp fades in at 4 per second while the entry is selected or the screen is
            // not fully on, and fades out at the same rate otherwise.
            if (isSelected  || screen.TransitionPosition > 0f)
            {
                lampOnAlpha = Math.Min(lampOnAlpha + elapsedTime * 4, 1);
            }
            else
            {               
                lampOnAlpha = Math.Max(lampOnAlpha - elapsedTime * 4, 0);
            }

            spriteBatch.Draw(menu_miniLampOffTexture, position, null,
                    new  Color(1f, 1f, 1f) * alpha, rotation,
                    new Vector2(menu_miniLampOffTexture.Width * 0.5f, menu_miniLampOffTexture.Height * 0.5f), 
                    GameSettings.Scale, SpriteEffects.None, 0);
                 
            // Draw lampOn
            if(lampOnAlpha > 0)
            { 
                spriteBatch.Draw(menu_miniLampOnTexture, position, null,
                        new Color(1f, 1f, 1f) * lampOnAlpha * alpha, rotation,
                        new Vector2(menu_miniLampOnTexture.Width * 0.5f, menu_miniLampOnTexture.Height * 0.5f), 
                        GameSettings.Scale, SpriteEffects.None, 0);
            }
        }
        public virtual int GetHeight(MenuScreen screen)
        {
            // Every entry reports the same height of 120 scaled pixels.
            return (int)(120 * GameSettings.Scale);
        }
    }
}
