/*
 * Gathers shared settings for the add-in: regular expressions that find or remove revision text,
 * numbers, prefixes, machine-type and area suffixes in file names, plus export markers,
 * extensions, registry names, and level and color numbers for exported geometry. Two small structs
 * then carry result data: one wraps a result array with two flags, and the other turns a part name
 * and sketch name into a table row.
 */
using System.Collections.Generic;

namespace PelroVan.Addin.swPwrPak
{
    public static class PwrPk
    {
        internal const string PwrPkName = "PwrPk";
        /// <summary>
        /// Matches "PRev" or "Rev", then one or more digits, then any word characters. The PRev
        /// branch is tried first, so "PRev2a" matches whole rather than from its "Rev".
        /// </summary>
        internal const string GetLevelTextRE = @"PRev\d{1,}\w{0,}|Rev\d{1,}\w{0,}";
        /// <summary>
        /// Matches the first run of digits, so on "Rev12b" it yields "12".
        /// </summary>
        internal const string GetFileNumberRE = @"\d{1,}";
        /// <summary>
        /// Unlike the pattern above, this one needs a leading '-', '.', '_' or space, so a removal
        /// drops the separator too: "Bracket_Rev3" becomes "Bracket". The PRev branch names a
        /// single digit, but the trailing \w still takes later digits, so "_PRev12" is removed
        /// whole.
        /// </summary>
        internal const string RemoveLevelTextRE = @"[-._ ]PRev\d{1}\w{0,}|[-._ ]Rev\d{1,}\w{0,}";
        /// <summary>
        /// The greedy ".*" runs to the last backslash, so replacing the match with nothing leaves
        /// only the file name: "C:\a\b.sldprt" becomes "b.sldprt".
        /// </summary>
        internal const string RemoveDirectoryPathRE = @"^.*\\";
        /// <summary>
        /// Joins the alternatives of the prefix, revision and machine-type patterns, so one replace
        /// strips all of them. The unescaped dots match any character.
        /// </summary>
        internal const string GetPartNameRE = @"\w{2}.\w{2}.\d{4}.|[-._ ]PRev\d{1}\w{0,}|[-._ ]Rev\d{1,}\w{0,}|.Surf|.EDM|.Tuned";
        internal const string RemoveNameTypeNumberRE = @"\w{2}.\w{2}.\d{4}.";
        /// <summary>
        /// Each leading dot matches any character, so "-Surf" or "_EDM" match as well as ".Surf".
        /// </summary>
        internal const string RemoveMachineTypeRE = @".Surf|.EDM|.Tuned";
        internal const string RemoveEDMMarkerRE = @".EDM|.CAM";
        /// <summary>
        /// Matches any character, a hyphen, digits, any character, digits, any character, then "mm"
        /// or "in" and one more character. For example, " -12.5_mm_" matches whole.
        /// </summary>
        internal const string RemoveAreaRE = @".-\d*.\d*.mm.|.-\d*.\d*.in.";

        internal const string AreammText = "mm²";
        internal const string AreainText = "in²";

        internal const string SketchExportMarker = "-PwrPk-EDM";
        internal const string SketchWireMarker = "-PwrPk-EDM";
        internal const string EDMExportMarker = "-EDM";
        internal const string CAMExportMarker = "-CAM";
        internal const string ConExportMarker = "Con: ";
        internal const string SurfaceDoNotExportMarker = "-DNX";
        internal const string SolidExportMarker = "-XSB";

        internal const string ExportOutputDirectory = @"\Export\";
        internal const string DefaultIGSExtension = ".igs";
        internal const string DefaultDXFExtension = ".dxf";
        internal const string DefaultSketchFileName = "SketchExport";
        internal const string RegistryValueNameExportType = "Export File Extension";

        internal const string BaseLevelText = "_Rev1";

        internal const string PLMDir = @"C:\temp\PwrPk\";
        internal const string PLMTag = @"\PTC Places";
        internal const string PwrPkLink = "http://www.cadtools.example/";
        internal const string PwrPkPurchaseLink = "http://www.cadtools.example/purchase/purchase.htm";
        internal const string RegistryKey = @"\SOFTWARE\PwrPk";
        internal const string MillPocketFolderName = "PwrPk-MillPocket-";

        internal const int DuplicateRounding = 6;
        internal const short DxfRounding = 8;
        internal const int NumberofCommands = 17;

        internal const int MC_ColorUp = 2;
        internal const int MC_ColorDown = 4;
        internal const int MC_ColorConnector = 8;

        internal const int MC_EDM_Level2Axis = 800;
        internal const int MC_EDM_Level4Axis = 810;
        /// <summary>
        /// Maps level numbers to display names; the two EDM keys reuse the constants declared just
        /// above.
        /// </summary>
        internal static readonly Dictionary<int, string> MC_Levels = new Dictionary<int, string>() { { MC_EDM_Level2Axis, "EDM Wire Frame-2D" }, { MC_EDM_Level4Axis, "EDM Wire Frame-4D" }, { 900, "Bounding Box" } };

        internal const int MC_Solid_Level = 700;
        internal const int MC_Solid_Level_Inc = 10;
        internal const int MC_Solid_WireFrame_Level = 600;
        internal const int MC_Solid_WireFrame_Color = 3;
        internal const int MC_Solid_Color = 4;

        internal const int MC_Surface_Level = 100;
        internal const int MC_Surface_Level_Inc = 10;

        /// <summary>Color Order Red Green Blue</summary>
        internal static readonly int[,] MC_Surface_Color_List = new int[,]
        {
            {90,90,90}, //Gray33
            {0,128,0},  //Green1
            {192,130,0},  //Gold3
            {200,128,255},
            {128,0,128},  //Purple
            {128,66,0}, // Chocolate
            {128,128,255}, //Slateblue2
            {192,0,192}, //Magenta3
            {0,192,192}, // Turquiose
            {128,0,0} , //Maroon
            {190,190,190}, //Gray74
            {0,153,153}, //EDM
            {0,12,255} //EDM
        };
        internal const string MC_Pocket_Level_Name = "Mill Pocket ";
        internal const string MC_Solid_Level_Name = "Solid Surfaces ";
        internal const string MC_Solid_WireFrame_Level_Name = "Solid Wire Frame ";

        internal const bool IgnoreConstruction = true;
        internal const bool ShowConstruction = false;

        /// <summary>
        /// These members share their names with the two bool constants above but carry integer
        /// values instead.
        /// </summary>
        internal enum SketchExportConstructionFlag { IgnoreConstruction = 1568, ShowConstruction = 1569 }
        internal enum SketchExportFileType { IGES, DXF, PwrPkIGS }
    }
    /// <summary>
    /// Bundles a result array with two flags; each property simply returns one field. In a default
    /// instance the array is null.
    /// </summary>
    internal struct stResults
    {
        internal string[] sdcResults;
        internal bool bSplines;
        internal bool bCheck;
        internal stResults(string[] Results, bool Spline, bool Check)
        {
            sdcResults = Results;
            bSplines = Spline;
            bCheck = Check;
        }
        internal bool IsSplines => bSplines;

        internal bool GdSketch => bCheck;

        internal string[] SkResults => sdcResults;
    }
    internal struct skAysResults
    {
        public string partName;
        public string sketchName;

        /// <summary>
        /// Builds a new two-element array on every read, with the part name first and the sketch
        /// name second. Null fields stay null in the array.
        /// </summary>
        internal string[] rowTxt => new string[] { partName, sketchName };
    }
}
