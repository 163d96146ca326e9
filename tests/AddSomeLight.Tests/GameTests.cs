/*
 * Plays the game shared through GameFixture with key presses and frames, then checks screens,
 * settings and private fields read by reflection. The tests share one game and GameSettings'
 * static state and may run in any order, so each first rebuilds what it needs, mostly through
 * ShowMainMenu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MoodLight;
using Xunit;

namespace AddSomeLight.Tests
{
    /// <summary>
    /// The game's jobs, played through the real game as a joined player One would.
    /// </summary>
    [Collection("Game")]
    public class GameTests
    {
        private readonly GameFixture game;

        public GameTests(GameFixture game)
        {
            this.game = game;
            // xUnit makes a new instance for each test, so this runs before every one. Choosing
            // the main menu's last entry clears RunLoop.
            GameSettings.RunLoop = true;
        }

        private int SelectedEntry
        {
            get { return this.game.Field<int>(this.game.Top, "selectedEntry"); }
        }

        [Fact]
        public void StartShowsTheMainMenuBehindTheOverlayWithNobodyJoined()
        {
            Assert.IsType<MainMenuScreen>(Assert.Single(this.game.ScreensAtStart));
            Assert.Equal(0, this.game.JoinedAtStart);
            Assert.Equal(new Point(1920, 1080), GameSettings.ScreenResolution);
        }

        [Fact]
        public void StartOnPadOneSignsAProfileInAndJoinsPlayerOne()
        {
            // ToArray copies the list first, since SignOut removes the gamer from the collection
            // the loop would be walking.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers.ToArray())
                gamer.SignOut();
            // JoinedPlayers empties as soon as the profiles sign out, with no frame run.
            Assert.Empty(GameSettings.JoinedPlayers);

            this.game.ShowMainMenu();

            // ShowSignIn takes the lowest free player index, which is One once nobody is signed
            // in.
            Assert.Equal(PlayerIndex.One, Assert.Single(Gamer.SignedInGamers).PlayerIndex);
            Assert.Equal(new[] { PlayerIndex.One }, GameSettings.JoinedPlayers);
            Assert.False(this.game.Field<InputState>(this.game.ScreenManager, "input").GamePadWasConnected[(int)PlayerIndex.One]);
            // Once One is signed in, VirtualController.Update lets Start go, and the keyboard
            // steers the menu.
            this.game.Press(Keys.Down);
            Assert.Equal(1, this.SelectedEntry);
        }

        [Fact]
        public void MainMenuWrapsAndOpensItsScreens()
        {
            this.game.ShowMainMenu();
            // Up from entry 0 wraps to 2 and Down wraps back to 0, so the menu has three entries.
            this.game.Press(Keys.Up);
            Assert.Equal(2, this.SelectedEntry);
            this.game.Press(Keys.Down);
            Assert.Equal(0, this.SelectedEntry);
            this.game.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(Assert.Single(this.game.Screens));

            // Entry 0 opens the mood picker, entry 1 the options menu, and entry 2 clears RunLoop.
            this.game.Press(Keys.Enter);
            Assert.IsType<LightOptionsScreen>(this.game.Top);

            this.game.ShowMainMenu();
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Enter);
            Assert.IsType<OptionsMenuScreen>(this.game.Top);

            this.game.ShowMainMenu();
            this.game.Press(Keys.Up);
            this.game.Press(Keys.Enter);
            Assert.False(GameSettings.RunLoop);
        }

        [Fact]
        public void AvatarOptionsToggleAvatarsAndGoBack()
        {
            this.game.ShowMainMenu();
            GameSettings.DisplayAvatar = false;
            this.game.Press(Keys.Down);
            this.game.Press(Keys.Enter);
            // The options screen must be active and fully on before it reads the Enter.
            this.game.WaitForInput();

            this.game.Press(Keys.Enter);
            Assert.True(GameSettings.DisplayAvatar);
            Assert.Equal("TURN OFF", this.game.Field<MenuEntry>(this.game.Top, "avatarOnOff").Text);

            this.game.Press(Keys.Escape);
            Assert.True(this.game.Top.IsExiting);
        }

        [Fact]
        public void MoodPickerScrollsPicksAndLocksTrialMoods()
        {
            GameSettings.CurrentMode = 0;
            this.game.ShowMainMenu();
            this.game.Press(Keys.Enter);
            this.game.WaitForInput();
            GameScreen picker = this.game.Top;

            for (int i = 0; i < 6; i++)
                this.game.Press(Keys.Down);
            Assert.Equal(6, this.game.Field<int>(picker, "selectedMood"));
            Assert.Equal(1, this.game.Field<int>(picker, "scrollStartIndex"));

            this.game.Press(Keys.Up);
            this.game.Press(Keys.Up);
            this.game.Press(Keys.Up);
            // Guide always reports trial mode, and the test expects mood 3 to be locked: A opens
            // TrialScreen and CurrentMode stays 0.
            this.game.Press(Keys.A);
            Assert.IsType<TrialScreen>(this.game.Top);
            Assert.Equal(0, GameSettings.CurrentMode);

            // With the trial screen removed, the picker, still on mood 3, takes input again. Mood
            // 4 is then picked and the picker closes.
            this.game.ScreenManager.RemoveScreen(this.game.Top);
            this.game.Press(Keys.Down);
            this.game.Press(Keys.A);
            Assert.Equal((int)MoodEnum.ColorMix, GameSettings.CurrentMode);
            Assert.True(picker.IsExiting);
        }

        [Fact]
        public void MoodPickerClosesAndGoesBackToTheMainMenu()
        {
            this.game.ShowMainMenu();
            this.game.Press(Keys.Enter);
            this.game.WaitForInput();
            this.game.Press(Keys.B);
            Assert.True(this.game.Top.IsExiting);

            this.game.ShowMainMenu();
            this.game.Press(Keys.Enter);
            this.game.WaitForInput();
            this.game.Press(Keys.X);
            Assert.IsType<MainMenuScreen>(this.game.Screens[0]);
            Assert.True(this.game.Top.IsExiting);
        }

        [Fact]
        public void EveryMoodDrawsAndTakesItsKeys()
        {
            this.game.ShowMainMenu();
            // This leaves the screen stack empty, so each mood runs with no menu over it.
            this.game.ScreenManager.RemoveScreen(this.game.Top);
            GameSettings.DisplayAvatar = true;
            // Setting CurrentMode alone switches moods. The game loads the new one, as its private
            // screenLoaded and loadedMode fields show, and one more frame draws it with the avatar
            // on.
            for (int mood = 0; mood < (int)MoodEnum.enumLength; mood++)
            {
                GameSettings.CurrentMode = mood;
                this.WaitForMood(mood);
                this.game.Frame();
            }

            // Space after the last mood brings back mood 0.
            this.game.Press(Keys.Space);
            this.WaitForMood(0);

            float speed = GameSettings.FadeSpeeds[0];
            this.game.Press(Keys.Right);
            Assert.True(GameSettings.FadeSpeeds[0] > speed);
            float extra = GameSettings.ModeExtras[0];
            // Up raises the mode extra, and the test expects it to leave the fade speed at 0.
            this.game.Press(Keys.Up);
            Assert.True(GameSettings.ModeExtras[0] > extra);
            Assert.Equal(0f, GameSettings.FadeSpeeds[0]);

            // Escape leaves the mood for the picker, which is then the only screen.
            this.game.Press(Keys.Escape);
            Assert.IsType<LightOptionsScreen>(Assert.Single(this.game.Screens));
        }

        [Fact]
        public void TrialScreenSaysLiveIsNeededAndCloses()
        {
            this.game.ShowMainMenu();
            this.game.Press(Keys.Y);
            Assert.IsType<TrialScreen>(this.game.Top);
            this.game.WaitForInput();

            // No profile is ever signed in to Xbox LIVE, and Enter here is expected to bring up
            // the message saying so.
            this.game.Press(Keys.Enter);
            MessageBoxScreen box = Assert.IsType<MessageBoxScreen>(this.game.Top);
            Assert.Equal("You need to be signed in\n to Xbox LIVE to continue.", this.game.Field<string>(box, "message"));
            this.game.WaitForInput();
            this.game.Press(Keys.Escape);
            Assert.True(box.IsExiting);

            // The box needs frames to leave, so the test waits until TrialScreen is back on top.
            this.game.RunUntil(() => this.game.Top is TrialScreen);
            this.game.Press(Keys.Escape);
            Assert.True(this.game.Top.IsExiting);
        }

        [Fact]
        public void SigningOutLeavesTheGame()
        {
            this.game.ShowMainMenu();

            Gamer.SignedInGamers[PlayerIndex.One].SignOut();

            Assert.DoesNotContain(PlayerIndex.One, GameSettings.JoinedPlayers);
            // One more frame checks that the game keeps running with nobody joined.
            this.game.Frame();
        }

        /// <summary>
        /// Runs frames until the game has loaded the given mood, failing after 600.
        /// </summary>
        private void WaitForMood(int mood)
        {
            this.game.RunUntil(() => this.game.Field<bool>(this.game.Game, "screenLoaded") && this.game.Field<int>(this.game.Game, "loadedMode") == mood);
        }
    }
}
