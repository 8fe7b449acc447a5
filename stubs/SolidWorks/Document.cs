// Stand-in for SolidWorks documents, features, sketches, bodies and components (SolidWorks cannot
// run here): plain in-memory objects loaded from the plain text model files the README
// describes. Not SolidWorks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.Stand_in
{
    public class FeatureObj : Feature
    {
        public Document Doc;
        public string Name { get; set; }
        public string TypeName;
        public FeatureObj Owner;
        public List<FeatureObj> Children = new List<FeatureObj>();
        /// <summary>What the feature records: depth, profiles, guides and the like.</summary>
        public string Detail = "";
        public FeatureObj(Document doc, string name, string typeName) { Doc = doc; Name = name; TypeName = typeName; }
        public string GetTypeName2() => TypeName;
        public object GetSpecificFeature2() => this;
        public IFeature GetOwnerFeature() => Owner;
        public IFeature IGetNextFeature() => Doc.NextFeature(this);
        public object GetNextFeature() => Doc.NextFeature(this);
        public int IGetChildCount() => Children.Count;
        public object[] GetChildren() => Children.Count == 0 ? null : Children.Cast<object>().ToArray();
        public bool Select2(bool Append, int Mark) => Doc.Select(this, Append, Mark);
    }

    public class SketchFeature : FeatureObj, Sketch
    {
        static int nextId = 1;
        public readonly int Id = nextId++;
        public readonly bool ThreeD;
        public readonly string Plane;
        public readonly double Offset;
        /// <summary>Sketch to model coordinates.</summary>
        public readonly Transform SketchToModel;
        public List<Segment> Segments = new List<Segment>();
        public List<SketchPointObj> Points = new List<SketchPointObj>();
        public List<Relation> Relations = new List<Relation>();
        public int BlockInstances;
        public bool Hidden;
        int segmentCount;

        public SketchFeature(Document doc, string name, string plane, double offset, bool threeD)
            : base(doc, name, threeD ? "3DProfileFeature" : "ProfileFeature")
        {
            ThreeD = threeD; Plane = plane; Offset = offset;
            switch (threeD ? "" : plane)
            {
                case "top": SketchToModel = new Transform(new double[] { 1, 0, 0, 0, 0, -1, 0, 1, 0, 0, offset, 0, 1 }); break;
                case "right": SketchToModel = new Transform(new double[] { 0, 0, -1, 0, 1, 0, 1, 0, 0, offset, 0, 0, 1 }); break;
                case "front": SketchToModel = new Transform(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, offset, 1 }); break;
                default: SketchToModel = Transform.Identity; break;
            }
        }

        public IMathTransform ModelToSketchTransform => (Transform)SketchToModel.Inverse();
        /// <summary>The plane the sketch lies on.</summary>
        public object GetReferenceEntity(ref int EntityType)
        {
            EntityType = 4;
            return new PlaneRef { Doc = Doc, Plane = Plane, Offset = Offset };
        }
        public bool Is3D() => ThreeD;
        public object[] GetSketchSegments() => Segments.Count == 0 ? null : Segments.Cast<object>().ToArray();
        public object[] GetSketchPoints2() => Points.Count == 0 ? null : Points.Cast<object>().ToArray();
        public int GetSketchBlockInstanceCount() => BlockInstances;
        public int GetSplineCount(ref int PointCount)
        {
            List<SplineSeg> splines = Segments.OfType<SplineSeg>().ToList();
            PointCount = splines.Sum(s => s.Through.Count);
            return splines.Count;
        }

        /// <summary>0 when the sketch is one closed contour, otherwise 1.</summary>
        public int CheckFeatureUse(int FeatureType, ref int Status, ref int Error)
        {
            List<Segment> segs = Segments.Where(s => !s.ConstructionGeometry && s.Kind != 4).ToList();
            bool closed = segs.Count == 1 && segs[0].Ends.Length == 0;
            if (!closed && segs.Count > 0 && segs.All(s => s.Ends.Length == 2))
            {
                Dictionary<string, List<Segment>> ends = new Dictionary<string, List<Segment>>();
                foreach (Segment s in segs)
                    foreach (SketchPointObj p in s.Ends)
                    {
                        string key = Key(p);
                        if (!ends.ContainsKey(key)) ends[key] = new List<Segment>();
                        ends[key].Add(s);
                    }
                HashSet<Segment> reached = new HashSet<Segment>();
                Stack<Segment> todo = new Stack<Segment>(new[] { segs[0] });
                while (todo.Count > 0)
                {
                    Segment s = todo.Pop();
                    if (reached.Add(s))
                        foreach (SketchPointObj p in s.Ends)
                            foreach (Segment n in ends[Key(p)]) todo.Push(n);
                }
                closed = ends.Values.All(l => l.Count == 2) && reached.Count == segs.Count;
            }
            Error = closed ? 0 : 1;
            return Error;
        }
        static string Key(SketchPointObj p) => string.Format(CultureInfo.InvariantCulture, "{0:0.#########} {1:0.#########} {2:0.#########}", p.X, p.Y, p.Z);

        /// <summary>A point of this sketch at these coordinates, shared when one is there.</summary>
        public SketchPointObj PointAt(double x, double y, double z, bool share = true)
        {
            SketchPointObj p = share ? Points.FirstOrDefault(q => q.X == x && q.Y == y && q.Z == z && q.Type == 0) : null;
            if (p == null)
            {
                p = new SketchPointObj(this, x, y, z, 0);
                Points.Add(p);
            }
            return p;
        }
        public T Add<T>(T seg, string prefix) where T : Segment
        {
            seg.Owner = this;
            seg.Name = prefix + (++segmentCount);
            Segments.Add(seg);
            return seg;
        }
        public void Remove(Segment seg)
        {
            Segments.Remove(seg);
            foreach (SketchPointObj p in seg.Points)
                if (!Segments.Any(s => s.Points.Contains(p))) Points.Remove(p);
        }
    }

    public class PlaneRef : IEntity
    {
        public Document Doc;
        public string Plane;
        public double Offset;
        public bool Select4(bool Append, object Data) => Doc.Select(this, Append, 0);
    }

    public class Relation
    {
        public string Kind;
        public SketchPointObj[] Points;
        public override string ToString() => Kind + " " + string.Join(" ", Points.Select(p => p.Owner.Name + p));
    }

    public class Body : Body2
    {
        public string Name { get; set; }
        public bool Sheet;
        public double[] Min, Max;
        public double[] MaterialPropertyValues2 { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// Treats every body as its bounding box, unlike SolidWorks, which uses the real geometry:
        /// a 2 by 3 by 4 box gives volume 24, area 52 and its centre as centre of mass. A sheet
        /// body gives volume 0.
        /// </summary>
        public double[] GetMassProperties(double Density)
        {
            double v = Sheet ? 0 : (Max[0] - Min[0]) * (Max[1] - Min[1]) * (Max[2] - Min[2]);
            return new[] { (Min[0] + Max[0]) / 2, (Min[1] + Max[1]) / 2, (Min[2] + Max[2]) / 2, v, Area(), v * Density };
        }
        public double Area()
        {
            double a = Max[0] - Min[0], b = Max[1] - Min[1], c = Max[2] - Min[2];
            return 2 * (a * b + b * c + a * c);
        }
        int IBody2.GetType() => Sheet ? 1 : 0;
        public void HideBody(bool Hide) { Visible = !Hide; }
    }

    public class ComponentObj : Component2
    {
        public string Path;
        public string ReferencedConfiguration { get; set; }
        /// <summary>A suppressed component has no model loaded.</summary>
        public bool Suppressed;
        public Application App;
        Document model;
        public string GetPathName() => Path;
        public object GetModelDoc() => GetModelDoc2();
        public object GetModelDoc2() => Suppressed ? null : model ?? (model = App.Load(Path));
    }
}
