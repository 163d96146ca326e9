/*
 * Base for menus that keep a list of MenuEntry items and a selected index. HandleInput moves the
 * index with wrap-around and sends select or cancel to overridable handlers. Update advances the
 * transition before updating each entry, and Draw lays the entries out on a diagonal that slides
 * with TransitionPosition, then draws the title.
 */
namespace MoodLight
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Abstract base class for a Pop up-Menu Screen
    /// </summary>
    internal abstract class MenuScreen : GameScreen
    {
        #region Fields
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index into menuEntries of the highlighted entry; HandleInput wraps it at both ends.
        /// </summary>
        protected int selectedEntry = 0;
        private string menuTitle;
        protected bool Darken = true;
        #endregion Fields

        #region Properties
        protected IList<MenuEntry> MenuEntries
        {
            get { return this.menuEntries; }
        }
        #endregion Properties

        #region Constructors

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            // Subclass constructors run after this one, so they can replace these 0.5-second
            // defaults.
            this.TransitionOnTime = 0.5f;
            this.TransitionOffTime = 0.5f;
        }
        #endregion Constructors

        #region Input Handling
        /// <summary>
        /// React on button input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp())
            {
                this.selectedEntry--;

                // With three entries, up from 0 gives -1, which becomes 2, and down from 2 gives
                // 3, which becomes 0.
                if (this.selectedEntry < 0)
                {
                    this.selectedEntry = menuEntries.Count - 1;
                }
            }

            if (input.IsMenuDown())
            {
                this.selectedEntry++;

                if (this.selectedEntry >= menuEntries.Count)
                {
                    this.selectedEntry = 0;
                }
            }

            // If select and cancel arrive in the same frame, only select is handled.
            if (input.IsMenuSelect())
            {
                this.OnSelectEntry(this.selectedEntry);
            }
            else if (input.IsMenuCancel())
            {
                this.OnCancel();
            }
        }

        /// <summary>
        /// OnSelect for the Menu Entries.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex)
        {
            // Indexes with the selectedEntry field; HandleInput passes that same value as
            // entryIndex.
            this.menuEntries[selectedEntry].OnSelectEntry();
        }

        /// <summary>
        /// OnCancel exits the screen.
        /// </summary>
        protected virtual void OnCancel()
        {
            this.ExitScreen();
        }

        /// <summary>
        /// OnCancel exits the screen.
        /// </summary>
        protected void OnCancel(object sender)
        {
            // Forwards to the virtual OnCancel so subclass overrides, such as the main menu's
            // empty one, still apply.
            this.OnCancel();
        }

        #endregion Input Handling

        #region Update and Draw
        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // base.Update runs first so IsActive reflects this frame's state. No entry is marked
            // selected while another screen has focus or this one is turning off or hidden.
            base.Update(elapsedTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = this.IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, elapsedTime);
            }
        }


        public override void Draw(float elapsedTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;
            Vector2 position = new Vector2(1310 * GameSettings.Scale, 510 * GameSettings.Scale);

            // Darken down any other screens that were drawn besides the current screen
            if (this.Darken)
            {
                // The amount is 150 at TransitionPosition 0 and falls to 0 at 1.
                this.ScreenManager.FadeBackBufferToBlack((int)(150 * TransitionAlpha));
            }

            // Make the menu slide into place during Transistion (Intro)
            float transitionOffset = (float)System.Math.Pow(this.TransitionPosition, 2);

            // Increment x position based on the entry's transition (Intro)
            if (ScreenState == ScreenState.TransitionOn)
            {
                // The offset is p squared in unscaled pixels: at p = 0.5 it is 0.25, moving
                // entries 64 left while turning on, or 128 right otherwise.
                position.X -= transitionOffset * 256;
            }
            else
            {
                position.X += transitionOffset * 512;
            }
            spriteBatch.Begin();

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected =  IsActive && (i == selectedEntry);
                menuEntry.Draw(this, position, isSelected, elapsedTime);
                position.Y += menuEntry.GetHeight(this);
                // Each entry sits below the previous one and 88 scaled pixels further left,
                // forming a diagonal.
                position.X -= 88 * GameSettings.Scale;
            }

            // Draw Screen Title
            Vector2 menutitleposition = new Vector2(1200 * GameSettings.Scale, 300 * GameSettings.Scale);
            Vector2 titleOrigin = Vector2.Zero;
            // The title fades in as the screen turns on, and it sits up to 100 pixels above its
            // rest position while off.
            Color titleColor = new Color(0, 0, 0) * (1 - TransitionPosition);
            float titleScale = 0.8f * GameSettings.Scale;

            // Fade In while going into a new Menu Screen
            menutitleposition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, this.menuTitle, menutitleposition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion Update and Draw
    }
}
