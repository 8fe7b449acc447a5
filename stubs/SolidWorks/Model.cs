// Stand-in for a SolidWorks part or assembly document (SolidWorks cannot run here): loaded from a
// plain text model file, edited in memory as the add-in asks, saved as plain files. Not SolidWorks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.Stand_in
{
    public class Document : ModelDoc2, PartDoc, AssemblyDoc, IModelDocExtension, FeatureManager, SketchManager, SelectionMgr
    {
        public Application App;
        public string Path;
        public int DocType;
        public int UnitSystem = 5;
        public int Length;
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
        public List<string> Summary = new List<string> { "", "", "", "", "", "StandIn User", "", "" };
        public List<FeatureObj> Features = new List<FeatureObj>();
        public List<Body> Bodies = new List<Body>();
        public List<ComponentObj> Components = new List<ComponentObj>();
        public List<KeyValuePair<object, int>> Selection = new List<KeyValuePair<object, int>>();
        public SketchFeature ActiveSketch;
        public double[] MaterialPropertyValues { get; set; }
        /// <summary>The model file's text as loaded.</summary>
        public readonly string Source;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static double N(string s) => double.Parse(s, Inv);

        public Document(Application app, string path)
        {
            App = app;
            Path = path;
            DocType = path.EndsWith(".SLDASM", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
            Summary[6] = File.GetCreationTime(path).ToString("yyyy-MM-dd HH:mm:ss", Inv);
            Source = File.ReadAllText(path);
            SketchFeature sketch = null;
            foreach (string raw in Source.Split('\n'))
            {
                string line = raw.Split('#')[0].Trim();
                if (line == "") continue;
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                double[] n = w.Skip(1).Select(s => double.TryParse(s, NumberStyles.Float, Inv, out double d) ? d : double.NaN).ToArray();
                bool construction = w.Contains("construction");
                switch (w[0])
                {
                    case "units":
                        UnitSystem = w[1] == "IPS" ? 3 : w[1] == "MKS" ? 2 : w[1].StartsWith("custom") ? 4 : 5;
                        Length = w[1] == "custom-in" ? 3 : w[1] == "custom-cm" ? 1 : 0;
                        break;
                    case "prop":
                        Properties[w[1]] = string.Join(" ", w.Skip(2));
                        break;
                    case "sketch":
                        sketch = new SketchFeature(this, w[1], w[2], w.Length > 3 ? N(w[3]) : 0, false);
                        Features.Add(sketch);
                        if (w.Length > 5 && w[4] == "owner")
                        {
                            FeatureObj owner = new FeatureObj(this, w[5], "Cut") { Detail = "sketch " + sketch.Name };
                            sketch.Owner = owner;
                            sketch.Children.Add(owner);
                            Features.Add(owner);
                        }
                        break;
                    case "sketch3d":
                        sketch = new SketchFeature(this, line.Substring(9).Trim(), "", 0, true);
                        Features.Add(sketch);
                        break;
                    case "line":
                        sketch.Add(new LineSeg { Start = sketch.PointAt(n[0], n[1], 0), End = sketch.PointAt(n[2], n[3], 0), ConstructionGeometry = construction }, "Line");
                        break;
                    case "line3d":
                        sketch.Add(new LineSeg { Start = sketch.PointAt(n[0], n[1], n[2]), End = sketch.PointAt(n[3], n[4], n[5]), ConstructionGeometry = construction }, "Line");
                        break;
                    case "arc":
                        sketch.Add(new ArcSeg { Center = sketch.PointAt(n[0], n[1], 0), Start = sketch.PointAt(n[2], n[3], 0), End = sketch.PointAt(n[4], n[5], 0), Dir = w.Contains("cw") ? -1 : 1, ConstructionGeometry = construction }, "Arc");
                        break;
                    case "circle":
                        SketchPointObj on = sketch.PointAt(n[0] + n[2], n[1], 0);
                        sketch.Add(new ArcSeg { Center = sketch.PointAt(n[0], n[1], 0), Start = on, End = on, ConstructionGeometry = construction }, "Arc");
                        break;
                    case "ellipse":
                        SketchPointObj start = n.Length > 7 && !double.IsNaN(n[6]) ? sketch.PointAt(n[6], n[7], 0) : sketch.PointAt(n[2], n[3], 0, false);
                        SketchPointObj end = n.Length > 9 && !double.IsNaN(n[8]) ? sketch.PointAt(n[8], n[9], 0) : start;
                        sketch.Add(new EllipseSeg { Center = sketch.PointAt(n[0], n[1], 0), Major = sketch.PointAt(n[2], n[3], 0, false), Minor = sketch.PointAt(n[4], n[5], 0, false), Start = start, End = end, Dir = w.Contains("cw") ? -1 : 1, ConstructionGeometry = construction }, "Ellipse");
                        break;
                    case "spline":
                        SplineSeg spline = new SplineSeg();
                        for (int i = 0; i + 1 < n.Length && !double.IsNaN(n[i]); i += 2)
                            spline.Through.Add(sketch.PointAt(n[i], n[i + 1], 0));
                        sketch.Add(spline, "Spline");
                        break;
                    case "point":
                        sketch.Points.Add(new SketchPointObj(sketch, n[0], n[1], 0, 1));
                        break;
                    case "block":
                        sketch.BlockInstances++;
                        break;
                    case "body":
                        Body body = new Body { Name = w[1], Sheet = w[2] == "sheet", Min = new[] { n[2], n[3], n[4] }, Max = new[] { n[5], n[6], n[7] } };
                        if (n.Length > 10)
                            body.MaterialPropertyValues2 = new[] { n[8] / 255, n[9] / 255, n[10] / 255, 1, 1, 0.5, 0.4, 0, 0 };
                        Bodies.Add(body);
                        break;
                    case "component":
                        Components.Add(new ComponentObj { App = app, Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), w[1]), ReferencedConfiguration = w.Length > 2 ? w[2] : "Default", Suppressed = w.Contains("suppressed") });
                        break;
                    default:
                        throw new FormatException("Unknown model line: " + raw);
                }
            }
        }

        public FeatureObj NextFeature(FeatureObj f)
        {
            int i = Features.IndexOf(f) + 1;
            return i < Features.Count ? Features[i] : null;
        }
        public FeatureObj Find(string name) => Features.FirstOrDefault(f => f.Name == name);
        public bool Select(object item, bool append, int mark)
        {
            if (!append) Selection.Clear();
            Selection.Add(new KeyValuePair<object, int>(item, mark));
            return true;
        }
        List<object> Selected(int mark) => Selection.Where(s => mark == -1 || s.Value == mark).Select(s => s.Key).ToList();

        #region ModelDoc2
        public string GetPathName() => Path;
        public string GetTitle() => System.IO.Path.GetFileName(Path);
        int IModelDoc2.GetType() => DocType;
        public IModelDocExtension Extension => this;
        public int LengthUnit => Length;
        public IList<string> SummaryInfo => Summary;
        public string get_SummaryInfo(int FieldId) => Summary[FieldId];
        /// <summary>
        /// The feature list holds only what the model file or later calls added, so this is the
        /// first loaded feature or null. SolidWorks starts its tree with its standard items, such
        /// as the origin and planes.
        /// </summary>
        public IFeature IFirstFeature() => Features.FirstOrDefault();
        public object FirstFeature() => Features.FirstOrDefault();
        public string GetCustomInfoValue(string Configuration, string FieldName) => Properties.TryGetValue(FieldName, out string v) ? v : "";
        public void ClearSelection2(bool All) => Selection.Clear();
        public object SelectionManager => this;
        /// <summary>
        /// Does nothing here. In SolidWorks, true makes new sketch entities go straight into the
        /// database without snapping or inferencing.
        /// </summary>
        public void SetAddToDB(bool Setting) { }
        public FeatureManager FeatureManager => this;
        public SketchManager SketchManager => this;

        /// <summary>Opens a new 3D sketch, or closes the open one and leaves it selected.</summary>
        public void Insert3DSketch2(bool UpdateEditRebuild)
        {
            if (ActiveSketch == null)
            {
                int i = 1;
                while (IsNameUsed(1, "3DSketch" + i)) i++;
                ActiveSketch = new SketchFeature(this, "3DSketch" + i, "", 0, true);
                Features.Add(ActiveSketch);
            }
            else
            {
                Select(ActiveSketch, false, 0);
                ActiveSketch = null;
            }
        }
        public SketchSegment ICreateLine2(double X1, double Y1, double Z1, double X2, double Y2, double Z2)
        {
            LineSeg line = ActiveSketch.Add(new LineSeg { Start = ActiveSketch.PointAt(X1, Y1, Z1, false), End = ActiveSketch.PointAt(X2, Y2, Z2, false) }, "Line");
            Select(line, false, 0);
            return line;
        }
        /// <summary>
        /// Only selected sketch points go into the relation, and any selected segments are dropped.
        /// SolidWorks applies the relation to the selected entities of any kind.
        /// </summary>
        public void SketchAddConstraints(string IdStr)
        {
            Relation relation = new Relation { Kind = IdStr, Points = Selected(-1).OfType<SketchPointObj>().ToArray() };
            foreach (SketchFeature s in relation.Points.Select(p => p.Owner).Distinct())
                s.Relations.Add(relation);
        }
        public object GetActiveSketch2() => ActiveSketch;
        public void BlankSketch()
        {
            foreach (SketchFeature s in Selected(-1).OfType<SketchFeature>()) s.Hidden = true;
        }
        /// <summary>
        /// Only selected sketch segments are deleted, and selected features are just deselected.
        /// SolidWorks deletes every selected item it can.
        /// </summary>
        public bool EditDelete()
        {
            List<Segment> segs = Selected(-1).OfType<Segment>().ToList();
            foreach (Segment s in segs) s.Owner.Remove(s);
            Selection.Clear();
            return segs.Count > 0;
        }
        #endregion

        #region Extension, managers, selection
        /// <summary>
        /// Both arguments are ignored, so the unit system comes back for any preference. SolidWorks
        /// returns the value of the preference asked for.
        /// </summary>
        public int GetUserPreferenceInteger(int UserPreferenceValue, int UserPreferenceOption) => UnitSystem;
        /// <summary>
        /// Both arguments are ignored and a fresh format with fixed defaults is returned.
        /// SolidWorks returns the document's format for that preference.
        /// </summary>
        public object GetUserPreferenceTextFormat(int UserPreferenceValue, int UserPreferenceOption) => new TextFormat();
        /// <summary>
        /// The type argument is ignored and only feature names are checked. SolidWorks checks the
        /// name among entities of the given type.
        /// </summary>
        public bool IsNameUsed(int Type, string Name) => Features.Any(f => f.Name == Name);
        /// <summary>
        /// Every option is ignored, only a tree entry is added and no body changes. SolidWorks
        /// builds the loft geometry from these options.
        /// </summary>
        public Feature InsertCutBlend(bool Closed, bool KeepTangency, bool ForceNonRational, double TessToleranceFactor, short StartMatchingType, short EndMatchingType, bool IsThinBody, double Thickness1, double Thickness2, short ThinType, bool UseFeatScope, bool UseAutoSelect)
            => Blend("Cut-Loft", "BlendCut");
        public Feature InsertProtrusionBlend2(bool Closed, bool KeepTangency, bool ForceNonRational, double TessToleranceFactor, short StartMatchingType, short EndMatchingType, double StartTangentLength, double EndTangentLength, bool StartTangentDir, bool EndTangentDir, bool IsThinBody, double Thickness1, double Thickness2, short ThinType, bool Merge, bool UseFeatScope, bool UseAutoSelect, int GuideCurveInfluence)
            => Blend("Loft", "Blend");
        /// <summary>A loft through the sketches selected with mark 1, guided by those with mark 2.</summary>
        FeatureObj Blend(string prefix, string typeName)
        {
            List<SketchFeature> profiles = Selected(1).OfType<SketchFeature>().ToList(), guides = Selected(2).OfType<SketchFeature>().ToList();
            if (profiles.Count < 2) return null;
            int i = 1;
            while (IsNameUsed(0, prefix + i)) i++;
            FeatureObj loft = new FeatureObj(this, prefix + i, typeName) { Detail = "profiles " + string.Join(", ", profiles.Select(p => p.Name)) + " guides " + string.Join(", ", guides.Select(g => g.Name)) };
            foreach (SketchFeature s in profiles.Concat(guides)) { s.Children.Add(loft); s.Owner = s.Owner ?? loft; }
            Features.Add(loft);
            Selection.Clear();
            return loft;
        }
        public bool SketchUseEdge3(bool Chain, bool InnerLoops)
        {
            List<LineSeg> lines = Selected(-1).OfType<LineSeg>().ToList();
            foreach (LineSeg l in lines)
            {
                double[] a = l.Owner.SketchToModel.Apply(l.Start.Coords), b = l.Owner.SketchToModel.Apply(l.End.Coords);
                ActiveSketch.Add(new LineSeg { Start = ActiveSketch.PointAt(a[0], a[1], a[2]), End = ActiveSketch.PointAt(b[0], b[1], b[2]) }, "Line");
            }
            return lines.Count > 0;
        }
        /// <summary>Opens a sketch on the selected plane, or closes the open one and leaves it selected.</summary>
        public void InsertSketch(bool UpdateEditRebuild)
        {
            if (ActiveSketch != null)
            {
                Insert3DSketch2(UpdateEditRebuild);
                return;
            }
            PlaneRef plane = Selected(-1).OfType<PlaneRef>().First();
            int i = 1;
            while (IsNameUsed(1, "Sketch" + i)) i++;
            ActiveSketch = new SketchFeature(this, "Sketch" + i, plane.Plane, plane.Offset, false);
            Features.Add(ActiveSketch);
        }
        /// <summary>Text in the open sketch, along the selected segment when there is one.</summary>
        public SketchText InsertSketchText(double Ptx, double Pty, double Ptz, string Text, int Alignment, int FlipDirection, int HorizontalMirror, int WidthFactor, int SpaceBetweenChars)
            => ActiveSketch.Add(new TextSeg { Text = Text, Along = Selected(-1).OfType<Segment>().FirstOrDefault() }, "Text");
        /// <summary>A blind cut of the selected sketch to depth D1.</summary>
        public Feature FeatureCut4(bool Sd, bool Flip, bool Dir, int T1, int T2, double D1, double D2, bool Dchk1, bool Dchk2, bool Ddir1, bool Ddir2, double Dang1, double Dang2, bool OffsetReverse1, bool OffsetReverse2, bool TranslateSurface1, bool TranslateSurface2, bool NormalCut, bool UseFeatScope, bool UseAutoSelect, bool AssemblyFeatureScope, bool AutoSelectComponents, bool PropagateFeatureToParts, int T0, double StartOffset, bool FlipStartOffset, bool OptimizeGeometry)
        {
            // Only the sketch and D1 are used. End conditions, direction and the other options are
            // ignored, and no body is cut, unlike SolidWorks.
            SketchFeature sketch = Selected(-1).OfType<SketchFeature>().FirstOrDefault();
            if (sketch == null) return null;
            int i = 1;
            while (IsNameUsed(0, "Cut-Extrude" + i)) i++;
            FeatureObj cut = new FeatureObj(this, "Cut-Extrude" + i, "Cut") { Detail = string.Format(Inv, "sketch {0} depth {1:0.######}", sketch.Name, D1) };
            sketch.Children.Add(cut);
            sketch.Owner = sketch.Owner ?? cut;
            Features.Add(cut);
            Selection.Clear();
            return cut;
        }
        public int GetSelectedObjectCount2(int Mark) => Selected(Mark).Count;
        public object GetSelectedObject6(int Index, int Mark) => Index <= Selected(Mark).Count ? Selected(Mark)[Index - 1] : null;
        #endregion

        #region Part and assembly
        /// <summary>
        /// A body type of -1 matches no body here and gives null. SolidWorks returns bodies of all
        /// types for -1.
        /// </summary>
        public object[] GetBodies2(int BodyType, bool BVisibleOnly)
        {
            List<Body> b = Bodies.Where(x => (x.Sheet ? 1 : 0) == BodyType && (!BVisibleOnly || x.Visible)).ToList();
            return b.Count == 0 ? null : b.Cast<object>().ToArray();
        }
        public object GetComponents(bool ToplevelOnly) => Components.Count == 0 ? null : Components.Cast<object>().ToArray();
        #endregion

        #region Files
        /// <summary>Writes by extension: IGES of the visible bodies, else a plain listing.</summary>
        public bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings)
        {
            // Any extension other than .igs gets a plain listing of body boxes rather than that
            // format. Version, Options and ExportData are ignored, Warnings stays as passed, and
            // the call reports success, unlike SolidWorks.
            string file = Name.Replace('\\', '/');
            List<Body> visible = DocType == 2
                ? Components.Where(c => !c.Suppressed).SelectMany(c => ((Document)c.GetModelDoc2()).Bodies).Where(b => b.Visible).ToList()
                : Bodies.Where(b => b.Visible).ToList();
            if (file.EndsWith(".igs", StringComparison.OrdinalIgnoreCase))
                File.WriteAllLines(file, Iges.Write(GetTitle(), visible));
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"{System.IO.Path.GetExtension(file).TrimStart('.').ToUpperInvariant()} export of {GetTitle()}");
                foreach (Body b in visible)
                    sb.AppendLine(string.Format(Inv, "body {0} {1} {2:0.######} {3:0.######} {4:0.######} {5:0.######} {6:0.######} {7:0.######}", b.Name, b.Sheet ? "sheet" : "solid", b.Min[0], b.Min[1], b.Min[2], b.Max[0], b.Max[1], b.Max[2]));
                File.WriteAllText(file, sb.ToString());
            }
            Errors = 0;
            return true;
        }

        /// <summary>What the runner's 'tree' prints.</summary>
        public string Tree()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetTitle());
            foreach (FeatureObj f in Features)
            {
                string plane = f is SketchFeature sf && !sf.ThreeD ? string.Format(Inv, " on {0} {1:0.######}", sf.Plane, sf.Offset) : "";
                sb.AppendLine($"  {f.Name} [{f.TypeName}]{plane}{(f.Owner != null ? " owner " + f.Owner.Name : "")}{(f is SketchFeature s && s.Hidden ? " hidden" : "")} {f.Detail}".TrimEnd());
                if (f is SketchFeature sk)
                {
                    foreach (Segment seg in sk.Segments)
                        sb.AppendLine($"    {seg.Name}{(seg.ConstructionGeometry ? " construction" : "")}: {seg.Describe()}");
                    foreach (SketchPointObj p in sk.Points.Where(p => p.Type == 1))
                        sb.AppendLine($"    point {p}");
                    foreach (Relation r in sk.Relations)
                        sb.AppendLine($"    relation {r}");
                }
            }
            foreach (Body b in Bodies)
                sb.AppendLine($"  body {b.Name} {(b.Sheet ? "sheet" : "solid")}{(b.Visible ? "" : " hidden")}{(b.MaterialPropertyValues2 != null ? string.Format(Inv, " colour {0:0.###} {1:0.###} {2:0.###}", b.MaterialPropertyValues2[0], b.MaterialPropertyValues2[1], b.MaterialPropertyValues2[2]) : "")}");
            foreach (ComponentObj c in Components)
                sb.AppendLine($"  component {System.IO.Path.GetFileName(c.Path)} {c.ReferencedConfiguration}{(c.Suppressed ? " suppressed" : "")}");
            return sb.ToString();
        }
        #endregion
    }

    public class TextFormat : ITextFormat
    {
        public string TypeFaceName { get; set; } = "Century Gothic";
        public double CharHeight { get; set; } = 0.0035;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
    }
}
