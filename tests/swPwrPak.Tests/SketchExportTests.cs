/*
 * Drives the Sketch Export command against models described in short text lines and checks the
 * files it writes. IGES output is read back through IgesFile, and DXF output as group-code pairs
 * through Dxf and DxfEntities. The tests also check the messages, the command list and the
 * registry value the command leaves. Only sketches whose names end in -EDM or -CAM are exported,
 * and each test uses a fresh Host.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace swPwrPak.Tests
{
    public class SketchExportTests
    {
        /// <summary>
        /// The model gives its units, then each sketch with its plane, its offset in metres and its
        /// owning feature, followed by its segments. Sketch1 and Sketch2 each hold one construction
        /// line, so the EDM and CAM handling of construction geometry can be told apart. Sketch3 is
        /// unmarked.
        /// </summary>
        static readonly string[] Bracket =
        {
            "units MMGS",
            "sketch Sketch1-EDM front 0.005 owner Cut1",
            "line 0 0 0.04 0", "line 0 0 0 0.02 construction", "arc 0 0 0.01 0 0 0.01 ccw", "point 0.03 0.01",
            "sketch Sketch2-CAM front 0 owner Cut1",
            "line 0 0 0.02 0", "line 0.02 0 0.02 0.01 construction",
            "sketch Sketch3 front 0", "line 0 0 0.05 0",
        };

        /// <summary>
        /// Builds Bracket.SLDPRT from the given lines, or from Bracket when none are passed. It
        /// then opens the part, supplies the answer path inside the host's folder and runs Sketch
        /// Export. The same path is returned for reading.
        /// </summary>
        static string Export(Host host, string model, string answer, params string[] lines)
        {
            host.Run("open " + host.Model("Bracket.SLDPRT", lines.Length > 0 ? lines : Bracket), "answer " + Path.Combine(host.Dir, answer), "run Sketch Export");
            return Path.Combine(host.Dir, answer);
        }

        [Fact]
        public void SketchExportCommandWritesTheMarkedSketchesToTheChosenIgesFile()
        {
            using (Host host = new Host())
            {
                string file = Export(host, "Bracket.SLDPRT", "out.igs");
                var entities = IgesFile.Read(file);
                // Sketch1: one line and the arc (construction left out) and the point; Sketch2:
                // both lines; Sketch3 is not marked.
                Assert.Equal(3, entities.Count(e => e.Type == 110));
                // IGES types 100 and 116 are the circular arc and the point, and Sketch1 supplies
                // one of each.
                Assert.Single(entities, e => e.Type == 100);
                Assert.Single(entities, e => e.Type == 116);
                Assert.Contains("Sketch Export", host.App.CommandGroups.Values.Single().Items.Select(i => i.Name));
                Assert.Contains("Successfully Created", host.Output);
                Assert.Equal(".igs", Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\PwrPk", "Export File Extension", null));
            }
        }

        [Fact]
        public void IgesGivesEachOperationItsLevelsAndColoursAndKeepsConstructionForCamOnly()
        {
            using (Host host = new Host())
            {
                var entities = IgesFile.Read(Export(host, "Bracket.SLDPRT", "out.igs"));
                var lines = entities.Where(e => e.Type == 110).ToList();
                // Lines come in export order: Sketch1's line on level 10 with colour 2, then
                // Sketch2's two lines on level 12 with colour 4. Only the CAM construction line
                // gets line font 4.
                Assert.Equal(new[] { 10, 12, 12 }, lines.Select(l => l.Level));
                Assert.Equal(new[] { 2, 4, 4 }, lines.Select(l => l.Color));
                Assert.Equal(new[] { 0, 0, 4 }, lines.Select(l => l.LineFont));
                // Each property entity holds an IGES Hollerith string naming the owner feature,
                // the sketch and the level. 17H counts the 17 characters of "Cut1-Sketch1 [10]".
                Assert.Contains(entities, e => e.Type == 406 && e.Parameters.Contains("17HCut1-Sketch1 [10];"));
                Assert.Contains(entities, e => e.Type == 406 && e.Parameters.Contains("17HCut1-Sketch2 [12];"));
            }
        }
    
        [Fact]
        public void IgesTransformPlacesAnOffsetSketchOnItsPlane()
        {
            using (Host host = new Host())
            {
                var entities = IgesFile.Read(Export(host, "Bracket.SLDPRT", "out.igs"));
                IgesEntity transform = entities.First(e => e.Type == 124);
                // Type 124 parameters give each rotation row followed by its translation. Here the
                // rotation is the identity and the z translation is 5, which is Sketch1's 0.005 m
                // front-plane offset written in millimetres.
                Assert.Equal(new[] { "124", "1.", "0.", "0.", "0.", "0.", "1.", "0.", "0.", "0.", "0.", "1.", "5." }, transform.Fields);
                // The first line's Transform field holds the 124 entity's sequence number, and
                // that is how IGES links the two.
                Assert.Equal(transform.Sequence, entities.First(e => e.Type == 110).Transform);
            }
        }

        [Fact]
        public void IgesWritesMillimetresOrInchesAsThePartsUnitsSayAndLeavesTheUsersCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture writes decimals with a comma. The periods asserted below therefore
            // show that numbers are formatted independently of the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (Host host = new Host())
                {
                    // A 0.0254 m line ends at 25.4 in millimetres and at 1. in inches. Custom
                    // centimetre units are written as millimetres, with 2HMM as the unit name.
                    string mm = File.ReadAllText(Export(host, "Bracket.SLDPRT", "mm.igs", "units MMGS", "sketch S-EDM front 0", "line 0 0 0.0254 0"));
                    string inch = File.ReadAllText(Export(host, "Bracket.SLDPRT", "in.igs", "units IPS", "sketch S-EDM front 0", "line 0 0 0.0254 0"));
                    string cm = File.ReadAllText(Export(host, "Bracket.SLDPRT", "cm.igs", "units custom-cm", "sketch S-EDM front 0", "line 0 0 0.0254 0"));
                    Assert.Contains("2HMM", mm);
                    Assert.Contains("110,0.,0.,0.,25.4,0.,0.;", mm);
                    Assert.Contains("2HIN", inch);
                    Assert.Contains("110,0.,0.,0.,1.,0.,0.;", inch);
                    Assert.Contains("2HMM", cm);
                    Assert.Contains("110,0.,0.,0.,25.4,0.,0.;", cm);
                    Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                }
            }
            finally
            {
                // The culture is restored even on failure, so later tests on this thread keep the
                // original one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SplinesBlocksAndUnmarkedPartsReachTheUserAsMessages()
        {
            using (Host host = new Host())
            {
                // Each export adds one message, in order: one for the spline, one for the block,
                // then one for the part with no marked sketch.
                Export(host, "Bracket.SLDPRT", "s.igs", "sketch S-EDM front 0", "line 0 0 0.01 0", "spline 0 0 0.01 0.005 0.02 0");
                Export(host, "Bracket.SLDPRT", "b.dxf", "sketch S-EDM front 0", "line 0 0 0.01 0", "block");
                Export(host, "Bracket.SLDPRT", "n.igs", "sketch S front 0", "line 0 0 0.01 0");
                var messages = host.App.Messages;
                Assert.Equal(3, messages.Count);
                Assert.Contains("Spline(s) in  S-EDM: 1", messages[0]);
                Assert.Contains("Block(s) in  S-EDM: 1", messages[1]);
                Assert.Contains("No Sketches Marked For Export in Bracket!", messages[2]);
            }
        }

        [Fact]
        public void ProposedNameGetsRev1InTheExportSubfolderAndARaisedRevisionWhileTheFileExists()
        {
            using (Host host = new Host())
            {
                // With an Export/Bracket folder beside the part, the proposed name goes there.
                // Existing Rev1 files raise the revision to Rev1a, and the pattern accepts any
                // extension.
                string folder = Path.Combine(host.Dir, "Export", "Bracket");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "Bracket_Rev1-PwrPk-EDM.igs"), "");
                File.WriteAllText(Path.Combine(folder, "Bracket_Rev1-PwrPk-EDM.dxf"), "");
                host.Run("open " + host.Model("Bracket.SLDPRT", Bracket), "answer", "run Sketch Export");
                Assert.Single(Directory.GetFiles(folder, "Bracket_Rev1a-PwrPk-EDM.*"));
            }
        }

        [Fact]
        public void WithoutAnExportFolderTheNameIsProposedBesideThePartAndItsRevisionRaisedThere()
        {
            using (Host host = new Host())
            {
                // The part's own folder is named like the part; its subfolder is not.
                string folder = Path.Combine(host.Dir, "BracketJob");
                Directory.CreateDirectory(Path.Combine(folder, "Old"));
                File.WriteAllText(Path.Combine(folder, "Bracket_Rev1-PwrPk-EDM.igs"), "");
                File.WriteAllText(Path.Combine(folder, "Bracket_Rev1-PwrPk-EDM.dxf"), "");
                host.Run("open " + host.Model(Path.Combine("BracketJob", "Bracket.SLDPRT"), Bracket), "answer", "run Sketch Export");
                Assert.Single(Directory.GetFiles(folder, "Bracket_Rev1a-PwrPk-EDM.*"));
                Assert.Empty(Directory.GetFiles(Path.Combine(folder, "Old")));
            }
        }

        /// <summary>
        /// DXF files alternate a group-code line with a value line. Each pair becomes "code=value"
        /// with the padded code trimmed, so "  0" followed by "LINE" gives "0=LINE". An odd
        /// trailing line is dropped.
        /// </summary>
        static string[] Dxf(string path)
        {
            string[] lines = File.ReadAllLines(path);
            return Enumerable.Range(0, lines.Length / 2).Select(i => lines[2 * i].Trim() + "=" + lines[2 * i + 1]).ToArray();
        }

        /// <summary>The group codes of each entity of the given kind, in the ENTITIES section.</summary>
        static string[][] DxfEntities(string[] pairs, string kind)
        {
            // The search starts at the ENTITIES section header, so same-named records in earlier
            // sections are left out. Each entity's pairs run up to the next 0= pair.
            int start = System.Array.IndexOf(pairs, "2=ENTITIES");
            return Enumerable.Range(start, pairs.Length - start).Where(i => pairs[i] == "0=" + kind)
                .Select(i => pairs.Skip(i + 1).TakeWhile(p => !p.StartsWith("0=")).ToArray()).ToArray();
        }

        [Fact]
        public void DxfWritesEntitiesOnSketchLayersWithTheirLineTypesAndMeasurement()
        {
            using (Host host = new Host())
            {
                string[] mm = Dxf(Export(host, "Bracket.SLDPRT", "out.dxf"));
                string[][] lines = DxfEntities(mm, "LINE");
                Assert.Equal(3, lines.Length);
                // Group 8 is the layer, named by owner feature and sketch. Group 6 is the
                // linetype, DashDot only for the CAM construction line. Group 62 is the colour: 4
                // for Sketch1 and 2 for Sketch2.
                Assert.Equal(new[] { "8=Cut1-Sketch1", "8=Cut1-Sketch2", "8=Cut1-Sketch2" }, lines.Select(l => l.First(p => p.StartsWith("8="))));
                Assert.Equal(new[] { "6=Continuous", "6=Continuous", "6=DashDot" }, lines.Select(l => l.First(p => p.StartsWith("6="))));
                Assert.Equal(new[] { "62=4", "62=2", "62=2" }, lines.Select(l => l.First(p => p.StartsWith("62="))));
                // The end x of 0.04 m is written as 40 mm, and the z of 5 comes from Sketch1's
                // 0.005 m offset.
                Assert.Contains("11=40", lines[0]);
                Assert.Contains("30=5", lines[0]);
                Assert.Single(DxfEntities(mm, "ARC"));
                Assert.Single(DxfEntities(mm, "POINT"));
                Assert.Contains("2=DashDot", mm);
                Assert.Contains("2=Cut1-Sketch1", mm);
                // The 70 value after $MEASUREMENT is 1 for metric and 0 for imperial. Custom
                // centimetre units count as metric and are written in millimetres, so the 0.0254 m
                // line ends at 25.4, or at 1 under IPS.
                Assert.Equal("70=1", mm[System.Array.IndexOf(mm, "9=$MEASUREMENT") + 1]);
                string[] inch = Dxf(Export(host, "Bracket.SLDPRT", "in.dxf", "units IPS", "sketch S-EDM front 0", "line 0 0 0.0254 0"));
                Assert.Equal("70=0", inch[System.Array.IndexOf(inch, "9=$MEASUREMENT") + 1]);
                Assert.Contains("11=1", DxfEntities(inch, "LINE")[0]);
                string[] cm = Dxf(Export(host, "Bracket.SLDPRT", "cm.dxf", "units custom-cm", "sketch S-EDM front 0", "line 0 0 0.0254 0"));
                Assert.Equal("70=1", cm[System.Array.IndexOf(cm, "9=$MEASUREMENT") + 1]);
                Assert.Contains("11=25.4", DxfEntities(cm, "LINE")[0]);
                Assert.Equal(".dxf", Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\PwrPk", "Export File Extension", null));
            }
        }

        [Fact]
        public void DxfArcOnTheTopPlaneIsWrittenInTheObjectCoordinatesOfItsNormal()
        {
            using (Host host = new Host())
            {
                // The radius is 10 mm, the distance from centre (0.01, 0.02) to start (0.02,
                // 0.02). The extrusion direction is 0, 1, 0, and the 5 mm offset appears as the 30
                // value.
                string[][] arcs = DxfEntities(Dxf(Export(host, "Bracket.SLDPRT", "out.dxf", "sketch S-EDM top 0.005", "arc 0.01 0.02 0.02 0.02 0.01 0.03 ccw")), "ARC");
                // Since && binds before ||, the length and position check applies only to codes
                // starting with 2, which keeps 210, 220 and 230 but not 20.
                Assert.Equal(new[] { "10=-10", "20=-20", "30=5", "40=10", "210=0", "220=1", "230=0", "50=180", "51=-90" },
                    arcs.Single().Where(p => p.StartsWith("10=") || p.StartsWith("20=") || p.StartsWith("30=") || p.StartsWith("40=") || p.StartsWith("2") && p.Length > 4 && p[3] == '=' || p.StartsWith("50=") || p.StartsWith("51=")));
            }
        }

        [Fact]
        public void DxfCircleAndEllipseOnAPlaneFarFromTheOriginKeepTheirNormalCentreAxisAndHandle()
        {
            using (Host host = new Host())
            {
                string[] pairs = Dxf(Export(host, "Bracket.SLDPRT", "far.dxf", "sketch S-EDM front -1.5", "circle 0.01 0.02 0.005", "ellipse 0.03 0.02 0.05 0.02 0.03 0.03"));
                string[] circle = DxfEntities(pairs, "CIRCLE").Single(), ellipse = DxfEntities(pairs, "ELLIPSE").Single();
                string[] codes = { "10=", "20=", "30=", "11=", "21=", "31=", "40=", "230=" };
                // Neither entity writes a 230 pair: that code is in the kept list yet absent from
                // both expected lists. The -1.5 m plane gives z -1500.
                Assert.Equal(new[] { "10=10", "20=20", "30=-1500", "40=5" }, circle.Where(p => codes.Any(p.StartsWith)));
                // The major-axis point (0.05, 0.02) minus the centre (0.03, 0.02) gives the vector
                // 20, 0, 0. The minor point (0.03, 0.03) lies 10 mm from the centre, so the axis
                // ratio is 10 / 20 = 0.5.
                Assert.Equal(new[] { "10=30", "20=20", "30=-1500", "11=20", "21=0", "31=0", "40=0.5" }, ellipse.Where(p => codes.Any(p.StartsWith)));
                // Group 5 is the entity handle, and the circle and the ellipse must not share one.
                Assert.Equal(2, new[] { circle, ellipse }.Select(e => e.Single(p => p.StartsWith("5="))).Distinct().Count());
            }
        }
    }
}
