/*
 * Builds a DXF drawing from the marked sketches of an open SolidWorks model and writes it to a
 * file. The SolidWorks constructor reads the model's unit system to choose a scale factor and a
 * $MEASUREMENT value. It then walks the feature list, collecting sketches whose names contain the
 * EDM or CAM export marker, and turns each sketch's points, lines, arcs, circles and ellipses into
 * netDxf entities through AddEntity, which files them into per-type lists and registers their
 * layers and line types. Sketches with blocks, and any splines, are only reported in arlee and set
 * the error flag. Save then renumbers handles and writes the HEADER, TABLES, BLOCKS, ENTITIES and
 * OBJECTS sections in that order, under the invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using shapes = PelroVan.Addin.swPwrPak.netDxf.Entities;
using tables = PelroVan.Addin.swPwrPak.netDxf.Tables;
using globals = PelroVan.Addin.swPwrPak.netDxf.Header;
using System.Threading;
using System.Text;
using System.Globalization;
using System.Linq;
using System.IO; //added for IGS CAM PWRPK AddIn
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netDxf
{

	/// <summary>
	/// Represents a dxf file.
	/// </summary>
	/// <remarks>
	/// The UCS (User Coordinate System) used in netDxf is always World Coordinate System (wcs). Object Coordinate Systems (OCS) will be automatically calculated for points and vectors when needed.
	/// </remarks>
	public class DxfDocument 
	{
        #region private fields
        /// <summary>
        /// Keyed by registry name and exposed only through AppRegisterNames; Save writes the APPID
        /// table empty whatever this holds.
        /// </summary>
        private Dictionary<string, tables.ApplicationRegistry> appRegisterNames;
        /// <summary>
        /// Receives the active viewport in ReAsignHandlersAndDefaultObjects, where each viewport
        /// takes handles; Save writes the VPORT table with no records.
        /// </summary>
        private readonly Dictionary<string, tables.ViewPort> viewports;
        /// <summary>
        /// Keyed by layer name; filled by AddEntity and by the default layer, and written in full
        /// as the LAYER table.
        /// </summary>
        private Dictionary<string, tables.Layer> layers;
        /// <summary>
        /// Keyed by line type name; holds ByLayer, ByBlock and every line type met on an entity or
        /// on a newly registered layer, and is written as the LTYPE table.
        /// </summary>
        private Dictionary<string, tables.LineType> lineTypes;
        /// <summary>
        /// Gets the default text style and handles for it, but Save writes the STYLE table empty.
        /// </summary>
        private Dictionary<string, tables.TextStyle> textStyles;
        private readonly Dictionary<string, tables.DimensionStyle> dimStyles;
        /// <summary>
        /// Keyed by the entity object itself, so AddEntity can refuse an entity that is already in
        /// the document.
        /// </summary>
        private readonly Hashtable addedObjects;
        /// <summary>
        /// Per-type entity lists. Handles are assigned in the order arcs, lines, circles, ellipses,
        /// points, but Save writes arcs, circles, ellipses, points and then lines.
        /// </summary>
        private List<shapes.Arc> arcs;
        private List<shapes.Circle> circles;
        private List<shapes.Ellipse> ellipses;
        private List<shapes.Line> lines;
        private List<shapes.Point> points;
        #endregion

        #region Added Variables, Properties and Methods for PwrPk IGES-CAM Export Fuctionality

        #region Added Variables & Objects
        /// <summary>
        /// Save reads this application's frame for status text, so Save needs an instance built
        /// with the SolidWorks constructor.
        /// </summary>
        SolidWorks.Interop.sldworks.ISldWorks swApplication; //added for PwrPk Dxf-Sketch Export Utility
        /// <summary>
        /// Creates every SolidWorks point, vector and transform used in the coordinate conversions
        /// below.
        /// </summary>
        IMathUtility swMath;
        IModelDoc2 swDoc;
        private String PartName; //Part Name derived from swAppl Doc Title
        /// <summary>
        /// Multiplier from SolidWorks meters to output units, set once in the constructor before
        /// any geometry is read.
        /// </summary>
        private double UnitScaleFactor;
        /// <summary>
        /// Set to true when a sketch holds blocks or splines, when no marked sketch is found, or
        /// when Save fails; callers read or reset it through ExportErrorFlag.
        /// </summary>
        private bool ErrorFlag;
        /// <summary>
        /// Holds the dxfSketch objects gathered by TraverseEDMFeatures; AddAllEntities reads it in
        /// the same order. The capacity of 100 is only an initial size.
        /// </summary>
        internal System.Collections.ArrayList arlsk = new System.Collections.ArrayList(100);
        /// <summary>
        /// Message lines for the caller. CreateDxfData puts a heading first, so the list is never
        /// empty once the SolidWorks constructor has run.
        /// </summary>
        internal System.Collections.ArrayList arlee = new System.Collections.ArrayList(20);
        /// <summary>
        /// Set by Save to the output name without its extension, for use in status and error texts.
        /// </summary>
        private String fileName; //added for IGS CAM PWRPK AddIn
        private globals.DxfVersion version; //added for IGS CAM PWRPK AddIn
        /// <summary>
        /// Holds the $MEASUREMENT text, "0" or "1", chosen from the unit system.
        /// </summary>
        private string dxfmeasurement;
        /// <summary>
        /// Next free handle. ReAsignHandlersAndDefaultObjects resets it to 100 and advances it, and
        /// Save writes the final value as $HANDSEED in hex, e.g. 300 becomes "12c".
        /// </summary>
        private int handleCount = 100;
        /// <summary>
        /// Only sketch points whose Type equals this value are exported as POINT entities.
        /// </summary>
        private const int DanglingSketchPointType = 1;
        #endregion

        #region Added Constructors
        /// <summary>
        /// Creates empty tables and entity lists only. No SolidWorks references, unit scale or
        /// measurement text are set, and no sketch is read.
        /// </summary>
        public DxfDocument()
        {
            this.addedObjects = new Hashtable();
            this.viewports = new Dictionary<string, tables.ViewPort>();
            this.layers = new Dictionary<string, tables.Layer>();
            this.lineTypes = new Dictionary<string, tables.LineType>();
            this.textStyles = new Dictionary<string, tables.TextStyle>();
            this.appRegisterNames = new Dictionary<string, tables.ApplicationRegistry>();
            this.dimStyles = new Dictionary<string, tables.DimensionStyle>();
            this.arcs = new List<shapes.Arc>();
            this.lines = new List<shapes.Line>();
            this.circles = new List<shapes.Circle>();
            this.ellipses = new List<shapes.Ellipse>();
            this.points = new List<shapes.Point>();
        }
        /// <summary>
        /// Does the whole conversion while constructing. On return, the entity lists are filled; if
        /// no marked sketch exists, the exception from CreateDxfData leaves the constructor.
        /// </summary>
        public DxfDocument(ISldWorks swApp, IModelDoc2 swModel, String Part)
        {
            this.addedObjects = new Hashtable();
            this.viewports = new Dictionary<string, tables.ViewPort>();
            this.layers = new Dictionary<string, tables.Layer>();
            this.lineTypes = new Dictionary<string, tables.LineType>();
            this.textStyles = new Dictionary<string, tables.TextStyle>();
            this.appRegisterNames = new Dictionary<string, tables.ApplicationRegistry>();
            this.dimStyles = new Dictionary<string, tables.DimensionStyle>();
            this.arcs = new List<shapes.Arc>();
            this.lines = new List<shapes.Line>();
            this.circles = new List<shapes.Circle>();
            this.ellipses = new List<shapes.Ellipse>();
            this.points = new List<shapes.Point>();
            this.swApplication = swApp;
            this.swDoc = swModel;
            // swMath must be ready before CreateDxfData, because every coordinate conversion
            // creates SolidWorks points, vectors and transforms through it.
            this.swMath = swApplication.IGetMathUtility();
            this.PartName = Part;
            this.ErrorFlag = false;
            // SolidWorks reports lengths in meters, and UnitScaleFactor turns them into drawing
            // units while $MEASUREMENT records the system (0 English, 1 Metric). The MMGS, MKS,
            // millimetre, meter and other custom length settings all give millimetres, e.g.
            // 0.05 m × 1000 = 50. The inch settings give inches, e.g. 0.0254 m × 39.37007874015748
            // = 1.
            int iDisplayUnits = this.swDoc.Extension.GetUserPreferenceInteger((int)swUserPreferenceIntegerValue_e.swUnitSystem, 0);
            switch (iDisplayUnits)
            {
                case (int)swUnitSystem_e.swUnitSystem_MMGS:
                    this.UnitScaleFactor = 1000;
                    this.dxfmeasurement = "1";//Metric
                    break;
                case (int)swUnitSystem_e.swUnitSystem_IPS:
                    this.UnitScaleFactor = 39.37007874015748;
                    this.dxfmeasurement = "0";//English
                    break;
                case (int)swUnitSystem_e.swUnitSystem_MKS:
                    this.UnitScaleFactor = 1000;
                    this.dxfmeasurement = "1";//Metric
                    break;
                case (int)swUnitSystem_e.swUnitSystem_Custom:
                    switch (this.swDoc.LengthUnit)
                    {
                        case (int)swLengthUnit_e.swMM:
                        default:
                            this.UnitScaleFactor = 1000;
                            this.dxfmeasurement = "1";//Metric
                            break;
                        case (int)swLengthUnit_e.swMETER:
                            this.UnitScaleFactor = 1000;
                            this.dxfmeasurement = "1";//Metric
                            break;
                        case (int)swLengthUnit_e.swINCHES:
                            this.UnitScaleFactor = 39.37007874015748;
                            this.dxfmeasurement = "0";//English
                            break;
                    }
                    break;
                default:
                    this.UnitScaleFactor = 1000;
                    this.dxfmeasurement = "1";//Metric
                    break;
            }
            // Runs last because the conversion methods read swMath, PartName and UnitScaleFactor,
            // which are all set above.
            this.CreateDxfData();
        }
        #endregion

        #region Added Properties
        // <summary>Gets the dxf format version of the file.</summary>
        public globals.DxfVersion Version
        {
            // Holds the default enum value until Save stores the version it writes.
            get { return version; }
        }
        /// <summary>Gets the file name associated with the dxf document.</summary>
        public string FileName
        {
            get { return fileName; }
        }
        /// <summary>
        /// Lets the caller check, after construction or Save, whether anything was skipped or
        /// failed, and clear the flag if needed.
        /// </summary>
        public bool ExportErrorFlag
        {
            get { return ErrorFlag; }
            set { ErrorFlag = value; }
        }
        /// <summary>
        /// Joins arlee one entry per line. Block and spline messages already end in "\n", so each
        /// adds a blank line after it.
        /// </summary>
        internal string GetErrorMessages()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string message in arlee)
            {
                sb.AppendLine(message);
            }
            return sb.ToString();
        }
        #endregion

        #region Properties: public

        /// <summary>Gets the application registry names of the document.</summary>
        public ReadOnlyCollection<tables.ApplicationRegistry> AppRegisterNames
        {
            // Copies the values into a new list, so later additions do not appear in a collection
            // already returned; the order follows the dictionary's enumeration.
            get
            {
                List<tables.ApplicationRegistry> list = new List<tables.ApplicationRegistry>();
                list.AddRange(this.appRegisterNames.Values);
                return list.AsReadOnly();
            }
        }

        /// <summary>Gets the layers of the document.</summary>
        public ReadOnlyCollection<tables.Layer> Layers
        {
            get
            {
                List<tables.Layer> list = new List<tables.Layer>();
                list.AddRange(this.layers.Values);
                return list.AsReadOnly();
            }
        }

        /// <summary>Gets the line types of the document.</summary>
        public ReadOnlyCollection<tables.LineType> LineTypes
        {
            get
            {
                List<tables.LineType> list = new List<tables.LineType>();
                list.AddRange(this.lineTypes.Values);
                return list.AsReadOnly();
            }
        }

        /// <summary>Gets the text styles of the document.</summary>
        public ReadOnlyCollection<tables.TextStyle> TextStyles
        {
            get
            {
                List<tables.TextStyle> list = new List<tables.TextStyle>();
                list.AddRange(this.textStyles.Values);
                return list.AsReadOnly();
            }
        }

        /// <summary>Gets the arcs of the document.</summary>
        public ReadOnlyCollection<shapes.Arc> Arcs
        {
            // AsReadOnly wraps the live list, so entities added later show through a collection
            // already returned, unlike the table properties above, which copy.
            get { return this.arcs.AsReadOnly(); }
        }

        /// <summary>Gets the circles of the document.</summary>
        public ReadOnlyCollection<shapes.Circle> Circles
        {
            get { return this.circles.AsReadOnly(); }
        }

        /// <summary>Gets the lines of the document.</summary>
        public ReadOnlyCollection<shapes.Line> Lines
        {
            get { return this.lines.AsReadOnly(); }
        }

        /// <summary>Gets the points of the document.</summary>
        public ReadOnlyCollection<shapes.Point> Points
        {
            get { return this.points.AsReadOnly(); }
        }

        #endregion

         #region Methods: public

        /// <summary>Gets a text style by its name.</summary>
        public tables.TextStyle GetTextStyle(string name)
        {
            // Dictionary indexer: an unknown name throws KeyNotFoundException, and the match uses
            // the default case-sensitive string comparison.
            return this.textStyles[name];
        }

        /// <summary>Checks if the document contains the text style.</summary>
        public bool ContainsTextStyle(tables.TextStyle textStyle)
        {
            // Compares by name only, so a different TextStyle object with the same name counts as
            // contained; the same holds for ContainsLineType and ContainsLayer.
            return this.textStyles.ContainsKey(textStyle.Name);
        }

        /// <summary>Gets a line type by its name.</summary>
        public tables.LineType GetLineType(string name)
        {
            return this.lineTypes[name];
        }

        /// <summary>Checks if the document contains the line type.</summary>
        public bool ContainsLineType(tables.LineType lineType)
        {
            return this.lineTypes.ContainsKey(lineType.Name);
        }

        /// <summary>Gets a layer by its name.</summary>
        public tables.Layer GetLayer(string name)
        {
            return this.layers[name];
        }

        /// <summary>Checks if the document contains the layer.</summary>
        public bool ContainsLayer(tables.Layer layer)
        {
            return this.layers.ContainsKey(layer.Name);
        }

        /// <summary>
        /// Saves the dxf document in the given dxf version.
        /// </summary>
        /// <param name="file">File name of the output file.</param>
        /// <param name="dxfVersion">Dxf version output.</param>
        public void Save(string file, globals.DxfVersion dxfVersion)
        {
            //Status Bar Update
            IFrame statusBar = (IFrame)swApplication.Frame();
            // The status bar text is shown before any handle work, so it appears even when the
            // write fails.
            statusBar.SetStatusBarText(string.Format("Starting IGES-CAM Export...."));
            // Must run before writing, because entity handles and the $HANDSEED value come from
            // it. Each Save renumbers from 100, so repeated saves give the same handles.
            ReAsignHandlersAndDefaultObjects();
            this.fileName = Path.GetFileNameWithoutExtension(file); // only used for update message
            this.version = dxfVersion;
            // The caller's culture is kept so that both the success path and the catch block can
            // put it back.
            CultureInfo ci = CultureInfo.CurrentCulture;
            try
            {
                // Under the invariant culture, numbers are written with a period, e.g. 12.5 rather
                // than "12,5" under a culture that uses a decimal comma.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; // to prevent system culture issues while writing the file.
                DxfWriter writer = new DxfWriter(file, dxfVersion);
                writer.Open();

                writer.WriteComment("Dxf file generated by PwrPk");

                writer.BeginSection("HEADER");
                // The version text comes from the string value attached to the DxfVersion enum
                // member.
                writer.WriteSystemVariable(new globals.HeaderVariable("$ACADVER", StringEnum.GetStringValue(this.version)));
                writer.WriteSystemVariable(new globals.HeaderVariable("$ANGBASE", "0.0"));
                writer.WriteSystemVariable(new globals.HeaderVariable("$ANGDIR", "0"));
                writer.WriteSystemVariable(new globals.HeaderVariable("$MEASUREMENT", this.dxfmeasurement));
                // Writes the counter left by the handle pass, the next unused handle, as lowercase
                // hex.
                writer.WriteSystemVariable(new globals.HeaderVariable("$HANDSEED", Convert.ToString(this.handleCount, 16)));
                writer.EndSection();

                writer.BeginSection("TABLES");
                // The VPORT, DIMSTYLE and BLOCK_RECORD tables are written only for versions other
                // than Dxf12, and they are written empty.
                if (this.version != globals.DxfVersion.Dxf12)
                {
                    writer.BeginTable("VPORT");
                    writer.EndTable();
                }

                // LTYPE comes before LAYER because a DXF layer refers to its line type by name.
                writer.BeginTable("LTYPE");
                foreach (tables.LineType item in this.lineTypes.Values)
                {
                    writer.WriteLineType(item);
                }
                writer.EndTable();

                writer.BeginTable("LAYER");
                foreach (tables.Layer item in this.layers.Values)
                {
                    writer.WriteLayer(item);
                }
                writer.EndTable();

                // STYLE, VIEW, UCS and APPID are written as empty tables whatever the document
                // holds.
                writer.BeginTable("STYLE");
                writer.EndTable();

                writer.BeginTable("VIEW");
                writer.EndTable();

                writer.BeginTable("UCS");
                writer.EndTable();

                writer.BeginTable("APPID");
                writer.EndTable();

                if (this.version != globals.DxfVersion.Dxf12)
                {
                    writer.BeginTable("DIMSTYLE");
                    writer.EndTable();
                }
                if (this.version != globals.DxfVersion.Dxf12)
                {
                    writer.BeginTable("BLOCK_RECORD");
                    writer.EndTable();
                }
                writer.EndSection();

                writer.BeginSection("BLOCKS");
                writer.EndSection();

                // Each list is written in full; the order here sets the entity order in the file.
                writer.BeginSection("ENTITIES");
                foreach (shapes.Arc item in this.arcs)
                {
                    writer.WriteEntity(item);
                }

                foreach (shapes.Circle item in this.circles)
                {
                    writer.WriteEntity(item);
                }

                foreach (shapes.Ellipse item in this.ellipses)
                {
                    writer.WriteEntity(item);
                }

                foreach (shapes.Point item in this.points)
                {
                    writer.WriteEntity(item);
                }

                foreach (shapes.Line item in this.lines)
                {
                    writer.WriteEntity(item);
                }

                writer.EndSection();

                writer.BeginSection("OBJECTS");
                writer.EndSection();

                // Close comes before the culture is restored and before the success message, so
                // the message appears only after the file is complete.
                writer.Close();
                Thread.CurrentThread.CurrentCulture = ci;
                // FileName is already stripped of its extension, so this strips one more dotted
                // part if there is one, e.g. "part.v2" shows as "part".
                statusBar.SetStatusBarText(string.Format("---DXF-Sketch File Successfully Created!---{0}-", Path.GetFileNameWithoutExtension(FileName)));
            }
            catch
            {
                // Restores the culture and records the failure. It then throws a new Exception
                // that carries only the file name, not the original exception.
                Thread.CurrentThread.CurrentCulture = ci;
                this.ErrorFlag = true;
                this.arlee.Add(string.Format("----Error---DXF Sketch Export file Not Created!----{0}-", Path.GetFileNameWithoutExtension(FileName)));
                statusBar.SetStatusBarText("----Error---DXF Sketch Export file Not Created!----");
                throw new Exception(string.Format("---Error---DXF-Sketch File Not Created!---{0}-", Path.GetFileNameWithoutExtension(FileName)));
            }

        }
	
		#endregion

        #region Methods: private
        /// <summary>
        /// Each AsignHandle result is fed into the next call. Handles are therefore given out in
        /// this order: viewports, the shared plot style handle, layers, line types, text styles,
        /// then arcs, lines, circles, ellipses and points.
        /// </summary>
        private void ReAsignHandlersAndDefaultObjects()
        {
            // Starting at 100 each time makes the numbering independent of earlier saves.
            this.handleCount = 100;

            // viewports
            tables.ViewPort asvp = tables.ViewPort.Active;
            // Default objects are added only when their name is missing, so repeated saves do not
            // add them twice.
            if (!this.viewports.ContainsKey(asvp.Name))
                this.viewports.Add(asvp.Name, asvp);
            foreach (tables.ViewPort item in this.viewports.Values)
            {
                // Each AsignHandle returns the counter to pass on, so one object's handles end
                // where the next begins.
                this.handleCount = item.AsignHandle(this.handleCount);
            }

            // asigns a handle to the layer plot style
            tables.Layer.PlotStyleHandle = Convert.ToString(this.handleCount++, 16);

            // default layer
            tables.Layer def = tables.Layer.Default;
            // Layer.Default is added only if no layer with its name exists, so a user layer with
            // that name takes its place.
            if (!this.layers.ContainsKey(def.Name))
                this.layers.Add(def.Name, def);

            // Convert.ToString(, 16) ---> this converts to hexadecimal representation
            foreach (tables.Layer item in this.layers.Values)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }

            // default linetypes
            tables.LineType lt = tables.LineType.ByLayer;
            // ByLayer and ByBlock are ensured in the table before numbering, so they are always
            // written in LTYPE.
            tables.LineType lt1 = tables.LineType.ByBlock;
            if (!this.lineTypes.ContainsKey(lt.Name))
                this.lineTypes.Add(lt.Name, lt);
            if (!this.lineTypes.ContainsKey(lt1.Name))
                this.lineTypes.Add(lt1.Name, lt1);
            foreach (tables.LineType item in this.lineTypes.Values)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }

            // default styles
            tables.TextStyle ttd = tables.TextStyle.Default;
            if (!this.textStyles.ContainsKey(ttd.Name))
                this.textStyles.Add(ttd.Name, ttd);
            foreach (tables.TextStyle item in this.textStyles.Values)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }

            // entities
            foreach (shapes.Arc item in this.arcs)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }
            foreach (shapes.Line item in this.lines)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }
            foreach (shapes.Circle item in this.circles)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }
            foreach (shapes.Ellipse item in this.ellipses)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }
            foreach (shapes.Point item in this.points)
            {
                this.handleCount = item.AsignHandle(this.handleCount);
            }
        }
        /// <summary>
        /// Called only from the SolidWorks constructor, after the scale and the math utility are
        /// set.
        /// </summary>
        private void CreateDxfData()
        {
            // The heading goes in first, so GetErrorMessages always starts with it, even when
            // nothing else is reported.
            this.arlee.Add("Export Errors Encountered:");
            this.TraverseEDMFeatures();
            // An empty sketch list means no name carried a marker. The message is stored in arlee
            // before the exception is thrown, so it is kept for GetErrorMessages.
            if (arlsk.Count > 0)
            {
                this.AddAllEntities();
            }
            else
            {
                this.ErrorFlag = true;
                this.arlee.Add(string.Format("No Sketches Marked For Export in {0}!", PartName));
                throw new Exception(string.Format("No Sketches Marked For Export in {0}!", PartName));
            }
        }

        /// <summary>
        /// Visits the features from IFirstFeature through IGetNextFeature and adds a dxfSketch for
        /// each sketch feature whose name contains a marker. The marker decides whether
        /// construction geometry is kept.
        /// </summary>
        private void TraverseEDMFeatures()
        {
            IFeature swFeat;
            string Parent = null;

            swFeat = swDoc.IFirstFeature();
            while (swFeat != null)
            {
                // Non-sketch features are passed over; only ISketch results are examined.
                if (swFeat.GetSpecificFeature2() is ISketch)
                {
                    ISketch swSketch;
                    swSketch = swFeat.GetSpecificFeature2() as ISketch;
                    // The two marker tests are separate, so a name containing both markers adds
                    // two entries, and that sketch's geometry is exported twice, once for each
                    // construction mode.
                    if (swFeat.Name.Contains(PwrPk.EDMExportMarker))
                    {
                        // The owner feature's name is passed as the parent; a sketch with no owner
                        // gets an empty string.
                        if (swFeat.GetOwnerFeature() != null)
                        {
                            Parent = swFeat.GetOwnerFeature().Name;
                        }
                        else
                        {
                            Parent = "";
                        }
                        tables.dxfSketch va = new tables.dxfSketch(swFeat.Name, swSketch, PwrPk.SketchExportConstructionFlag.IgnoreConstruction, PartName, Parent); //Always ignore construction geometry for EDM Sketches level.
                        arlsk.Add(va);
                    }
                    if (swFeat.Name.Contains(PwrPk.CAMExportMarker))
                    {
                        if (swFeat.GetOwnerFeature() != null)
                        {
                            Parent = swFeat.GetOwnerFeature().Name;
                        }
                        else
                        {
                            Parent = "";
                        }
                        tables.dxfSketch v = new tables.dxfSketch(swFeat.Name, swSketch, PwrPk.SketchExportConstructionFlag.ShowConstruction, PartName, Parent); //Always show construction geometry for CAM Sketches level.
                        arlsk.Add(v);
                    }
                }
                // The loop ends when IGetNextFeature returns null after the last feature.
                swFeat = swFeat.IGetNextFeature();
            }
        }

        /// <summary>
        /// For each collected sketch, either reports its blocks or converts its points and
        /// segments. Each segment type goes to its own Add method, and each of those calls
        /// AddEntity.
        /// </summary>
        private void AddAllEntities()
        {
            object[] vSegments;
            object[] skpt;
            tables.Layer tdxf;
            bool Construction;

            int SplineCount = 0;
            int BlockCount = 0;
            int IPS = 0;

            foreach (tables.dxfSketch obj in arlsk)
            {
                // An entry whose Sketch is null is skipped without a message.
                if (obj.Sketch != null)
                {
                    //check for number of sketch blocks in sketch, if any exist show a warning.
                    tdxf = new tables.Layer(obj.LevelName);
                    BlockCount = obj.Sketch.GetSketchBlockInstanceCount();
                    // A sketch with any block instance is only reported; none of its points or
                    // segments are converted.
                    if (BlockCount > 0)
                    {
                        AddBlockEntity(obj, BlockCount);
                    }
                    else
                    {
                        // GetSketchPoints2 may return null when there are no points, hence the
                        // check.
                        skpt = (object[])obj.Sketch.GetSketchPoints2();
                        if (skpt != null)
                        {
                            foreach (ISketchPoint swskpt in skpt)
                            {
                                if (swskpt.Type == DanglingSketchPointType)
                                {
                                    AddPointEntity(obj, swskpt, tdxf);
                                }
                            }
                        }

                        // Splines are counted and reported, not converted. The count is stored on
                        // the sketch so that AddSplineEntity can put it in the message.
                        SplineCount = obj.Sketch.GetSplineCount(ref IPS);
                        if (SplineCount > 0)
                        {
                            obj.SplineCount = SplineCount;
                            AddSplineEntity(obj);
                        }

                        if (obj.Mode == PwrPk.SketchExportConstructionFlag.ShowConstruction)
                        {
                            Construction = true;
                        }
                        else
                        {
                            Construction = false;
                        }
                        vSegments = (object[])obj.Sketch.GetSketchSegments();
                        if (vSegments != null)
                        {
                            foreach (ISketchSegment swskseg in vSegments)
                            {
                                // Equivalent to "not construction, or construction kept". With
                                // IgnoreConstruction, construction segments are dropped, and with
                                // ShowConstruction, every segment passes.
                                if ((!swskseg.ConstructionGeometry) || (swskseg.ConstructionGeometry && Construction))
                                {
                                    switch (swskseg.GetType())
                                    {
                                        case (int)swSketchSegments_e.swSketchLINE:
                                            {
                                                AddLineEntity(obj, swskseg, swskseg.ConstructionGeometry, tdxf);
                                                break;
                                            }
                                        case (int)swSketchSegments_e.swSketchARC:
                                            {
                                                ISketchArc swatemp = (ISketchArc)swskseg;
                                                //Test if Arc is a Circle.
                                                if (swatemp.IsCircle() == 1)
                                                {
                                                    AddCircleEntity(obj, swskseg, swskseg.ConstructionGeometry, tdxf);
                                                }
                                                else
                                                {
                                                    AddArcEntity(obj, swskseg, swskseg.ConstructionGeometry, tdxf);
                                                }
                                                break;
                                            }
                                        case (int)swSketchSegments_e.swSketchELLIPSE:
                                            {
                                                AddEllipseEntity(obj, swskseg, swskseg.ConstructionGeometry, tdxf);
                                                break;
                                            }
                                        // Splines were reported once for the sketch above.
                                        case (int)swSketchSegments_e.swSketchSPLINE:
                                            {
                                                break;
                                            }
                                        // Any other segment type is skipped without a message or
                                        // error flag.
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds no geometry. It only records a line such as "Block(s) in &lt;operation&gt;
        /// &lt;feature&gt;: 2" and sets the error flag.
        /// </summary>
        private void AddBlockEntity(tables.dxfSketch sk, int Count)
        {
            string mText = string.Format("Block(s) in {0} {1}: {2:d}\n", sk.OperationName, sk.FeatureName, Count);
            this.arlee.Add(mText);
            this.ErrorFlag = true;
        }        

        /// <summary>
        /// Like AddBlockEntity, this records a message with the count stored on the sketch and sets
        /// the error flag; no spline entity is created.
        /// </summary>
        private void AddSplineEntity(tables.dxfSketch sk)
        {
            string mText = string.Format("Spline(s) in {0} {1}: {2:d}\n", sk.OperationName, sk.FeatureName, sk.SplineCount);
            this.arlee.Add(mText);
            this.ErrorFlag = true;            
        }

        /// <summary>
        /// Uses the 3D transform without the OCS step, because a DXF POINT location is given in
        /// world coordinates.
        /// </summary>
        private void AddPointEntity(tables.dxfSketch sk, ISketchPoint swskpt, tables.Layer level)
        {
            double[] start = new double[3];
            // The array allocated above is replaced by the one returned here.
            start = Transform3DScalePoint(swskpt, sk.Transform);
            shapes.Point point = new shapes.Point(new Vector3d(start, PwrPk.DxfRounding));
            point.Layer = level;
            point.Color = sk.dxfColor;

            this.AddEntity(point);

        }

        /// <summary>
        /// Both endpoints go through the sketch transform into world coordinates and are scaled; a
        /// DXF LINE takes world coordinates, so there is no OCS step.
        /// </summary>
        private void AddLineEntity(tables.dxfSketch sk, ISketchSegment seg, bool Construction, tables.Layer level)
        {
            double[] start = new double[3];
            double[] end = new double[3];
            ISketchLine swsktemp = (ISketchLine)seg;
            ISketchPoint tstart = swsktemp.IGetStartPoint2();
            ISketchPoint tend = swsktemp.IGetEndPoint2();
            start = Transform3DScalePoint(tstart, sk.Transform);
            end = Transform3DScalePoint(tend, sk.Transform);
            shapes.Line line = new shapes.Line(new Vector3d(start, PwrPk.DxfRounding), new Vector3d(end, PwrPk.DxfRounding));
            line.Layer = level;
            line.Color = sk.dxfColor;
            // Construction segments get DashDot and others Continuous; AddEntity then adds
            // whichever of them is missing from the line type table.
            if (Construction)
            {
                line.LineType = tables.LineType.DashDot;
            }
            else
            {
                line.LineType = tables.LineType.Continuous;
            }

            this.AddEntity(line);

        }

        /// <summary>
        /// The centre and endpoints are converted into the OCS of the sketch normal, so the angles
        /// computed in the X-Y plane agree with the Normal set on the arc.
        /// </summary>
        private void AddArcEntity(tables.dxfSketch sk, ISketchSegment seg, bool Construction, tables.Layer level)
        {
            double[] start = new double[3];
            double[] end = new double[3];
            double[] center = new double[3];
            ISketchArc swsktemp = (ISketchArc)seg;
            ISketchPoint tcenter = swsktemp.IGetCenterPoint2();
            center = TransformOCSScalePoint(tcenter, sk.Transform);
            // When the rotation direction is -1, start and end are swapped, because a DXF arc
            // always runs counterclockwise from its start angle to its end angle.
            if (swsktemp.GetRotationDir() == -1)
            {
                ISketchPoint tstart = swsktemp.IGetStartPoint2();
                ISketchPoint tend = swsktemp.IGetEndPoint2();
                end = TransformOCSScalePoint(tstart, sk.Transform);
                start = TransformOCSScalePoint(tend, sk.Transform);
            }
            else
            {
                ISketchPoint tstart = swsktemp.IGetStartPoint2();
                ISketchPoint tend = swsktemp.IGetEndPoint2();
                start = TransformOCSScalePoint(tstart, sk.Transform);
                end = TransformOCSScalePoint(tend, sk.Transform);
            }
            // Angles are the atan2 of the OCS offsets in degrees, in (-180, 180]. For example,
            // with the centre at (0,0), a start at (0,10) gives 90 and an end at (-10,0) gives
            // 180.
            double dx = start[0] - center[0];
            double dy = start[1] - center[1];
            double startangle = System.Math.Round(System.Math.Atan2(dy, dx) * 180.0 / System.Math.PI, PwrPk.DxfRounding);
            dx = end[0] - center[0];

            dy = end[1] - center[1];
            double endangle = System.Math.Round(System.Math.Atan2(dy, dx) * 180.0 / System.Math.PI, PwrPk.DxfRounding);
            // The radius is taken straight from SolidWorks in meters and scaled, e.g. 0.005 m ×
            // 1000 = 5 with millimetre output.
            double radius = System.Math.Round(swsktemp.GetRadius() * UnitScaleFactor, PwrPk.DxfRounding);
            // The sketch's Z direction in model space; TransformOCSScalePoint builds its OCS from
            // the same vector.
            Vector3d Normal = Transform3DVector(Vector3d.UnitZ, sk.Transform);
            shapes.Arc a = new shapes.Arc(new Vector3d(center, PwrPk.DxfRounding), radius, startangle, endangle);
            a.Layer = level;
            a.Color = sk.dxfColor;
            if (Construction)
            {
                a.LineType = tables.LineType.DashDot;
            }
            else
            {
                a.LineType = tables.LineType.Continuous;
            }

            a.Normal = Normal;

            this.AddEntity(a);
        }
 
        /// <summary>
        /// Adds a dxf entity to the document.
        /// </summary>
        /// <remarks>
        /// The entity layer and line type will be automatically added to the document if they do not exist.<br />
        /// This method can be usefull when you want to add an entity exported from a different document.
        /// </remarks>
        /// <param name="entity">Entity to add.</param>
        public void AddEntity(shapes.IEntityObject entity)
        {
            // A second AddEntity call with the same object throws ArgumentException before
            // anything is registered.
            if (this.addedObjects.ContainsKey(entity))
                throw new ArgumentException("The entity " + entity.Type + " object has already been added to the document.", "entity");

            this.addedObjects.Add(entity, entity);
            // A layer's line type is registered only when the layer itself is new. Tables are
            // matched by name, so the first object with a given name is the one written.
            if (!this.layers.ContainsKey(entity.Layer.Name))
            {
                if (!this.lineTypes.ContainsKey(entity.Layer.LineType.Name))
                    this.lineTypes.Add(entity.Layer.LineType.Name, entity.Layer.LineType);
                this.layers.Add(entity.Layer.Name, entity.Layer);
            }
            if (!this.lineTypes.ContainsKey(entity.LineType.Name))
                this.lineTypes.Add(entity.LineType.Name, entity.LineType);


            // Only the five handled types are accepted. Any other type throws
            // NotImplementedException after the entity has already been recorded and its layer and
            // line type registered.
            switch (entity.Type)
            {
                case shapes.EntityType.Arc:
                    this.arcs.Add((shapes.Arc)entity);
                    break;
                case shapes.EntityType.Circle:
                    this.circles.Add((shapes.Circle)entity);
                    break;
                case shapes.EntityType.Ellipse:
                    this.ellipses.Add((shapes.Ellipse)entity);
                    break;
                case shapes.EntityType.Point:
                    this.points.Add((shapes.Point)entity);
                    break;
                case shapes.EntityType.Line:
                    this.lines.Add((shapes.Line)entity);
                    break;
                default:
                    throw new NotImplementedException("The entity " + entity.Type + " is not implemented or unknown");
            }

        }

        #endregion
		#region private methods

		/// <summary>
		/// Maps a sketch point into model space with the sketch transform, converts it from world
		/// coordinates into the OCS of the transformed Z axis, and then scales it. Rounding comes
		/// before scaling, so PwrPk.DxfRounding counts decimal places in meters, not in output
		/// units.
		/// </summary>
		private double[] TransformOCSScalePoint(ISketchPoint skpt, MathTransform swsktrf)
        {
            Object point = new double[] { skpt.X, skpt.Y, skpt.Z };
            double[] swsktrfpoint = ((MathPoint)swMath.CreatePoint(point)).IMultiplyTransform(swsktrf).ArrayData as double[];
            Vector3d Normal = Transform3DVector(Vector3d.UnitZ, swsktrf);
			double[] pt = MathHelper.Transform(new Vector3d(swsktrfpoint[0], swsktrfpoint[1], swsktrfpoint[2]), Normal, MathHelper.CoordinateSystem.World, MathHelper.CoordinateSystem.Object).ToArray();
            pt[0] = System.Math.Round(pt[0], PwrPk.DxfRounding);
            pt[1] = System.Math.Round(pt[1], PwrPk.DxfRounding);
            pt[2] = System.Math.Round(pt[2], PwrPk.DxfRounding);
            pt[0] = pt[0] * UnitScaleFactor;
            pt[1] = pt[1] * UnitScaleFactor;
            pt[2] = pt[2] * UnitScaleFactor;
            return pt;
        }
        /// <summary>
        /// Only the sketch transform and the unit scale are applied; there is no OCS conversion and
        /// no rounding. The array from ArrayData is scaled in place and returned.
        /// </summary>
        private double[] Transform3DScalePoint(ISketchPoint skpt, MathTransform swsktrf)
        {
            Object point = new double[] { skpt.X, skpt.Y, skpt.Z };
            double[] swsktrfpoint = ((MathPoint)swMath.CreatePoint(point)).IMultiplyTransform(swsktrf).ArrayData as double[];
            swsktrfpoint[0] = swsktrfpoint[0] * UnitScaleFactor;
            swsktrfpoint[1] = swsktrfpoint[1] * UnitScaleFactor;
            swsktrfpoint[2] = swsktrfpoint[2] * UnitScaleFactor;
            return swsktrfpoint;
        }
        /// <summary>
        /// Transforms the unit Z by the sketch transform as a direction, so the sketch origin's
        /// translation takes no part, and normalises it, so the result always has length 1.
        /// </summary>
        private Vector3d Transform3DVector(Vector3d Normal, MathTransform swsktrf)
        {
            Object o = Normal.ToArray();
            IMathVector swNormal = ((IMathVector)swMath.CreateVector(o)).MultiplyTransform(swsktrf) as IMathVector;
            swNormal = swNormal.Normalise() as IMathVector;
            return new Vector3d((double[])swNormal.ArrayData);
        }
        /// <summary>
        /// Gets the transformation array that rotates a point about the origin, for passing to CreateTransform().
        /// </summary>
        /// <param name="AngleinRad">The rotation angle in radians.</param>
        /// <param name="Dir">The rotation direction, 1 or -1.</param>
        /// <returns>Transformation array: 3x3 rotation, translation, scale and padding.</returns>
        internal double[] EllipseRotationMatrix(double AngleinRad, int Dir)
		{
			// Dir changes the sign of both sine terms, which transposes the 2×2 block and so
			// reverses the direction of rotation; with Dir 1 and angle 0 the result is the
			// identity.
			return new double[] {Math.Cos(AngleinRad),         Math.Sin(AngleinRad) * Dir,  0,
								 -Math.Sin(AngleinRad) * Dir,       Math.Cos(AngleinRad),  0,
								 0,  0,  1,
								 0,  0,  0,
								 1,  0,  0,  0};
		}

		/// <summary>
		/// Gets the transformation array that translates a point, for passing to CreateTransform().
		/// </summary>
		/// <param name="x">The translation along X.</param>
		/// <param name="y">The translation along Y.</param>
		/// <returns>Transformation array: 3x3 rotation, translation, scale and padding.</returns>
		internal double[] EllipseTranslationMatrix(double x, double y)
		{
			// Called with the negated centre, so a point moved by it is measured from the ellipse
			// centre.
			return new double[] { 1,  0,  0,
								  0,  1,  0,
								  0,  0,  1,
								  x,  y,  0,
								  1,  0,  0,  0};
		}
        /// <summary>
        /// Converts the centre, endpoints and axis points into OCS and scaled units. It derives the
        /// axis lengths and the rotation from them, and then sets either a full 0–360 range or
        /// start and end angles measured in the ellipse's own frame.
        /// </summary>
        private void AddEllipseEntity(tables.dxfSketch sk, ISketchSegment seg, bool Construction, tables.Layer level)
        {

                double[] start = new double[3];
                double[] end = new double[3];
                double[] center = new double[3];
                double[] minor = new double[3];
                double[] major = new double[3];
                ISketchEllipse swatemp = (ISketchEllipse)seg;
                ISketchPoint tcenter = swatemp.IGetCenterPoint2();
                center = TransformOCSScalePoint(tcenter, sk.Transform);
                // As for arcs, a rotation direction of -1 swaps start and end so that the angles
                // run counterclockwise.
                if (swatemp.GetRotationDir() == -1)
                {
                    ISketchPoint tstart = swatemp.IGetStartPoint2();
                    ISketchPoint tend = swatemp.IGetEndPoint2();
                    end = TransformOCSScalePoint(tstart, sk.Transform);
                    start = TransformOCSScalePoint(tend, sk.Transform);
                }
                else
                {
                    ISketchPoint tstart = swatemp.IGetStartPoint2();
                    ISketchPoint tend = swatemp.IGetEndPoint2();
                    start = TransformOCSScalePoint(tstart, sk.Transform);
                    end = TransformOCSScalePoint(tend, sk.Transform);
                }
                ISketchPoint tminor = swatemp.IGetMinorPoint2();
                minor = TransformOCSScalePoint(tminor, sk.Transform);
                ISketchPoint tmajor = swatemp.IGetMajorPoint2();
                major = TransformOCSScalePoint(tmajor, sk.Transform);
                double startangle, endangle;
                double dx, dy;
                // Full axis lengths are twice the centre-to-point distance in the OCS X-Y plane,
                // ignoring Z. For example, a major point offset of (30,40) gives 50 × 2 = 100.
                double majorAxis = System.Math.Sqrt(Math.Pow(major[0] - center[0], 2) + Math.Pow(major[1] - center[1], 2)) * 2;
                double minorAxis = System.Math.Sqrt(Math.Pow(minor[0] - center[0], 2) + Math.Pow(minor[1] - center[1], 2)) * 2;
                double rotation;
				// Atan of the major point's slope, in (-π/2, π/2). When the major point lies
				// directly above or below the centre, the division is avoided and π/2 is used.
				if (major[0] != center[0])
				{
					rotation = System.Math.Atan((major[1] - center[1]) / (major[0] - center[0]));
				}
				else
				{
					rotation = Math.PI / 2;
				}
				int Dir;
				// When the major point is at or left of the centre, rotation becomes π minus the
				// angle and Dir becomes 1. For example, offset (-10,10) gives atan(-1) = -π/4,
				// then 5π/4; offset (10,10) keeps π/4 with Dir -1; offset (0,10) gives π - π/2 =
				// π/2 with Dir 1.
				if (major[0] - center[0] <= 0)
				{
					rotation = Math.PI - rotation;
					Dir = 1;
				}
				else
				{
					Dir = -1;
				}

                Vector3d Normal = Transform3DVector(Vector3d.UnitZ, sk.Transform);
                shapes.Ellipse a = new shapes.Ellipse(new Vector3d(center, PwrPk.DxfRounding));
                // The ratio of minor to major axis length, e.g. 60 / 100 = 0.6.
                a.Eccentricity = minorAxis / majorAxis;
            // Matching start and end points in X and Y are treated as a closed ellipse, so no
            // angles are computed from them.
            if ((start[0] == end[0]) && (start[1] == end[1]))
            {
                a.StartAngle = 0;
                a.EndAngle = 360;
                // MajorAxis is the centre-to-major-point vector, as the open branch leaves it.
                major = new double[] { major[0] - center[0], major[1] - center[1], major[2] - center[2] };
            }
            else
            {
				//start
				IMathPoint swMathPoint = swMath.CreatePoint(start) as IMathPoint;
                // Start and end are moved so that the centre is at the origin and then rotated by
                // the major axis angle; the angle code below reads their X as a distance along the
                // major axis.
                MathTransform swMathTransform = (MathTransform)swMath.CreateTransform(EllipseTranslationMatrix(-center[0], -center[1]));
                swMathPoint = (IMathPoint)swMathPoint.MultiplyTransform(swMathTransform);
                swMathTransform = (MathTransform)swMath.CreateTransform(EllipseRotationMatrix(rotation, Dir));
                swMathPoint = (IMathPoint)swMathPoint.MultiplyTransform(swMathTransform);
				start = (double[])swMathPoint.ArrayData;
                //end
                swMathPoint = swMath.CreatePoint(end) as IMathPoint;
                swMathTransform = (MathTransform)swMath.CreateTransform(EllipseTranslationMatrix(-center[0], -center[1]));
                swMathPoint = (IMathPoint)swMathPoint.MultiplyTransform(swMathTransform);
                swMathTransform = (MathTransform)swMath.CreateTransform(EllipseRotationMatrix(rotation, Dir));
                swMathPoint = (IMathPoint)swMathPoint.MultiplyTransform(swMathTransform);
                end = (double[])swMathPoint.ArrayData;
				//major
				swMathPoint = swMath.CreatePoint(major) as IMathPoint;
                swMathTransform = (MathTransform)swMath.CreateTransform(EllipseTranslationMatrix(-center[0], -center[1]));
                swMathPoint = (IMathPoint)swMathPoint.MultiplyTransform(swMathTransform);
                major = (double[])swMathPoint.ArrayData;

                dx = start[0];
                dy = start[1];
                // The angle comes from acos(|x| / semi-major) and is then moved into the quadrant
                // given by the signs of x and y. With a semi-major of 50, (25,20) gives 60° and
                // (-25,-20) gives 180 + 60 = 240°. A point with x or y exactly zero keeps the raw
                // acos value.
                startangle = System.Math.Acos(System.Math.Abs(dx) / (majorAxis / 2));
                if ((dx < 0) && (dy > 0))
                {
                    startangle = Math.PI - startangle;
                }
                else if ((dx < 0) && (dy < 0))
                {
                    startangle = Math.PI + startangle;
                }
                else if ((dx > 0) && (dy < 0))
                {
                    startangle = Math.PI * 2 - startangle;
                }

                dx = end[0];
                dy = end[1];
                endangle = System.Math.Acos(System.Math.Abs(dx) / (majorAxis / 2));
                if ((dx < 0) && (dy > 0))
                {
                    endangle = Math.PI - endangle;
                }
                else if ((dx < 0) && (dy < 0))
                {
                    endangle = Math.PI + endangle;
                }
                else if ((dx > 0) && (dy < 0))
                {
                    endangle = Math.PI * 2 - endangle;
                }
                // If the end angle is below the start, it is moved up by a full turn, e.g. 300°
                // and 30° become 300° and 390°, so the end always follows the start.
                if (endangle < startangle)
                {
                    endangle = Math.PI * 2 + endangle;
                }
                // Converted to degrees and rounded; the full-ellipse branch sets 0 and 360
                // directly.
                a.StartAngle = System.Math.Round(startangle * (180.0 / System.Math.PI), PwrPk.DxfRounding);
                a.EndAngle = System.Math.Round(endangle * (180.0 / System.Math.PI), PwrPk.DxfRounding);
            }
            a.MajorAxis = new Vector3d(major);
            a.Layer = level;
            a.Color = sk.dxfColor;
                // Rotation is stored in degrees and is not rounded, e.g. π/4 becomes 45.
                a.Rotation = rotation* (180.0 / System.Math.PI);
                if (Construction)
                {
                    a.LineType = tables.LineType.DashDot;
                }
                else
                {
                    a.LineType = tables.LineType.Continuous;
                }
                // The sketch normal is set last, matching the OCS that the centre and axis values
                // were converted into.
                a.Normal = Normal;

            this.AddEntity(a);
        }

        /// <summary>
        /// Used for sketch arcs that SolidWorks reports as full circles, so only the centre and
        /// radius are needed, not endpoints or angles.
        /// </summary>
        private void AddCircleEntity(tables.dxfSketch sk, ISketchSegment seg, bool Construction, tables.Layer level)
        {
            ISketchArc swatemp = (ISketchArc)seg;
            ISketchPoint tcenter = swatemp.IGetCenterPoint2();
            double[] center = TransformOCSScalePoint(tcenter, sk.Transform);
            // As for arcs, the radius comes in meters and is scaled, then rounded to
            // PwrPk.DxfRounding places in output units.
            double radius = System.Math.Round(swatemp.GetRadius() * UnitScaleFactor, PwrPk.DxfRounding);
            // The circle's centre was put into the OCS built from this same normal, so the centre
            // and the normal agree.
            Vector3d Normal = Transform3DVector(Vector3d.UnitZ, sk.Transform);
            shapes.Circle a = new shapes.Circle(new Vector3d(center, PwrPk.DxfRounding), radius);
            a.Layer = level;
            a.Color = sk.dxfColor;
            if (Construction)
            {
                a.LineType = tables.LineType.DashDot;
            }
            else
            {
                a.LineType = tables.LineType.Continuous;
            }
            a.Normal = Normal;
            this.AddEntity(a);
        }

        #endregion
    }
      #endregion
}
