using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MoodLight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AddSomeLight.Tests
{
    /// <summary>
    /// One real game for all tests (MonoGame runs one game per process), stepped frame by frame
    /// as its own run loop would: SDL's events are pumped, the game ticks, then the work that other
    /// threads queued for this one (such as loading a texture) runs. Keys are pressed
    /// through the key list that MonoGame's keyboard reads.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly object platform;
        private readonly MethodInfo pumpEvents;
        private readonly MethodInfo runQueuedWork;
        private readonly List<Keys> keys;

        public GameFixture()
        {
            this.DataFolder = Path.Combine(Path.GetTempPath(), "AddSomeLight.Tests." + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.DataFolder);
            this.Game = new AddSomeLightGame();
            this.platform = typeof(Game).GetField("Platform", Private).GetValue(this.Game);
            this.pumpEvents = this.platform.GetType().GetMethod("SdlRunLoop", Private);
            this.runQueuedWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
            this.keys = (List<Keys>)this.platform.GetType().GetField("_keys", Private).GetValue(this.platform);
            this.Game.RunOneFrame();
            this.ScreensAtStart = this.Screens;
            this.JoinedAtStart = GameSettings.JoinedPlayers.Count;
        }

        public AddSomeLightGame Game { get; private set; }
        public string DataFolder { get; private set; }
        public GameScreen[] ScreensAtStart { get; private set; }
        public int JoinedAtStart { get; private set; }

        public ScreenManager ScreenManager
        {
            get { return (ScreenManager)typeof(AddSomeLightGame).GetField("screenManager", Private).GetValue(this.Game); }
        }

        public GameScreen[] Screens
        {
            get { return this.ScreenManager.GetScreens(); }
        }

        public GameScreen Top
        {
            get { GameScreen[] screens = this.Screens; return screens[screens.Length - 1]; }
        }

        public T Field<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Private).GetValue(owner);
        }

        public void Frame()
        {
            this.pumpEvents.Invoke(this.platform, null);
            this.Game.Tick();
            this.runQueuedWork.Invoke(null, null);
        }

        public void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                this.Frame();
            Assert.True(condition(), "the game did not get there in 600 frames");
        }

        /// <summary>
        /// Presses and releases a key, one frame each.
        /// </summary>
        public void Press(Keys key)
        {
            this.keys.Add(key);
            this.Frame();
            this.keys.Remove(key);
            this.Frame();
        }

        /// <summary>
        /// Runs until the top screen takes input: active and fully on.
        /// </summary>
        public void WaitForInput()
        {
            this.RunUntil(() => this.Top.ScreenState == ScreenState.Active && this.Top.TransitionPosition == 0f);
        }

        /// <summary>
        /// Joins player One through the stand-in pad's Start button, as holding Enter does.
        /// </summary>
        public void JoinPlayerOne()
        {
            if (GameSettings.JoinedPlayers.Contains(PlayerIndex.One))
                return;
            Microsoft.Xna.Framework.GamerServices.VirtualController.SetStart(true);
            this.RunUntil(() => GameSettings.JoinedPlayers.Contains(PlayerIndex.One));
        }

        /// <summary>
        /// Player One joined, with only an active main menu on the screen stack.
        /// </summary>
        public void ShowMainMenu()
        {
            this.JoinPlayerOne();
            foreach (GameScreen screen in this.Screens)
                this.ScreenManager.RemoveScreen(screen);
            this.ScreenManager.AddScreen(new MainMenuScreen("", false));
            this.WaitForInput();
        }

        public void Dispose()
        {
            this.Game.Dispose();
            if (Directory.Exists(this.DataFolder))
                Directory.Delete(this.DataFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
