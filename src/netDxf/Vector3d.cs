using System;

namespace PelroVan.Addin.swPwrPak.netDxf
{
    /// <summary>
    /// A point or vector in three dimensions.
    /// </summary>
    public struct Vector3d
    {
        private readonly double x;
        private readonly double y;
        private readonly double z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3d(double[] array)
            : this(array[0], array[1], array[2])
        {
        }

        /// <summary>
        /// Each coordinate rounded to the given number of decimals.
        /// </summary>
        public Vector3d(double[] array, int decimals)
            : this(Math.Round(array[0], decimals), Math.Round(array[1], decimals), Math.Round(array[2], decimals))
        {
        }

        public static Vector3d UnitZ
        {
            get { return new Vector3d(0, 0, 1); }
        }

        public double X
        {
            get { return this.x; }
        }

        public double Y
        {
            get { return this.y; }
        }

        public double Z
        {
            get { return this.z; }
        }

        public double[] ToArray()
        {
            return new double[] { this.x, this.y, this.z };
        }
    }

    /// <summary>
    /// Moves points between the world and an object coordinate system.
    /// </summary>
    public static class MathHelper
    {
        public enum CoordinateSystem
        {
            World,
            Object
        }

        /// <summary>
        /// The object coordinate system of a normal follows the dxf arbitrary axis rule: its X axis
        /// is world Y × normal when the normal lies within 1/64 of world Z, else world Z × normal.
        /// </summary>
        public static Vector3d Transform(Vector3d point, Vector3d zAxis, CoordinateSystem from, CoordinateSystem to)
        {
            if (from == to)
                return point;
            double[] n = Normalize(zAxis.ToArray());
            double[] ax = Math.Abs(n[0]) < 1.0 / 64 && Math.Abs(n[1]) < 1.0 / 64 ? Cross(new double[] { 0, 1, 0 }, n) : Cross(new double[] { 0, 0, 1 }, n);
            ax = Normalize(ax);
            double[] ay = Normalize(Cross(n, ax));
            double[] p = point.ToArray();
            if (to == CoordinateSystem.Object)
                return new Vector3d(Dot(p, ax), Dot(p, ay), Dot(p, n));
            return new Vector3d(p[0] * ax[0] + p[1] * ay[0] + p[2] * n[0],
                                p[0] * ax[1] + p[1] * ay[1] + p[2] * n[1],
                                p[0] * ax[2] + p[1] * ay[2] + p[2] * n[2]);
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static double[] Normalize(double[] a)
        {
            double l = Math.Sqrt(Dot(a, a));
            return new double[] { a[0] / l, a[1] / l, a[2] / l };
        }
    }
}
