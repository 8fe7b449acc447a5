/*
 * Wraps a sketch spline segment, recording its point count and collecting its sketch points in a
 * list when the spline returns any.
 */
using System;
using System.Collections;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;


namespace PelroVan.Addin.swPwrPak.netIgs
{
    class IgsSpline
    {
        #region Class Member Declarations
        private int ipointcount;
        private ISketchSpline swskspline;
        private ArrayList swskptarr = new ArrayList(150);
        private object[] _skptid = new object[150];

        #endregion
        /// <summary>
        /// The segment must be a spline: any other type makes the as cast null, and GetPointCount
        /// then throws.
        /// </summary>
        internal IgsSpline(ISketchSegment seg)
        {
            swskspline = seg as ISketchSpline;
            ipointcount = swskspline.GetPointCount();

            Object[] swskptcol = (Object[])swskspline.GetPoints2();
            if(swskptcol != null)
            {
                foreach(ISketchPoint swskpt in swskptcol)
                { 
                    swskptarr.Add(swskpt);
                    double x = swskpt.X;
                    double y = swskpt.Y;
                    double z = swskpt.Z;
                }
            }
        }
    }  //  end of IgsSpline class
}
