using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PelroVan.Addin.swPwrPak.netIgs;
using SolidWorks.Stand_in;
using Xunit;

namespace swPwrPak.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Punch holds one sketch marked -EDM, two solid boxes, two pocket surfaces and one surface
        /// with DNX in its name.
        /// </summary>
        static readonly string[] Punch =
        {
            "sketch Sketch1-EDM front 0", "line 0 0 0.04 0", "line 0.04 0 0.04 0.02", "line 0.04 0.02 0 0.02", "line 0 0.02 0 0",
            "body Boss-Extrude1 solid 0 0 0 0.04 0.02 0.01 255 0 0", "body Boss-Extrude2 solid 0 0 0.01 0.01 0.01 0.02 0 255 0",
            "body Surface-Pocket1 sheet 0 0 0.01 0.02 0.02 0.01", "body Surface-Pocket2 sheet 0.02 0 0.01 0.04 0.02 0.01",
            "body Surface-Skip-DNX sheet 0 0 0 0.01 0.01 0",
        };
        static readonly string[] PartOptions = { "check 6 on", "check 7 on", "check 8 on", "check 15 on", "check 19 on", "check 10 off" };

        /// <summary>
        /// Paths come back relative to host.Dir and sorted ordinally, so '-' sorts before '.',
        /// which sorts before '_'. This fixes the order of the expected arrays.
        /// </summary>
        static string[] Files(Host host) =>
            Directory.GetFiles(host.Dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(host.Dir.Length + 1)).Where(f => f.StartsWith("Export")).OrderBy(f => f, StringComparer.Ordinal).ToArray();

        [Fact]
        public void ExportComponentsWritesEveryTickedExportOfThePartIntoItsExportFolder()
        {
            using (Host host = new Host())
            {
                host.Run("open " + host.Model("TS-AB-1234-Punch.SLDPRT", Punch), "run Export Components");
                host.Run(PartOptions);
                host.Run("ok");
                Assert.Equal(new[]
                {
                    "Export/TS-AB-1234-Punch-PwrPk.igs", "Export/TS-AB-1234-Punch-Solids.igs", "Export/TS-AB-1234-Punch-Surfaces.igs",
                    "Export/TS-AB-1234-Punch.x_t", "Export/TS-AB-1234-Punch_Rev1-PwrPk-EDM.dxf", "Export/TS-AB-1234-Punch_Rev1-PwrPk-EDM.igs",
                    "Export/TS-AB-1234-Punch_Rev1a-PwrPk-EDM.dxf",
                }, Files(host));
                // IGES entity type 128 is the rational B-spline surface, and the surfaces file
                // must hold 12 of them.
                Assert.Equal(12, IgesFile.Read(Path.Combine(host.Dir, "Export", "TS-AB-1234-Punch-Surfaces.igs")).Count(e => e.Type == 128));
                Assert.Contains("Exported " + host.Dir + "\\Export\\TS-AB-1234-Punch-PwrPk.igs", host.App.Messages.Single());
                Document doc = host.App.Active;
                // After the export every body is shown, and the first solid and the first pocket
                // surface still differ in their first three material values, the colour.
                Assert.True(doc.Bodies.All(b => b.Visible));
                Assert.NotEqual(doc.Bodies[0].MaterialPropertyValues2.Take(3), doc.Bodies[2].MaterialPropertyValues2.Take(3));
            }
        }

        [Fact]
        public void PwrPkIgesHoldsSketchesSolidsAndPocketsOnTheirLevelsWithRenumberedPointers()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, so this run shows whether the IGES numbers keep
            // their points. The next assertion shows that the export leaves the thread culture as
            // it found it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (Host host = new Host())
                {
                    host.Run("open " + host.Model("Punch.SLDPRT", Punch), "run Export Components", "ok");
                    Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                    List<IgesEntity> entities = IgesFile.Read(Path.Combine(host.Dir, "Export", "Punch-PwrPk.igs"));
                    // Lists the distinct levels of one entity type in the order they first appear.
                    // For type 110, the line, that order must start at 800.
                    string Levels(int type) => string.Join(" ", entities.Where(e => e.Type == type).Select(e => e.Level).Distinct());
                    Assert.Equal("800", Levels(110).Split(' ')[0]);
                    Assert.Equal("800 600 610 100 110", Levels(110));
                    Assert.Equal("700 710 100 110", Levels(128));
                    // Type 406 property entities are passed over so that each colour is read from
                    // the first geometry entity on levels 700, 600, 100 and 110.
                    Assert.Equal(new[] { 4, 3, 2, 3 }, new[] { 700, 600, 100, 110 }.Select(l => entities.First(e => e.Level == l && e.Type != 406).Color));
                    Dictionary<int, int> types = entities.ToDictionary(e => e.Sequence, e => e.Type);
                    // Type 102 is a composite curve. Every field after its first two must be the
                    // sequence number of a line entity, which shows the member pointers were
                    // renumbered to match the written file.
                    foreach (IgesEntity curve in entities.Where(e => e.Type == 102))
                        Assert.All(curve.Fields.Skip(2), f => Assert.Equal(110, types[int.Parse(f)]));
                    // Nothing from the DNX surface is written. Pocket 1's property ends with the
                    // Hollerith string 19H followed by the 19 characters of Mill Pocket 1 [100].
                    Assert.DoesNotContain(entities, e => e.Parameters.Contains("DNX"));
                    Assert.Contains(entities, e => e.Type == 406 && e.Parameters.EndsWith(",19HMill Pocket 1 [100];"));

                    // The Pin document uses units custom-cm, yet its 0.0254 line is written as
                    // 25.4 with point decimals, so the written values follow neither the
                    // document's units nor the culture.
                    host.Run("open " + host.Model("Pin.SLDPRT", "units custom-cm", "sketch S-EDM front 0", "line 0 0 0.0254 0"), "run Export Components", "ok");
                    Assert.Contains("110,0.,0.,0.,25.4,0.,0.;", File.ReadAllText(Path.Combine(host.Dir, "Export", "Pin-PwrPk.igs")));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SelectAllTakesEveryComponentWhileChosenItemsTakeOnlyThoseAndOnlyTypedNamesGetParasolid()
        {
            using (Host host = new Host())
            {
                host.Model("TS-AB-1234-Punch.SLDPRT", Punch);
                host.Model("Plate_PRev12.SLDPRT", "sketch Sketch1-EDM front 0", "line 0 0 0.01 0", "body Boss solid 0 0 0 0.01 0.01 0.01");
                // The four component lines list Plate_PRev12 twice, and one line is suppressed;
                // they give three entries in ComponentDataArray.
                string die = host.Model("Die.SLDASM", "component TS-AB-1234-Punch.SLDPRT Default", "component Plate_PRev12.SLDPRT Default", "component Plate_PRev12.SLDPRT Default",
                    "component Spare.SLDPRT Default suppressed");
                host.Run("open " + die, "run Export Components");
                Assert.Equal(3, host.Addin.PageExport.ComponentDataArray.Count);
                // The runner reaches controls by ID and kind, and this page must give each control
                // its own ID.
                List<int> ids = host.App.OpenPage.Controls.Select(c => c.Id).ToList();
                Assert.Equal(ids.Count, ids.Distinct().Count());
                // Clearing 16 and ticking 19 writes only the Punch's -EDM DXF, into a subfolder
                // named Punch, plus a Parasolid for TS-AB-1234-Punch. Plate_PRev12 gets neither,
                // though it too has an -EDM sketch.
                host.Run("check 16 off", "check 19 on", "ok");
                Assert.Equal(new[] { "Export/Punch/TS-AB-1234-Punch_Rev1-PwrPk-EDM.dxf", "Export/TS-AB-1234-Punch.x_t" }, Files(host));

                // With 5 cleared, only the list pick counts: item 0 of list 21 brings
                // Plate_PRev12's solids file and its marked-sketch IGES, while no Punch solids
                // file is written.
                host.Run("run Export Components", "check 5 off", "list 21 0", "check 6 on", "check 8 on", "ok");
                Assert.Contains("Export/Plate_PRev12-Solids.igs", Files(host));
                Assert.Contains("Export/Plate/Plate_PRev12-PwrPk-EDM.igs", Files(host));
                Assert.DoesNotContain("Export/TS-AB-1234-Punch-Solids.igs", Files(host));
            }
        }

        [Fact]
        public void AssemblyOptionsExportTheAssemblyItselfAndReportAMissingMarkedSketch()
        {
            using (Host host = new Host())
            {
                host.Model("Plate.SLDPRT", "body Boss solid 0 0 0 0.01 0.01 0.01");
                string die = host.Model("Die.SLDASM", "component Plate.SLDPRT Default");
                // Clearing 16 and ticking 12, 13, 14, 17 and 18 gives the assembly's own IGES,
                // PDF, SAT and Parasolid files and nothing for each component.
                host.Run("open " + die, "run Export Components", "check 16 off", "check 12 on", "check 13 on", "check 14 on", "check 17 on", "check 18 on", "ok");
                Assert.Equal(new[] { "Export/Die.igs", "Export/Die.pdf", "Export/Die.sat", "Export/Die.x_t" }, Files(host));
                Assert.StartsWith("PDF export of Die.SLDASM", File.ReadAllText(Path.Combine(host.Dir, "Export", "Die.pdf")));
                // Plate's one box body gives six type 128 surfaces. Because the assembly has no
                // marked sketch, exactly one message reports it.
                Assert.Equal(6, IgesFile.Read(Path.Combine(host.Dir, "Export", "Die.igs")).Count(e => e.Type == 128));
                Assert.Contains("Die: No Sketches Marked For Export in Die!", host.App.Messages.Single());
            }
        }

        [Fact]
        public void MergeRenumbersTheSecondFilesPointersAndRefusesUnsupportedEntities()
        {
            // Iges.Write turns one box body into 24 entities, and the merge reads these same lines
            // back as its second file.
            List<string> first = Iges.Write("A", new[] { new Body { Name = "A", Min = new double[3], Max = new[] { 1.0, 1, 1 } } });
            string second = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(second, first);
                igesMerge merge = new igesMerge(new List<string>(first));
                // Each entity takes two directory lines, so 24 entities shift the second copy's
                // pointers by 48. Its composite curve sits at index 28, which is 24 past the first
                // one at 4, and each member pointer is 48 higher. Every merged entity lands on
                // level 100 with colour 5 and transform pointer 0.
                merge.Merge(second, false, 100, 100, 5);
                merge.WriteFile(second);
                List<IgesEntity> merged = IgesFile.Read(second);
                Assert.Equal(2 * 24, merged.Count);
                Assert.Equal(102, merged[4].Type);
                Assert.Equal(merged[4].Fields.Skip(2).Select(f => int.Parse(f) + 48), merged[28].Fields.Skip(2).Select(int.Parse));
                Assert.All(merged.Skip(24), e => Assert.Equal(new[] { 100, 5, 0 }, new[] { e.Level, e.Color, e.Transform }));

                // A boundary of one curve and a flag note with one leader in place of two lines.
                List<string> pointers = new List<string>(first);
                // Each edit writes the type into the first eight columns of the entity's directory
                // line. It writes the parameters into the first 64 columns of its parameter line,
                // which is found by the back-pointer in columns 65 to 72 and the P in column 73.
                foreach (var entity in new[] { new { De = 5, Text = "141,1,1,9,1,5,2,1,7;" }, new { De = 7, Text = "208,0.,0.,0.,0.,12,1,5;" } })
                {
                    int de = pointers.FindIndex(l => l.EndsWith(string.Format("D{0,7}", entity.De)));
                    int pe = pointers.FindIndex(l => l.Length >= 73 && l[72] == 'P' && int.Parse(l.Substring(64, 8)) == entity.De);
                    pointers[de] = entity.Text.Substring(0, 3).PadLeft(8) + pointers[de].Substring(8);
                    pointers[pe] = entity.Text.PadRight(64) + pointers[pe].Substring(64);
                }
                File.WriteAllLines(second, pointers);
                merge = new igesMerge(new List<string>(first));
                merge.Merge(second, false, 100, 100, 5);
                merge.WriteFile(second);
                merged = IgesFile.Read(second);
                // Only the pointer fields move: the boundary's 9, 5 and 7 become 57, 53 and 55,
                // and the note's 12 and 5 become 60 and 53, while counts and flags keep their
                // values.
                Assert.Equal("141,1,1,57,1,53,2,1,55;", merged[26].Parameters);
                Assert.Equal("208,0.,0.,0.,0.,60,1,53;", merged[27].Parameters);

                List<string> unsupported = new List<string>(first);
                // Setting type 132 on the first entity makes Merge throw, and it leaves the same
                // text in Status.
                unsupported[unsupported.FindIndex(l => l.EndsWith("D      1"))] = "     132" + unsupported.First(l => l.EndsWith("D      1")).Substring(8);
                File.WriteAllLines(second, unsupported);
                merge = new igesMerge(new List<string>(first));
                Exception e = Assert.ThrowsAny<Exception>(() => merge.Merge(second, true, 700, 600, 4));
                Assert.Equal("Entity Not Supported ---132--- Merge Aborted", e.Message);
                Assert.Equal(e.Message, merge.Status);
            }
            finally
            {
                File.Delete(second);
            }
        }
    }
}
