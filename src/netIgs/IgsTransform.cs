/*
 * Holds a 3x4 row-major transform as twelve doubles, where each row has three rotation terms
 * followed by a translation term. It is built either from a SolidWorks math transform with a unit
 * scale or from a planar rotation and offset.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    class IgsTransform
    {     
        #region Class Member Declarations
        private double[] dmatrix = new double[12];     
        #endregion

        #region Class Constructors
        /// <summary>
        /// Leaves every entry zero, which is not an identity matrix.
        /// </summary>
        internal IgsTransform()
        {
            for (int i = 0; i < dmatrix.GetLength(0); i++)
                dmatrix[i] = 0.0;
        }
        /// <summary>
        /// Copies rotation entries 0-8 of the SolidWorks array in row order. Each row's fourth
        /// entry is minus that row dotted with translation entries 9-11, times UntSc. With identity
        /// rotation, translation (1,2,3) and UntSc 1000, the offsets become -1000, -2000 and -3000.
        /// </summary>
        internal IgsTransform(IMathTransform swTF,double UntSc)
        {
            double[] matrix = (double[])swTF.ArrayData;
            dmatrix[0] = matrix[0];
            dmatrix[1] = matrix[1];
            dmatrix[2] = matrix[2];
            dmatrix[3] = -(matrix[0] * matrix[9] * UntSc + matrix[1] * matrix[10] * UntSc + matrix[2] * matrix[11] * UntSc);
            dmatrix[4] = matrix[3];
            dmatrix[5] = matrix[4];
            dmatrix[6] = matrix[5];
            dmatrix[7] = -(matrix[3] * matrix[9] * UntSc + matrix[4] * matrix[10] * UntSc + matrix[5] * matrix[11] * UntSc);
            dmatrix[8] = matrix[6];
            dmatrix[9] = matrix[7];
            dmatrix[10] = matrix[8];
            dmatrix[11] = -(matrix[6] * matrix[9] * UntSc + matrix[7] * matrix[10] * UntSc + matrix[8] * matrix[11] * UntSc);
        }

        /// <summary>
        /// Rotates by theta radians about Z and shifts by x,y; theta 0 gives the identity rotation,
        /// and theta π/2 gives rows (0,-1,0,x) and (1,0,0,y).
        /// </summary>
        internal IgsTransform(double theta, double x, double y)
        {
            dmatrix[0] = Math.Cos(theta);
            dmatrix[1] = -Math.Sin(theta);
            dmatrix[2] = 0.0;
            dmatrix[3] = x;

            dmatrix[4] = Math.Sin(theta);
            dmatrix[5] = Math.Cos(theta);
            dmatrix[6] = 0.0;
            dmatrix[7] = y;

            dmatrix[8] = 0.0;
            dmatrix[9] = 0.0;
            dmatrix[10] = 1.0;
            dmatrix[11] = 0.0;
        }
        #endregion   //   Class Constructors

        #region Class Properties
        /// <summary>
        /// Returns the internal array, so changes a caller makes alter this transform.
        /// </summary>
        internal double[] TransformMatrix
        {
            get { return dmatrix; }
        }
        #endregion  //   Class Properties
    }  //  end of IgsTransform class
}
