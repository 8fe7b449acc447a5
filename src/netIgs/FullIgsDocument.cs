using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using System.Text;
using System.Threading;

namespace PelroVan.Addin.swPwrPak.netIgs
{

    // Comments
    // ---Transform Matrix Requirements
    // Only seems to be required for non-3D sketches

    public class FullIgsDocument
    {
        #region public Variables and Properties
        #endregion

        #region Private Variables and Properies

        ISldWorks swApplication;
        IMathUtility swMath;
        IModelDoc2 swDoc;
        string partName;                        // Filename of SolidWorks Part file that is exported 
        int globalCount;                        //   Count the number of items added to the global section
        int directoryCount;                     //   Count the number of items added to the directory section
        int parameterCount;                     //   Count the number of items added to the parameter section
        int surfaceCount;                       //   Count the number of solid surface items
        int solidbodyCount;                     //   Total number of Body items that are being exported
        double UnitScaleFactor;                 //   Conversion factor for measurement systems
        internal bool errorFlag;
        int igsUnitFlag;
        string igsUnitName;
        string swDocVersion;
        #endregion Private Variables

        #region Data Containters

        internal List<string> globalData = new List<string>(5);
        internal List<string> directoryData = new List<string>(200);
        internal List<string> parameterData = new List<string>(400);
        internal List<string> errorList = new List<string>(20);
        internal List<fullSkData> sketchData = new List<fullSkData>(100);
        internal List<igsColor> colorList = new List<igsColor>(new igsColor[] {
            new igsColor (true, 2, 0, 0, 0),
            new igsColor (true, 3, 0, 0, 0),
            new igsColor (true, 5, 0, 0, 0),
            new igsColor (true, 6, 0, 0, 0),
            new igsColor (true, 7, 0, 0, 0)
        });
        #endregion Data Containters

        #region Public Constructor

        #endregion Public Constructor

        public FullIgsDocument(ISldWorks swApp, IModelDoc2 swModel, string Part, int millPockets, int solidBodies)
        {
            swApplication = swApp;
            swDoc = swModel;
            swMath = (IMathUtility)swApplication.GetMathUtility();
            this.partName = Part;

            this.globalCount = 1;
            this.directoryCount = 1;
            this.parameterCount = 1;
            this.surfaceCount = millPockets;
            this.solidbodyCount = solidBodies;
            this.errorFlag = false;
            errorList.Clear();

            CultureInfo cul = CultureInfo.CurrentCulture;
            // Numbers are written with ToString() throughout, so the invariant culture makes sure
            // a '.' decimal separator is used, never a ',' that would clash with the field
            // delimiter. The caller's culture is restored once the file is built.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            swApplication.GetBuildNumbers(out string swVersion, out string swRevNum);
            swDocVersion = swVersion;

            // This must run before createIgsData, because every coordinate written there is
            // multiplied by UnitScaleFactor.
            setUnitInfo(swDoc.Extension.GetUserPreferenceInteger((int)swUserPreferenceIntegerValue_e.swUnitSystem, (int)swUserPreferenceOption_e.swDetailingNoOptionSpecified));

            // The whole file is built in memory here; Write and Output only copy out the finished
            // lists.
            try
            {
                createIgsData();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cul;
            }
        }

        #region Util functions
        private void addToSystemColors()
        {
            // The first five colours are fixed, so only pockets beyond five get a new colour, up
            // to the number of rows in the table. Example: 8 pockets and a 3-column table of 10
            // rows give min(8-5, 10) = 3 new colours. When there are five or fewer pockets, the
            // count is zero or negative and nothing is added.
            int itemsToAdd = Math.Min(surfaceCount - colorList.Count, PwrPk.MC_Surface_Color_List.Length / 3);
            for (int i = 0; i < itemsToAdd; i++)
            {
                igsColor newColor = new igsColor(false, 0, PwrPk.MC_Surface_Color_List[i, 0], PwrPk.MC_Surface_Color_List[i, 1], PwrPk.MC_Surface_Color_List[i, 2]);
                // AddColor returns the colour entity's first directory sequence number. A negative
                // colour number in a directory entry is the IGES way to point to a type 314 colour
                // definition, rather than naming a predefined colour.
                newColor.colorDE = -1 * AddColor(newColor);

                colorList.Add(newColor);
            }
        }
        private void createIgsData()
        {
            // Collect the sketches first. Layers and colours are then written before any geometry,
            // so they take the lowest directory numbers whether or not a sketch was found.
            TraverseEDMFeatures();

            if (sketchData.Count > 0)
            {
                AddAllLayers();
                addToSystemColors();
                AddAllEntities();
                // The global section is built after the entities, but it sits in its own list. The
                // file order comes from Write, not from the order of these calls.
                AddGlobalSection();
                // This must be the last call, because the terminate record reports the final
                // counters.
                AddTerminateSection();
            }
            else
            {
                AddAllLayers();
                addToSystemColors();
                AddGlobalSection();
                AddTerminateSection();
                errorFlag = true;
                // The file is still complete in this case, with only layers and colours in it, but
                // it is flagged as an error.
                errorList.Add(String.Format("No Sketches Marked For Export in {0}!\n", partName));
            }
        }
        internal string getErrorMessages()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in errorList)
            {
                sb.AppendLine(s);
            }
            return sb.ToString();
        }
        #endregion Util functions

        #region main processing methods
        private void TraverseEDMFeatures()
        {
            ISketch swSketch;
            fullSkData fSK;
            bool bConicalShoulder;
            IFeature swFeat;
            object[] targetChildFeats;

            for (swFeat = (IFeature)swDoc.FirstFeature(); swFeat != null; swFeat = (IFeature)swFeat.GetNextFeature())
            {
                bConicalShoulder = false;
                if (swFeat.GetSpecificFeature2() is ISketch)
                {
                    swSketch = (ISketch)swFeat.GetSpecificFeature2();
                    // A sketch is marked by its feature name. One whose name holds both "-EDM" and
                    // "-CAM" is added twice, once for each branch.
                    if (swFeat.Name.Contains(PwrPk.EDMExportMarker))
                    {

                        // A BlendCut among the sketch's children marks it as a conical shoulder,
                        // and so does a name containing "Con: ".
                        if (swFeat.IGetChildCount() > 0)
                        {
                            targetChildFeats = swFeat.GetChildren();
                            foreach (Feature feat in targetChildFeats)
                            {
                                if (feat.GetTypeName2() == "BlendCut")
                                {
                                    bConicalShoulder = true;
                                }
                            }
                        }

                        if (swFeat.Name.Contains(PwrPk.ConExportMarker))
                        {
                            bConicalShoulder = true;
                        }

                        // The fourth argument is true for EDM sketches and false for CAM sketches.
                        fSK = new fullSkData(swFeat.Name, swSketch, bConicalShoulder, true, partName, 1000.0);
                        sketchData.Add(fSK);
                    }

                    if(swFeat.Name.Contains(PwrPk.CAMExportMarker))
                    {
                        // bConicalShoulder is reset for each feature. Here it is only true if the
                        // EDM branch above set it for this same feature.
                        fSK = new fullSkData(swFeat.Name, swSketch, bConicalShoulder, false, partName, 1000.0);
                        sketchData.Add(fSK);
                    }
                }
            }
        }
        private void AddAllLayers()
        {
            int currentLevel;
            for (int i = 0; i < solidbodyCount; i++)
            {
                // Layer numbers are spaced by 10 for each body or pocket. Example: the third body
                // gets wire frame layer 620 and surface layer 720, and the third pocket gets layer
                // 120.
                currentLevel = PwrPk.MC_Solid_WireFrame_Level + PwrPk.MC_Solid_Level_Inc * i;
                AddLayer(currentLevel, PwrPk.MC_Solid_WireFrame_Level_Name + (i + 1));
            }
            for (int i = 0; i < solidbodyCount; i++)
            {
                currentLevel = PwrPk.MC_Solid_Level + PwrPk.MC_Solid_Level_Inc * i;
                AddLayer(currentLevel, PwrPk.MC_Solid_Level_Name + (i + 1));
            }
            for (int i = 0; i < surfaceCount; i++)
            {
                currentLevel = PwrPk.MC_Surface_Level + PwrPk.MC_Surface_Level_Inc * i;
                AddLayer(currentLevel, PwrPk.MC_Pocket_Level_Name + (i + 1));
            }
            // The fixed levels from PwrPk.MC_Levels follow the generated ones.
            foreach (var item in PwrPk.MC_Levels)
            {
                AddLayer(item.Key, item.Value);
            }
        }
        private void AddAllEntities()
        {
            int splineCount = 0;
            int iDimensionCnt = 0;

            foreach (fullSkData fSK in sketchData)
            {
                if (fSK.swSk != null)
                {
                    // A sketch with block instances is only reported. The continue skips its
                    // points, segments and associativity entity.
                    int blockCount = fSK.swSk.GetSketchBlockInstanceCount();
                    if (blockCount > 0)
                    {
                        AddBlockEntity(fSK, blockCount);
                        continue;
                    }

                    object[] allPts = fSK.swSk.GetSketchPoints2();
                    if (allPts != null)
                    {
                        foreach (ISketchPoint pt in allPts)
                        {
                            // Only points whose Type is 1 are exported.
                            if (pt.Type == 1)
                            {
                                AddPointEntity(fSK, pt);
                            }
                        }
                    }

                    // A spline count above zero is reported as an error, but the sketch's lines,
                    // arcs and ellipses are still exported. Spline segments are skipped in the
                    // switch below.
                    splineCount = fSK.swSk.GetSplineCount(ref iDimensionCnt);
                    if (splineCount > 0)
                    {
                        fSK.splineCount = splineCount;
                        AddSplineEntity(fSK);
                    }


                    bool bCreateConstructionLines;
                    if (fSK.bIgnoreConstructionLine)
                        bCreateConstructionLines = false;
                    else
                        bCreateConstructionLines = true;

                    object[] allSegs = fSK.swSk.GetSketchSegments();
                    if (allSegs != null)
                    {
                        foreach (ISketchSegment swSeg in allSegs)
                        {
                            // Construction geometry is kept unless the sketch says to ignore it.
                            // When kept, it is written with blank status 4.
                            if (swSeg.ConstructionGeometry && bCreateConstructionLines == false)
                            { continue; }

                            switch ((swSketchSegments_e)swSeg.GetType())
                            {
                                case (swSketchSegments_e.swSketchLINE):
                                    {
                                        AddLineEntity(fSK, swSeg, swSeg.ConstructionGeometry);
                                        break;
                                    };
                                case (swSketchSegments_e.swSketchARC):
                                    {
                                        AddArcEntity(fSK, swSeg, swSeg.ConstructionGeometry);
                                        break;
                                    };
                                case (swSketchSegments_e.swSketchELLIPSE):
                                    {
                                        AddEllipseEntity(fSK, swSeg, swSeg.ConstructionGeometry);
                                        break;
                                    };
                                case (swSketchSegments_e.swSketchSPLINE):
                                    {
                                        continue;
                                    };
                                default: continue;
                            }
                        }
                    }
                }

                // This runs after all the geometry, because the associativity lists the directory
                // numbers collected in assDEList.
                AddAssEntity(fSK);
            }
        }
        private void AddLayer(int ilevel, string sleveltxt)
        {
            int TYPE_NUM = 406;
            int STATUS_NUM = 3;
            int SubordinateEntitySwitchType = 1;


            // Every entity takes two directory lines. The first carries the parameter pointer and
            // the layer, and the second carries the parameter line count. That is why
            // directoryCount advances by two for each entity.
            string lvlDE = String.Format("{0,8:D}{1,8:D}       0       1{2,8:D}" +
                                "                       000000000D{3,7:D}",
                                        TYPE_NUM, parameterCount, ilevel, directoryCount);
            directoryData.Add(lvlDE);

            // The text and its bracketed level are written as one Hollerith string, with their
            // length before the H. Example: "Mill Pocket 1" on level 100 becomes
            // "19HMill Pocket 1 [100]". Truncating to 41 characters keeps the whole record within
            // one 64-column parameter line.
            sleveltxt = sleveltxt.Substring(0, Math.Min(sleveltxt.Length, 41)) + String.Format(" [{0:D}]", ilevel);//limit txt length to 41
            string lvlPE = String.Format("{0,3:D},2,0,{1:D}H{2};", TYPE_NUM, sleveltxt.Length, sleveltxt);

            // Parameter data takes columns 1-64. Columns 65-72 hold the owning entity's directory
            // sequence number, then 'P' and the parameter sequence.
            lvlPE = lvlPE.PadRight(64);
            // construction of second part of entity of line with 64 characters in length
            lvlPE = lvlPE + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
            // add PE 
            parameterData.Add(lvlPE);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            // increment directory counter by one
            directoryCount++;

            lvlDE = String.Format("{0,8:D}       0       1{1,8:D}{2,8:D}" +
                                   "                        {3,8:D}D{4,7:D}",
                                        TYPE_NUM, 1, STATUS_NUM, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(lvlDE);
            // for this entity and lines and others like it will be incremenmted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private int AddColor(igsColor newColor)
        {
            int TYPE_NUM = 314;
            int STATUS_NUM = 0;
            int SubordinateEntitySwitchType = 1;
            string DE;
            string PE;
            double fR = newColor.r / 2.55;
            double fG = newColor.g / 2.55;
            double fB = newColor.b / 2.55;
            int iCC = 0;

            // The name is built from the negated counter. Example: directoryCount 37 gives
            // "Surface Color -37".
            string txtColor = "Surface Color " + (directoryCount * -1).ToString();

            DE = String.Format("{0,8:D}{1,8:D}       0       1{2,8:D}" +
                                "                       000000000D{3,7:D}",
                                        TYPE_NUM, parameterCount, iCC, directoryCount);
            directoryData.Add(DE);

            txtColor = txtColor.Substring(0, Math.Min(txtColor.Length, 41));//limit txt length to 41
            // IGES colour components are percentages, so 0-255 values are divided by 2.55.
            // Example: 128 becomes 50.2.
            PE = String.Format("{0,3:D},{1:F1},{2:F1},{3:F1},{4:D}H{5};", TYPE_NUM,
                fR,
                fG,
                fB,
                txtColor.Length, txtColor);

            PE = PE.PadRight(64);
            // construction of second part of entity of line with 64 characters in length
            PE = PE + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
            // add PE 
            parameterData.Add(PE);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            // increment directory counter by one
            directoryCount++;

            DE = String.Format("{0,8:D}       0       1{1,8:D}{2,8:D}" +
                                   "                        {3,8:D}D{4,7:D}",
                                        TYPE_NUM, 1, STATUS_NUM, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremenmted by two
            // will be incremenmted by one
            directoryCount++;

            // Both directory increments have already happened, so subtracting 2 gives the sequence
            // number of this entity's first directory line, which is what a pointer must
            // reference.
            return directoryCount - 2;
        }
        private void AddAssEntity(fullSkData cssSK)
        {
            // Associativity groups are only written for 2D sketches.
            if (cssSK.bIs3D)
            {
                return;
            }

            int TYPE_NUM = 402;
            int STATUS_NUM = 16;
            int SubordinateEntitySwitchType = 1;


            string DE = String.Format("{0,8:D}{1,8:D}       0       1{2,8:D}" +
                                "                       000000000D{3,7:D}",
                                        TYPE_NUM, parameterCount, cssSK.exportLevelNumber, directoryCount);
            directoryData.Add(DE);

            // Need to compare the lines length with the line above (line1) and if longer
            // then continue to the next line to add pointers to items
            // then the strings will be combined to form one long string
            int iLogCount = 0;
            String line1;
            // Associativity type 402 parameters are the class count, the number of members, the
            // sketch's transform directory number, and then one directory pointer for each member.
            int linelength = (line1 = String.Format("{0,3:D},{1:D},{2:D},{3:D},", TYPE_NUM, 1, cssSK.assDEList.Count, cssSK.transformationMatrixDENum)).Length;
            String line2;
            foreach (int DE3 in cssSK.assDEList)
            {
                line2 = $"{DE3.ToString():D},";
                linelength += line2.Length;
                // A parameter line is never allowed past column 64. The pointer that would
                // overflow starts the next line, and every line carries the same directory number.
                if (linelength > 64)
                {
                    // pad remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
                    // add PE 
                    parameterData.Add(line1);
                    parameterCount++;
                    iLogCount++;
                    // Change The line Format
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of Assocoate def 
            line1 = line1.Remove(line1.Length - 1) + ';';

            // force string to be padded with spaces to 64 characters
            line1 = line1.PadRight(64);
            // construction of second part of line Assocoate Entity Definition with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
            // add PE 
            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            // iLogCount is the number of parameter lines used. It goes into the line count field
            // of the second directory line.
            iLogCount++;
            // increment directory counter by one
            directoryCount++;

            DE = String.Format("{0,8:D}       0       0{1,8:D}{2,8:D}" +
                                   "                2DSKETCH{3,8:D}D{4,7:D}",
                                        TYPE_NUM, iLogCount, STATUS_NUM, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremenmted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddPointEntity(fullSkData cssSK, ISketchPoint swSK)
        {
            int TYPE_NUM = 116;
            int SubordinateEntitySwitchType = 0;
            string DE;
            string PE;
            int iLogCount;

            // Logical Check - If Sketch is using 2D coordina

            if (!cssSK.swSk.Is3D() && !cssSK.bIsTFSent)
            {
                AddTransformMatrix(cssSK);
            }

            // At this Point we have everything ready to export the 
            // current line entity to the Global Layer workspace
            IgsPoint newPoint = new IgsPoint(swSK);


            // Column 41 holds the transform pointer, so the point is placed through the sketch's
            // 2D-to-model transform.
            DE = String.Format("{0,8:D}{1,8:D}       0       1{2,8:D}" +
                                "        {3,8:D}       000200000D{4,7:D}",
                                        TYPE_NUM, parameterCount, cssSK.exportLevelNumber, cssSK.transformationMatrixDENum, directoryCount);
            directoryData.Add(DE);
            cssSK.assDEList.Add(directoryCount);

            // Need to compare the lines length with the first element in each line (line1)and if longer
            // then continue to the next line(line2) to add the item to the next line (line2)

            // Set Up the Intial Dates For the Parameter Structure
            PE = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (PE).Length;
            iLogCount = 0;
            string line2;

            foreach (double val in newPoint.Pts)
            {
                // Whole values get a trailing '.' so they are read as reals, not integers.
                // Example: 5 is written "5.," and 2.5 is written "2.5,".
                if ((val * UnitScaleFactor) == Math.Truncate(val * UnitScaleFactor))
                {
                    line2 = String.Format("{0:D}.,", (val * UnitScaleFactor).ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", (val * UnitScaleFactor).ToString());
                }

                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                // Point, associativity and transform records wrap above 64 columns. Lines, arcs
                // and ellipses wrap above 62.
                if (linelength > 64)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    PE = PE.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    PE = PE + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
                    // add PE 
                    parameterData.Add(PE);
                    parameterCount++;
                    // Increment PE Line Records
                    iLogCount++;

                    // Prepare the new line
                    PE = "";
                    linelength = line2.Length;
                }
                PE = PE + line2;
            }

            // trim last comma and add ';' to the end of 
            PE = PE.Remove(PE.Length - 1) + ';';
            // pad remained PE line with spaces up to 64 character
            PE = PE.PadRight(64);
            // construction of second part of line with 64 characters in length
            PE = PE + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
            // add PE 
            parameterData.Add(PE);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;

            DE = String.Format("{0,8:D}       0{1,8:D}{2,8:D}" +
                                   "       0                        {3,8:D}D{4,7:D}",
                                        TYPE_NUM, cssSK.sketchColor, iLogCount, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremnted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddLineEntity(fullSkData cssSK, ISketchSegment swSK, bool Construction)
        {
            int TYPE_NUM = 110;
            int SubordinateEntitySwitchType = 0;
            String DE;
            int iLogCount;
            double fPointData;
            int status;

            // Status 4 in the directory entry marks construction geometry.
            if (Construction) { status = 4; }
            else { status = 0; }

            // Logical Check - If Sketch is using 2D coordina

            if (!cssSK.bIs3D && !cssSK.bIsTFSent)
            {
                AddTransformMatrix(cssSK);
            }

            // At this Point we have everything ready to export the 
            // current line entity to the Global Layer workspace
            IgsLine newLine = new IgsLine(swSK);


            DE = String.Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}",
                                        TYPE_NUM, parameterCount, status, cssSK.exportLevelNumber, cssSK.transformationMatrixDENum, directoryCount);
            directoryData.Add(DE);
            if (!cssSK.bIs3D)
                cssSK.assDEList.Add(directoryCount);

            // Need to compare the lines length with the first element in each line (line1)and if longer
            // then continue to the next line(line2) to add the item to the next line (line2)

            // Set Up the Intial Dates For the Parameter Structure
            String line1 = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (line1).Length;
            iLogCount = 0;
            String line2;

            foreach (double val in newLine.LinePts)
            {
                // Sketch coordinates are in metres and are scaled to the file unit. Example:
                // 0.0254 m times 1/0.0254 is 1 inch, and times 1000 it is 25.4 mm.
                fPointData = val * UnitScaleFactor;
                if (fPointData == Math.Truncate(fPointData))
                {
                    line2 = String.Format("{0:D}.,", fPointData.ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", fPointData.ToString());
                }
                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                if (linelength > 62)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
                    // add PE 
                    parameterData.Add(line1);
                    parameterCount++;
                    // Increment PE Line Records
                    iLogCount++;

                    // Prepare the new line
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of line definition PE line
            line1 = line1.Remove(line1.Length - 1) + ';';

            // pad remained PE line with spaces up to 64 character
            line1 = line1.PadRight(64);

            // construction of second part of line with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;
            // construction of items in directory entry

            DE = String.Format("{0,8:D}       0{1,8:D}{2,8:D}" +
                                   "       0                        {3,8:D}D{4,7:D}",
                                        TYPE_NUM, cssSK.sketchColor, iLogCount, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremnted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddSplineEntity(fullSkData cssSK)
        {
            // Splines are not converted. The sketch is only listed, and errorFlag is set.
            string sErrmsg = String.Format("Spline(s) in {0} {1}: {2:d}\n",
                                cssSK.exportPartName,
                                cssSK.exportFeatureName,
                                cssSK.splineCount);

            errorList.Add(sErrmsg);
            errorFlag = true;
        }
        /// <summary>
        /// Blocks are not converted either. AddAllEntities skips the rest of such a sketch.
        /// </summary>
        private void AddBlockEntity(fullSkData cssSK, int Count)
        {
            string sErrmsg = String.Format("Block(s) in {0} {1}: {2:d}\n",
                                                cssSK.exportPartName, 
                                                cssSK.exportFeatureName,
                                                Count);

            errorList.Add(sErrmsg);
            errorFlag = true;
        }
        private void AddArcEntity(fullSkData cssSK, ISketchSegment swSK, bool Construction)
        {
            int TYPE_NUM = 100;
            int SubordinateEntitySwitchType = 0;
            string DE;
            int iLogCount;
            double fPointData;
            int status;

            if (Construction) { status = 4; }
            else { status = 0; }

            // Same once-per-sketch transform rule as for lines.
            if (!cssSK.bIs3D && !cssSK.bIsTFSent)
            {
                AddTransformMatrix(cssSK);
            }


            // At this Point we have everything ready to export 
            // the current Arc entity to the Global Layer workspace

            IgsArc newArc = new IgsArc(swSK);


            DE = String.Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}",
                                        TYPE_NUM, parameterCount, status, cssSK.exportLevelNumber, cssSK.transformationMatrixDENum, directoryCount);
            directoryData.Add(DE);
            if (!cssSK.bIs3D)
                cssSK.assDEList.Add(directoryCount);

            // Set Up the Intial Dates For the Parameter Structure
            String line1 = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (line1).Length;
            iLogCount = 0;
            String line2;

            // AllPts is written in the order IgsArc gives it. Coordinates are scaled here, not in
            // IgsArc.
            foreach (double val in newArc.AllPts)
            {
                fPointData = val * UnitScaleFactor;
                if (fPointData == Math.Truncate(fPointData))
                {
                    line2 = String.Format("{0:D}.,", fPointData.ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", fPointData.ToString());
                }

                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                if (linelength > 62)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 += String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

                    parameterData.Add(line1);
                    parameterCount++;
                    // Increment PE Line Records
                    iLogCount++;

                    // Prepare the new line
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of line definition PE line
            line1 = line1.Remove(line1.Length - 1) + ';';

            // pad remained PE line with spaces up to 64 character
            line1 = line1.PadRight(64);

            // construction of second part of line with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;
            // construction of items in directory entry

            DE = String.Format("{0,8:D}       0{1,8:D}{2,8:D}" +
                                   "       0                        {3,8:D}D{4,7:D}",
                                        TYPE_NUM, cssSK.sketchColor, iLogCount, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremenmted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddEllipseEntity(fullSkData cssSK, ISketchSegment swSK, bool Construction)
        {
            int TYPE_NUM = 104;
            int FORM = 1;
            int SubordinateEntitySwitchType = 0;
            String DE;
            int iLogCount;
            double fPointData;
            int status;

            if (Construction) { status = 4; }
            else { status = 0; }

            // Logical Check - If Sketch is using 2D coordina

            if (!cssSK.bIs3D && !cssSK.bIsTFSent)
            {
                AddTransformMatrix(cssSK);
            }

            // At this Point we have everything ready to export an 
            // Ellipse entity to the Global Layer workspace
            // The actual ellipisnal attributes will be calculated in the 
            // igsEllipse Constructor


            IgsEllipse currEllipse = new IgsEllipse(swSK, UnitScaleFactor, swMath);

            // Add the Transformation Matrix for the Ellipse
            AddTransformMatrix(currEllipse.TransformMatrix);


            // directoryCount - 2 is the first directory line of the ellipse transform written just
            // above. Any entity written between the two would break this pointer.
            DE = String.Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}",
                                        TYPE_NUM, parameterCount, status, cssSK.exportLevelNumber, directoryCount - 2, directoryCount);
            directoryData.Add(DE);

            if (!cssSK.bIs3D)
                cssSK.assDEList.Add(directoryCount);

            // Need to compare the lines length with the first element in each line (line1)and if longer
            // then continue to the next line(line2) to add the item to the next line (line2)

            // Set Up the Intial Dates For the Parameter Structure
            String line1 = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (line1).Length;
            iLogCount = 0;
            String line2;

            foreach (double val in currEllipse.AllParameterData)
            {
                fPointData = val;
                // Truncate is compared against val, which equals fPointData because no scaling
                // happens here.
                if (fPointData == Math.Truncate(val))
                {
                    line2 = String.Format("{0:D}.,", fPointData.ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", fPointData.ToString());
                }

                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                if (linelength > 62)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 += String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

                    parameterData.Add(line1);
                    parameterCount++;
                    iLogCount++;
                    // Prepare the new line
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of line definition PE line
            line1 = line1.Remove(line1.Length - 1) + ';';

            // pad remained PE line with spaces up to 64 character
            line1 = line1.PadRight(64);

            // construction of second part of line with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;
            // construction of items in directory entry

            DE = String.Format("{0,8:D}       0{1,8:D}{2,8:D}" +
                                   "{3,8:D}                        {4,8:D}D{5,7:D}",
                                        TYPE_NUM, cssSK.sketchColor, iLogCount, FORM, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and arcs and others like it will be incremenmted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddTransformMatrix(fullSkData cssSK)
        {
            Int32 TYPE_NUM;
            string DE;
            Int32 iLogCount;
            Int32 SubordinateEntitySwitchType = 0;

            TYPE_NUM = 124;

            // The sketch transform is scaled with the same factor as the geometry, so its
            // translation part is in file units.
            IgsTransform curApT = new IgsTransform(cssSK.swTF, UnitScaleFactor);

            DE = string.Format("{0,8:D}{1,8:D}       0       0       0                       000000000D{2,7:D}",
                                        TYPE_NUM, parameterCount, directoryCount);
            directoryData.Add(DE);

            // Expect that there is a 4 x 4 MatrixArray Returned
            cssSK.transformationMatrixDENum = directoryCount;
            // Setting this flag stops the entity methods from writing a second transform for the
            // same sketch.
            cssSK.bIsTFSent = true;

            // Need to compare the lines length with the first element in each line (line1)and if longer
            // then continue to the next line(line2) to add the item to the next line (line2)

            // Set Up the Intial Dates For the Parameter Structure
            string line1 = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (line1).Length;
            iLogCount = 0;
            string line2;

            foreach (double val in curApT.TransformMatrix)
            {
                // The rotation part often holds whole values such as 0 and 1, which become "0."
                // and "1.".
                if (val == Math.Truncate(val))
                {
                    line2 = String.Format("{0:D}.,", val.ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", val.ToString());
                }
                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                if (linelength > 64)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
                    // add PE 
                    parameterData.Add(line1);
                    parameterCount++;
                    iLogCount++;
                    // Prepare the new line
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of 
            line1 = line1.Remove(line1.Length - 1) + ';';

            // pad remained PE line with spaces up to 64 character
            line1 = line1.PadRight(64);
            // construction of second part of line with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;

            DE = String.Format("{0,8:D}       0       0{1,8:D}       0" +
                                   "                        {2,8:D}D{3,7:D}",
                                        TYPE_NUM, iLogCount, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremnted by two
            // will be incremenmted by one
            directoryCount++;
        }
        private void AddTransformMatrix(IgsTransform cMtrx)
        {
            Int32 TYPE_NUM;
            string DE;
            Int32 iLogCount;
            Int32 SubordinateEntitySwitchType = 0;


            TYPE_NUM = 124;

            // This transform belongs to one ellipse and is not recorded on the sketch.
            DE = string.Format("{0,8:D}{1,8:D}       0       0       0                       000000000D{2,7:D}",
                                        TYPE_NUM, parameterCount, directoryCount);
            directoryData.Add(DE);

            // Need to compare the lines length with the first element in each line (line1)and if longer
            // then continue to the next line(line2) to add the item to the next line (line2)

            // Set Up the Intial Dates For the Parameter Structure
            string line1 = String.Format("{0,3:D},", TYPE_NUM);
            // Compute the Itial Length of the Line
            int linelength = (line1).Length;
            iLogCount = 0;
            string line2;

            foreach (double val in cMtrx.TransformMatrix)
            {
                if (val == Math.Truncate(val))
                {
                    line2 = String.Format("{0:D}.,", val.ToString());
                }
                else
                {
                    line2 = String.Format("{0:D},", val.ToString());
                }
                // calculate total length on line added by next item and compare with max length of a line
                linelength += line2.Length;
                if (linelength > 64)
                {
                    // Finish the previous line by padding remained PE line with spaces up to 64 character
                    line1 = line1.PadRight(64);
                    // add directory entry pointer in the last 8 spaces to PE line
                    line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);
                    // add PE 
                    parameterData.Add(line1);
                    parameterCount++;
                    iLogCount++;

                    // Prepare the new line
                    line1 = "";
                    linelength = line2.Length;
                }
                line1 = line1 + line2;
            }

            // trim last comma and add ';' to the end of 
            line1 = line1.Remove(line1.Length - 1) + ';';

            // pad remained PE line with spaces up to 64 character
            line1 = line1.PadRight(64);
            // construction of second part of line with 64 characters in length
            line1 = line1 + String.Format("{0,8:D}P{1,7:D}", directoryCount, parameterCount);

            parameterData.Add(line1);
            // for this entity and others like it the parameter start will be incremenmted by one
            // so end of entity number will also be incremented by one
            parameterCount++;
            iLogCount++;
            // increment directory counter by one
            directoryCount++;

            DE = String.Format("{0,8:D}       0       0{1,8:D}       0" +
                                   "                        {2,8:D}D{3,7:D}",
                                        TYPE_NUM, iLogCount, SubordinateEntitySwitchType, directoryCount);
            directoryData.Add(DE);
            // for this entity and lines and others like it will be incremnted by two
            // will be incremenmted by one
            directoryCount++;
        }
        #endregion main processing methods

        #region file specific methods
        internal void AddTerminateSection()
        {
            // The counters start at 1 and always point to the next free sequence number, so each
            // one is reduced by one to give a section length. Example: after 10 directory lines,
            // directoryCount is 11, so the record shows D0000010. S is 1 because there is exactly
            // one start line.
            string s = string.Format("S{0,7:D}G{1,7:D}D{2,7:D}P{3,7:D}" +
                                     "                                        T{4,7:D}",
                                    1, globalCount - 1, directoryCount - 1, parameterCount - 1, 1);
            // The terminate record is stored as the last parameter line, so Write emits it at the
            // end of the file.
            parameterData.Add(s);
        }
        internal void AddGlobalSection()
        {
            // The same timestamp is used for field 18 and as the fallback for field 25.
            DateTime dtn = DateTime.Now;
            IgsGlobal[] glob = new IgsGlobal[]
                {
                    new IgsGlobal(PType_.String, ",",','),         //   1 User Defined Field Delimiter
                    new IgsGlobal(PType_.String, ";",','),         //   2 User Defined Record Delimiter
                    new IgsGlobal(PType_.String, partName, ','),   //   3 Sender Product Identification
 
                    new IgsGlobal(PType_.String, partName, ','),   //   4 File Name (Full Path optional)
                    new IgsGlobal(PType_.String, swDocVersion, ','),   //   5 System Identification VersionInformation CSV
 
                    new IgsGlobal(PType_.String, "IGES 5.3-Subset", ','), //   6 IGES Version
                    new IgsGlobal(PType_.Integer, 32, ','),         //   7 Integer Representation
                    new IgsGlobal(PType_.Integer, 308, ','),         //   8 Single Precision Exponent
                    new IgsGlobal(PType_.Integer, 15, ','),         //   9 Real Number Format
                    new IgsGlobal(PType_.Integer, 308, ','),        //  10 Double Precision Exponent
                    new IgsGlobal(PType_.Integer, 15, ','),         //  11 Number of significant digits  for double precision
 
                    new IgsGlobal(PType_.String, partName, ','),   //  12 Product Identification
                    
                    new IgsGlobal(PType_.Real, 1.0, ','),          //  13 Model Space Scale
                    new IgsGlobal(PType_.Integer, igsUnitFlag, ','),         //  14 Units Flag
                    new IgsGlobal(PType_.String, igsUnitName, ','),   //  15 Units Name

                    new IgsGlobal(PType_.Integer, 1, ','),         //  16 Maximum Number of Line Widig
                                                                    //     Gradations
                    new IgsGlobal(PType_.Real, 0.125, ','),        //  17 Max Width of line with maximum
                                                                   //     Number of graduations                                                                   
                        //Data/Time of export
                    new IgsGlobal(PType_.String, dtn.ToString("yyyyMMdd.HHmmss"), ','), //  18 Date and time of model generation

                    new IgsGlobal(PType_.Real, 0.00001, ','),       //  19 Minimum resolution
                    new IgsGlobal(PType_.Real, 1000, ','),          //  20 Max coordinate value for model space
                    new IgsGlobal(PType_.String, swDoc.GetTitle(), ','),  //  21 Creator Name
                    new IgsGlobal(PType_.String, " ", ','),          //  22 Author Nmame
                    new IgsGlobal(PType_.Integer, 11, ','),         //  23 Author's Organization
                    new IgsGlobal(PType_.Integer, 0, ','),          //  24 IGES Version Flag
                    
                    default(IgsGlobal),                              //  25 Date and Time Structure was Defined
                    new IgsGlobal(PType_.String, " ", ';')           //  26 Application protocol
                };

            DateTime swModDate;

            // Field 25 takes the document's creation date from its summary info. When that text
            // does not parse, the export time is used.
            if (!DateTime.TryParse(swDoc.get_SummaryInfo((int)swSummInfoField_e.swSumInfoCreateDate), out swModDate))
            {
                swModDate = dtn;
            }

            // Index 24 is field 25, left as default above and filled in here.
            glob[24] = new IgsGlobal(PType_.String, swModDate.ToString("yyyyMMdd.HHmmss"), ',');


            PType_ ptype;
            // cycle through each line and formatt to be 72 characters long
            string line;
            // This is the single start section line. It is stored in globalData so it is written
            // first, and it does not move globalCount.
            line = "PWRPK IGES Export";

            line = line.PadRight(72);
            line = line + String.Format("S{0,7:D}", 1);
            // ----this adds the line to the GlobalData
            globalData.Add(line);

            line = "";
            int line_pos = 0;
            String temp; // String to be placed onto line
            foreach (IgsGlobal item in glob)
            {
                ptype = item.partype;
                temp = item.ToString();
                // If Length of Item (temp) will fit on the line 
                // just add item (tem1) to the line (line)
                if (line_pos + temp.Length <= 72)
                {
                    line = line + temp;
                    line_pos = line_pos + temp.Length;
                    if (line_pos == 72)
                    {
                        AddHeaderLine(line);
                        line_pos = 0;
                        line = "";
                    }
                }
                else
                {
                    // Item String Value Won't Fit on the line without Severing  
                    // For Integers and Reals we need to drop to the next line
                    // For Only  pushdown to the next line
                    if (ptype == PType_.Integer | ptype == PType_.Real)
                    {
                        AddHeaderLine(line);
                        line = temp;
                        line_pos = line.Length;
                    }
                    else
                    {
                        // We are Dealing with a String Type that needs to be severed
                        // From The Item - this is done by
                        // first create the tem string and remove each section of variable
                        // Step one - If item comma (prelgth) length will not fit on the current
                        //            line add a link to the the string portion and sever it
                        // Step two - Nneed to know the maximum length that will fit on the current
                        //            line - this is lgth
                        // Step three - Add Lgth substring to line string 
                        //            then subtract lgth from 

                        for (int i = 0; i < temp.Length;)
                        {
                            // Step Zero - Check to see if prelgth of item will fit on the line 
                            if (line_pos + item.prelgth() > 72)
                            { AddHeaderLine(line); line_pos = 0; line = ""; }

                            // Step one - Find the Maximum length that will fit on the current line
                            int lgth = Math.Min(72 - line_pos, temp.Length - i);
                            // Step two - Add the Substring to the end of the line
                            line = line + temp.Substring(i, lgth);
                            i = i + lgth;
                            line_pos = line_pos + lgth;

                            // -- If you have reached the end of the item and still have space on the 
                            // line go to the next item
                            if (i == temp.Length && line_pos < 72) { break; }
                            // 3. We will be in here if we have exceeded the max length of the 
                            // string item (or if we break out of the for loop)
                            // Add the link adn push to the next line
                            // The Length of a line is 72 +1 for line count
                            AddHeaderLine(line);
                            // At this point we have exceeded the maximum length of the line and need to 
                            // template the line for
                            // link section of chracters linearlink = X.?. where X is the total length of the
                            // entity (link + text) and Y is the number of spaces on next line that contain text
                            // reset line position to start of new line
                            line_pos = 0;
                            // reset line data to blank
                            line = "";
                            // 5. Increase i by lgth - completes iteration
                        }
                    }
                }
            }

            // This writes out the last partial line. Without it, the final fields and the ';'
            // would be lost.
            if (line_pos > 0) { AddHeaderLine(line); }
        }
        private void AddHeaderLine(string shdr)
        {
            // force string to be padded with spaces to 72 characters
            shdr = shdr.PadRight(72);
            // construction of second part of line with 8 cahracters length
            // this part is common across all parts  of the 
            // IGES file and contain what type (start, gloabl, dir or para)
            // of section and section sequence number
            shdr = shdr + String.Format("G{0,7:D}", globalCount);
            // String add
            globalData.Add(shdr);
            globalCount++;
        }
        internal void Write(string FileName)
        {
            IFrame myframe = (IFrame)swApplication.Frame();
            myframe.SetStatusBarText("Starting IGES-CAM Export....\n");
            try
            {
                // The file is written as ASCII and overwrites any existing file. Global lines come
                // first because the start line is stored in that list, then directory lines, then
                // parameter lines, which end with the terminate record.
                using (StreamWriter sw = new StreamWriter(FileName, false, Encoding.ASCII))
                {
                    foreach (string item in globalData)
                    {
                        sw.WriteLine(item);
                    }

                    foreach (string item in directoryData)
                    {
                        sw.WriteLine(item);
                    }

                    foreach (string item in parameterData)
                    {
                        sw.WriteLine(item);
                    }

                }

                myframe.SetStatusBarText(string.Format("---IGS-Sketch File Successfully Created!---{0}-\n",
                    Path.GetFileNameWithoutExtension(FileName)));

            }
            catch
            {
                errorFlag = true;
                errorList.Add(
                    string.Format("----Error---IGS Sketch Export file Not Created!----{0}-\n",
                    Path.GetFileNameWithoutExtension(FileName))
                    );

                myframe.SetStatusBarText("----Error---IGS Sketch Export file Not Created!----\n");
                throw new Exception(string.Format("---Error---IGS-Sketch File Not Created!---{0}-\n",
                    Path.GetFileNameWithoutExtension(FileName)));
            }
        }
        /// <summary>
        /// This returns the same records in the same order as Write, without touching the disk.
        /// </summary>
        internal List<string> Output()
        {
            List<string> stringContainer = new List<string>();

            foreach (string item in globalData)
            {
                stringContainer.Add(item);
            }

            foreach (string item in directoryData)
            {
                stringContainer.Add(item);
            }

            foreach (string item in parameterData)
            {
                stringContainer.Add(item);
            }

            return stringContainer;
        }
        #endregion file specific methods

        #region utility functions
        private void setUnitInfo(int unitsCode)
        {
            switch (unitsCode)
            {
                case (int)swUnitSystem_e.swUnitSystem_MMGS:
                    {
                        // The API gives lengths in metres, so a factor of 1000 gives millimetres.
                        // IGES unit flag 2 means millimetres and flag 1 means inches.
                        UnitScaleFactor = 1000.0;
                        igsUnitFlag = 2;
                        igsUnitName = "MM";
                        break;
                    }

                case (int)swUnitSystem_e.swUnitSystem_IPS:
                    {
                        UnitScaleFactor = 1.0 / 0.0254;
                        igsUnitFlag = 1;
                        igsUnitName = "IN";
                        break;
                    }
                // MKS is exported in millimetres as well, not metres.
                case (int)swUnitSystem_e.swUnitSystem_MKS:
                    {
                        UnitScaleFactor = 1000.0;
                        igsUnitFlag = 2;
                        igsUnitName = "MM";
                        break;
                    }
                // For a custom unit system, the document's length unit decides. Inch gives inches;
                // metre and every other length unit give millimetres.
                case (int)swUnitSystem_e.swUnitSystem_Custom:
                    {
                        switch (swDoc.LengthUnit)
                        {
                            case (int)swLengthUnit_e.swMM:
                            case (int)swLengthUnit_e.swCM:
                            default:
                                {
                                    UnitScaleFactor = 1000.0;
                                    igsUnitFlag = 2;
                                    igsUnitName = "MM";
                                    break;
                                }
                            case (int)swLengthUnit_e.swMETER:
                                {
                                    UnitScaleFactor = 1000.0;
                                    igsUnitFlag = 2;
                                    igsUnitName = "MM";
                                    break;
                                }
                            case (int)swLengthUnit_e.swINCHES:
                                {
                                    UnitScaleFactor = 1.0 / 0.0254;
                                    igsUnitFlag = 1;
                                    igsUnitName = "IN";
                                    break;
                                }
                        }
                        break;
                    }

                default:
                    {
                        UnitScaleFactor = 1000.0;
                        igsUnitFlag = 2;
                        igsUnitName = "MM";
                        break;
                    }
            }
        }
        #endregion
    }
}
