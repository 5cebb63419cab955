/*
 * xUnit checks for Utils and VolumeInfo: stripping control characters, the XDG_DOWNLOAD_DIR lookup
 * and its fallback, and reading the root volume or failing on a missing path.
 */
using System;
using System.ComponentModel;
using System.IO;
using Xunit;

namespace regRD
{
    public class UtilsTests
    {
        [Fact]
        public void StripControlCharsDropsControlCharacters()
        {
            // Tab, newline, NUL and DEL are all dropped, leaving only the letters.
            Assert.Equal("abcde", Utils.StripControlChars("a\tb\nc\0d\u007fe"));
            Assert.Null(Utils.StripControlChars(null));
            Assert.Equal("", Utils.StripControlChars(""));
        }

        [Fact]
        public void GetDownloadsPathFollowsTheKnownFolderUnlessItIsMissing()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "regRD-downloads")).FullName;
            Environment.SetEnvironmentVariable("XDG_DOWNLOAD_DIR", dir);
            Assert.Equal(dir, Utils.GetDownloadsPath());

            // When the variable names a directory that does not exist, the lookup falls back to
            // the profile's Downloads folder, or to the profile itself if that folder is absent.
            Environment.SetEnvironmentVariable("XDG_DOWNLOAD_DIR", Path.Combine(dir, "missing"));
            var profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var downloads = Path.Combine(profile, "Downloads");
            Assert.Equal(Directory.Exists(downloads) ? downloads : profile, Utils.GetDownloadsPath());
            // Clearing the variable keeps it from affecting later tests in the same process.
            Environment.SetEnvironmentVariable("XDG_DOWNLOAD_DIR", null);
        }

        [Fact]
        public void VolumeInfoReadsTheRootVolume()
        {
            var info = new VolumeInfo("/");
            Assert.Equal("/", info.Volume);
            Assert.NotEmpty(info.FileSystem);
            Assert.NotEmpty(info.VolumeName);
            // The serial is expected as two groups of four lowercase hex digits joined by a
            // hyphen.
            Assert.Matches("^[0-9a-f]{4}-[0-9a-f]{4}$", info.SerialNumberStr);
        }

        [Fact]
        public void VolumeInfoFailsForAMissingPath()
        {
            var ex = Assert.Throws<ApplicationException>(() => new VolumeInfo("/no/such/path"));
            Assert.StartsWith("Failed reading volume ID: Error = ", ex.Message);
            Assert.IsType<Win32Exception>(ex.InnerException);
        }
    }
}
