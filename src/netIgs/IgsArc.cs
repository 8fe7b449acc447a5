/*
 * Captures a sketch arc as plain coordinate arrays: a center, a start and an end point, plus a z
 * offset that every constructor sets to zero. The constructors read the points from ISketchArc.
 * The full-featured ones record the sketch point IDs, and swap start and end when the rotation
 * direction is -1. One constructor rounds the coordinates, and another maps each point through the
 * inverse of a supplied transform. The properties hand out freshly built arrays of these
 * coordinates, and duplicate compares this arc with earlier entries of an array.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    internal class IgsArc
    {
      
        #region VARIABLES

        /// <summary>
        /// Center coordinates as x, y, z; dspts and depts hold the start and end the same way, and
        /// the transforming constructor replaces all three with the arrays returned from the math
        /// points.
        /// </summary>
        private double[] dcpts = new double[3];
        private double[] dspts = new double[3];
        private double[] depts = new double[3];
        /// <summary>
        /// Every constructor sets this to zero, and it is emitted as the first element of AllPts.
        /// </summary>
        private double dzoff;

        /// <summary>
        /// IDs and point objects for whatever went into the start slot (1) and end slot (2), which
        /// after a swap may be the arc's geometric end and start.
        /// </summary>
        private object _skptid1;
        private ISketchPoint _skpts1;
        private object _skptid2;
        private ISketchPoint _skpte2;
     
        #endregion

        #region  PUBLIC METHODS

        /// <summary>
        /// Leaves every coordinate at zero and both IDs null; the point references also stay null.
        /// </summary>
        internal IgsArc()
        {
            dzoff = 0;
            for (var i = 0; i < dcpts.GetLength(0); i++)
            {
                dcpts[i] = 0;
            }
            for (var i = 0; i < dspts.GetLength(0); i++)
            {
                dspts[i] = 0;
            }
            for (var i = 0; i < depts.GetLength(0); i++)
            {
                depts[i] = 0;
            }

            _skptid1 = null;
            _skptid2 = null;

        }

        internal IgsArc(ISketchSegment seg)
        {
            var arc = (ISketchArc)seg;

            var skp = arc.IGetCenterPoint2();
            dcpts[0] = skp.X;
            dcpts[1] = skp.Y;
            dcpts[2] = 0;

            dzoff = 0.0;

            // A full circle has no distinct end, so its start point fills both slots and both IDs
            // are the same.
            if (arc.IsCircle() == 1)
            {
                skp = arc.IGetStartPoint2();
                dspts[0] = skp.X;
                dspts[1] = skp.Y;
                dspts[2] = 0;
                _skptid1 = skp.GetID();

                depts[0] = skp.X;
                depts[1] = skp.Y;
                depts[2] = 0;
                _skptid2 = skp.GetID();

            }
            else if (arc.GetRotationDir() == -1)
            {
                // For rotation direction -1 the slots are swapped: a clockwise arc from (1,0) to
                // (0,1) is stored with start (0,1) and end (1,0).
                skp = arc.IGetStartPoint2();
                depts[0] = skp.X;
                depts[1] = skp.Y;
                depts[2] = 0;
                _skptid2 = skp.GetID();

                skp = arc.IGetEndPoint2();
                dspts[0] = skp.X;
                dspts[1] = skp.Y;
                dspts[2] = 0;
                _skptid1 = skp.GetID();
            }
            else
            {
                skp = arc.IGetStartPoint2();
                dspts[0] = skp.X;
                dspts[1] = skp.Y;
                dspts[2] = 0;
                _skptid1 = skp.GetID();

                skp = arc.IGetEndPoint2();
                depts[0] = skp.X;
                depts[1] = skp.Y;
                depts[2] = 0;
                _skptid2 = skp.GetID();

            }
        }

        /// <summary>
        /// Rounds x and y to irnd decimals, for example 0.123456 with irnd 3 gives 0.123; z stays
        /// 0, circles and direction get no special handling, and IDs and point references remain
        /// null.
        /// </summary>
        internal IgsArc(ISketchSegment seg, int irnd)
        {
            var arc = (ISketchArc)seg;

            var skp = arc.IGetCenterPoint2();
            dcpts[0] = Math.Round(skp.X, irnd);
            dcpts[1] = Math.Round(skp.Y, irnd);

            skp = arc.IGetStartPoint2();
            dspts[0] = Math.Round(skp.X, irnd);
            dspts[1] = Math.Round(skp.Y, irnd);

            skp = arc.IGetEndPoint2();
            depts[0] = Math.Round(skp.X, irnd);
            depts[1] = Math.Round(skp.Y, irnd);

            dzoff = 0.0;
        }

        internal IgsArc(ref ISketchSegment seg, IMathTransform swTrf, ref IMathUtility swMU)
        {
            var arc = (ISketchArc)seg;

            // Each point is built as a math point with z of 0, multiplied by the inverse of swTrf,
            // and its ArrayData replaces the stored array.
            var trf = (IMathTransform)swTrf.Inverse();


            ISketchPoint skp = arc.IGetCenterPoint2();
            dcpts[0] = skp.X;
            dcpts[1] = skp.Y;
            dcpts[2] = 0;

            dzoff = 0.0;

            IMathPoint pnt = swMU.CreatePoint(dcpts) as IMathPoint;
            pnt = (IMathPoint)pnt.MultiplyTransform(trf);
            dcpts = (double[])pnt.ArrayData;

            // The start point is read once before branching and is reused by the circle, clockwise
            // and anticlockwise paths.
            skp = arc.IGetStartPoint2();

            #region Circle 

            if (arc.IsCircle() == 1)
            {
                dspts[0] = skp.X;
                dspts[1] = skp.Y;
                dspts[2] = 0;
                _skptid1 = skp.GetID();
                // The sketch point object itself is kept alongside its ID and exposed through
                // swConPts1.
                _skpts1 = skp;

                pnt = swMU.CreatePoint(dspts) as IMathPoint;
                pnt = (IMathPoint)pnt.MultiplyTransform(trf);
                dspts = (double[])pnt.ArrayData;

                depts[0] = skp.X;
                depts[1] = skp.Y;
                depts[2] = 0;
                _skptid2 = skp.GetID();
                _skpte2 = skp;

                pnt = swMU.CreatePoint(depts) as IMathPoint;
                pnt = (IMathPoint)pnt.MultiplyTransform(trf);
                depts = (double[])pnt.ArrayData;
                // Returning here keeps the circle case from falling into the direction branches
                // below.
                return;
            }
            #endregion
            #region clockwise
            
            if (arc.GetRotationDir() == -1)
            {
                #region start point

                depts[0] = skp.X;
                depts[1] = skp.Y;
                depts[2] = 0;
                _skptid2 = skp.GetID();
                _skpte2 = skp;

                pnt = swMU.CreatePoint(depts) as IMathPoint;
                pnt = (IMathPoint)pnt.MultiplyTransform(trf);
                depts = (double[])pnt.ArrayData;

                #endregion

                #region endpoint
                skp = arc.IGetEndPoint2();
                dspts[0] = skp.X;
                dspts[1] = skp.Y;
                dspts[2] = 0;
                _skptid1 = skp.GetID();
                _skpts1 = skp;

                pnt = swMU.CreatePoint(dspts) as IMathPoint;
                pnt = (IMathPoint)pnt.MultiplyTransform(trf);
                dspts = (double[])pnt.ArrayData;
                // Returning here stops the anticlockwise code from overwriting the swapped slots.
                return;
                #endregion
            }
            #endregion 
            #region anticlockwise
            dspts[0] = skp.X;
            dspts[1] = skp.Y;
            dspts[2] = 0;
            _skptid1 = skp.GetID();
            _skpts1 = skp;

            pnt = swMU.CreatePoint(dspts) as IMathPoint;
            pnt = (IMathPoint)pnt.MultiplyTransform(trf);
            dspts = (double[])pnt.ArrayData;

            skp = arc.IGetEndPoint2();
            depts[0] = skp.X;
            depts[1] = skp.Y;
            depts[2] = 0;
            _skptid2 = skp.GetID();
            _skpte2 = skp;

            pnt = swMU.CreatePoint(depts) as IMathPoint;
            pnt = (IMathPoint)pnt.MultiplyTransform(trf);
            depts = (double[])pnt.ArrayData;
            #endregion
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Returns a new two-element copy holding only x and y; changing it does not touch the arc.
        /// </summary>
        internal double[] StPts
        {
            get { return new [] { dspts[0], dspts[1] }; }
        }

        internal double[] EndPts
        {
            get { return new[] { depts[0], depts[1] }; }
        }

        /// <summary>
        /// The layout is [zoff, cx, cy, sx, sy, ex, ey]; for example, center (1,2), start (3,4) and
        /// end (5,6) give [0,1,2,3,4,5,6].
        /// </summary>
        internal double[] AllPts
        {
            get
            {
                var dpts = new double[7];
                Array.Copy(dcpts, 0, dpts, 1, 2);
                Array.Copy(dspts, 0, dpts, 3, 2);
                Array.Copy(depts, 0, dpts, 5, 2);
                dpts[0] = dzoff;
                return dpts;
            }
        }

        /// <summary>
        /// Unlike StPts and EndPts, this includes z: start x, y, z followed by end x, y, z.
        /// </summary>
        internal double[] ConPts
        {
            get { return new[]{dspts[0], dspts[1], dspts[2], depts[0], depts[1], depts[2]}; }
        }

        /// <summary>
        /// Null when the arc came from the default or rounding constructor.
        /// </summary>
        internal object swConPtid1
        {
            get { return _skptid1; }
        }

        internal ISketchPoint swConPts1
        {
            get { return _skpts1; }
        }

        internal object swConPtid2
        {
            get { return _skptid2; }
        }

        internal ISketchPoint swConPte2
        {
            get { return _skpte2; }
        }
        #endregion

        #region INTERNAL METHODS

        /// <summary>
        /// Walks ca from index-1 down to 0, returning true on the first entry whose center, start
        /// and end x and y match exactly; z is ignored. An index of 0 or less returns false, and
        /// each scanned entry must be non-null.
        /// </summary>
        internal bool duplicate(IgsArc[] ca, int index)
        {
            while (index-- > 0)
            {
                if (dcpts[0] == ca[index].dcpts[0]
                    && dcpts[1] == ca[index].dcpts[1]
                    && dspts[0] == ca[index].dspts[0]
                    && dspts[1] == ca[index].dspts[1]
                    && depts[0] == ca[index].depts[0]
                    && depts[1] == ca[index].depts[1])
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
