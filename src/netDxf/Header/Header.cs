using System.Collections.Generic;

namespace PelroVan.Addin.swPwrPak.netDxf.Header
{
    /// <summary>
    /// The dxf versions the document can be saved in; the string value is the $ACADVER code.
    /// </summary>
    public enum DxfVersion
    {
        [StringValue("AC1009")]
        Dxf12,
        [StringValue("AC1021")]
        AutoCad2007
    }

    /// <summary>
    /// A header variable with the group code its value is written with.
    /// </summary>
    public class HeaderVariable
    {
        private static readonly Dictionary<string, int> groupCodes = new Dictionary<string, int>
        {
            { "$ACADVER", 1 }, { "$ANGBASE", 50 }, { "$ANGDIR", 70 }, { "$MEASUREMENT", 70 }, { "$HANDSEED", 5 }
        };
        private readonly string name;
        private readonly object value;

        public HeaderVariable(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return this.name; }
        }

        public object Value
        {
            get { return this.value; }
        }

        public int GroupCode
        {
            get { return groupCodes[this.name]; }
        }
    }
}
