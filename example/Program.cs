/*
 * Prints the downloads folder, then reads and prints volume details for each command-line
 * argument; a failure on one argument is reported and the loop moves on.
 */
using System;

namespace regRD
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Downloads: " + Utils.GetDownloadsPath());
            foreach (var arg in args)
            {
                // Control characters are removed before the argument is used as a path.
                var drive = Utils.StripControlChars(arg);
                try
                {
                    var info = new VolumeInfo(drive);
                    Console.WriteLine("{0}: {1} {2} {3}", info.Volume, info.VolumeName, info.FileSystem, info.SerialNumberStr);
                }
                catch (ApplicationException ex)
                {
                    Console.WriteLine(drive + ": " + ex.Message);
                }
            }
        }
    }
}
