namespace PelroVan.Addin.swPwrPak.netIgs
{
    /*The color_structure represents a user-defined color. If the isSystemColor field is true, 
	 * then the colorDE field defines one of the 15 named systems colors. If the isSystemColor 
	 * field is false, then the color should be specified via the r, g, and b fields.*/
    internal struct igsColor
    {
        internal bool isSystemColor;
        internal int colorDE;
        internal int r;
        internal int g;
        internal int b;

        /// <summary>
        /// Stores the colour fields as given; no range check is made on colorDE or on r, g and b.
        /// </summary>
        public igsColor(bool isSystemColor, int colorDE, int r, int g, int b)
        {
            this.isSystemColor = isSystemColor;
            this.colorDE = colorDE;
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }
}
