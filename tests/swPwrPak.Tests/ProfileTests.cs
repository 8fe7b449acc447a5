/*
 * Checks that part and drawing profiles survive a save and a load, and that loading with no saved
 * file returns false and leaves the values unchanged. Main makes these checks as a program of its
 * own. The xUnit fact launches this assembly under mono, collects its standard error, and fails
 * with that text when the exit code is not 0. An uncaught assertion exception in Main produces
 * such a code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PelroVan.Addin.swPwrPak;
using Xunit;

namespace swPwrPak.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// The part profile lives in the Data folder beside the program that loads the add-in, so
        /// the round trips run as a short program of their own: this assembly, beside its Data folder.
        /// </summary>
        public static int Main(string[] args)
        {
            cXTlsPrtProfile part = new cXTlsPrtProfile { ProfileName = "Mill", XIGES = true, XRev = "B", XIGESSolidType = "Trimmed" };
            Assert.True(part.SavePrtProfile());
            cXTlsPrtProfile partBack = new cXTlsPrtProfile();
            Assert.True(partBack.LoadPrtProfile());
            // Comparing object arrays checks all four values in one assertion and shows both sets
            // when they differ.
            Assert.Equal(new object[] { "Mill", true, "B", "Trimmed" }, new object[] { partBack.ProfileName, partBack.XIGES, partBack.XRev, partBack.XIGESSolidType });

            cXTlsDrwProfile drawing = new cXTlsDrwProfile { ProfileName = "Shop", XDxf = true, XdxfdwgVer = "R2007" };
            Assert.True(drawing.SaveDRWProfile());
            cXTlsDrwProfile drawingBack = new cXTlsDrwProfile();
            Assert.True(drawingBack.LoadDRWProfile());
            Assert.Equal(new object[] { "Shop", true, "R2007" }, new object[] { drawingBack.ProfileName, drawingBack.XDxf, drawingBack.XdxfdwgVer });

            // With no saved file, loading answers false and keeps the current values.
            File.Delete(Path.Combine(Application.StartupPath, "Data", "SW-XTls-Prt.config"));
            File.Delete(Application.LocalUserAppDataPath + "SW-XTls-Drw.config");
            cXTlsPrtProfile partKept = new cXTlsPrtProfile { ProfileName = "Kept" };
            Assert.False(partKept.LoadPrtProfile());
            Assert.Equal("Kept", partKept.ProfileName);
            cXTlsDrwProfile drawingKept = new cXTlsDrwProfile { ProfileName = "Kept" };
            Assert.False(drawingKept.LoadDRWProfile());
            Assert.Equal("Kept", drawingKept.ProfileName);
            return 0;
        }

        [Fact]
        public void ProfilesSavedWithChangedValuesLoadBackAndLoadingWithNoFileKeepsTheValues()
        {
            // CodeBase is a file URI, and LocalPath turns it into a plain path. The path is quoted
            // so that spaces survive the command line.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(ProfileTests).Assembly.CodeBase).LocalPath + "\"")
            {
                // Redirecting standard error needs shell execution turned off.
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (Process program = Process.Start(start))
            {
                // Standard error is read to its end before waiting. Otherwise a full pipe buffer
                // could stall the child while the test waits for it to exit.
                string errors = program.StandardError.ReadToEnd();
                program.WaitForExit();
                Assert.True(program.ExitCode == 0, errors);
            }
        }
    }
}
