/*
 * Provides helpers for stripping control characters from a string, finding the user's Downloads
 * folder, and reading a drive's volume details through Win32. Finding the folder asks the shell
 * first, then falls back to the user profile. VolumeInfo does all of its work in its constructor
 * and throws if the read fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.IO;

namespace regRD
{
    class Utils
    {

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetKnownFolderPath(ref Guid id, int flags, IntPtr token, out IntPtr path);

        /// <summary>
        /// Kept as a static field because SHGetKnownFolderPath takes the GUID by ref, which needs a
        /// variable.
        /// </summary>
        static private Guid FolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        public static string StripControlChars(string str)
        {
            if (str == null) return str;
            // A null input returns null; otherwise every char where IsControl is true is dropped,
            // so "a\tb\n" becomes "ab".
            return new string(str.Where(c => !char.IsControl(c)).ToArray());
        }


        public static string GetDownloadsPath()
        {
            string path = null;

            /* KnownFolder (Vista and later) */
            if (Environment.OSVersion.Version.Major >= 6) /* vista and later */
            {

                IntPtr pathPtr;
                // An HRESULT of 0 means success and pathPtr then points to a shell-allocated
                // Unicode string.
                int hr = SHGetKnownFolderPath(ref FolderDownloads, 0, IntPtr.Zero, out pathPtr);
                if (hr == 0)
                {
                    path = Marshal.PtrToStringUni(pathPtr);
                    // The string is copied out first, then the shell's buffer is released.
                    Marshal.FreeCoTaskMem(pathPtr);
                    if (Directory.Exists(path))
                    {
                        return path;
                    }
                }
            }

            /* XP fallback */
            path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // In the fallback, the profile's Downloads subfolder is returned if it exists,
            // otherwise the profile folder itself.
            var downloads = Path.Combine(path, "Downloads");

            if (!Directory.Exists(downloads))
            {
                return path;
            }
            else
            {
                return downloads;
            }
        }
    }  

    public class VolumeInfo
    {
        public readonly string Volume;
        public readonly string VolumeName;
        public readonly uint SerialNumber;
        public readonly string SerialNumberStr;
        public readonly uint MaxComponentLength;
        public readonly uint Flags;
        public readonly string FileSystem;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetVolumeInformation(string Volume, StringBuilder VolumeName, uint VolumeNameSize, out uint SerialNumber, out uint MaxComponentLength, out uint flags, StringBuilder fs, uint fs_size);

        /// <summary>
        /// Reads the volume information
        /// </summary>
        public VolumeInfo(string drive)
        {
            var vsb = new StringBuilder(256 /*max size*/);
            var fsb = new StringBuilder(256 /*max size*/);
            // The sizes are passed as one less than each buffer's capacity.
            if (GetVolumeInformation(drive, vsb, (uint)vsb.Capacity - 1, out SerialNumber, out MaxComponentLength, out Flags, fsb, (uint)fsb.Capacity - 1))
            {
                // Splits the serial into high and low 16-bit halves in hex, e.g. 0x1234ABCD gives
                // "1234-abcd".
                SerialNumberStr = string.Format("{0:x4}-{1:x4}", (SerialNumber >> 16) & 0xffff, SerialNumber & 0xffff);
                Volume = drive;
                VolumeName = vsb.ToString();
                FileSystem = fsb.ToString();
            }
            else
            {
                // GetLastWin32Error is meaningful here because the import sets SetLastError.
                var ex = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                throw new ApplicationException("Failed reading volume ID: Error = " + ex.Message, ex);
            }
        }
    }
}
