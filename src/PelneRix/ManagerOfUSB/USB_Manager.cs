using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace PelneRix.ManagerOfUSB
{
    /// <summary>
    /// Follows the removable drives: looks at the drives every second and raises DeviceChanged
    /// with the drive's root when one arrives, or with null when it leaves.
    /// </summary>
    public class USB_Manager
    {
        private readonly Timer m_Timer;

        public event Action<string> DeviceChanged;

        /// <summary> The root of a ready removable drive, null when there is none. </summary>
        public string ThumbDrivePath { get; private set; }

        public USB_Manager()
        {
            ThumbDrivePath = FindThumbDrive();
            m_Timer = new Timer(CheckDrives, null, 1000, 1000);
        }

        private static string FindThumbDrive()
        {
            return DriveInfo.GetDrives().FirstOrDefault(d => d.DriveType == DriveType.Removable && d.IsReady)?.RootDirectory.FullName;
        }

        private void CheckDrives(object state)
        {
            string path = FindThumbDrive();
            if (path != ThumbDrivePath)
            {
                ThumbDrivePath = path;
                DeviceChanged?.Invoke(path);
            }
        }
    }
}
