/*
 * Holds one sketch point's x,y,z, copied as is or rounded to a given number of decimals, and
 * reports whether an identical point appears earlier in an array of points.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;


namespace PelroVan.Addin.swPwrPak.netIgs
{
    class IgsPoint
    {
        #region Class Constructors

        private double[] dspts = new double[3];     //  Point double x,y,z

        internal IgsPoint()
        {
            for (int i = 0; i < dspts.GetLength(0); i++)
                dspts[i] = 0.0;
        }

        internal IgsPoint(ISketchPoint swskpt)
        {
            dspts[0] = swskpt.X;
            dspts[1] = swskpt.Y;
            dspts[2] = swskpt.Z;
        }

        internal IgsPoint(ISketchPoint swskpt, int irnd)
        {
            dspts[0] = Math.Round(swskpt.X, irnd);
            dspts[1] = Math.Round(swskpt.Y, irnd);
            dspts[2] = Math.Round(swskpt.Z, irnd);
        }
        
        #endregion   //   Class Constructors

        #region Class Properties
        internal double[] Pts
        {
            get { return dspts; }
        }

        #endregion  //   Class Properties

        #region Class Methods

        /// <summary>
        /// Walks ca backward from index-1 to 0, comparing all three coordinates with exact
        /// equality, so nearly equal points match only after rounding in the constructor; an index
        /// of 0 returns false at once.
        /// </summary>
        internal bool duplicate(IgsPoint[] ca, int index)
        {
            while (index-- > 0)
            {
                if (dspts[0] == ca[index].dspts[0] && dspts[1] == ca[index].dspts[1] && dspts[2] == ca[index].dspts[2])
                    return true;
            }

            return false;
        }

        #endregion   //  Class Methods
    }  //  end of IgsPoint class
}
