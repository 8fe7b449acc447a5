/*
 * Holds an AutoCAD colour index that is set once at construction; DxfWriter writes it as group
 * code 62.
 */
namespace PelroVan.Addin.swPwrPak.netDxf
{
    /// <summary>
    /// An AutoCAD colour index.
    /// </summary>
    public class AciColor
    {
        private readonly short index;

        public AciColor(short index)
        {
            this.index = index;
        }

        public short Index
        {
            get { return this.index; }
        }
    }
}
