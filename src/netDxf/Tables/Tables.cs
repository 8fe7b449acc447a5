using System;
using SolidWorks.Interop.sldworks;

namespace PelroVan.Addin.swPwrPak.netDxf.Tables
{
    /// <summary>
    /// A named table entry with the handle it is written with.
    /// </summary>
    public abstract class TableObject
    {
        private readonly string name;
        private string handle;

        protected TableObject(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Handle
        {
            get { return this.handle; }
        }

        /// <summary>
        /// Takes the next handle number, written in hexadecimal, and returns the one after it.
        /// </summary>
        public int AsignHandle(int entityNumber)
        {
            this.handle = Convert.ToString(entityNumber, 16);
            return entityNumber + 1;
        }
    }

    public class Layer : TableObject
    {
        private LineType lineType = LineType.Continuous;

        public Layer(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Layer "0", which every dxf file holds.
        /// </summary>
        public static Layer Default
        {
            get { return new Layer("0"); }
        }

        /// <summary>
        /// The plot style handle every layer points to.
        /// </summary>
        public static string PlotStyleHandle { get; set; }

        public LineType LineType
        {
            get { return this.lineType; }
            set { this.lineType = value; }
        }
    }

    public class LineType : TableObject
    {
        private readonly string description;
        private readonly double[] segments;

        public LineType(string name, string description, double[] segments)
            : base(name)
        {
            this.description = description;
            this.segments = segments;
        }

        public static LineType ByLayer
        {
            get { return new LineType("ByLayer", "", new double[0]); }
        }

        public static LineType ByBlock
        {
            get { return new LineType("ByBlock", "", new double[0]); }
        }

        public static LineType Continuous
        {
            get { return new LineType("Continuous", "Solid line", new double[0]); }
        }

        /// <summary>
        /// Dash, gap, dot, gap: positive lengths draw, negative lengths skip, zero is a dot.
        /// </summary>
        public static LineType DashDot
        {
            get { return new LineType("DashDot", "Dash dot __ . __ . __ . __ . __ . __ . __ . __", new double[] { 0.5, -0.25, 0.0, -0.25 }); }
        }

        public string Description
        {
            get { return this.description; }
        }

        public double[] Segments
        {
            get { return this.segments; }
        }
    }

    public class TextStyle : TableObject
    {
        public TextStyle(string name)
            : base(name)
        {
        }

        public static TextStyle Default
        {
            get { return new TextStyle("Standard"); }
        }
    }

    public class ViewPort : TableObject
    {
        public ViewPort(string name)
            : base(name)
        {
        }

        public static ViewPort Active
        {
            get { return new ViewPort("*Active"); }
        }
    }

    public class ApplicationRegistry
    {
    }

    public class DimensionStyle
    {
    }

    /// <summary>
    /// One sketch prepared for dxf export, as cSKData is for iges: its transform from sketch to model
    /// coordinates, its layer name and its colour.
    /// </summary>
    public class dxfSketch
    {
        private readonly ISketch swSK;
        private readonly MathTransform swTF;
        private readonly string ExportFeatureName;
        private readonly string ExportOperation;
        private readonly string ExportLevelName;
        private readonly PwrPk.SketchExportConstructionFlag ExportMode;
        private readonly AciColor color;

        internal dxfSketch(string sFeatureName, ISketch swSketch, PwrPk.SketchExportConstructionFlag mode, string sPart, string sOperation)
        {
            swSK = swSketch;
            ExportFeatureName = sFeatureName;
            ExportOperation = sOperation;
            ExportMode = mode;
            // The layer name is built as cSKData builds its level name, and the colour follows the
            // 2/4/8 rule of fullSkData.
            ExportLevelName = new cSKData(sFeatureName, swSketch, 0, sPart, sOperation, 1.0).LevelName;
            swTF = (MathTransform)swSK.ModelToSketchTransform.Inverse();
            color = new AciColor((short)new fullSkData(sFeatureName, swSketch, false, mode == PwrPk.SketchExportConstructionFlag.IgnoreConstruction, sPart, 1.0).sketchColor);
        }

        internal ISketch Sketch
        {
            get { return swSK; }
        }

        internal MathTransform Transform
        {
            get { return swTF; }
        }

        internal string FeatureName
        {
            get { return ExportFeatureName; }
        }

        internal string OperationName
        {
            get { return ExportOperation; }
        }

        internal string LevelName
        {
            get { return ExportLevelName; }
        }

        internal PwrPk.SketchExportConstructionFlag Mode
        {
            get { return ExportMode; }
        }

        internal int SplineCount { get; set; }

        internal AciColor dxfColor
        {
            get { return color; }
        }
    }
}
