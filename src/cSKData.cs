/*
 * Holds what is known about one sketch being exported: the sketch, its model-to-sketch transform
 * and whether that transform counts as identity, whether the sketch is 3D, and a level name built
 * from the operation and feature names. The constructor fixes those values. The level number,
 * color, spline count and transform entity number start at zero and the sent and spline flags at
 * false; callers then set them through the properties.
 */
using System;
using System.Collections;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak
{
    class cSKData
    {
        ISketch swSK;
        string ExportPartName;
        string ExportOperation;
        string ExportFeatureName;
        string ExportLevelName;
        internal int ExportType;
        int ExportLevelNumber;
        int iCLR;
        int iSplineCount;
        IMathTransform swTF;
        bool bIdentityTransform;
        bool bIs3D;
        bool bIsTFSent;
        bool bIsSpline;
        int iTFDENum;

        internal ArrayList arlskde = new ArrayList(100);

        internal cSKData(string sFeatureName,
                        ISketch swSketch,
                        int xType,
                        string sPart,
                        string sOperation,
                        double dunitscale
            )
        {
            swSK = swSketch;
            ExportFeatureName = sFeatureName;
            ExportPartName = sPart;
            ExportOperation = sOperation;
            System.Text.RegularExpressions.Regex r = new
                        System.Text.RegularExpressions.Regex(PwrPk.RemoveEDMMarkerRE);
            // The level name is the operation, a hyphen, and the feature name with every match of
            // RemoveEDMMarkerRE removed. A name over 41 characters keeps only its last 41, so a
            // 50-character name loses its first 9.
            ExportLevelName = ExportOperation + "-" + r.Replace(ExportFeatureName, "");
            if (ExportLevelName.Length > 41)
                ExportLevelName = Right(ExportLevelName, 41);

            ExportType = xType;
            ExportLevelNumber = 0;
            iCLR = 0;
            iTFDENum = 0;
            iSplineCount = 0;

            // The transform must be read before CheckIsIdentity, which works on swTF.
            swTF = swSK.ModelToSketchTransform;
            bIdentityTransform = CheckIsIdentity();

            bIs3D = swSK.Is3D();
            // 3D sketches start at color 7 and all others at 0.
            if (bIs3D)
                iCLR = 7;           

            bIsTFSent = false;
            bIsSpline = false;

            iTFDENum = 0;
        }

        internal ISketch Sketch
        {
            get { return swSK; }
        }

        internal IMathTransform Transform
        {
            get { return swTF; }
        }

        internal int TransformDE
        {
            get { return iTFDENum; }
            set { iTFDENum = value; }
        }

        internal string PartName
        {
            get { return ExportPartName; }
        }

        internal string OperationName
        {
            get { return ExportOperation; }
        }

        internal string FeatureName
        {
            get { return ExportFeatureName; }
        }

        internal string LevelName
        {
            get { return ExportLevelName; }
        }

        internal bool IsIdentityTransform
        {
            get { return bIdentityTransform; }
        }

        internal bool Is3D
        {
            get { return bIs3D; }
        }

        internal bool IsTransformSent
        {
            get { return bIsTFSent; }
            set { bIsTFSent = value; }
        }

        internal bool IsSpline
        {
            get { return bIsSpline; }
            set { bIsSpline = value; }
        }

        internal int SplineCount
        {
            get { return iSplineCount; }
            set { iSplineCount = value; }
        }

        internal int LevelNumber
        {
            get { return ExportLevelNumber; }
            set { ExportLevelNumber = value; }
        }

        internal int ColorNumber
        {
            get { return iCLR; }
            set { iCLR = value; }
        }

        /// <summary>
        /// Returns the last lgth characters, or the whole string when lgth is below 1 or not
        /// shorter than the string; Right("ABCDEF", 2) gives "EF".
        /// </summary>
        string Right(string tmp, int lgth)
        {
            if (lgth < 1 || lgth >= tmp.Length)
            {
                return tmp;
            }
            else
            {
                return tmp.Substring(tmp.Length - lgth, lgth);
            }
        }

        /// <summary>
        /// Drops the first lgth characters, with the same whole-string rule as Right; Mid("ABCDEF",
        /// 2) gives "CDEF".
        /// </summary>
        string Mid(string tmp, int lgth)
        {
            if (lgth < 1 || lgth >= tmp.Length)
            {
                return tmp;
            }
            else
            {
                return tmp.Substring(lgth, tmp.Length - lgth);
            }
        }

        bool CheckIsIdentity()
        {
            double[] dbl = (double[])swTF.ArrayData;

            // Only the first nine values of the array data, the rotation part, are tested. Each
            // diagonal entry must be exactly 1 or -1 and every other entry exactly 0. Translation
            // and scale are not looked at, so a mirrored or shifted frame still returns true.
            if (Math.Abs(dbl[0]) == 1 && dbl[1] == 0 && dbl[2] == 0 && dbl[3] == 0
                && Math.Abs(dbl[4]) == 1 && dbl[5] == 0 && dbl[6] == 0 && dbl[7] == 0
                && Math.Abs(dbl[8]) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
