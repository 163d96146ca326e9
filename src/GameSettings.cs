/*
 * Holds the game's shared settings and runtime flags as static fields, and as a game component
 * loads and saves the persisted ones to a storage container as a small XML file. Other code
 * requests work by setting LoadRequested or SaveRequested; Update then shows the storage device
 * selector once, and later opens the container asynchronously with LoadSettings or SaveSettings as
 * the callback. GetDevice is the selector's callback: it keeps the chosen device and starts the
 * first load, or applies defaults when no device was chosen. SaveNow saves at once by blocking on
 * the container open, and leaves a request for Update when another open is still pending.
 * LoadSettings and SaveSettings must read and write the same elements in the same order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace MoodLight
{
    public class GameSettings : GameComponent
    {
        /// <summary>
        /// Half the stored resolution, computed on each read; for example 1280x720 gives (640,
        /// 360).
        /// </summary>
        public static Vector2 ScreenCenter
        {
            get { return new Vector2(GameSettings.ScreenResolution.X * 0.5f, GameSettings.ScreenResolution.Y * 0.5f); }
        }
        public const int NrOfAvatars = 4;
        /// <summary>
        /// Shared generator seeded from the current second of the clock, so its seed is one of 60
        /// values.
        /// </summary>
        public static Random Random = new Random(DateTime.Now.Second);
        public static MoodEnum[] NotInTrialMode = new MoodEnum[] { MoodEnum.SplitFade, MoodEnum.Hearts, MoodEnum.Strobo, MoodEnum.DigitalClock, MoodEnum.Bubbles1 };
        public static float Scale = 1f;

        public static Point ScreenResolution;
        public static bool HasFocus = true;
        public static bool RunLoop = true;
        public static bool GameStarted = false;
        public static float Sleeptimer;
        public static string SleepTimerString = "0";

        /// <summary>
        /// Players whose input the per-player InputState queries look at; while it is empty, those
        /// queries report no presses or releases.
        /// </summary>
        public static List<PlayerIndex> JoinedPlayers = new List<PlayerIndex>();

        public static bool IsTrial = false;
        public static AnimationType[] CurrentAvatarAnimation = new AnimationType[NrOfAvatars];
        
        /// <summary>
        /// Scans every signed-in gamer and returns true on the first whose PlayerIndex matches.
        /// </summary>
        public static bool IsPlayerSignedIn(PlayerIndex player)
        {
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == player)
                    return true;
            }
            return false;
        }

        public static string GameTitle = "AddSomeLight";

        /// <summary>
        /// IsTrial is set from the Guide once, when the component is built, and is not rechecked by
        /// this class afterwards.
        /// </summary>
        public GameSettings(Game g)
            : base(g)
        {
            if (Guide.IsTrialMode)
                IsTrial = true;
        }

        #region Serialization
        /// <summary>
        /// Async handle of the device selector; once it is non-null, Update does not show the
        /// selector again.
        /// </summary>
        private IAsyncResult result;
        /// <summary>
        /// Handle of the most recent container open; a new load or save starts only when it is null
        /// or completed, so two opens never overlap.
        /// </summary>
        private IAsyncResult resultSaveLoad;
        private StorageDevice storageDevice;
        /// <summary>
        /// Set by other code to ask Update for a save; SaveNow sets it when it must defer and
        /// clears it when it saves.
        /// </summary>
        public static bool SaveRequested = false;
        public static bool LoadRequested = false;
        /// <summary>
        /// Set by LoadSettings before it reads any file, so from then on a LoadRequested goes
        /// straight to a container open instead of the selector.
        /// </summary>
        public static bool InitialLoadComplete = false;
        
        public static int SaveFileVersion;

        public static int CurrentMode = 0;
        public static bool UseSleepTimer;
        private static int sleepTimerSeconds = 0;

        public static float[] ModeExtras;
        public static float[] FadeSpeeds;
        public static bool DisplayAvatar;

        /// <summary>
        /// The text is rebuilt only when the value changes: more than 360 seconds shows whole
        /// minutes (600 gives "10min", 361 gives "6min"), anything else shows seconds (300 gives
        /// "300sec").
        /// </summary>
        public static int SleepTimerSeconds
        {
            get { return sleepTimerSeconds; }
            set
            {
                if (sleepTimerSeconds != value)
                {
                    sleepTimerSeconds = value;
                    if (sleepTimerSeconds > 60 * 6)
                        SleepTimerString = (sleepTimerSeconds / 60).ToString() + "min";
                    else
                        SleepTimerString = sleepTimerSeconds.ToString() + "sec";
                }
            }
        }

        /// <summary>
        /// Container-open callback, also called with null when no device was chosen; it first
        /// resets every setting to its default and then overwrites the defaults with the values
        /// from settings.asl when a connected device holds that file.
        /// </summary>
        private void LoadSettings(IAsyncResult result)
        {
            if (result != null && !result.IsCompleted)
                return;

            // These defaults stay in force when there is no device, no file, or a read error
            // before the matching element.
            SaveFileVersion = 1;

            CurrentMode = 0;
            UseSleepTimer = false;
            SleepTimerSeconds = 60 * 10;
            DisplayAvatar = false;

            // Both arrays must already be allocated with at least enumLength slots before the
            // first load.
            for (int i = 0; i < (int)MoodEnum.enumLength; i++)
                FadeSpeeds[i] = 0.25f;

            for (int i = 0; i < (int)MoodEnum.enumLength; i++)
                ModeExtras[i] = 0.5f;

            InitialLoadComplete = true;

            if (storageDevice != null && storageDevice.IsConnected)
            {
                // Completes the open started with BeginOpenContainer; result must be the handle
                // from that call.
                StorageContainer container = storageDevice.EndOpenContainer(result);

                string file = "settings.asl";
                // A missing file leaves the defaults in place, but the early return also skips
                // copying SleepTimerSeconds into Sleeptimer.
                if (!container.FileExists(file))
                {
                    container.Dispose();
                    return;
                }

                // Read the data from the file
                System.IO.Stream stream = container.OpenFile(file, System.IO.FileMode.Open);

                // An exception from reading, such as malformed XML or an element out of order, is
                // swallowed: fields read before it keep the file's values, later ones keep their
                // defaults, and the stream and container are still closed.
                try
                {
                    XmlReader reader = XmlReader.Create(stream);

                    // Elements are read strictly in sequence, so their order must match what
                    // SaveSettings writes.
                    reader.ReadStartElement();
                    reader.ReadStartElement("saveFileVersion");
                    SaveFileVersion = reader.ReadContentAsInt();
                    reader.ReadEndElement();
                    reader.ReadStartElement("currentMode");
                    CurrentMode = reader.ReadContentAsInt();
                    reader.ReadEndElement();
                    reader.ReadStartElement("modeExtras");
                    // The element's text is parsed as a float array; only the first enumLength
                    // values are copied, and a shorter list throws inside the try.
                    float[] tmpValues = (float[])reader.ReadContentAs(typeof(float[]), null);
                    for(int i=0;i<(int)MoodEnum.enumLength;i++)
                        ModeExtras[i] = tmpValues[i];
                    reader.ReadEndElement();
                    reader.ReadStartElement("fadeSpeeds");
                    tmpValues = (float[])reader.ReadContentAs(typeof(float[]), null);
                    for (int i = 0; i < (int)MoodEnum.enumLength; i++)
                        FadeSpeeds[i] = tmpValues[i];
                    reader.ReadEndElement();
                    reader.ReadStartElement("useSleepTimer");
                    UseSleepTimer = reader.ReadContentAsBoolean();
                    reader.ReadEndElement();
                    reader.ReadStartElement("sleepTimerSeconds");
                    SleepTimerSeconds = reader.ReadContentAsInt();
                    reader.ReadEndElement();
                    reader.ReadStartElement("displayAvatar");
                    DisplayAvatar = reader.ReadContentAsBoolean();
                    reader.ReadEndElement();
                    reader.ReadEndElement();

                    reader.Close();
                }
                catch
                {
                }

                // Close the file
                stream.Close();

                // Dispose the container
                container.Dispose();
            }

            // Starts the running countdown from the loaded or default length in seconds.
            GameSettings.Sleeptimer = GameSettings.SleepTimerSeconds;

        }

        public void SaveNow()
        {
            SaveNow(false);
        }
        /// <summary>
        /// Only starts an open when no earlier open is pending and blocks until the file is
        /// written; otherwise it sets SaveRequested so that Update saves later.
        /// </summary>
        public void SaveNow(bool isTombstoning)
        {
            if (resultSaveLoad == null || resultSaveLoad.IsCompleted)
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    // No callback is passed; SaveSettings is called right away with saveNow true,
                    // so it waits on this handle itself.
                    IAsyncResult sResult = storageDevice.BeginOpenContainer(GameSettings.GameTitle, null, null);
                    SaveSettings(sResult, true);

                }
                // Cleared even when no connected device exists, so the request is dropped rather
                // than retried.
                GameSettings.SaveRequested = false;
            }
            else
                GameSettings.SaveRequested = true;
        }

        /// <summary>
        /// Container-open callback used by Update for deferred saves; it runs only after the open
        /// has completed.
        /// </summary>
        private void SaveSettings(IAsyncResult result)
        {
            SaveSettings(result, false, false);
        }
        private void SaveSettings(IAsyncResult result, bool saveNow)
        {
            SaveSettings(result, saveNow, false);
        }
        /// <summary>
        /// Replaces settings.asl with the current values; with saveNow set it first blocks until
        /// the container open finishes.
        /// </summary>
        private void SaveSettings(IAsyncResult result, bool saveNow, bool isTombstoning)
        {
            if (saveNow && result != null)
            {
                // Blocking here makes the IsCompleted check below pass, so the synchronous save
                // always proceeds to write.
                result.AsyncWaitHandle.WaitOne();
            }


            // The non-blocking path returns when the open has not finished yet.
            if (result != null && !result.IsCompleted)
                return;

            if (storageDevice != null && storageDevice.IsConnected)
            {
                StorageContainer container = storageDevice.EndOpenContainer(result);

                // The wait handle is closed only on the blocking path, after EndOpenContainer no
                // longer needs it.
                if (saveNow)
                    result.AsyncWaitHandle.Close();
                string file = "settings.asl";

                // Delete the previously saved file, if it exists
                if (container.FileExists(file))
                    container.DeleteFile(file);

                // Create the new file
                System.IO.Stream stream = container.CreateFile(file);

                // Convert the object to XML data and put it in the stream
                XmlWriter writer = XmlWriter.Create(stream);

                // Writes a root element holding seven child elements in the order LoadSettings
                // reads them.
                writer.WriteStartElement("root");
                writer.WriteStartElement("saveFileVersion");
                writer.WriteValue(SaveFileVersion);
                writer.WriteEndElement();
                writer.WriteStartElement("currentMode");
                writer.WriteValue(GameSettings.CurrentMode);
                writer.WriteEndElement();
                writer.WriteStartElement("modeExtras");
                // The whole array is written as one text value that LoadSettings parses back with
                // ReadContentAs into a float array.
                writer.WriteValue(GameSettings.ModeExtras);
                writer.WriteEndElement();
                writer.WriteStartElement("fadeSpeeds");
                writer.WriteValue(GameSettings.FadeSpeeds);
                writer.WriteEndElement();
                writer.WriteStartElement("useSleepTimer");
                writer.WriteValue(GameSettings.UseSleepTimer);
                writer.WriteEndElement();
                writer.WriteStartElement("sleepTimerSeconds");
                writer.WriteValue(sleepTimerSeconds);
                writer.WriteEndElement();
                writer.WriteStartElement("displayAvatar");
                writer.WriteValue(GameSettings.DisplayAvatar);
                writer.WriteEndElement();
                writer.WriteEndElement();
                
                writer.Close();
                
                // Close the file
                stream.Close();

                // Dispose the container, to commit changes
                container.Dispose();
            }
        }

        /// <summary>
        /// Selector callback: an incomplete handle is ignored; otherwise the chosen device is kept
        /// and the first load begins.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            if (result != null && !result.IsCompleted)
                return;

            storageDevice = StorageDevice.EndShowSelector(result);

            if (storageDevice != null)
            {
                // Starts the load only when no other container open is pending; otherwise no load
                // is started from here.
                if (resultSaveLoad == null || resultSaveLoad.IsCompleted)
                    resultSaveLoad = storageDevice.BeginOpenContainer(GameSettings.GameTitle, LoadSettings, null);
            }
            else
            {
                // No device was chosen, so LoadSettings applies the defaults without reading a
                // file.
                LoadSettings(null);
            }
        }


        /// <summary>
        /// Each frame it turns pending load or save flags into at most one asynchronous action, and
        /// leaves a flag set while its action cannot start yet.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (GameSettings.LoadRequested || GameSettings.SaveRequested)
            {
                // The first load goes through the device selector; after InitialLoadComplete,
                // loads reopen the container on the device already chosen.
                if (GameSettings.LoadRequested && !GameSettings.InitialLoadComplete)
                {
                    // While the Guide is visible the request stays set and is retried on a later
                    // frame.
                    if (!Guide.IsVisible)
                    {
                        if (storageDevice == null || !storageDevice.IsConnected)
                        {
                            if (result == null)
                            {
                                storageDevice = null;
                                // The device is forgotten so that the selector's choice replaces
                                // it.
                                result = StorageDevice.BeginShowSelector(GetDevice, null);
                            }
                        }
                        // Cleared even when the selector was started on an earlier frame;
                        // GetDevice then starts the load itself.
                        GameSettings.LoadRequested = false;
                    }
                }
                else if(storageDevice != null && storageDevice.IsConnected && result.IsCompleted)
                {
                    if (resultSaveLoad == null || resultSaveLoad.IsCompleted)
                    {
                        // When both flags are set, the load runs first and the save waits for a
                        // later frame.
                        if (GameSettings.LoadRequested)
                        {
                            resultSaveLoad = storageDevice.BeginOpenContainer(GameSettings.GameTitle, LoadSettings, null);
                            GameSettings.LoadRequested = false;
                        }                        
                        else if (GameSettings.SaveRequested)
                        {
                            resultSaveLoad = storageDevice.BeginOpenContainer(GameSettings.GameTitle, SaveSettings, null);
                            GameSettings.SaveRequested = false;
                        }
                    }
                }
            }
        }


        #endregion
    }
}
