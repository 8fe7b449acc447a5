// Stand-in for the SolidWorks math utility, sketches and their segments (SolidWorks cannot run
// here): plain in-memory objects that compute for real. Not SolidWorks.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorks.Stand_in
{
    /// <summary>
    /// 16 values: a 3x3 rotation applied to row vectors (p·R), a translation, a scale, three unused.
    /// </summary>
    public class Transform : MathTransform
    {
        public readonly double[] D = new double[16];
        /// <summary>
        /// Accepts fewer than 16 values, where SolidWorks expects all 16: the missing values stay
        /// zero, and the scale becomes 1 when it is absent.
        /// </summary>
        public Transform(double[] d) { Array.Copy(d, D, Math.Min(16, d.Length)); if (d.Length < 13) D[12] = 1; }
        public static Transform Identity => new Transform(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 });
        public double[] ArrayData => (double[])D.Clone();

        public double[] Rotate(double[] p) => new[] {
            p[0] * D[0] + p[1] * D[3] + p[2] * D[6],
            p[0] * D[1] + p[1] * D[4] + p[2] * D[7],
            p[0] * D[2] + p[1] * D[5] + p[2] * D[8] };
        public double[] Apply(double[] p)
        {
            double[] r = Rotate(p);
            return new[] { r[0] * D[12] + D[9], r[1] * D[12] + D[10], r[2] * D[12] + D[11] };
        }
        public object Inverse()
        {
            double[] d = new double[16];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    d[i * 3 + j] = D[j * 3 + i];
            d[12] = 1 / D[12];
            Transform inv = new Transform(d);
            double[] t = inv.Rotate(new[] { D[9], D[10], D[11] });
            inv.D[9] = -t[0] * inv.D[12]; inv.D[10] = -t[1] * inv.D[12]; inv.D[11] = -t[2] * inv.D[12];
            return inv;
        }
    }

    public class Vector : IMathVector
    {
        public readonly double[] V;
        public Vector(double[] v) { V = (double[])v.Clone(); }
        public object ArrayData => V.Clone();
        /// <summary>Rotated and scaled; a direction takes no translation.</summary>
        public object MultiplyTransform(MathTransform Transform)
        {
            Transform t = (Transform)Transform;
            return new Vector(t.Rotate(V).Select(x => x * t.D[12]).ToArray());
        }
        public object Normalise()
        {
            double l = Math.Sqrt(V.Sum(x => x * x));
            return new Vector(V.Select(x => x / l).ToArray());
        }
    }

    public class Point : MathPoint
    {
        public readonly double[] P;
        /// <summary>
        /// Accepts two values and sets Z to 0, where SolidWorks expects three.
        /// </summary>
        public Point(double[] p) { P = new[] { p[0], p[1], p.Length > 2 ? p[2] : 0 }; }
        public object ArrayData => P.Clone();
        public IMathPoint MultiplyTransform(object Transform) => new Point(((Transform)Transform).Apply(P));
        public MathPoint IMultiplyTransform(MathTransform Transform) => new Point(((Transform)Transform).Apply(P));
    }

    public class MathUtility : IMathUtility
    {
        public object CreatePoint(object ArrayDataIn) => new Point((double[])ArrayDataIn);
        public object CreateVector(object ArrayDataIn) => new Vector((double[])ArrayDataIn);
        public MathTransform CreateTransform(object ArrayDataIn) => new Transform((double[])ArrayDataIn);
    }

    public class SketchPointObj : SketchPoint
    {
        static int nextId = 1;
        public readonly int Id = nextId++;
        public SketchFeature Owner;
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public int Type { get; set; }
        public SketchPointObj(SketchFeature owner, double x, double y, double z, int type) { Owner = owner; X = x; Y = y; Z = z; Type = type; }
        public object GetID() => new[] { Owner.Id, Id };
        public bool Select4(bool Append, object Data) => Owner.Doc.Select(this, Append, 0);
        public double[] Coords => new[] { X, Y, Z };
        public override string ToString() => $"({X:0.######} {Y:0.######} {Z:0.######})";
    }

    public abstract class Segment : SketchSegment
    {
        public string Name;
        public SketchFeature Owner;
        public bool ConstructionGeometry { get; set; }
        public abstract int Kind { get; }
        public abstract SketchPointObj[] Points { get; }
        int ISketchSegment.GetType() => Kind;
        public bool Select4(bool Append, object Data) => Owner.Doc.Select(this, Append, 0);
        public string GetName() => Name;
        public object GetSketch() => Owner;
        /// <summary>End points for contour checks; none for a closed curve.</summary>
        public virtual SketchPointObj[] Ends => new[] { Points[0], Points[1] };
        public abstract string Describe();
    }

    public class LineSeg : Segment, ISketchLine
    {
        public SketchPointObj Start, End;
        public override int Kind => 0;
        public override SketchPointObj[] Points => new[] { Start, End };
        public ISketchPoint IGetStartPoint2() => Start;
        public ISketchPoint IGetEndPoint2() => End;
        public override string Describe() => $"line {Start} {End}";
    }

    public class ArcSeg : Segment, ISketchArc
    {
        public SketchPointObj Center, Start, End;
        public int Dir = 1;
        public override int Kind => 1;
        public override SketchPointObj[] Points => new[] { Start, End, Center };
        public override SketchPointObj[] Ends => IsCircle() == 1 ? new SketchPointObj[0] : new[] { Start, End };
        public ISketchPoint IGetStartPoint2() => Start;
        public ISketchPoint IGetEndPoint2() => End;
        public ISketchPoint IGetCenterPoint2() => Center;
        public int GetRotationDir() => Dir;
        public double GetRadius() => Math.Sqrt(Math.Pow(Start.X - Center.X, 2) + Math.Pow(Start.Y - Center.Y, 2) + Math.Pow(Start.Z - Center.Z, 2));
        /// <summary>
        /// Counts as a circle only when start and end are the same point object, so separate points
        /// at equal coordinates still make an arc, unlike SolidWorks, which goes by the geometry.
        /// </summary>
        public int IsCircle() => Start == End ? 1 : 0;
        public override string Describe() => IsCircle() == 1 ? $"circle {Center} r {GetRadius():0.######}" : $"arc {Center} {Start} {End} {(Dir == 1 ? "ccw" : "cw")}";
    }

    public class EllipseSeg : Segment, ISketchEllipse
    {
        public SketchPointObj Center, Major, Minor, Start, End;
        public int Dir = 1;
        public override int Kind => 2;
        public override SketchPointObj[] Points => new[] { Start, End, Center, Major, Minor };
        public override SketchPointObj[] Ends => Start == End ? new SketchPointObj[0] : new[] { Start, End };
        public ISketchPoint GetStartPoint2() => Start;
        public ISketchPoint GetEndPoint2() => End;
        public ISketchPoint GetCenterPoint2() => Center;
        public ISketchPoint GetMajorPoint2() => Major;
        public ISketchPoint GetMinorPoint2() => Minor;
        public ISketchPoint IGetStartPoint2() => Start;
        public ISketchPoint IGetEndPoint2() => End;
        public ISketchPoint IGetCenterPoint2() => Center;
        public ISketchPoint IGetMajorPoint2() => Major;
        public ISketchPoint IGetMinorPoint2() => Minor;
        public int GetRotationDir() => Dir;
        public override string Describe() => $"ellipse {Center} {Major} {Minor}";
    }

    public class SplineSeg : Segment, ISketchSpline
    {
        public List<SketchPointObj> Through = new List<SketchPointObj>();
        public override int Kind => 3;
        public override SketchPointObj[] Points => Through.ToArray();
        public override SketchPointObj[] Ends => new[] { Through[0], Through[Through.Count - 1] };
        public int GetPointCount() => Through.Count;
        public object GetPoints2() => Through.SelectMany(p => p.Coords).ToArray();
        public override string Describe() => "spline " + string.Join(" ", Through);
    }

    public class TextSeg : Segment, SketchText
    {
        public string Text, Font = "document font";
        public double Height;
        public Segment Along;
        /// <summary>
        /// With UseDoc true, the earlier font and height are kept rather than going back to the
        /// document format as in SolidWorks; only face name, bold, italic and height are read.
        /// </summary>
        public bool SetTextFormat(bool UseDoc, object TextFormat)
        {
            if (!UseDoc)
            {
                ITextFormat format = (ITextFormat)TextFormat;
                Font = format.TypeFaceName + (format.Bold ? " Bold" : "") + (format.Italic ? " Italic" : "");
                Height = format.CharHeight;
            }
            return true;
        }
        public override int Kind => 4;
        public override SketchPointObj[] Points => new SketchPointObj[0];
        public override SketchPointObj[] Ends => new SketchPointObj[0];
        public override string Describe() => $"text \"{Text}\" font {Font}{(Height > 0 ? $" height {Height:0.######}" : "")} along {Along?.Owner.Name}/{Along?.Name}";
    }
}
