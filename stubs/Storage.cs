/*
 * Stands in for Microsoft.Xna.Framework.Storage, the Xbox host's storage devices, which MonoGame
 * does not have. The one device is the user's local application data folder ($XDG_DATA_HOME, else
 * ~/.local/share, on Linux), which Guide.BeginShowStorageDeviceSelector gives; each container is
 * a folder under it, made when it is opened.
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        string folder;

        internal StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(folder, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// Nothing to release: the files are written straight to the folder.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
