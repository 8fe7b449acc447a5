/*
 * Hands out display colors from a fixed table of 16 RGB rows, using a row cursor that is static
 * and so shared by every caller. SurfColorIndexReset, which each new instance also runs, puts the
 * cursor on a random row. GetNextColor reads the row under the cursor, advances and wraps it, and
 * takes one more row when the pick equals the color passed in.
 */
using SolidWorks.Interop.sldworks;
using System;

namespace PelroVan.Addin.swPwrPak
{
    class SurfaceColor
    {
        internal SurfaceColor()
        {
            SurfColorIndexReset();
        }

        internal static bool SurfColorIndexReset()
        {
            Random rnd = new Random();
            // Length is 48 and the exclusive upper bound given to Next is 15, so the start row
            // falls in 0 to 14.
            SurfColorindex = rnd.Next(0, SurfColor.Length / 3 - 1);
            return true;
        }

        //Using a boundry reset because of spline color! See below
        internal static RGBColor GetNextColor(RGBColor mb)
        {
            // GetUpperBound(0) is 15, so the cursor wraps to 0 on reaching 15 and reads come from
            // rows 0 to 14; the increment on the third column moves past the row just read.
            if (SurfColorindex >= SurfColor.GetUpperBound(0))
            { SurfColorindex = 0; }

            RGBColor pColor = new RGBColor(
                        SurfColor[SurfColorindex, 0],
                        SurfColor[SurfColorindex, 1],
                        SurfColor[SurfColorindex++, 2]);

            // On a match with mb one more row is read with the same wrap check, and that second
            // pick is returned without being compared again.
            if (pColor == mb)
            {
                if (SurfColorindex >= SurfColor.GetUpperBound(0))
                { SurfColorindex = 0; }

                pColor = new RGBColor(
                            SurfColor[SurfColorindex, 0],
                            SurfColor[SurfColorindex, 1],
                            SurfColor[SurfColorindex++, 2]);
            }

            return pColor;
        }

        private static int SurfColorindex = 0;

        internal static double[,] SurfColor = new double[,]
    {
                                        { 255,   0,   0 },
                                        { 192, 192,   0 },  // no very visable
                                        {   0, 255,   0 },
                                        { 255, 255,   0 },
                                        {   0, 255, 255 },
                                        {   0,   0, 192 },  // not visable
                                        { 255, 255, 128 },
                                        { 232, 113,   8 },  
                                        { 255, 128, 255 },
                                        { 128, 128, 255 },
                                        { 192,   0, 192 },
                                        {   0, 192, 192 },
                                        { 186,  91,   6 },
                                        {   0, 191, 255 },
                                        { 220,  20,  60 }, //crimson                                        
                                        {   0, 139, 139 },  // light blue violet was not visable
    };
    }
}
