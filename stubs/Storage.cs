// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Storage (the Xbox storage device and its containers),
// which no registry serves. It is a device, not a rebuilt service: each container is a folder under the save
// folder given by the DARKANDLIGHT_SAVE_DIR environment variable (default:
// Environment.SpecialFolder.LocalApplicationData + "/DarkAndLight"), and its files are plain files there.
// The device selector has no UI and completes at once.

using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>Settings read from the environment.</summary>
    internal static class StorageSettings
    {
        internal const string SaveDirVariable = "DARKANDLIGHT_SAVE_DIR";

        internal static string SaveDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(SaveDirVariable);
                if (string.IsNullOrWhiteSpace(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                                 Environment.SpecialFolderOption.DoNotVerify),
                                       "DarkAndLight");
                return Path.GetFullPath(dir);
            }
        }
    }

    /// <summary>An operation that completed when it was begun; its callback has already run.</summary>
    internal sealed class CompletedStorageResult : IAsyncResult
    {
        readonly ManualResetEvent waitHandle = new ManualResetEvent(true);

        internal CompletedStorageResult(object owner, object state, object value, Exception error)
        {
            Owner = owner;
            AsyncState = state;
            Value = value;
            Error = error;
        }

        internal object Owner { get; private set; }
        internal object Value { get; private set; }
        internal Exception Error { get; private set; }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return waitHandle; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        internal static IAsyncResult Complete(object owner, object value, Exception error,
                                              AsyncCallback callback, object state)
        {
            CompletedStorageResult result = new CompletedStorageResult(owner, state, value, error);
            if (callback != null)
                callback(result);
            return result;
        }

        internal static T End<T>(object owner, IAsyncResult asyncResult) where T : class
        {
            if (asyncResult == null)
                throw new ArgumentNullException("asyncResult");
            CompletedStorageResult result = asyncResult as CompletedStorageResult;
            if (result == null || (owner != null && !ReferenceEquals(result.Owner, owner)))
                throw new ArgumentException("This IAsyncResult was not returned by the matching Begin call.", "asyncResult");
            if (result.Error != null)
                throw result.Error;
            return (T)result.Value;
        }
    }

    /// <summary>The storage device: the save folder on this machine.</summary>
    public sealed class StorageDevice
    {
        readonly string root;

        internal StorageDevice(string root)
        {
            this.root = root;
        }

        /// <summary>The folder holding this device's containers (not part of XNA; for logs and tests).</summary>
        internal string RootDirectory
        {
            get { return root; }
        }

        /// <summary>Chooses the device for a player. There is one device and no UI: completes at once.</summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageDevice device = null;
            Exception error = null;
            try
            {
                string dir = StorageSettings.SaveDirectory;
                Directory.CreateDirectory(dir);
                device = new StorageDevice(dir);
            }
            catch (Exception e)
            {
                error = e;
            }
            return CompletedStorageResult.Complete(typeof(StorageDevice), device, error, callback, state);
        }

        /// <summary>Returns the device chosen by BeginShowSelector.</summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return CompletedStorageResult.End<StorageDevice>(typeof(StorageDevice), result);
        }

        /// <summary>Opens (creating it if needed) the container folder named displayName. Completes at once and runs the callback.</summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            StorageContainer container = null;
            Exception error = null;
            try
            {
                if (string.IsNullOrEmpty(displayName))
                    throw new ArgumentNullException("displayName");
                if (displayName == "." || displayName == ".." ||
                    displayName.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0)
                    throw new ArgumentException("The container name must be a plain name.", "displayName");
                string dir = Path.Combine(root, displayName);
                Directory.CreateDirectory(dir);
                container = new StorageContainer(displayName, dir);
            }
            catch (Exception e)
            {
                error = e;
            }
            return CompletedStorageResult.Complete(this, container, error, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return CompletedStorageResult.End<StorageContainer>(this, result);
        }
    }

    /// <summary>A container: one folder under the save folder.</summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string displayName;
        readonly string directory;
        bool isDisposed;

        internal StorageContainer(string displayName, string directory)
        {
            this.displayName = displayName;
            this.directory = Path.GetFullPath(directory);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Resolve(file));
        }

        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess)
        {
            string path = Resolve(file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, fileMode, fileAccess, FileShare.Read);
        }

        /// <summary>Creates (or truncates) a file and opens it for reading and writing.</summary>
        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create, FileAccess.ReadWrite);
        }

        public void Dispose()
        {
            isDisposed = true;
        }

        /// <summary>Maps a container-relative file name to a path inside the container folder.</summary>
        string Resolve(string file)
        {
            if (isDisposed)
                throw new ObjectDisposedException("StorageContainer", "The container " + displayName + " was disposed.");
            if (string.IsNullOrEmpty(file))
                throw new ArgumentNullException("file");
            if (Path.IsPathRooted(file))
                throw new ArgumentException("The file name must be relative to the container.", "file");
            string path = Path.GetFullPath(Path.Combine(directory, file));
            string prefix = directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
            if (!path.StartsWith(prefix, StringComparison.Ordinal))
                throw new ArgumentException("The file name must stay inside the container.", "file");
            return path;
        }
    }
}
