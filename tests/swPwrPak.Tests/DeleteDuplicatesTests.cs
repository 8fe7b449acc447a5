/*
 * Runs Delete Duplicates on Sketch1, picking segments into selection box 1 by name, and then
 * checks which segments remain, the message that is posted and that the page's EntList is emptied
 * afterwards.
 */
using System.Linq;
using SolidWorks.Stand_in;
using Xunit;

namespace swPwrPak.Tests
{
    public class DeleteDuplicatesTests
    {
        /// <summary>
        /// Opens the model anew on each call, so every run starts from the segments given, whatever
        /// an earlier run deleted.
        /// </summary>
        static SketchFeature Pick(Host host, string close, string[] model, params string[] segments)
        {
            host.Run("open " + host.Model("Plate.SLDPRT", model), "run Delete Duplicates");
            host.Run(segments.Select(s => "select 1 Sketch1/" + s).ToArray());
            host.Run(close);
            return (SketchFeature)host.App.Active.Find("Sketch1");
        }

        [Fact]
        public void DeleteDuplicatesLeavesOneCopyOfEachPickedSegmentAndSaysHowManyWent()
        {
            using (Host host = new Host())
            {
                // Line2 is Line1 drawn backwards and Arc4 repeats Arc3, so direction does not
                // matter, and the later pick of each pair is the one that goes.
                SketchFeature sketch = Pick(host, "ok",
                    new[] { "sketch Sketch1 front 0", "line 0 0 0.02 0", "line 0.02 0 0 0", "arc 0 0 0.01 0 0 0.01 ccw", "arc 0 0 0.01 0 0 0.01 ccw", "line 0 0.01 0.02 0.01" },
                    "Line1", "Line2", "Arc3", "Arc4", "Line5");
                Assert.Equal(new[] { "Line1", "Arc3", "Line5" }, sketch.Segments.Select(s => s.Name));
                Assert.Contains("2 duplicate segment(s) deleted.", host.App.Messages);
                Assert.Empty(host.Addin.PageDelete.EntList);
            }
        }

        [Fact]
        public void CoordinatesCountAsTheSameOnlyWhenEqualAfterRoundingToSixPlaces()
        {
            using (Host host = new Host())
            {
                // 0.0200000004 rounds to 0.020000 and matches Line1, while 0.020001 differs in the
                // sixth place and survives. The ellipse centres 0.0000000003 and 0 both round to
                // 0, so the later pick, Ellipse5, is deleted.
                SketchFeature sketch = Pick(host, "ok",
                    new[] { "sketch Sketch1 front 0", "line 0 0 0.02 0", "line 0 0 0.0200000004 0", "line 0 0 0.020001 0", "ellipse 0.0000000003 0 0.02 0 0 0.01", "ellipse 0 0 0.02 0 0 0.01" },
                    "Line1", "Line2", "Line3", "Ellipse4", "Ellipse5");
                Assert.Equal(new[] { "Line1", "Line3", "Ellipse4" }, sketch.Segments.Select(s => s.Name));
                // Comparing leaves the kept ellipse where it was drawn.
                Assert.Equal(0.0000000003, ((EllipseSeg)sketch.Segments[2]).Center.X);
            }
        }

        [Fact]
        public void ASegmentIsComparedOnlyWithEarlierPicksOfItsKindAndCancelDeletesNothing()
        {
            using (Host host = new Host())
            {
                string[] model = { "sketch Sketch1 front 0", "line 0 0 0.02 0", "line 0 0 0.02 0", "arc 0 0 0.01 0 0 0.01 ccw", "line 0 0.01 0.02 0.01" };
                // Line2 duplicates Line1, but Line1 is not picked and Arc3 is of another kind, so
                // nothing is deleted.
                SketchFeature sketch = Pick(host, "ok", model, "Line2", "Arc3");
                Assert.Equal(4, sketch.Segments.Count);
                // Cancel leaves the identical picks Line1 and Line2 in place and still empties
                // EntList.
                sketch = Pick(host, "cancel", model, "Line1", "Line2");
                Assert.Equal(4, sketch.Segments.Count);
                Assert.Empty(host.Addin.PageDelete.EntList);
            }
        }
    }
}
