/*
 * Captures one sketch with what its export needs: the source feature and part names, a level
 * chosen by the four-axis flag, and a colour chosen from the sketch transform. The other flags and
 * counters start at false or zero. SetColor runs last in the constructor because it reads the
 * transform and the 3D flag, which must already be set.
 */
using System;
using System.Collections.Generic;

namespace PelroVan.Addin.swPwrPak
{
    class fullSkData
    {
        internal SolidWorks.Interop.sldworks.ISketch swSk;
        internal SolidWorks.Interop.sldworks.IMathTransform swTF;
        internal int exportLevelNumber;
        internal string exportFeatureName;
        internal string exportPartName;
        internal int sketchColor;
        private bool bIsIdentityTransform;
        internal List<int> assDEList = new List<int>(50);

        internal bool bIgnoreConstructionLine;
        internal bool bIs3D;
        internal bool bIsTFSent;
        internal bool bIsSpline;
        internal int transformationMatrixDENum;
        internal int splineCount;

        internal fullSkData(string sFeatureName, SolidWorks.Interop.sldworks.ISketch swSketch, bool Edm4AxisCut,
                                            bool IgnoreConstructionLine, string sPart, double dunitscale)
        {
            swSk = swSketch;
            exportLevelNumber = 0;
            splineCount = 0;
            exportFeatureName = sFeatureName;
            exportPartName = sPart;
            // Replaces the zero set above, so the level depends only on the four-axis flag.
            exportLevelNumber = Edm4AxisCut ? PwrPk.MC_EDM_Level4Axis : PwrPk.MC_EDM_Level2Axis;
            swTF = swSk.ModelToSketchTransform;
            bIsIdentityTransform = CheckIfIdentity();
            bIgnoreConstructionLine = IgnoreConstructionLine;
            bIs3D = swSk.Is3D();
            bIsTFSent = false;
            bIsSpline = false;
            transformationMatrixDENum = 0;
            sketchColor = SetColor();
        }
        /// <summary>
        /// A 3D sketch always gets the connector colour. A planar sketch gets the up colour only
        /// when its rotation is axis-aligned and ArrayData element 11, the Z component of the
        /// translation, is exactly zero; otherwise it gets the down colour.
        /// </summary>
        private int SetColor()
        {
            if (bIs3D)
                return PwrPk.MC_ColorConnector;
            if (bIsIdentityTransform && swTF.ArrayData[11] == 0)
                return PwrPk.MC_ColorUp;
            else
                return PwrPk.MC_ColorDown;
        }
        /// <summary>
        /// Looks only at the nine rotation entries. Diagonal entries of magnitude 1 with zero
        /// off-diagonal entries pass, so a mirrored frame such as diagonal (1, -1, -1) still counts
        /// as identity. Translation is not checked here.
        /// </summary>
        private bool CheckIfIdentity()
        {
            double[] ld = (double[])swTF.ArrayData;
            if (Math.Abs(ld[0]) == 1 && ld[1] == 0 && ld[2] == 0 && ld[3] == 0
                && Math.Abs(ld[4]) == 1 && ld[5] == 0 && ld[6] == 0 && ld[7] == 0
                && Math.Abs(ld[8]) == 1)
                return true;
            else
                return false;
        }

    }
}
