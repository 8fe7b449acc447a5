/*
 * Stores a colour as red, green and blue fractions and can emit it in the nine-value material
 * property layout.
 */
using System;

namespace PelroVan.Addin.swPwrPak
{
    struct RGBColor
    {
        private double r;
        private double g;
        private double b;
        /// <summary>
        /// Takes components on a 0–255 scale and divides them to 0–1. For example, (255, 128, 0)
        /// becomes (1, about 0.502, 0).
        /// </summary>
        internal RGBColor(double dr, double dg, double db)
        {
            r = dr / 255;
            g = dg / 255;
            b = db / 255;
        }
        /// <summary>
        /// Takes the first three entries as fractions without scaling, so a material property array
        /// fits directly. A null array gives black.
        /// </summary>
        internal RGBColor(double[] d)
        {
            if (d != null)
            {
                r = d[0];
                g = d[1];
                b = d[2];
            }
            else
            {
                r = 0;
                g = 0;
                b = 0;
            }
        }
        internal double getr()
        {
            return r;
        }
        internal double getg()
        {
            return g;
        }
        internal double getb()
        {
            return b;
        }

        /// <summary>
        /// Puts the colour in the first three slots and zeros in the other six, matching the
        /// nine-element material arrays used elsewhere.
        /// </summary>
        internal double[] colorforproperties()
        {
            return new double[9] { r, g, b, 0, 0, 0, 0, 0, 0 };
        }
        /// <summary>
        /// Components must match exactly as doubles, with no tolerance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RGBColor)
            {
                if (((RGBColor)obj).r==this.r && ((RGBColor)obj).g==this.g && ((RGBColor)obj).b==this.b)
                { return true; }
                else
                { return false; }
            }
            else
            { return false; }
        }
        public static bool operator ==(RGBColor x, RGBColor y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(RGBColor x, RGBColor y)
        {
            return !x.Equals(y);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
