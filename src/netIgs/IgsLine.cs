/*
 * Captures a sketch line as two x,y,z endpoint arrays plus the ids of its two sketch points. The
 * coordinates can be kept as is, rounded, or mapped through the inverse of a transform. Callers
 * read them back as separate start and end arrays or as six-value arrays. Each line can be checked
 * against earlier entries of an array so that a line already seen, in either direction, can be
 * skipped. Only the transform constructor keeps the sketch point objects; the other constructors
 * leave them null.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    class IgsLine
    {
        #region Class Member Declarations

        private object _skptid1 = null;             //  Line Start Skp point id
        private ISketchPoint _skpts1 = null;        //  Line Start Skp point
        private double[] dspts = new double[3];     //  Line Start double point x,y,z

        private object _skptid2 = null;             //  Line End Skp point id
        private ISketchPoint _skpte2 = null;        //  Line End Skp point
        private double[] depts = new double[3];     //  Line End double point x,y,z

        #endregion   //  Class Member Declarations

        #region Class Constructors

        /// <summary>
        /// Leaves both endpoints at the origin and both ids null; the loops repeat the zeros the
        /// array allocation already holds.
        /// </summary>
        internal IgsLine()
        {
            for (int i = 0; i < dspts.GetLength(0); i++)
                dspts[i] = 0.0; 
            for (int i = 0; i < depts.GetLength(0); i++)
                depts[i] = 0.0;
            _skptid1 = null;
            _skptid2 = null;
        }

        /// <summary>
        /// Copies coordinates and ids from two existing sketch points without storing the points
        /// themselves, so swConPts1 and swConPte2 stay null.
        /// </summary>
        internal IgsLine(ISketchPoint pt1, ISketchPoint pt2)
        {
            dspts[0] = pt1.X; dspts[1] = pt1.Y; dspts[2] = pt1.Z;
            _skptid1 = pt1.GetID();
            depts[0] = pt2.X; depts[1] = pt2.Y; depts[2] = pt2.Z;
            _skptid2 = pt2.GetID();
        }

        /// <summary>
        /// The segment must be a sketch line: for any other segment type the as cast gives null and
        /// the next call throws.
        /// </summary>
        internal IgsLine(ISketchSegment seg)
        {
            ISketchLine line = seg as ISketchLine;
            ISketchPoint skpt = line.IGetStartPoint2();
            dspts[0] = skpt.X; dspts[1] = skpt.Y; dspts[2] = skpt.Z;
            _skptid1 = skpt.GetID();
            skpt = line.IGetEndPoint2();
            depts[0] = skpt.X; depts[1] = skpt.Y; depts[2] = skpt.Z;
            _skptid2 = skpt.GetID();
        }

        /// <summary>
        /// Works like the segment constructor but rounds each coordinate to irnd decimals, so
        /// 0.0123456 with irnd 4 becomes 0.0123. Because duplicate compares exactly, endpoints that
        /// differ only past that digit then match.
        /// </summary>
        internal IgsLine(ISketchSegment seg, int irnd)
        {
            ISketchLine line = seg as ISketchLine;
            ISketchPoint skpt = line.IGetStartPoint2();
            dspts[0] = Math.Round(skpt.X, irnd);
            dspts[1] = Math.Round(skpt.Y, irnd);
            dspts[2] = Math.Round(skpt.Z, irnd);
            _skptid1 = skpt.GetID();
            skpt = line.IGetEndPoint2();
            depts[0] = Math.Round(skpt.X, irnd);
            depts[1] = Math.Round(skpt.Y, irnd);
            depts[2] = Math.Round(skpt.Z, irnd);
            _skptid2 = skpt.GetID();
        }

        /// <summary>
        /// Inverts the transform and maps both endpoints through it, while the ids and sketch
        /// points are recorded untransformed. Reassigning swTrf changes only the local parameter;
        /// the caller keeps the original transform.
        /// </summary>
        internal IgsLine(ref ISketchSegment seg, IMathTransform swTrf, ref IMathUtility swMU)
        {
            swTrf = (IMathTransform)swTrf.Inverse();
            ISketchPoint swskpt = ((ISketchLine)seg).IGetStartPoint2();
            dspts[0] = swskpt.X;
            dspts[1] = swskpt.Y;
            dspts[2] = swskpt.Z;
            _skptid1 = swskpt.GetID();
            _skpts1 = swskpt;
            // The raw coordinates are placed in dspts first so they can seed the math point; dspts
            // is then replaced by the transformed ArrayData.
            IMathPoint swpt = swMU.CreatePoint(dspts) as IMathPoint;
            swpt = (IMathPoint)swpt.MultiplyTransform(swTrf);
            dspts = (double[])swpt.ArrayData;
            swskpt = ((ISketchLine)seg).IGetEndPoint2();
            depts[0] = swskpt.X;
            depts[1] = swskpt.Y;
            depts[2] = swskpt.Z;
            _skptid2 = swskpt.GetID();
            _skpte2 = swskpt;
            swpt = swMU.CreatePoint(depts) as IMathPoint;
            swpt = (IMathPoint)swpt.MultiplyTransform(swTrf);
            depts = (double[])swpt.ArrayData;
        }
        #endregion   //  Class Constructors

        #region Class Properties

        /// <summary>
        /// StPts and EndPts hand out the internal arrays, so a caller writing into them changes
        /// this line's coordinates and its later duplicate checks.
        /// </summary>
        internal double[] StPts
        {
            get { return dspts; }
        }

        internal double[] EndPts
        {
            get { return depts; }
        }

        /// <summary>
        /// Builds a fresh six-value array, start x,y,z then end x,y,z, so changing the result
        /// leaves this line untouched.
        /// </summary>
        internal double[] LinePts
        {
            get
            {
                double[] temp = new double[6];
                dspts.CopyTo(temp, 0);
                depts.CopyTo(temp, 3);
                return temp;
            }
        }
        /// <summary>
        /// Gives the same layout and values as LinePts, built with an array initializer instead of
        /// CopyTo.
        /// </summary>
        internal double[] ConPts
        {
            get { return new double[] { dspts[0], dspts[1], dspts[2], depts[0], depts[1], depts[2] }; }
        }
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

        #endregion  //  Class Properties

        #region Class Methods

        /// <summary>
        /// Scans ca from index-1 down to 0 and returns true when an earlier line has the same
        /// endpoints in the same order or reversed. For example, (0,0,0)-(1,0,0) matches an earlier
        /// (1,0,0)-(0,0,0). Doubles are compared exactly, and an index of 0 or less returns false
        /// without reading ca.
        /// </summary>
        internal bool duplicate(IgsLine[] ca, int index)
        {
            while(index-- > 0)
            {
                if(dspts[0] == ca[index].dspts[0] && dspts[1] == ca[index].dspts[1] && dspts[2] == ca[index].dspts[2] &&
                   depts[0] == ca[index].depts[0] && depts[1] == ca[index].depts[1] && depts[2] == ca[index].depts[2])
                        return true;

                if(dspts[0] == ca[index].depts[0] && dspts[1] == ca[index].depts[1] && dspts[2] == ca[index].depts[2] &&
                   depts[0] == ca[index].dspts[0] && depts[1] == ca[index].dspts[1] && depts[2] == ca[index].dspts[2])
                        return true;
            }

            return false;
        }
        #endregion   //  Class Methods
    }  //  end of IgsLine class
}
