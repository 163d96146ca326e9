namespace MoodLight
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Abstract base class for screens
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is popup.
        /// </summary>
        public bool IsPopup
        {
            // What marking a screen as a popup changes is left to ScreenManager; this class only
            // stores the flag.
            get { return this.isPopup; }
            protected set { this.isPopup = value; }
        }

        /// <summary>
        /// Gets or sets the time the screen takes to transition on.
        /// </summary>
        public float TransitionOnTime
        {
            get { return this.transitionOnTime; }
            set { this.transitionOnTime = value; }
        }

        /// <summary>
        /// Gets or sets the time the screen takes to transition off.
        /// </summary>
        public float TransitionOffTime
        {
            get { return this.transitionOffTime; }
            protected set { this.transitionOffTime = value; }
        }

        /// <summary>
        /// Gets or sets the current transition position, from 0 (fully on) to 1 (fully off).
        /// </summary>
        public float TransitionPosition
        {
            // Runs from 0 (fully on) to 1 (fully off) and starts at 1, so a new screen begins
            // fully off and transitions on.
            get { return this.transitionPosition; }
            protected set { this.transitionPosition = value; }
        }

        /// <summary>
        /// Gets the alpha value of the screen transition.
        /// </summary>
        public float TransitionAlpha
        {
            get
            {
                // Opacity is the inverse of the position: a position of 0.25 gives an alpha of
                // 0.75.
                return 1f - this.TransitionPosition;
            }
        }

        /// <summary>
        /// Gets or sets the current screen state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return this.screenState; }
            protected set { this.screenState = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this screen is exiting.
        /// </summary>
        public bool IsExiting
        {
            get { return this.isExiting; }
            protected internal set { this.isExiting = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this screen is active and can respond to input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Only a screen that is transitioning on or fully active, with no other screen
                // holding focus, takes input; TransitionOff and Hidden screens never count as
                // active.
                return !this.otherScreenHasFocus && (this.screenState == ScreenState.TransitionOn || this.screenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Gets or sets the manager this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return this.screenManager; }
            internal set { this.screenManager = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the content has been loaded.
        /// </summary>
        public bool LoadComplete
        {
            get
            {
                return loadComplete;
            }
        }
        #endregion Properties

        #region Initialization

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent()
        {
            // Until this runs, Update returns early and the screen stays at its starting position,
            // so overrides call base.LoadContent after their own loading.
            loadComplete = true;
        }

        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent()
        {
            loadComplete = false;
        }

        #endregion Initialization

        #region Update and Draw

        /// <summary>
        /// Update logic for the screen.
        /// </summary>
        public virtual void Update(float elapsedTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Focus is stored before the load check so IsActive stays current even while content
            // is still loading.
            this.otherScreenHasFocus = otherScreenHasFocus;

            // No transition progress is made until content is loaded; the state and position are
            // left unchanged.
            if (this.loadComplete == false)
            {
                return;
            }

            if (this.isExiting == true)
            {
                this.screenState = ScreenState.TransitionOff;

                // The screen is removed only once the fade-off finishes, that is, when
                // UpdateTransition reports the position has reached 1.
                if (!UpdateTransition(elapsedTime, this.transitionOffTime, 1))
                {
                    this.ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen == true)
            {
                // A covered screen slides off but stays with the manager; it becomes Hidden once
                // fully off.
                if (UpdateTransition(elapsedTime, this.transitionOffTime, 1))
                {
                    this.screenState = ScreenState.TransitionOff;
                }
                else
                {
                    this.screenState = ScreenState.Hidden;
                }
            }
            else
            {
                if (UpdateTransition(elapsedTime, this.transitionOnTime, -1))
                {
                    this.screenState = ScreenState.TransitionOn;
                }
                else
                {
                    this.screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        private bool UpdateTransition(float elapsedTime, float time, int direction)
        {
            float transitionDelta;

            // A zero duration gives a full step, so the transition completes in a single update.
            if (time == 0f)
            {
                transitionDelta = 1f;
            }
            else
            {
                // For example, 0.016 s elapsed over a 0.5 s transition moves the position by
                // 0.032, which takes about 31 updates.
                transitionDelta = elapsedTime / time;
            }

            this.transitionPosition += (transitionDelta * direction);

            // && binds tighter than ||, so each direction is tested only against its own end.
            // Clamping removes any overshoot past 0 or 1.
            if (direction < 0 && this.transitionPosition <= 0f || direction > 0 && this.transitionPosition >= 1f)
            {
                this.transitionPosition = MathHelper.Clamp(this.transitionPosition, 0f, 1f);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles input for the screen.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }

        /// <summary>
        /// Draws the loading variable
        /// </summary>
        public void DrawLoading(float elapsedTime)
        {
            if (loadComplete == false)
            {
                if (this.ScreenManager != null && this.ScreenManager.Font != null)
                {
                    // The notice fades in at 0.2 alpha per second and is capped at 0.3, which it
                    // reaches after 1.5 s.
                    this.loadAlpha = Math.Min(this.loadAlpha + (elapsedTime * 0.2f), 0.3f);

                    this.ScreenManager.SpriteBatch.Begin();
                    // The origin is half the measured text size, so "LOADING" is centred on the
                    // scaled point (960, 640).
                    this.ScreenManager.SpriteBatch.DrawString(
                        this.ScreenManager.Font,
                        "LOADING",
                        new Vector2(960f * GameSettings.Scale, 640f * GameSettings.Scale),
                        new Color(1f, 1f, 1f, this.loadAlpha),
                        0f,
                        this.ScreenManager.Font.MeasureString("LOADING") * .5f,
                        GameSettings.Scale,
                        SpriteEffects.None,
                        0);
                    this.ScreenManager.SpriteBatch.End();
                }
            }
        }

        /// <summary>
        /// Starts the exit transition, or removes the screen at once when there is nothing to fade.
        /// </summary>
        public void ExitScreen()
        {
            // With zero off time the screen is removed immediately; otherwise Update removes it
            // once the fade-off ends.
            if (this.TransitionOffTime == 0)
            {
                this.ScreenManager.RemoveScreen(this);
            }
            else
            {
                this.isExiting = true;
            }
        }
        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(float elapsedTime)
        {
        }

        /// <summary>
        /// Called when the application is about to terminate.
        /// </summary>
        public virtual void applicationWillTerminate()
        {
        }
        #endregion Update and Draw

        #region tombstoning and app deactivation

        /// <summary>
        /// Used for resuming from tombstoning, overload this function.
        /// </summary>
        public virtual void ResumeFromTombstoned()
        {
        }

        /// <summary>
        /// Used for tombstoning, overload this function.
        /// </summary>
        public virtual void Tombstoning()
        {
        }
        #endregion

        #region fields
        /// <summary>
        /// Holds GameScreens Values
        /// </summary>
        private float transitionPosition = 1;
        private bool isPopup;
        private float transitionOnTime;
        private float transitionOffTime;
        private ScreenState screenState;
        private bool isExiting;
        private bool otherScreenHasFocus;
        private ScreenManager screenManager;
        private bool loadComplete;
        private float loadAlpha;
        #endregion
    }
}
