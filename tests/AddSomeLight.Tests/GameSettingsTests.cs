/*
 * Round-trips GameSettings through settings.asl. Each test saves the file, deletes it or writes it
 * by hand, then loads it as a fresh start does and checks the static settings. The tests share the
 * fixture's data folder and GameSettings' static fields, so each one sets the values it checks
 * before loading.
 */
using System.IO;
using Microsoft.Xna.Framework;
using MoodLight;
using Xunit;

namespace AddSomeLight.Tests
{
    /// <summary>
    /// Settings saved to settings.asl and loaded back, as the game does at exit and at start.
    /// </summary>
    [Collection("Game")]
    public class GameSettingsTests
    {
        private readonly GameFixture game;

        public GameSettingsTests(GameFixture game)
        {
            this.game = game;
        }

        private string SettingsFile
        {
            // The game's container is expected to be named GameTitle. StorageDevice makes that a
            // folder under XDG_DATA_HOME, which here is the fixture's data folder.
            get { return Path.Combine(this.game.DataFolder, GameSettings.GameTitle, "settings.asl"); }
        }

        /// <summary>
        /// A fresh start's load: a new component asked to load, then updated once.
        /// </summary>
        private GameSettings Load()
        {
            GameSettings settings = new GameSettings(this.game.Game);
            // Clearing InitialLoadComplete first lets the assert below prove that this single
            // Update finished the load.
            GameSettings.InitialLoadComplete = false;
            GameSettings.LoadRequested = true;
            settings.Update(new GameTime());
            Assert.True(GameSettings.InitialLoadComplete);
            return settings;
        }

        [Fact]
        public void SavedSettingsComeBackAtTheNextStart()
        {
            GameSettings settings = this.Load();
            // These values differ from the defaults, so the reload must have read them from the
            // file.
            GameSettings.CurrentMode = 7;
            GameSettings.FadeSpeeds[7] = 0.75f;
            GameSettings.ModeExtras[3] = 0.125f;
            GameSettings.UseSleepTimer = true;
            GameSettings.SleepTimerSeconds = 420;
            GameSettings.DisplayAvatar = true;

            settings.SaveNow();
            Assert.True(File.Exists(this.SettingsFile));
            this.Load();

            Assert.Equal(7, GameSettings.CurrentMode);
            Assert.Equal(0.75f, GameSettings.FadeSpeeds[7]);
            Assert.Equal(0.125f, GameSettings.ModeExtras[3]);
            Assert.True(GameSettings.UseSleepTimer);
            // 420 seconds comes back as 7min for the label and as 420 in Sleeptimer.
            Assert.Equal("7min", GameSettings.SleepTimerString);
            Assert.Equal(420f, GameSettings.Sleeptimer);
            Assert.True(GameSettings.DisplayAvatar);
        }

        [Fact]
        public void AMissingFileLeavesTheDefaults()
        {
            File.Delete(this.SettingsFile);
            // Non-default values are set first, to show that a load with no file puts the defaults
            // back rather than leaving these alone.
            GameSettings.CurrentMode = 5;
            GameSettings.FadeSpeeds[0] = 0.9f;
            GameSettings.DisplayAvatar = true;

            this.Load();

            Assert.Equal(0, GameSettings.CurrentMode);
            Assert.Equal(0.25f, GameSettings.FadeSpeeds[0]);
            Assert.Equal(0.5f, GameSettings.ModeExtras[0]);
            Assert.Equal(600, GameSettings.SleepTimerSeconds);
            Assert.False(GameSettings.DisplayAvatar);
        }

        [Fact]
        public void AShortOrBrokenFileKeepsWhatWasReadBeforeIt()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.SettingsFile));
            // The file holds two mode extras and twelve fade speeds. The test expects the extras
            // to be taken one by one, so the third stays 0.5, and FadeSpeeds[0] to stay at its
            // default of 0.25.
            File.WriteAllText(this.SettingsFile, "<root><saveFileVersion>1</saveFileVersion><currentMode>3</currentMode>" +
                "<modeExtras>0.1 0.2</modeExtras><fadeSpeeds>1 1 1 1 1 1 1 1 1 1 1 1</fadeSpeeds></root>");
            this.Load();
            Assert.Equal(3, GameSettings.CurrentMode);
            Assert.Equal(new[] { 0.1f, 0.2f, 0.5f }, GameSettings.ModeExtras[0..3]);
            Assert.Equal(0.25f, GameSettings.FadeSpeeds[0]);

            // The file stops inside currentMode, yet the load still finishes. CurrentMode, which
            // was 3 after the last load, is back to 0, so the defaults are set before the file is
            // read.
            File.WriteAllText(this.SettingsFile, "<root><saveFileVersion>1</saveFileVersion><currentMode>");
            this.Load();
            Assert.Equal(0, GameSettings.CurrentMode);
        }
    }
}
