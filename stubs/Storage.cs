// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Storage (the Xbox storage device and its containers),
// which no registry serves. It is a device, not a rebuilt service: each container is a folder under the save
// folder given by the DARKANDLIGHT_SAVE_DIR environment variable (default:
// Environment.SpecialFolder.LocalApplicationData + "/DarkAndLight"), and its files are plain files there.
// The device selector has no UI and completes at once.

using System;
using System.IO;
using System.Threading.Tasks;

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
    internal static class StorageOperation
    {
        /// <summary>Runs the work at once; a failure is thrown by the End call, as the device would.</summary>
        internal static IAsyncResult Complete<T>(Func<T> work, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>(state);
            try
            {
                source.SetResult(work());
            }
            catch (Exception e)
            {
                source.SetException(e);
            }
            if (callback != null)
                callback(source.Task);
            return source.Task;
        }

        internal static T End<T>(IAsyncResult result)
        {
            return ((Task<T>)result).GetAwaiter().GetResult();
        }
    }

    /// <summary>The storage device: the save folder on this machine.</summary>
    public sealed class StorageDevice
    {
        readonly string root;

        StorageDevice(string root)
        {
            this.root = root;
        }

        /// <summary>Chooses the device for a player. There is one device and no UI: completes at once.</summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return StorageOperation.Complete(() =>
            {
                string dir = StorageSettings.SaveDirectory;
                Directory.CreateDirectory(dir);
                return new StorageDevice(dir);
            }, callback, state);
        }

        /// <summary>Returns the device chosen by BeginShowSelector.</summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return StorageOperation.End<StorageDevice>(result);
        }

        /// <summary>Opens (creating it if needed) the container folder named displayName. Completes at once and runs the callback.</summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return StorageOperation.Complete(() =>
            {
                string dir = Path.Combine(root, displayName);
                Directory.CreateDirectory(dir);
                return new StorageContainer(dir);
            }, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return StorageOperation.End<StorageContainer>(result);
        }
    }

    /// <summary>A container: one folder under the save folder.</summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string directory;

        internal StorageContainer(string directory)
        {
            this.directory = directory;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(directory, file));
        }

        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess)
        {
            return new FileStream(Path.Combine(directory, file), fileMode, fileAccess, FileShare.Read);
        }

        /// <summary>Creates (or truncates) a file and opens it for reading and writing.</summary>
        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create, FileAccess.ReadWrite);
        }

        /// <summary>Nothing to release: each file is closed by its own stream.</summary>
        public void Dispose()
        {
        }
    }
}
