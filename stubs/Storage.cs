// Stand-in for Microsoft.Xna.Framework.Storage (the Xbox 360 storage devices), which MonoGame does
// not have. A container is a real folder named after it under the user's local data folder
// ($XDG_DATA_HOME, else ~/.local/share), so saved files survive a restart. Every request
// completes at once and calls its callback.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// There is one device and no selector to show: it is chosen at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), displayName);
            Directory.CreateDirectory(folder);
            return Complete(new StorageContainer(folder), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        private static IAsyncResult Complete<T>(T value, AsyncCallback callback)
        {
            IAsyncResult result = Task.FromResult(value);
            if (callback != null)
                callback(result);
            return result;
        }
    }

    /// <summary>
    /// The files of one container, kept in its folder.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(this.folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(this.folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(this.folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(this.folder, file));
        }

        public void Dispose()
        {
        }
    }
}
