using System.Linq;
using SolidWorks.Stand_in;
using Xunit;

namespace swPwrPak.Tests
{
    public class ConnectorTests
    {
        static readonly string[] Top = { "sketch Top front 0.01", "line 0 0 0.02 0", "line 0.02 0 0.02 0.01", "line 0.02 0.01 0 0.01", "line 0 0.01 0 0" };
        // Larger, and drawn from another corner.
        static readonly string[] Bottom = { "sketch Bottom front 0", "line 0.022 0.011 -0.002 0.011", "line -0.002 0.011 -0.002 -0.001", "line -0.002 -0.001 0.022 -0.001", "line 0.022 -0.001 0.022 0.011" };

        /// <summary>
        /// Every call opens the model anew, so several calls in one test each start from exactly
        /// the lines given. The choices are applied after both boxes are filled and before ok.
        /// </summary>
        static Document Connect(Host host, string[] model, string sketch2, params string[] choices)
        {
            host.Run("open " + host.Model("Die.SLDPRT", model), "run Create 3D Connectors", "select 4 Top", "select 5 " + sketch2);
            host.Run(choices);
            host.Run("ok");
            return host.App.Active;
        }

        static string[] Lines(SketchFeature sketch) => sketch.Segments.Select(s => s.Describe()).ToArray();

        [Fact]
        public void ConnectorSketchJoinsTheMatchingCornersOfTwoProfiles()
        {
            using (Host host = new Host())
            {
                // With 17 and 19 cleared, all four connectors go into one hidden 3D sketch whose
                // name ends in -EDM. Corners are paired by position, not by drawing order: Bottom
                // is drawn starting from (0.022, 0.011), yet the first connector runs from Top's
                // (0.02, 0) at z 0.01 to Bottom's (0.022, -0.001) at z 0.
                Document doc = Connect(host, Top.Concat(Bottom).ToArray(), "Bottom", "check 17 off", "check 19 off");
                SketchFeature con = (SketchFeature)doc.Find("Con: Bottom--Top-EDM");
                Assert.True(con.Is3D() && con.Hidden);
                Assert.Equal(new[]
                {
                    "line (0.02 0 0.01) (0.022 -0.001 0)", "line (0.02 0.01 0.01) (0.022 0.011 0)",
                    "line (0 0.01 0.01) (-0.002 0.011 0)", "line (0 0 0.01) (-0.002 -0.001 0)",
                }, Lines(con));
                Assert.Equal(8, con.Relations.Count);
                Assert.Equal("Lines:\t    4", host.Addin.PageConnector.label1.Caption);
                Assert.Equal("Check:\tOK", host.Addin.PageConnector.label10.Caption);
                // Top is still found under its own name, unlike the default run in the last test,
                // where Bottom becomes Bottom-EDM.
                Assert.NotNull(doc.Find("Top"));
            }
        }

        [Fact]
        public void MismatchedCountsAndAnOpenProfileAreReportedAndNothingIsMade()
        {
            using (Host host = new Host())
            {
                string[] triangle = { "sketch Tri front 0.02", "line 0 0 0.02 0", "line 0.02 0 0.01 0.01", "line 0.01 0.01 0 0" };
                Document doc = Connect(host, Top.Concat(triangle).ToArray(), "Tri");
                Assert.Equal("Sketch 1 and Sketch 2 do not hold the same number of lines and arcs!", host.App.Messages.Last());
                // The last line stops at (0, 0.005) instead of returning to (0, 0), so this
                // profile is open, although it has the same count of four lines as Top.
                string[] open = { "sketch Open front 0.02", "line 0 0 0.02 0", "line 0.02 0 0.02 0.01", "line 0.02 0.01 0 0.01", "line 0 0.01 0 0.005" };
                doc = Connect(host, Top.Concat(open).ToArray(), "Open");
                Assert.Equal("Check:\tNot a loft section", host.Addin.PageConnector.label10.Caption);
                Assert.Equal("Problem with Sketch2 as a Loft Section!", host.App.Messages.Last());
                // Only the two profile sketches remain, so neither a connector sketch nor a loft
                // was added.
                Assert.Equal(2, doc.Features.Count);
            }
        }

        [Fact]
        public void TheConnectorNameIsMadeUniqueWhenTaken()
        {
            using (Host host = new Host())
            {
                string[] taken = { "sketch3d Con: Bottom--Top-EDM" };
                Document doc = Connect(host, Top.Concat(Bottom).Concat(taken).ToArray(), "Bottom", "check 17 off", "check 19 off");
                // Because a 3D sketch already holds the name, the new one gets a 1 after Top and
                // before the -EDM ending. It still receives all four lines.
                Assert.Equal(4, ((SketchFeature)doc.Find("Con: Bottom--Top1-EDM")).Segments.Count);
            }
        }

        [Fact]
        public void CutLoftIsGuidedByOneSketchPerConnectorAndMarkEdmRenamesTheProfilesOnce()
        {
            using (Host host = new Host())
            {
                string[] model = Top.Concat(Bottom).ToArray();
                // Top is given an -EDM ending beforehand, so this run shows that an already marked
                // profile is not renamed again, while Bottom gains the ending.
                model[0] = "sketch Top-EDM front 0.01";
                host.Run("open " + host.Model("Die.SLDPRT", model), "run Create 3D Connectors", "select 4 Top-EDM", "select 5 Bottom", "ok");
                Document doc = host.App.Active;
                FeatureObj loft = doc.Features.Last();
                Assert.Equal("BlendCut", loft.TypeName);
                // With the defaults, each connector gets its own sketch, numbered 0 to 3 and named
                // from Top without its -EDM ending, and these sketches guide a BlendCut. Sketch 0
                // holds the same single line as the first connector in the one-sketch test.
                Assert.Equal("profiles Top-EDM, Bottom guides Con: Bottom--Top-0, Con: Bottom--Top-1, Con: Bottom--Top-2, Con: Bottom--Top-3", loft.Detail);
                Assert.Equal("line (0.02 0 0.01) (0.022 -0.001 0)", Lines((SketchFeature)doc.Find("Con: Bottom--Top-0")).Single());
                Assert.NotNull(doc.Find("Top-EDM"));
                Assert.NotNull(doc.Find("Bottom-EDM"));

                // Clearing 17 and 19 and ticking 18 makes a Blend in place of the BlendCut, and
                // Top keeps its plain name.
                host.Run("open " + host.Model("Die.SLDPRT", Top.Concat(Bottom).ToArray()), "run Create 3D Connectors", "select 4 Top", "select 5 Bottom", "check 17 off", "check 18 on", "check 19 off", "ok");
                Assert.Equal("Blend", host.App.Active.Features.Last().TypeName);
                Assert.NotNull(host.App.Active.Find("Top"));
            }
        }
    }
}
