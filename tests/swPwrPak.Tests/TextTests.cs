/*
 * Runs Add Component Text on a four-component assembly and checks what each part receives. That is
 * a text segment along the chosen line, in a new sketch on the plane and offset of the part's Base
 * sketch. The text is either typed or taken from each part's custom property, and optional pocket
 * and text cuts may follow. Page lines address controls by number.
 */
using System.Linq;
using SolidWorks.Stand_in;
using Xunit;

namespace swPwrPak.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Builds Punch and Die with Base sketches and PartNo properties, Plate without a Base
        /// sketch, and an assembly that also lists a suppressed Spare. It then applies the given
        /// page lines, confirms with ok, and returns the component documents in order: Punch, Die,
        /// Plate.
        /// </summary>
        static Document[] Tool(Host host, params string[] lines)
        {
            host.Model("Punch.SLDPRT", "prop PartNo P-100", "sketch Base front 0.01", "line 0 0 0.04 0", "line 0.04 0 0.04 0.01", "body Boss solid 0 0 0 0.04 0.01 0.01");
            host.Model("Die.SLDPRT", "prop PartNo D-200", "sketch Base top 0", "line 0 0 0.04 0", "line 0.04 0 0.04 0.01");
            host.Model("Plate.SLDPRT", "sketch Other front 0", "line 0 0 0.04 0");
            string tool = host.Model("Tool.SLDASM", "component Punch.SLDPRT Default", "component Die.SLDPRT Default", "component Plate.SLDPRT Default", "component Spare.SLDPRT Default suppressed");
            host.Run("open " + tool, "run Add Component Text");
            host.Run(lines);
            host.Run("ok");
            return host.App.Active.Components.Select(c => (Document)c.GetModelDoc2()).ToArray();
        }

        /// <summary>
        /// Single fails the test when a part has no text segment or more than one.
        /// </summary>
        static TextSeg Text(Document doc) => doc.Features.OfType<SketchFeature>().SelectMany(s => s.Segments).OfType<TextSeg>().Single();

        [Fact]
        public void AddComponentTextPutsTheTypedTextAlongTheEntityInEachComponentWithTheChosenFont()
        {
            using (Host host = new Host())
            {
                Document[] parts = Tool(host, "text 3 ABC-123", "select 11 Punch/Base/Line2", "answer DejaVu Sans 14 Bold", "press 15");
                // The component list is sorted by file name and includes the suppressed Spare.
                Assert.Equal(new[] { "Die", "Plate", "Punch", "Spare" }, host.Addin.PageText.ComponentDataArray.Cast<PelroVan.Addin.swPwrPak.zalviniaComponentData>().Select(c => System.IO.Path.GetFileName(c.CpName)));
                foreach (Document part in parts.Take(2))
                {
                    TextSeg text = Text(part);
                    Assert.Equal("ABC-123", text.Text);
                    Assert.Equal("Line2", text.Along.Name);
                    Assert.Same(part.Find("Base"), text.Along.Owner);
                    Assert.Equal("DejaVu Sans Bold", text.Font);
                    // 14 points at 72 points per inch and 0.0254 m per inch give about 0.004939 m,
                    // compared to nine decimals.
                    Assert.Equal(14 * 0.0254 / 72, text.Height, 9);
                    SketchFeature sketch = text.Owner;
                    SketchFeature baseSketch = (SketchFeature)part.Find("Base");
                    Assert.Equal(new object[] { baseSketch.Plane, baseSketch.Offset }, new object[] { sketch.Plane, sketch.Offset });
                }
                // With none of the cut boxes ticked, Die gets no cut.
                Assert.DoesNotContain(parts[1].Features, f => f.TypeName == "Cut");
            }
        }

        [Fact]
        public void CustomPropertyTextGivesEachComponentItsOwnValueAndAComponentWithoutTheSketchIsSkipped()
        {
            using (Host host = new Host())
            {
                Document[] parts = Tool(host, "check 5 on", "text 3 PartNo", "select 11 Punch/Base/Line1");
                Assert.Equal("P-100", Text(parts[0]).Text);
                Assert.Equal("D-200", Text(parts[1]).Text);
                // Plate keeps only its own sketch, and the single message names the missing
                // sketch.
                Assert.Single(parts[2].Features);
                Assert.Contains("Plate: no sketch Base", host.App.Messages.Single());
            }
        }

        [Fact]
        public void PocketAndTextCutsAreMadeOnlyWhenTickedToTheirDepths()
        {
            using (Host host = new Host())
            {
                Document[] parts = Tool(host, "text 3 X", "select 11 Punch/Base/Line1", "list 10 2", "check 8 off", "check 6 on", "check 7 on", "number 12 0.002", "number 13 0.0005");
                // Punch gets the pocket cut from Base at 0.002, then the text cut from Sketch1 at
                // 0.0005.
                Assert.Equal(new[] { "sketch Base depth 0.002", "sketch Sketch1 depth 0.0005" }, parts[0].Features.Where(f => f.TypeName == "Cut").Select(f => f.Detail));
                Assert.DoesNotContain(parts[1].Features, f => f.Name == "Sketch1");
            }
            using (Host host = new Host())
            {
                Document[] parts = Tool(host, "text 3 X", "select 11 Punch/Base/Line1", "check 7 on");
                // With no depth entered, Die's text cut uses 0.001.
                Assert.Equal(new[] { "sketch Sketch1 depth 0.001" }, parts[1].Features.Where(f => f.TypeName == "Cut").Select(f => f.Detail));
            }
        }
    }
}
