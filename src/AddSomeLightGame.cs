/*
 * Runs an ambient light show: it loads a chosen mood's textures on a background thread, animates
 * shared colour and rotation state in Update, and paints the matching effect in Draw. A
 * ScreenManager hosts the menu and options screens; while any screen is open, Update stops
 * advancing the moods but Draw still renders behind the screen. GameSettings is the shared static
 * store for the current mode, the per-mode speed and extra values, the joined players and the
 * scale. Gamepads join by pressing Start, which may open the sign-in guide, and each joined player
 * gets an Avatar that is loaded on its own thread. LoadMood must run before a mode is drawn, and
 * Draw shows a loading card until screenLoaded is set and loadedMode matches
 * GameSettings.CurrentMode.
 */
namespace MoodLight {
    public class AddSomeLightGame : Microsoft.Xna.Framework.Game {
        private Microsoft.Xna.Framework.GraphicsDeviceManager graphics;
        private Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;
        private ScreenManager screenManager;
        private GameSettings gameSettings;
        /// <summary>
        /// Opacity of the on-screen hints, from 0 to 1; it stays at 1 while uiWait counts down and
        /// then drops by one per second.
        /// </summary>
        private float uiAlpha;
        /// <summary>
        /// Seconds left before uiAlpha starts fading; input resets it to 1, so a hint stays fully
        /// visible for one second and then takes one more second to fade out.
        /// </summary>
        private float uiWait;
        private Microsoft.Xna.Framework.Graphics.Texture2D blankTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D menu_loadingTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D optionsBtnTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D rightThumbBtnTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D startBtnTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D speedVert1Texture;
        private Microsoft.Xna.Framework.Graphics.Texture2D speedVert2Texture;
        private Microsoft.Xna.Framework.Graphics.Texture2D speed1Texture;
        private Microsoft.Xna.Framework.Graphics.Texture2D speed2Texture;
        /// <summary>
        /// Holds up to two textures for the current mood, filled by the LoadMood thread; a slot is
        /// null for moods that load fewer textures.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D[] textures = new Microsoft.Xna.Framework.Graphics.Texture2D[2];
        /// <summary>
        /// Rotation angles in radians for the two Twirl layers; Update turns them in opposite
        /// directions at the same rate.
        /// </summary>
        private float rotation1;
        private float rotation2;
        /// <summary>
        /// Pulse factor for the Hearts inner sprite, kept between 1.0 and 1.16 by the sine formula
        /// in Update.
        /// </summary>
        private float scale;
        /// <summary>
        /// Per-channel phase of each fadeColor entry: 0 ramps red, 1 ramps green, 2 ramps blue,
        /// then it wraps back to 0.
        /// </summary>
        private int[] fadeValue = new int[3];
        /// <summary>
        /// Three colours that cycle through red, green and blue at offset phases; most moods tint
        /// with them or clear to them.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3[] fadeColor = new Microsoft.Xna.Framework.Vector3[3];
        /// <summary>
        /// Only slots 0 and 1 are written, and only by the Loader mood; slot 1 is the moving bar
        /// position.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2[] positions = new Microsoft.Xna.Framework.Vector2[7];
        /// <summary>
        /// Only speeds[0] is used: its X and Y are not velocities but two fadeColor indices that
        /// the Loader mood swaps each time the bar reaches the centre.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2[] speeds = new Microsoft.Xna.Framework.Vector2[7];
        private float totalTime;
        /// <summary>
        /// Factor applied to every fade step in UpdateFade; with 2, a fade speed of 1 moves a
        /// channel by 2 per second.
        /// </summary>
        private float speedMultiplier;
        /// <summary>
        /// Countdown in seconds until the next Strobo flash; it goes negative to trigger a flash
        /// and is then reloaded with a random interval.
        /// </summary>
        private float timeToNext;
        private Microsoft.Xna.Framework.Vector2 viewportCenter;
        /// <summary>
        /// Set by the LoadMood thread once the mood's textures are assigned; Update and Draw treat
        /// false as still loading.
        /// </summary>
        private bool screenLoaded;
        private Microsoft.Xna.Framework.Matrix worldMatrix;
        private Microsoft.Xna.Framework.Matrix viewMatrix;
        private Microsoft.Xna.Framework.Matrix projectionMatrix;
        private Microsoft.Xna.Framework.Graphics.BasicEffect basicEffect;
        private Microsoft.Xna.Framework.Graphics.VertexDeclaration vertexDeclaration;
        /// <summary>
        /// Four screen-corner vertices whose colours the ColorMix and Bubbles moods rewrite every
        /// frame before drawing.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.VertexPositionColor[] pointList;
        private Microsoft.Xna.Framework.Graphics.VertexBuffer vertexBuffer;
        private short[] triangleListIndices;
        private short[] triangleStripIndices;
        private Microsoft.Xna.Framework.Graphics.RasterizerState rasterizerState;
        /// <summary>
        /// Vertex count of the full-screen quad, used to size pointList, the vertex buffer and the
        /// strip indices.
        /// </summary>
        private int points = 4;
        /// <summary>
        /// One slot per gamepad index; a slot stays null until that player first joins.
        /// </summary>
        private Avatar[] avatars = new Avatar[GameSettings.NrOfAvatars];
        private System.EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs> gamerSignedInHandler;
        private System.EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs> gamerSignedOutHandler;
        /// <summary>
        /// True when at least one connected pad has not joined and is not holding Start this frame;
        /// Draw uses it to show the join hint.
        /// </summary>
        private bool availableControllers;
        /// <summary>
        /// Space key state from the previous frame, so that holding Space steps the mode only once.
        /// </summary>
        private bool lastSpacePressed;
        /// <summary>
        /// Mode whose textures were last requested; -1 at start means no mood is loaded yet, so any
        /// CurrentMode counts as a mismatch.
        /// </summary>
        private int loadedMode = -1;
        private Microsoft.Xna.Framework.Vector2 lastPosition = Microsoft.Xna.Framework.Vector2.Zero;
        /// <summary>
        /// Pads whose players were sent to the sign-in guide; they are checked again once the guide
        /// closes.
        /// </summary>
        private System.Collections.Generic.List<Microsoft.Xna.Framework.PlayerIndex> playerWantsIn = new System.Collections.Generic.List<Microsoft.Xna.Framework.PlayerIndex>();

        /// <summary>
        /// Builds the device manager and adds the GamerServices and GameSettings components, so the
        /// framework initializes and updates them with the game. It also subscribes to the static
        /// sign-in and sign-out events.
        /// </summary>
        public AddSomeLightGame() {
            this.graphics = new Microsoft.Xna.Framework.GraphicsDeviceManager(this);
            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
            this.Content.RootDirectory = "Content";
            this.gameSettings = new GameSettings(this);
            this.Components.Add(this.gameSettings);
            this.screenManager = new ScreenManager(this);
            // Static flag read by GameSettings, set before the first Update.
            GameSettings.LoadRequested = true;
            this.gamerSignedInHandler = new System.EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(this.localSession_GamerSignedIn);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn += this.gamerSignedInHandler;
            this.gamerSignedOutHandler = new System.EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(this.localSession_GamerSignedOut);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += this.gamerSignedOutHandler;
        }

        /// <summary>
        /// Writes settings through GameSettings.SaveNow before the framework finishes shutting
        /// down.
        /// </summary>
        protected override void OnExiting(object sender, System.EventArgs args) {
            this.gameSettings.SaveNow();
            base.OnExiting(sender, args);
        }

        /// <summary>
        /// Refreshes the trial flag each time the window regains focus, since the trial state can
        /// change while the game runs.
        /// </summary>
        protected override void OnActivated(object sender, System.EventArgs args) {
            GameSettings.IsTrial = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            base.OnActivated(sender, args);
        }

        /// <summary>
        /// Sizes the back buffer to match the display width at a 16:9 ratio and prepares the fade
        /// state and quad geometry. The helper calls must stay in order: the effect reads the
        /// matrices from InitializeTransform, and the vertex buffer reads the declaration made in
        /// InitializeEffect.
        /// </summary>
        protected override void Initialize() {
            this.uiAlpha = 1f;
            this.uiWait = 1f;
            // One float per mood, indexed by CurrentMode; Update clamps changes to 0..1 through
            // player input.
            GameSettings.ModeExtras = new float[(int)MoodEnum.enumLength];
            GameSettings.FadeSpeeds = new float[(int)MoodEnum.enumLength];
            // Scale factor relative to a 1920-wide layout; for a 1280-wide display it is 0.6667,
            // giving a 1280x720 back buffer below.
            GameSettings.Scale = this.graphics.GraphicsDevice.DisplayMode.Width / 1920f;
            this.graphics.PreferredBackBufferHeight = (int)(1080 * GameSettings.Scale);
            this.graphics.PreferredBackBufferWidth = (int)(1920 * GameSettings.Scale);
            this.graphics.ApplyChanges();
            GameSettings.ScreenResolution = new Microsoft.Xna.Framework.Point(this.graphics.PreferredBackBufferWidth, this.graphics.PreferredBackBufferHeight);
            // Centre is taken from the viewport after ApplyChanges, so it matches the resized back
            // buffer.
            this.viewportCenter = new Microsoft.Xna.Framework.Vector2(this.graphics.GraphicsDevice.Viewport.Width * 0.5f, this.graphics.GraphicsDevice.Viewport.Height * 0.5f);
            GameSettings.CurrentAvatarAnimation = new AnimationType[GameSettings.NrOfAvatars];
            this.speedMultiplier = 2f;
            // The three colours start at different channels and levels, with phases 0, 1 and 2, so
            // they are out of step with each other from the first frame.
            this.fadeColor[0] = new Microsoft.Xna.Framework.Vector3(0.2f, 0f, 0f);
            this.fadeColor[1] = new Microsoft.Xna.Framework.Vector3(0f, 0.33f, 0f);
            this.fadeColor[2] = new Microsoft.Xna.Framework.Vector3(0f, 0f, 0.66f);
            this.fadeValue[0] = 0;
            this.fadeValue[1] = 1;
            this.fadeValue[2] = 2;
            this.rotation1 = 0f;
            this.rotation2 = 0f;
            this.scale = 0f;
            this.totalTime = 0f;
            this.timeToNext = 0f;
            // InitializeTransform must run before InitializeEffect, which copies the view and
            // projection matrices into the effect.
            this.InitializeTransform();
            this.InitializeEffect();
            this.InitializePoints();
            this.InitializeTriangleList();
            this.InitializeTriangleStrip();
            // CullMode.None lets the strip's triangles draw whatever their winding order.
            this.rasterizerState = new Microsoft.Xna.Framework.Graphics.RasterizerState();
            this.rasterizerState.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.Solid;
            this.rasterizerState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.None;
            base.Initialize();
        }

        /// <summary>
        /// Builds a camera one unit in front of the origin and an orthographic projection in pixel
        /// units whose top is y=0 and bottom is the viewport height, so y grows downward like
        /// screen coordinates.
        /// </summary>
        private void InitializeTransform() {
            this.viewMatrix = Microsoft.Xna.Framework.Matrix.CreateLookAt(new Microsoft.Xna.Framework.Vector3(0f, 0f, 1f), Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Up);
            this.projectionMatrix = Microsoft.Xna.Framework.Matrix.CreateOrthographicOffCenter(0f, this.GraphicsDevice.Viewport.Width, this.GraphicsDevice.Viewport.Height, 0f, 1f, 1000f);
        }

        /// <summary>
        /// Declares a position-plus-colour layout: a Vector3 at byte 0 and a Color at byte 12,
        /// which is 3 floats of 4 bytes. The world matrix shifts the origin to the viewport centre,
        /// so vertices placed at plus or minus half the viewport size reach the screen edges.
        /// </summary>
        private void InitializeEffect() {
            this.vertexDeclaration = new Microsoft.Xna.Framework.Graphics.VertexDeclaration(new Microsoft.Xna.Framework.Graphics.VertexElement[] { new Microsoft.Xna.Framework.Graphics.VertexElement(0, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3, Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, 0), new Microsoft.Xna.Framework.Graphics.VertexElement(3 * 4, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Color, Microsoft.Xna.Framework.Graphics.VertexElementUsage.Color, 0) });
            this.basicEffect = new Microsoft.Xna.Framework.Graphics.BasicEffect(this.GraphicsDevice);
            this.basicEffect.VertexColorEnabled = true;
            this.worldMatrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(this.GraphicsDevice.Viewport.Width / 2f, this.GraphicsDevice.Viewport.Height / 2f, 0f);
            this.basicEffect.World = this.worldMatrix;
            this.basicEffect.View = this.viewMatrix;
            this.basicEffect.Projection = this.projectionMatrix;
        }

        /// <summary>
        /// Places the quad's four corners at plus or minus half the viewport around the
        /// centre-based origin: top-left, top-right, bottom-left, bottom-right, in that order,
        /// which the strip indices rely on. Draw passes pointList directly, so colour changes there
        /// take effect without touching vertexBuffer.
        /// </summary>
        private void InitializePoints() {
            this.pointList = new Microsoft.Xna.Framework.Graphics.VertexPositionColor[this.points];
            this.pointList[0] = new Microsoft.Xna.Framework.Graphics.VertexPositionColor(new Microsoft.Xna.Framework.Vector3(-graphics.GraphicsDevice.Viewport.Width * 0.5f, -graphics.GraphicsDevice.Viewport.Height * 0.5f, 0f), Microsoft.Xna.Framework.Color.Red);
            this.pointList[1] = new Microsoft.Xna.Framework.Graphics.VertexPositionColor(new Microsoft.Xna.Framework.Vector3(graphics.GraphicsDevice.Viewport.Width * 0.5f, -graphics.GraphicsDevice.Viewport.Height * 0.5f, 0f), Microsoft.Xna.Framework.Color.Black);
            this.pointList[2] = new Microsoft.Xna.Framework.Graphics.VertexPositionColor(new Microsoft.Xna.Framework.Vector3(-graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.5f, 0f), Microsoft.Xna.Framework.Color.Green);
            this.pointList[3] = new Microsoft.Xna.Framework.Graphics.VertexPositionColor(new Microsoft.Xna.Framework.Vector3(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.5f, 0f), Microsoft.Xna.Framework.Color.Blue);
            this.vertexBuffer = new Microsoft.Xna.Framework.Graphics.VertexBuffer(this.graphics.GraphicsDevice, this.vertexDeclaration, this.points, Microsoft.Xna.Framework.Graphics.BufferUsage.None);
            this.vertexBuffer.SetData(this.pointList);
        }

        /// <summary>
        /// Fills an index list of six entries per (i, j) cell, two triangles sharing the edge
        /// between 2i+1 and 2i+2. With the fixed offsets there are 3x1 cells and 18 entries; cell 0
        /// yields 0,1,2,2,1,3.
        /// </summary>
        private void InitializeTriangleList() {
            int pointOffset = 4;
            int pointOffset2 = 2;
            this.triangleListIndices = new short[(pointOffset - 1) * (pointOffset2 - 1) * 6];
            for (int i = 0; (i < pointOffset - 1); i++) {
                for (int j = 0; (j < (pointOffset2 - 1)); j++) {
                    this.triangleListIndices[(i + (j * (pointOffset - 1))) * 6] = ((short)((2 * i) + 0));
                    this.triangleListIndices[((i + (j * (pointOffset - 1))) * 6) + 1] = ((short)((2 * i) + 1));
                    this.triangleListIndices[((i + (j * (pointOffset - 1))) * 6) + 2] = ((short)((2 * i) + 2));
                    this.triangleListIndices[((i + (j * (pointOffset - 1))) * 6) + 3] = ((short)((2 * i) + 2));
                    this.triangleListIndices[((i + (j * (pointOffset - 1))) * 6) + 4] = ((short)((2 * i) + 1));
                    this.triangleListIndices[((i + (j * (pointOffset - 1))) * 6) + 5] = ((short)((2 * i) + 3));
                }
            }
        }

        /// <summary>
        /// Strip indices 0,1,2,3 over the corner order in pointList give two triangles, 0-1-2 and
        /// 1-2-3, that together cover the screen.
        /// </summary>
        private void InitializeTriangleStrip() {
            this.triangleStripIndices = new short[points];
            for (int i = 0; (i < points); i++) {
                this.triangleStripIndices[i] = ((short)(i));
            }
        }

        /// <summary>
        /// Loads the screen manager first so the main menu screen it hosts can draw, then loads the
        /// shared UI textures and starts the background load of the current mood.
        /// </summary>
        protected override void LoadContent() {
            this.spriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(this.GraphicsDevice);
            this.screenManager.LoadContent(this.Content, this.spriteBatch);
            MoodLight.MainMenuScreen mainMenuScreen = new MainMenuScreen("", false);
            mainMenuScreen.TransitionOnTime = 2f;
            this.screenManager.AddScreen(mainMenuScreen);
            this.blankTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("blank");
            this.speed1Texture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("speed1");
            this.speed2Texture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("speed2");
            this.speedVert1Texture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("speedVert1");
            this.speedVert2Texture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("speedVert2");
            this.optionsBtnTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("optionsBtn");
            this.menu_loadingTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("menu_loadingTxt2");
            this.rightThumbBtnTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("rightThumbBtn");
            this.startBtnTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Start_btn");
            this.LoadMood((MoodEnum)GameSettings.CurrentMode);
            // Resets the game clock so the time spent loading is not reported as one long elapsed
            // frame.
            base.ResetElapsedTime();
        }

        /// <summary>
        /// Drops the texture references only; the content manager still owns the loaded assets.
        /// </summary>
        protected override void UnloadContent() {
            this.blankTexture = null;
            this.menu_loadingTexture = null;
            this.textures[0] = null;
            this.textures[1] = null;
        }

        /// <summary>
        /// Marks the mood as loading and records the requested mode on the calling thread, then
        /// loads its textures on a new thread that sets screenLoaded when done. Until then, Update
        /// returns early and Draw shows the loading card.
        /// </summary>
        private void LoadMood(MoodEnum mood) {
            screenLoaded = false;
            loadedMode = (int)mood;
            (new System.Threading.Thread(() => {
                // Both slots are cleared first, so a mood that loads one texture does not keep the
                // previous mood's second texture.
                this.textures[0] = null;
                this.textures[1] = null;
                switch (mood) {
                    case MoodEnum.SplitFade:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("splitFade");
                        break;
                    case MoodEnum.Twirl:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("twirl1");
                        this.textures[1] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("twirl2");
                        break;
                    case MoodEnum.Hearts:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("heart_1");
                        this.textures[1] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("heart_2");
                        break;
                    // ColorMix and Strobo fall through and load the same clock pair as
                    // AnalogClock.
                    case MoodEnum.ColorMix:
                    case MoodEnum.Strobo:
                    case MoodEnum.AnalogClock:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("clock");
                        this.textures[1] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("clock_visare");
                        break;
                    case MoodEnum.DigitalClock:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Digits");
                        break;
                    case MoodEnum.Bubbles1:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("cirkles");
                        break;
                    case MoodEnum.Loader:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("loader");
                        // Loader starts its bar at three times the centre height, below the
                        // visible area, and puts fadeColor indices 0 and 1 in speeds[0] as the
                        // background and bar colours.
                        this.positions[0] = new Microsoft.Xna.Framework.Vector2(viewportCenter.X, viewportCenter.Y);
                        this.positions[1] = new Microsoft.Xna.Framework.Vector2(viewportCenter.X, viewportCenter.Y * 3f);
                        this.speeds[0] = new Microsoft.Xna.Framework.Vector2(0f, 1f);
                        break;
                    case MoodEnum.Bubbles2:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("cirkles2");
                        break;
                    case MoodEnum.Flowers:
                        this.textures[0] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("flowers");
                        break;
                    // RGBFade only clears to a colour, so it loads nothing and is ready as soon as
                    // the thread runs.
                    case MoodEnum.RGBFade:
                        break;
                }
                screenLoaded = true;
                return;
            })).Start();
        }

        /// <summary>
        /// Each frame: exits when RunLoop is off, handles controller joins, then, when no screen is
        /// open and the mood is loaded, advances the animations, handles mode switching and
        /// per-player tuning, and updates the avatars. Each early exit still calls base.Update, so
        /// the framework components keep running.
        /// </summary>
        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime) {
            totalTime = (float)gameTime.TotalGameTime.TotalSeconds;
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (!GameSettings.RunLoop) {
                Exit();
                return;
            }
            GameSettings.HasFocus = IsActive;
            screenManager.Update(elapsedTime);
            // Cleared before the scan below; it is set again if any pad qualifies.
            availableControllers = false;
            for (int i = 0; i < 4; i++) {
                Microsoft.Xna.Framework.PlayerIndex playerIndex = (Microsoft.Xna.Framework.PlayerIndex)i;
                // Only pads that have not joined are scanned. A connected pad without Start held
                // sets availableControllers, which shows the "press Start to join" hint.
                if (!GameSettings.JoinedPlayers.Contains(playerIndex) && Microsoft.Xna.Framework.Input.GamePad.GetCapabilities(playerIndex).IsConnected) {
                    Microsoft.Xna.Framework.Input.GamePadState state = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
                    if (state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Start)) {
                        // A signed-in player joins at once; otherwise the guide opens with one
                        // sign-in pane, and the pad is queued until the guide closes.
                        if (GameSettings.IsPlayerSignedIn(playerIndex)) {
                            PlayerJoinedGame(playerIndex);
                        } else if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible) {
                            playerWantsIn.Add(playerIndex);
                            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                        }
                    } else {
                        availableControllers = true;
                    }
                }
            }
            // After the guide closes, each queued pad whose player is now signed in joins, and the
            // queue is emptied whether or not they signed in.
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible) {
                foreach (Microsoft.Xna.Framework.PlayerIndex playerIndex in playerWantsIn) {
                    if (GameSettings.IsPlayerSignedIn(playerIndex)) {
                        PlayerJoinedGame(playerIndex);
                    }
                }
                playerWantsIn.Clear();
            }
            // While a menu or options screen is open, the mood animations and input below are
            // frozen.
            if (screenManager.HasScreen) {
                base.Update(gameTime);
                return;
            }
            // CurrentMode indexes the per-mode arrays, so a negative mode skips the animation
            // step.
            if (GameSettings.CurrentMode >= 0) {
                for (int i = 0; i < 3; i++) {
                    UpdateFade(i, elapsedTime, GameSettings.FadeSpeeds[GameSettings.CurrentMode]);
                }
                // ModeExtras sets the spin rate at 100 degrees per second per unit; a value of 0.5
                // turns each Twirl layer 50 degrees per second, in opposite directions.
                rotation1 += Microsoft.Xna.Framework.MathHelper.ToRadians(elapsedTime * 100 * GameSettings.ModeExtras[GameSettings.CurrentMode]);
                rotation2 -= Microsoft.Xna.Framework.MathHelper.ToRadians(elapsedTime * 100 * GameSettings.ModeExtras[GameSettings.CurrentMode]);
                // sin ranges from -1 to 1, so scale ranges from 1.0 to 1.16, pulsing at 4 x
                // ModeExtras radians per second of total game time.
                scale = 1f + 0.08f * (1f + (float)System.Math.Sin(totalTime * 4f * GameSettings.ModeExtras[GameSettings.CurrentMode]));
            }
            // The animations above keep running while loading, but input and avatars wait for the
            // textures.
            if (!screenLoaded) {
                base.Update(gameTime);
                return;
            }
            // Keeps the hints fully opaque for the rest of uiWait, then fades them out at one unit
            // per second until they reach 0.
            if (uiWait > 0f) {
                uiWait -= elapsedTime;
                uiAlpha = 1f;
            } else {
                uiAlpha = System.Math.Max(0f, uiAlpha - elapsedTime);
            }
            // Reloads when Space is newly pressed or when CurrentMode was changed outside this
            // block, for example from the options screen, and no longer matches the loaded mood.
            if ((!lastSpacePressed && Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space)) || GameSettings.CurrentMode != loadedMode) {
                if (!lastSpacePressed && Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space)) {
                    // Space steps to the next mode and wraps to 0 at enumLength.
                    GameSettings.CurrentMode++;
                    if (GameSettings.CurrentMode >= (int)MoodEnum.enumLength)
                        GameSettings.CurrentMode = 0;
                }
                LoadMood((MoodEnum)GameSettings.CurrentMode);
                // Marking Space as held stops the next frames from stepping again; the real key
                // state is read only after loading ends and this check passes.
                lastSpacePressed = true;
                uiWait = 1f;
                uiAlpha = 1f;
                return;
            }
            // Edge detection for Space: only a press that was up in the previous frame counts.
            lastSpacePressed = Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space);
            // Each joined player can open options or tune the current mood; keyboard keys count
            // only for player one.
            foreach (Microsoft.Xna.Framework.PlayerIndex playerIndex in GameSettings.JoinedPlayers) {
                if (Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed
                          || Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed
                          || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.A) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)
                          || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)) {
                    // Only one options screen is added, even if several players press at once.
                    if (!screenManager.HasScreen)
                        screenManager.AddScreen(new LightOptionsScreen("", false));
                }
                // Right and left change the fade speed by 0.5 per second, clamped to 0..1, so the
                // full range takes two seconds of holding. The else-if chain applies at most one
                // change per player per frame.
                if (Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadRight)
                                  || Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.RightThumbstickRight)
                                  || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Right) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)) {
                    GameSettings.FadeSpeeds[GameSettings.CurrentMode] = Microsoft.Xna.Framework.MathHelper.Clamp(GameSettings.FadeSpeeds[GameSettings.CurrentMode] + elapsedTime * 0.5f, 0f, 1f);
                    uiWait = 1f;
                    uiAlpha = 1f;
                } else if (Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadLeft)
                                  || Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.RightThumbstickLeft)
                                  || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Left) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)) {
                    GameSettings.FadeSpeeds[GameSettings.CurrentMode] = Microsoft.Xna.Framework.MathHelper.Clamp(GameSettings.FadeSpeeds[GameSettings.CurrentMode] - elapsedTime * 0.5f, 0f, 1f);
                    uiWait = 1f;
                    uiAlpha = 1f;
                } else if (Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadDown)
                                  || Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.RightThumbstickDown)
                                  || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Down) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)) {
                    // Down and up change ModeExtras by 0.5 per second, clamped to 0..1.
                    GameSettings.ModeExtras[GameSettings.CurrentMode] = Microsoft.Xna.Framework.MathHelper.Clamp(GameSettings.ModeExtras[GameSettings.CurrentMode] - elapsedTime * 0.5f, 0f, 1f);
                    // For these four moods, a zero fade speed makes Draw use the fixed colour from
                    // GetColorFromFloat(ModeExtras), so adjusting the extra value also switches
                    // them from fading to a still colour until left or right raise the speed
                    // again.
                    if (GameSettings.CurrentMode == (int)MoodEnum.RGBFade || GameSettings.CurrentMode == (int)MoodEnum.AnalogClock || GameSettings.CurrentMode == (int)MoodEnum.DigitalClock || GameSettings.CurrentMode == (int)MoodEnum.Flowers) {
                        GameSettings.FadeSpeeds[GameSettings.CurrentMode] = 0f;
                    }
                    uiWait = 1f;
                    uiAlpha = 1f;
                } else if (Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadUp)
                                  || Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.RightThumbstickUp)
                                  || (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up) && playerIndex == Microsoft.Xna.Framework.PlayerIndex.One)) {
                    GameSettings.ModeExtras[GameSettings.CurrentMode] = Microsoft.Xna.Framework.MathHelper.Clamp(GameSettings.ModeExtras[GameSettings.CurrentMode] + elapsedTime * 0.5f, 0f, 1f);
                    if (GameSettings.CurrentMode == (int)MoodEnum.RGBFade || GameSettings.CurrentMode == (int)MoodEnum.AnalogClock || GameSettings.CurrentMode == (int)MoodEnum.DigitalClock || GameSettings.CurrentMode == (int)MoodEnum.Flowers) {
                        GameSettings.FadeSpeeds[GameSettings.CurrentMode] = 0f;
                    }
                    uiWait = 1f;
                    uiAlpha = 1f;
                }
            }
            // Avatars are updated only once the mood is loaded and no screen is open.
            for (int i = 0; (i < avatars.Length); i++) {
                if ((avatars[i] != null)) {
                    avatars[i].Update(elapsedTime);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws a loading card until the game has started and the current mood is loaded, and
        /// otherwise draws the current mood, the avatars and the fading hints. The screen manager
        /// draws last, so menus lie over everything.
        /// </summary>
        protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Microsoft.Xna.Framework.Graphics.Viewport viewport = this.spriteBatch.GraphicsDevice.Viewport;
            // A mode mismatch also shows the card, covering the gap between a mode change and the
            // LoadMood call in the next Update.
            if ((!screenLoaded || loadedMode != GameSettings.CurrentMode || !GameSettings.GameStarted)) {
                // Before the game starts, the background is white once any player has joined and
                // black otherwise; during a mood reload it is the first fade colour.
                if (!GameSettings.GameStarted) {
                    if (GameSettings.JoinedPlayers.Count > 0) {
                        base.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.White);
                    } else {
                        base.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
                    }
                } else {
                    base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(this.fadeColor[0]));
                }
                this.spriteBatch.Begin();
                // The loading texture is centred on the screen and tinted with the second fade
                // colour.
                this.spriteBatch.Draw(menu_loadingTexture, viewportCenter, null, new Microsoft.Xna.Framework.Color(fadeColor[1]), 0, new Microsoft.Xna.Framework.Vector2(this.menu_loadingTexture.Width * 0.5f, this.menu_loadingTexture.Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                this.spriteBatch.End();
            } else {
                switch ((MoodEnum)GameSettings.CurrentMode) {
                    case MoodEnum.RGBFade:
                        // A zero fade speed gives a fixed colour chosen by ModeExtras; any other
                        // speed shows the animated first fade colour.
                        if (GameSettings.FadeSpeeds[GameSettings.CurrentMode] == 0f) {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(GetColorFromFloat(GameSettings.ModeExtras[GameSettings.CurrentMode])));
                        } else {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        }
                        break;
                    case MoodEnum.SplitFade:
                        base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        this.spriteBatch.Begin();
                        // The x position works out to Width x (0.5 + 0.8 x ModeExtras): 0 centres
                        // the sprite, 0.5 puts it at 0.9 of the width, and 1 at 1.3 of the width.
                        this.spriteBatch.Draw(textures[0], new Microsoft.Xna.Framework.Vector2(viewport.Width * (1 - (0.8f - ((GameSettings.ModeExtras[GameSettings.CurrentMode] * 0.8f)) - 0.3f)), viewportCenter.Y), null, new Microsoft.Xna.Framework.Color(fadeColor[1]), 0, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                    case MoodEnum.Twirl:
                        base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        this.spriteBatch.Begin();
                        // Both layers turn about the screen centre around their own centres,
                        // tinted with different fade colours.
                        this.spriteBatch.Draw(textures[0], viewportCenter, null, new Microsoft.Xna.Framework.Color(fadeColor[1]), this.rotation1, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.Draw(textures[1], viewportCenter, null, new Microsoft.Xna.Framework.Color(fadeColor[2]), this.rotation2, new Microsoft.Xna.Framework.Vector2(this.textures[1].Width * 0.5f, this.textures[1].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                    case MoodEnum.Hearts:
                        // Hearts clears to pure red, draws heart_2 untinted at fixed size, then
                        // heart_1 over it, pulsing with scale.
                        base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(1f, 0f, 0f));
                        this.spriteBatch.Begin();
                        this.spriteBatch.Draw(textures[1], viewportCenter, null, Microsoft.Xna.Framework.Color.White, 0, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        // The tint keeps red at least 0.99, sets green to the second fade colour's
                        // green minus its blue, clamped to 0..0.8, and caps blue at 0.99.
                        this.spriteBatch.Draw(textures[0], viewportCenter, null, new Microsoft.Xna.Framework.Color(new Microsoft.Xna.Framework.Vector3(System.Math.Max(0.99f, fadeColor[1].X), System.Math.Max(0, System.Math.Min(0.8f, fadeColor[1].Y - fadeColor[1].Z)), System.Math.Min(0.99f, fadeColor[1].Z))), 0, new Microsoft.Xna.Framework.Vector2(this.textures[1].Width * 0.5f, this.textures[1].Height * 0.5f), (this.scale * GameSettings.Scale), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                    case MoodEnum.ColorMix:
                        // The four corners take the three fade colours plus a mix of their
                        // channels, and the GPU blends them across the quad into a gradient.
                        this.pointList[0].Color = new Microsoft.Xna.Framework.Color(fadeColor[1]);
                        this.pointList[1].Color = new Microsoft.Xna.Framework.Color(fadeColor[2]);
                        this.pointList[2].Color = new Microsoft.Xna.Framework.Color(fadeColor[0]);
                        this.pointList[3].Color = new Microsoft.Xna.Framework.Color(fadeColor[1].X, fadeColor[2].Y, fadeColor[0].Z);
                        foreach (Microsoft.Xna.Framework.Graphics.EffectPass pass in this.basicEffect.CurrentTechnique.Passes) {
                            pass.Apply();
                            // Rasterizer state is set after Apply so that culling is off for this
                            // draw.
                            this.GraphicsDevice.RasterizerState = rasterizerState;
                            this.GraphicsDevice.DrawUserIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleStrip, pointList, 0, 4, triangleStripIndices, 0, 2);
                        }
                        break;
                    case MoodEnum.Strobo:
                        // Black by default, so a flash lasts a single frame and the screen is dark
                        // in between; while a screen is open, the timer is paused and the mood
                        // stays black.
                        Microsoft.Xna.Framework.Vector3 color = new Microsoft.Xna.Framework.Vector3(0f,0f,0f);
                        if (!screenManager.HasScreen) {
                            timeToNext -= elapsedTime;
                            if (timeToNext < 0f) {
                                color = GetColorFromFloat(GameSettings.ModeExtras[GameSettings.CurrentMode]);
                                // Each channel is boosted by 1.35 and capped at 1;
                                // GetColorFromFloat(0.5) = (0.49, 0.51, 0) becomes about (0.66,
                                // 0.69, 0).
                                color.X = System.Math.Min(1f, color.X * 1.35f);
                                color.Y = System.Math.Min(1f, color.Y * 1.35f);
                                color.Z = System.Math.Min(1f, color.Z * 1.35f);
                                System.Random rand = new System.Random();
                                // The next gap is a random 0.5 to 1.0 seconds, shortened by up to
                                // 80% by the fade speed. For example, a random 0.3 gives 0.8 s,
                                // and at fade speed 0.5 that becomes 0.8 x 0.6 = 0.48 s.
                                timeToNext = (((float)(((rand.NextDouble() * 50) + 50) * 0.01f)) * (1f - (GameSettings.FadeSpeeds[GameSettings.CurrentMode] * 0.8f)));
                            }
                        }
                        base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(color));
                        break;
                    case MoodEnum.DigitalClock:
                        if (GameSettings.FadeSpeeds[GameSettings.CurrentMode] == 0f) {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(GetColorFromFloat(GameSettings.ModeExtras[GameSettings.CurrentMode])));
                        } else {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        }
                        // The digit sheet is a row of 224x321 cells; cell n starts at x = 224n.
                        // Cell 8 is drawn in faint black under each digit, and cell 10 between
                        // pairs.
                        int width = 224;
                        int height = 321;
                        int offset = 30;
                        Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(170f * GameSettings.Scale, 380f * GameSettings.Scale);
                        // Each time value is split into tens and ones from its decimal text: hour
                        // 9 gives "9", so 0 and 9, and hour 14 gives 1 and 4.
                        string time = System.DateTime.Now.Hour.ToString();
                        int hourTens;
                        int hourOnes = 0;
                        if ((time.Length == 1)) {
                            hourTens = 0;
                            hourOnes = System.Convert.ToInt16(time.Substring(0, 1));
                        } else {
                            hourTens = System.Convert.ToInt16(time.Substring(0, 1));
                            hourOnes = System.Convert.ToInt16(time.Substring(1, 1));
                        }
                        time = System.DateTime.Now.Minute.ToString();
                        int minuteTens;
                        int minuteOnes = 0;
                        if ((time.Length == 1)) {
                            minuteTens = 0;
                            minuteOnes = System.Convert.ToInt16(time.Substring(0, 1));
                        } else {
                            minuteTens = System.Convert.ToInt16(time.Substring(0, 1));
                            minuteOnes = System.Convert.ToInt16(time.Substring(1, 1));
                        }
                        time = System.DateTime.Now.Second.ToString();
                        int secondTens;
                        int secondOnes = 0;
                        if ((time.Length == 1)) {
                            secondTens = 0;
                            secondOnes = System.Convert.ToInt16(time.Substring(0, 1));
                        } else {
                            secondTens = System.Convert.ToInt16(time.Substring(0, 1));
                            secondOnes = System.Convert.ToInt16(time.Substring(1, 1));
                        }
                        Microsoft.Xna.Framework.Color draw = Microsoft.Xna.Framework.Color.White;
                        // Black at 10% alpha, for the faint cell drawn behind each digit.
                        Microsoft.Xna.Framework.Color shadow = (Microsoft.Xna.Framework.Color.Black * 0.1f);
                        spriteBatch.Begin();
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * hourTens), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        // At Scale 1, the digits sit at x = 170 and 424, a colon at 580.8, digits
                        // at 737.6 and 991.6, a colon at 1148.4, and digits at 1305.2 and 1559.2,
                        // all multiplied by Scale.
                        position.X += (offset + width) * GameSettings.Scale;
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * hourOnes), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (width * GameSettings.Scale * 0.7f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 10), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (width * GameSettings.Scale * 0.7f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * minuteTens), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (offset + width) * GameSettings.Scale;
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * minuteOnes), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (width * GameSettings.Scale * 0.7f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 10), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (width * GameSettings.Scale * 0.7f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * secondTens), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        position.X += (offset + width) * GameSettings.Scale;
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * 8), 0, width, height), shadow, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.Draw(this.textures[0], position, new Microsoft.Xna.Framework.Rectangle((width * secondOnes), 0, width, height), draw, 0f, new Microsoft.Xna.Framework.Vector2(0f, 0f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.End();
                        break;
                    case MoodEnum.AnalogClock:
                        if (GameSettings.FadeSpeeds[GameSettings.CurrentMode] == 0f) {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(GetColorFromFloat(GameSettings.ModeExtras[GameSettings.CurrentMode])));
                        } else {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        }
                        // The hour is reduced to 0..11 so it maps to a twelfth of a turn; it uses
                        // only whole hours, so the hour hand moves in steps.
                        int hour = System.DateTime.Now.Hour;
                        if ((hour >= 12)) {
                            hour -= 12;
                        }
                        int minute = System.DateTime.Now.Minute;
                        int second = System.DateTime.Now.Second;
                        // Angles are fractions of a full turn in radians; 15 minutes gives 15/60 x
                        // 360 = 90 degrees, which is pi/2.
                        float secondAngle = Microsoft.Xna.Framework.MathHelper.ToRadians((second / 60f) * 360);
                        float minuteAngle = Microsoft.Xna.Framework.MathHelper.ToRadians((minute / 60f) * 360);
                        float hourAngle = Microsoft.Xna.Framework.MathHelper.ToRadians((hour / 12f) * 360);
                        // The hand sheet holds three 120x308 columns: hours at x 0, minutes at 120
                        // and seconds at 240. Each hand pivots at (60, 249) in its cell, and that
                        // point is placed on the screen centre.
                        int texturesHeight = 308;
                        int texturesWidth = 120;
                        int texturesCenter = 249;
                        Microsoft.Xna.Framework.Rectangle sourceSeconds = new Microsoft.Xna.Framework.Rectangle((texturesWidth * 2), 0, texturesWidth, texturesHeight);
                        Microsoft.Xna.Framework.Rectangle sourceMinutes = new Microsoft.Xna.Framework.Rectangle(texturesWidth, 0, texturesWidth, texturesHeight);
                        Microsoft.Xna.Framework.Rectangle sourceHours = new Microsoft.Xna.Framework.Rectangle(0, 0, texturesWidth, texturesHeight);
                        // The destination rectangles start at the screen centre, and their size is
                        // the source cell times Scale; the origin in Draw is in source pixels, so
                        // the pivot lands on the centre.
                        Microsoft.Xna.Framework.Rectangle destinationSeconds = new Microsoft.Xna.Framework.Rectangle(((int)(viewportCenter.X)), ((int)(viewportCenter.Y)), ((int)((sourceSeconds.Width * GameSettings.Scale))), ((int)((sourceSeconds.Height * GameSettings.Scale))));
                        Microsoft.Xna.Framework.Rectangle destinationMinutes = new Microsoft.Xna.Framework.Rectangle(((int)(viewportCenter.X)), ((int)(viewportCenter.Y)), ((int)((sourceMinutes.Width * GameSettings.Scale))), ((int)((sourceMinutes.Height * GameSettings.Scale))));
                        Microsoft.Xna.Framework.Rectangle destinationHours = new Microsoft.Xna.Framework.Rectangle(((int)(viewportCenter.X)), ((int)(viewportCenter.Y)), ((int)((sourceHours.Width * GameSettings.Scale))), ((int)((sourceHours.Height * GameSettings.Scale))));
                        Microsoft.Xna.Framework.Color colorBlack = Microsoft.Xna.Framework.Color.Black;
                        this.spriteBatch.Begin();
                        this.spriteBatch.Draw(textures[1], destinationSeconds, sourceSeconds, colorBlack, secondAngle, new Microsoft.Xna.Framework.Vector2(sourceSeconds.Width * 0.5f, texturesCenter), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.Draw(textures[1], destinationMinutes, sourceMinutes, colorBlack, minuteAngle, new Microsoft.Xna.Framework.Vector2(sourceSeconds.Width * 0.5f, texturesCenter), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.Draw(textures[1], destinationHours, sourceHours, colorBlack, hourAngle, new Microsoft.Xna.Framework.Vector2(sourceSeconds.Width * 0.5f, texturesCenter), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        // The clock face is drawn last in the batch, so it lies over the black
                        // hands.
                        this.spriteBatch.Draw(textures[0], viewportCenter, null, Microsoft.Xna.Framework.Color.White, 0f, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                    case MoodEnum.Bubbles1:
                    case MoodEnum.Bubbles2:
                        // The same corner gradient as ColorMix, with the mood's texture drawn
                        // centred over it.
                        this.pointList[0].Color = new Microsoft.Xna.Framework.Color(fadeColor[1]);
                        this.pointList[1].Color = new Microsoft.Xna.Framework.Color(fadeColor[2]);
                        this.pointList[2].Color = new Microsoft.Xna.Framework.Color(fadeColor[0]);
                        this.pointList[3].Color = new Microsoft.Xna.Framework.Color(fadeColor[1].X, fadeColor[2].Y, fadeColor[0].Z);
                        foreach (Microsoft.Xna.Framework.Graphics.EffectPass pass in this.basicEffect.CurrentTechnique.Passes) {
                            pass.Apply();
                            this.GraphicsDevice.RasterizerState = this.rasterizerState;
                            this.GraphicsDevice.DrawUserIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleStrip, this.pointList, 0, 4, this.triangleStripIndices, 0, 2);
                        }
                        spriteBatch.Begin();
                        spriteBatch.Draw(textures[0], viewportCenter, null, Microsoft.Xna.Framework.Color.White, 0, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        spriteBatch.End();
                        break;
                    case MoodEnum.Loader:
                        if (!screenManager.HasScreen) {
                            // The bar rises at 100 x Scale x ModeExtras pixels per second. At
                            // Scale 1 and ModeExtras 0.5 it moves 50 px/s from 1620 to 540, which
                            // is 1080 px, so a cycle takes 21.6 s.
                            this.positions[1].Y -= elapsedTime * 100 * GameSettings.Scale * GameSettings.ModeExtras[GameSettings.CurrentMode];
                            // When the bar reaches the centre, it jumps back below the screen and
                            // the two colour indices swap, so the new background takes the colour
                            // the bar had.
                            if (positions[1].Y <= viewportCenter.Y) {
                                positions[1].Y = viewportCenter.Y * 3;
                                float nextSpeed = speeds[0].X;
                                speeds[0].X = speeds[0].Y;
                                speeds[0].Y = nextSpeed;
                            }
                        }
                        // The background uses the fade colour at index speeds[0].X, and the bar
                        // below uses the one at speeds[0].Y.
                        base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[((int)(speeds[0].X))].X, fadeColor[((int)(speeds[0].X))].Y, fadeColor[((int)(speeds[0].X))].Z));
                        this.spriteBatch.Begin();
                        Microsoft.Xna.Framework.Rectangle destinationRectangle = new Microsoft.Xna.Framework.Rectangle(((int)(positions[1].X)), ((int)(positions[1].Y)), viewport.Width, viewport.Height);
                        this.spriteBatch.Draw(blankTexture, destinationRectangle, null, new Microsoft.Xna.Framework.Color(fadeColor[((int)(speeds[0].Y))].X, fadeColor[((int)(speeds[0].Y))].Y, fadeColor[((int)(speeds[0].Y))].Z), 0.0F, new Microsoft.Xna.Framework.Vector2(blankTexture.Width * 0.5f, blankTexture.Height * 0.5f), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0F);
                        // The loader texture is drawn centred over the bar and the background.
                        this.spriteBatch.Draw(textures[0], viewportCenter, null, Microsoft.Xna.Framework.Color.White, 0f, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                    case MoodEnum.Flowers:
                        // As with RGBFade, a zero fade speed gives a fixed ModeExtras colour
                        // behind the flowers texture.
                        if (GameSettings.FadeSpeeds[GameSettings.CurrentMode] == 0f) {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(GetColorFromFloat(GameSettings.ModeExtras[GameSettings.CurrentMode])));
                        } else {
                            base.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(fadeColor[0]));
                        }
                        this.spriteBatch.Begin();
                        this.spriteBatch.Draw(textures[0], viewportCenter, null, Microsoft.Xna.Framework.Color.White, 0f, new Microsoft.Xna.Framework.Vector2(this.textures[0].Width * 0.5f, this.textures[0].Height * 0.5f), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.End();
                        break;
                }
                // Avatar drawing needs opaque blending, a depth buffer and wrapping samplers; the
                // SpriteBatch.Begin that follows sets its own states again for the UI.
                if (GameSettings.DisplayAvatar) {
                    this.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Opaque;
                    this.GraphicsDevice.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.Default;
                    this.GraphicsDevice.SamplerStates[0] = Microsoft.Xna.Framework.Graphics.SamplerState.LinearWrap;
                    for (int i = 0; i < avatars.Length; i++) {
                        if ((avatars[i] != null)) {
                            avatars[i].Draw();
                        }
                    }
                }
                this.spriteBatch.Begin();
                // The speed hints show only while uiAlpha is above zero and no screen is open.
                if (uiAlpha > 0f && !screenManager.HasScreen) {
                    this.spriteBatch.Draw(this.rightThumbBtnTexture, new Microsoft.Xna.Framework.Vector2(viewport.Width * 0.89f, viewport.Height * 0.81f), null, Microsoft.Xna.Framework.Color.White * uiAlpha, 0f, new Microsoft.Xna.Framework.Vector2(rightThumbBtnTexture.Width, rightThumbBtnTexture.Height) * 0.5f, GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);

                    Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(viewport.Width * 0.56f, viewport.Height * 0.833f - this.speed1Texture.Height * GameSettings.Scale * 1f);
                    // The filled bar shows as much of its width as the fade speed: at speed 0.25 a
                    // 400-pixel texture shows 100 px. The width is at least 1 px, and the bar is
                    // drawn under the speed1 frame.
                    this.spriteBatch.Draw(this.speed2Texture, position, new Microsoft.Xna.Framework.Rectangle(0, 0, System.Math.Max(1, (int)(this.speed2Texture.Width * GameSettings.FadeSpeeds[GameSettings.CurrentMode])), this.speed2Texture.Height), Microsoft.Xna.Framework.Color.White * uiAlpha, 0.0F, Microsoft.Xna.Framework.Vector2.Zero, GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                    this.spriteBatch.Draw(this.speed1Texture, position, null, Microsoft.Xna.Framework.Color.White * uiAlpha, 0.0F, Microsoft.Xna.Framework.Vector2.Zero, GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                    // Bubbles and ColorMix have no vertical ModeExtras gauge.
                    if (GameSettings.CurrentMode != (int)MoodEnum.Bubbles1 && GameSettings.CurrentMode != (int)MoodEnum.Bubbles2 && GameSettings.CurrentMode != (int)MoodEnum.ColorMix) {
                        position = new Microsoft.Xna.Framework.Vector2(viewport.Width * 0.886f - this.speedVert1Texture.Width * GameSettings.Scale * 0.5f, viewportCenter.Y - this.speedVert1Texture.Height * GameSettings.Scale * 0.6f);
                        // The vertical fill is cropped from the top by (1 - ModeExtras) of its
                        // height and drawn lower by the same scaled amount, so it grows upward
                        // from the bottom. With height 300 and extra 0.4, the source starts at y
                        // 180 with height 120 and is drawn 180 x Scale lower.
                        this.spriteBatch.Draw(this.speedVert2Texture, new Microsoft.Xna.Framework.Vector2(position.X, position.Y + this.speedVert2Texture.Height * GameSettings.Scale * (1 - GameSettings.ModeExtras[GameSettings.CurrentMode])), new Microsoft.Xna.Framework.Rectangle(0, ((int)((speedVert2Texture.Height * (1f - GameSettings.ModeExtras[GameSettings.CurrentMode])))), speedVert2Texture.Width, ((int)(System.Math.Max(1, ((speedVert2Texture.Height * GameSettings.ModeExtras[GameSettings.CurrentMode]))))))
                        , Microsoft.Xna.Framework.Color.White * uiAlpha, 0.0F, new Microsoft.Xna.Framework.Vector2(0, 0), GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                        this.spriteBatch.Draw(this.speedVert1Texture, position, null, Microsoft.Xna.Framework.Color.White * uiAlpha, 0.0F, Microsoft.Xna.Framework.Vector2.Zero, GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                    }
                }
                // The options button stays at least 20% opaque after the other hints fade.
                this.spriteBatch.Draw(this.optionsBtnTexture, new Microsoft.Xna.Framework.Vector2(viewport.Width * 0.1f, viewport.Height * 0.81f), null, Microsoft.Xna.Framework.Color.White * System.Math.Max(0.2f, uiAlpha), 0f, new Microsoft.Xna.Framework.Vector2(this.optionsBtnTexture.Width, this.optionsBtnTexture.Height) * 0.5f, GameSettings.Scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0F);
                // The join hint appears only when some pad is free to join and at least one player
                // has already joined.
                if (this.availableControllers && GameSettings.JoinedPlayers.Count > 0) {
                    float spriteScale = 0.6f * GameSettings.Scale;
                    string joinText = " to join";
                    Microsoft.Xna.Framework.Vector2 spritePosition = new Microsoft.Xna.Framework.Vector2(150, 160) * GameSettings.Scale;
                    this.spriteBatch.Draw(this.startBtnTexture, spritePosition, null, Microsoft.Xna.Framework.Color.White * System.Math.Max(0.2f, uiAlpha), 0.0F, new Microsoft.Xna.Framework.Vector2(0f, this.startBtnTexture.Height) * 0.5f, spriteScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                    spritePosition.X = spritePosition.X + this.startBtnTexture.Width * spriteScale;
                    // The text is drawn in black and then in white, one scaled pixel down and to
                    // the right, so the black copy shows as an outline on the upper left; the
                    // origin centres it vertically on the Start icon.
                    this.spriteBatch.DrawString(this.screenManager.Font, joinText, spritePosition, Microsoft.Xna.Framework.Color.Black * System.Math.Max(0.2f, uiAlpha), 0.0F, new Microsoft.Xna.Framework.Vector2(0f, this.screenManager.Font.MeasureString(joinText).Y) * 0.5f, spriteScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                    spritePosition.X = spritePosition.X + 1f * GameSettings.Scale;
                    spritePosition.Y = spritePosition.Y + 1f * GameSettings.Scale;
                    this.spriteBatch.DrawString(this.screenManager.Font, joinText, spritePosition, Microsoft.Xna.Framework.Color.White * System.Math.Max(0.2f, uiAlpha), 0.0F, new Microsoft.Xna.Framework.Vector2(0f, this.screenManager.Font.MeasureString(joinText).Y) * 0.5f, spriteScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0f);
                }
                this.spriteBatch.End();
            }
            this.screenManager.Draw(elapsedTime);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Intentionally left empty; joining is driven by the Start button scan in Update.
        /// </summary>
        private void localSession_GamerSignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e) {
        }

        /// <summary>
        /// On sign-out, the avatar slot for that pad clears its description but keeps the Avatar
        /// object, and the player leaves JoinedPlayers.
        /// </summary>
        private void localSession_GamerSignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e) {
            if (avatars[(int)e.Gamer.PlayerIndex] != null) {
                avatars[(int)e.Gamer.PlayerIndex].RemoveAvatarDescription();
            }
            GameSettings.JoinedPlayers.Remove(e.Gamer.PlayerIndex);
        }

        /// <summary>
        /// Adds a signed-in player to JoinedPlayers at once, then creates or reuses that pad's
        /// Avatar on a new thread and starts fetching its description. The Avatar is created and
        /// its content loaded only the first time a slot is used, so a player who rejoins reuses
        /// it.
        /// </summary>
        private void PlayerJoinedGame(Microsoft.Xna.Framework.PlayerIndex pi) {
            if (!GameSettings.IsPlayerSignedIn(pi)) return;
            GameSettings.JoinedPlayers.Add(pi);
            lock (this) {
                new System.Threading.Thread(() => {
                    if (avatars[(int)pi] == null) {
                        avatars[(int)pi] = new Avatar(pi);
                        avatars[(int)pi].LoadContent(Content);
                        // Loading avatar content can take a while, so the clock is reset to keep
                        // that time out of the next frame's elapsed time.
                        ResetElapsedTime();
                    }
                    avatars[(int)pi].BeginGetAvatarDescription(Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[pi]);
                }).Start();
            }
        }

        /// <summary>
        /// Maps 0..1 onto a hue ramp of roughly blue to red, red to green, then green to blue, in
        /// thirds. For example, 0.2 gives (0.6, 0, 0.4) and 0.5 gives (0.49, 0.51, 0). Values above
        /// 1 give black, because no band matches.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 GetColorFromFloat(float floatvalue) {
            Microsoft.Xna.Framework.Vector3 color = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
            if (floatvalue <= 0.33f) {
                color.Z = 1f - (floatvalue * 3f);
                color.X = floatvalue * 3f;
            }
            if (floatvalue <= 0.66f && floatvalue > 0.33f) {
                color.X = 1f - ((floatvalue - 0.33f) * 3f);
                color.Y = (floatvalue - 0.33f) * 3f;
            }
            if (floatvalue <= 1f && floatvalue > 0.66f) {
                color.Y = 1f - ((floatvalue - 0.66f) * 3f);
                color.Z = (floatvalue - 0.66f) * 3f;
            }
            return color;
        }

        /// <summary>
        /// Advances one fade colour by elapsedTime x fadeSpeed x speedMultiplier. The phase's
        /// channel rises to 1, and only once it passes 0.99 do the other two fall to 0; when they
        /// reach exactly 0, the phase moves to the next channel, wrapping from blue back to red.
        /// With fade speed 0, the step is 0 and the colour holds.
        /// </summary>
        public void UpdateFade(int fadeIndex, float elapsedTime, float fadeSpeed) {
            if ((this.fadeValue[fadeIndex] == 0)) {
                // Min and Max clamp the channels so they reach exactly 1 and 0, which the equality
                // test below needs in order to advance the phase.
                this.fadeColor[fadeIndex].X = System.Math.Min(1f, (this.fadeColor[fadeIndex].X + (((elapsedTime * fadeSpeed) * speedMultiplier))));
                if (this.fadeColor[fadeIndex].X > 0.99f) {
                    this.fadeColor[fadeIndex].Y = System.Math.Max(0f, (this.fadeColor[fadeIndex].Y - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                    this.fadeColor[fadeIndex].Z = System.Math.Max(0f, (this.fadeColor[fadeIndex].Z - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                }
                if (this.fadeColor[fadeIndex].X == 1f && this.fadeColor[fadeIndex].Y == 0f && this.fadeColor[fadeIndex].Z == 0f) {
                    this.fadeValue[fadeIndex] += 1;
                }
            } else if ((this.fadeValue[fadeIndex] == 1)) {
                this.fadeColor[fadeIndex].Y = System.Math.Min(1, (this.fadeColor[fadeIndex].Y + (((elapsedTime * fadeSpeed) * speedMultiplier))));
                if (this.fadeColor[fadeIndex].Y > 0.99f) {
                    this.fadeColor[fadeIndex].X = System.Math.Max(0f, (this.fadeColor[fadeIndex].X - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                    this.fadeColor[fadeIndex].Z = System.Math.Max(0f, (this.fadeColor[fadeIndex].Z - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                }
                if (this.fadeColor[fadeIndex].Y == 1f && this.fadeColor[fadeIndex].X == 0f && this.fadeColor[fadeIndex].Z == 0f) {
                    this.fadeValue[fadeIndex] += 1;
                }
            } else if ((this.fadeValue[fadeIndex] == 2)) {
                this.fadeColor[fadeIndex].Z = System.Math.Min(1, (this.fadeColor[fadeIndex].Z + (((elapsedTime * fadeSpeed) * speedMultiplier))));
                if (this.fadeColor[fadeIndex].Z > 0.99f) {
                    this.fadeColor[fadeIndex].Y = System.Math.Max(0f, (this.fadeColor[fadeIndex].Y - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                    this.fadeColor[fadeIndex].X = System.Math.Max(0f, (this.fadeColor[fadeIndex].X - (((elapsedTime * fadeSpeed) * speedMultiplier))));
                }
                if (this.fadeColor[fadeIndex].Z == 1f && this.fadeColor[fadeIndex].Y == 0f && this.fadeColor[fadeIndex].X == 0f) {
                    this.fadeValue[fadeIndex] = 0;
                }
            }
        }
    }
}
