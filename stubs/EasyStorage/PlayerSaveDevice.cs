// Replacement for EasyStorage's PlayerSaveDevice (a third-party XNA library that no registry
// serves), written from this game's calls. The one device is this machine's disk: a folder per
// container under the game's folder in the user's data folder (XDG_DATA_HOME, else
// ~/.local/share), or under the folder that AVATARPUNCH_SAVES names.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public class SaveDeviceEventArgs : EventArgs
    {
    }

    public class FileActionCompletedEventArgs : EventArgs
    {
    }

    public class PlayerSaveDevice : IGameComponent, IUpdateable
    {
        private bool dispositivoPedido;

        public PlayerSaveDevice(PlayerIndex player)
        {
        }

        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        // The disk never disconnects, and Enabled and UpdateOrder never change.
#pragma warning disable CS0067
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event SaveCompletedEventHandler SaveCompleted;
        public event EventHandler<EventArgs> DeviceSelected;
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;
#pragma warning restore CS0067

        public bool IsReady { get; private set; }

        /// <summary>
        /// Saves and loads finish before they return, so the device is never busy.
        /// </summary>
        public bool IsBusy
        {
            get { return false; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public static string Carpeta
        {
            get
            {
                string carpeta = Environment.GetEnvironmentVariable("AVATARPUNCH_SAVES");
                if (!string.IsNullOrEmpty(carpeta))
                    return carpeta;
                string datos = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(datos))
                    datos = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                return Path.Combine(datos, "AvatarPunch");
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// The disk is chosen on the next Update: DeviceSelected, or DeviceSelectorCanceled when
        /// its folder cannot be made.
        /// </summary>
        public void PromptForDevice()
        {
            dispositivoPedido = true;
        }

        public void Update(GameTime gameTime)
        {
            if (dispositivoPedido)
            {
                dispositivoPedido = false;
                try
                {
                    Directory.CreateDirectory(Carpeta);
                }
                catch (Exception)
                {
                    if (DeviceSelectorCanceled != null)
                        DeviceSelectorCanceled(this, new SaveDeviceEventArgs());
                    return;
                }
                IsReady = true;
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(Path.Combine(Carpeta, containerName, fileName));
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            Directory.CreateDirectory(Path.Combine(Carpeta, containerName));
            using (Stream stream = File.Create(Path.Combine(Carpeta, containerName, fileName)))
            {
                saveAction(stream);
            }
            if (SaveCompleted != null)
                SaveCompleted(this, new FileActionCompletedEventArgs());
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (Stream stream = File.OpenRead(Path.Combine(Carpeta, containerName, fileName)))
            {
                loadAction(stream);
            }
        }
    }

    public enum Language
    {
        English,
        Spanish,
        French,
        German,
        Italian,
        Japanese
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The languages of the device selector's prompts; the disk is picked without a prompt.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }
}
