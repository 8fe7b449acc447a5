/*
 * Builds an IGES text file from the SolidWorks sketches whose feature names carry the EDM or CAM
 * export marker, turning their points, lines, arcs and ellipses into fixed-width 80-column
 * records. The constructor picks a unit scale from the document's unit settings, and then
 * CreateIgsData runs the whole build. That build finds the marked sketches and gives them level
 * and color numbers. It then emits layer entries, each sketch's geometry with a shared sketch
 * transform and, where it applies, an associativity entry, and finally the start, global and
 * terminate records. Every emitter appends to the shared record lists and advances the three
 * shared sequence counters, so records must be produced strictly in order. Write later streams the
 * finished lists to disk, while problems found along the way go to the error list and
 * ExportErrorFlag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.IO;

namespace PelroVan.Addin.swPwrPak.netIgs
{
  /// <summary>
  /// Instances are single-use: all output is built inside the constructor, which throws when no
  /// marked sketch exists, so a caller only ever holds a finished document to pass to Write.
  /// </summary>
  public class IgsDocument
  {
    #region Class Objects
    /// <summary>
    /// Tags stored in each cSKData's ExportType; the only place they are told apart is
    /// AddAllEntities, where the CAM tag lets construction geometry through.
    /// </summary>
    private const int IgesEdmExportType = 1568;
    private const int IgesCamExportType = 1569;
    /// <summary>
    /// Sketch point type accepted by AddAllEntities; points of any other type are not exported.
    /// </summary>
    private const int PlainSketchPointType = 1;

    private SolidWorks.Interop.sldworks.ISldWorks swApplication;
    /// <summary>
    /// Handed only to IgsEllipse.
    /// </summary>
    private SolidWorks.Interop.sldworks.IMathUtility swMath;
    private SolidWorks.Interop.sldworks.IModelDoc2  swDoc;
    
    /// <summary>
    /// Output records in the order Write emits them: arlhdr holds the start line then the global
    /// lines, arlde the directory lines, and arlpe the parameter lines followed by the terminate
    /// line. arlsk holds one cSKData per exported sketch and arlee the error text; the constructor
    /// arguments are only initial capacities.
    /// </summary>
    internal ArrayList
      arlhdr = new ArrayList(5),
      arlde  = new ArrayList(200),
      arlpe  = new ArrayList(400),
      arlter = new ArrayList(5),
      arlsk = new ArrayList(100),
      arlee = new ArrayList(20);
    
    private string
      PartName;
    
    /// <summary>
    /// Next sequence number for the G, D and P records; each starts at 1 and is bumped after every
    /// record is added, so a counter minus one is the count written so far, which
    /// AddTerminateSection relies on.
    /// </summary>
    private int
      ihdrseq,
      ideseq,
      ipeseq;
    
    /// <summary>
    /// Multiplies SolidWorks model lengths, which are in metres, into file units: 0.5 m becomes 500
    /// in millimetres, and 0.0254 m becomes 1 in inches.
    /// </summary>
    private double
      UnitScaleFactor;
    
    private bool
      ErrorFlag;
    
    /// <summary>
    /// Written into the global section together with igsUnitName: 2 goes with "MM", 1 with "IN".
    /// </summary>
    private int
      igsUnitFlag;
    
    private string
      igsUnitName;
    
    /// <summary>
    /// First string from GetBuildNumbers, written as the fifth value of the global section.
    /// </summary>
    private string
      swDocVersion;
    #endregion

    #region Constructors
    /// <summary>
    /// Does all the work of the export; on return the records are complete, and an exception from
    /// CreateIgsData passes to the caller after the thread culture is put back.
    /// </summary>
    public IgsDocument(SolidWorks.Interop.sldworks.ISldWorks swApp, IModelDoc2 swModel, string Part)
    {
      // get copies of SolidWorks Application, Part document, and PartName.
      swApplication = swApp;
      swDoc = swModel;
      swMath = swApplication.IGetMathUtility();
      PartName = Part;
      ihdrseq = 1;
      ideseq  = 1;
      ipeseq  = 1;
      ErrorFlag = false;
      // This sets the culture of the calling thread while the sections are built, so every
      // double.ToString uses '.' rather than ',' as the decimal separator. The caller's culture is
      // restored afterwards.
      CultureInfo cul = CultureInfo.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; // '.'  should always be the decimal separator in iges file
      swApplication.GetBuildNumbers(out string swVersion, out string swRevNum);
      // SolidWorks returns the version and revision number as separate strings
      swDocVersion = swVersion;
      
      // get active document units and scale factor for IGS entities and global section data
      
      int fileUnitSetting = swDoc.Extension.GetUserPreferenceInteger(
        (int)swUserPreferenceIntegerValue_e.swUnitSystem,
        (int)swUserPreferenceOption_e.swDetailingNoOptionSpecified);

      // The unit system picks the scale, the unit flag and the unit name together; MKS is written
      // in millimetres, not metres, and any unit system not listed also falls back to millimetres.
      switch (fileUnitSetting)
      {
        case ((int)swUnitSystem_e.swUnitSystem_MMGS):
          UnitScaleFactor = 1000.0;
          igsUnitFlag = 2;
          igsUnitName = "MM";
          break;
        case ((int)swUnitSystem_e.swUnitSystem_IPS):
          UnitScaleFactor = (1 / 0.0254000);
          igsUnitFlag = 1;
          igsUnitName = "IN";
          break;
        case ((int)swUnitSystem_e.swUnitSystem_MKS):
          UnitScaleFactor = 1000.0;
          igsUnitFlag = 2;
          igsUnitName = "MM";
          break;
        // A custom unit system in inches gives inches; metres and every other length unit give
        // millimetres.
        case ((int)swUnitSystem_e.swUnitSystem_Custom):
          switch (swDoc.LengthUnit)
          {
            case ((int)swLengthUnit_e.swMM):
            default:
              UnitScaleFactor = 1000.0;
              igsUnitFlag = 2;
              igsUnitName = "MM";
              break;
            case ((int)swLengthUnit_e.swMETER):
              UnitScaleFactor = 1000.0;
              igsUnitFlag = 2;
              igsUnitName = "MM";
              break;
            case ((int)swLengthUnit_e.swINCHES):
              UnitScaleFactor = (1 / 0.0254000);
              igsUnitFlag = 1;
              igsUnitName = "IN";
              break;
          }
          break;
        default:
          UnitScaleFactor = 1000.0;
          igsUnitFlag = 2;
          igsUnitName = "MM";
          break;
      }
      // CreateIgsData runs inside try/finally so the invariant culture never outlives the build,
      // even when it throws for a part with no marked sketches.
      try
      {
        CreateIgsData();
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = cul;
      }
    }
    #endregion
    
    #region Accessors
    /// <summary>
    /// Set by CreateIgsData, AddSplineEntity, AddBlockEntity and Write when something was skipped
    /// or failed; callers can also set or clear it.
    /// </summary>
    public bool ExportErrorFlag
    {
      get{return ErrorFlag;}
      set{ErrorFlag = value;}
    }
    #endregion

    #region Methods For IGS Export
    
    /// <summary>
    /// Order matters: layer entries go in before any geometry, and the terminate line must come
    /// last because it records the final values of all three counters. When no sketch is marked it
    /// throws, which makes the constructor fail.
    /// </summary>
    private void CreateIgsData()
    {
      // The heading is always the first entry, so GetErrorMessages never returns empty text, even
      // when no error occurred.
      arlee.Add("Export Errors Encountered:");
      TraverseEDMFeatures(); // find and process in-scope sketches and operation types
      if (arlsk.Count > 0) // if we have sketches to export, then
      {
        AssignLevelNumbers();  // assign igs level numbers {10,12,14,...} to each operation type
        AddAllLayers();        // export all layer data
        AddAllEntities();      // export all sketch data
        AddGlobalSection();    // create global data section
        AddTerminateSection(); // create terminate section
      }
      else
      {
        ErrorFlag = true;
        arlee.Add(String.Format("No Sketches Marked For Export in {0}!", PartName));
        throw new Exception(String.Format("No Sketches Marked For Export in {0}!", PartName));
      }
    }

    /// <summary>
    /// Joins the error list one entry per line; spline and block messages already end in a newline,
    /// so each of them is followed by a blank line.
    /// </summary>
    internal string GetErrorMessages()
    {
      StringBuilder sb = new StringBuilder();
      foreach (string e in arlee)
      {
        sb.AppendLine(e);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Walks every feature of the part in tree order and keeps the sketches whose name contains an
    /// export marker; a name containing both markers adds the sketch twice, once per export type.
    /// The owning feature's name becomes the operation name, or an empty string for a sketch with
    /// no owner, and AssignLevelNumbers later groups all such ownerless sketches together.
    /// </summary>
    private void TraverseEDMFeatures()
    {
      for (SolidWorks.Interop.sldworks.IFeature swFeat = swDoc.IFirstFeature(); swFeat != null; swFeat = swFeat.IGetNextFeature())
      {
        if (swFeat.GetSpecificFeature2() is SolidWorks.Interop.sldworks.ISketch)
        {
          ISketch edmSK = (ISketch)swFeat.GetSpecificFeature2();
          String strOpName;
          if (swFeat.Name.Contains(PwrPk.EDMExportMarker))
          {
            if (swFeat.GetOwnerFeature() != null) // PwrPk doesn't have an owner name. avoid exception
            strOpName = swFeat.GetOwnerFeature().Name;
            else 
              strOpName = "";
            cSKData EDMData = new cSKData(swFeat.Name,
                              edmSK,
                              IgesEdmExportType,
                              PartName,
                              strOpName,
                              1000.0);
            arlsk.Add(EDMData);
          }

          if (swFeat.Name.Contains(PwrPk.CAMExportMarker))
          {
            if (swFeat.GetOwnerFeature() != null) // PwrPk doesn't have an owner name. avoid exception
              strOpName = swFeat.GetOwnerFeature().Name;
            else
              strOpName = "";
            cSKData CAMData = new cSKData(swFeat.Name,
                              edmSK,
                              IgesCamExportType,
                              PartName,
                              strOpName,
                              1000.0);
            arlsk.Add(CAMData);
          }
        }
      }
    }

    // this method assigns a set of Igs level Numbers for the export data
    // the operation names determine the level number
    // edm and cam strategies are offset by 2 layers. i.e. for an operation, edm layer is 12, cam layer might be 14
    // this method could be modified to use other colors, for now, only one color is used for edm toolpaths and another for CAM
    private void AssignLevelNumbers()
    {
      // Worked example: sketches A and B owned by Op1 and C owned by Op2, in that order. A gets
      // level 10 and color 2, the inner scan gives B level 12 and color 4, igsLevel moves to 20,
      // and C gets level 20 and color 2. Each further sketch of the same operation adds 2 more
      // (14, 16, ...).
      int igsLevel     = 10;
      int igsLevelStep = 10;
      int igsLevel3d;
      int iColor       = 2;
      foreach (cSKData skdat in arlsk)
      {
        // LevelNumber 0 means unassigned; sketches already claimed by an earlier operation's inner
        // scan are skipped here.
        if (skdat.LevelNumber == 0) // skdat.LevelNum indicates we have processed this sketch to this op
        {
          skdat.LevelNumber = igsLevel;
          skdat.ColorNumber = iColor;
          igsLevel3d = igsLevel;
          //specify layers for each operation. search for same op to enable parallel export for stereo igl and cam igs
          foreach (cSKData s in arlsk)
          {
            // skdat itself no longer has level 0, so the scan picks only the other unassigned
            // sketches with the same operation name, compared case-sensitively under the invariant
            // culture.
            if (s.LevelNumber == 0 && String.Compare(skdat.OperationName, s.OperationName) == 0)
            {
              igsLevel3d += 2;
              s.LevelNumber = igsLevel3d;
              s.ColorNumber = iColor + 2;
            }
          }
          igsLevel += igsLevelStep;
        }
      }
    }

    /// <summary>
    /// One level-definition entry per exported sketch, all written before any geometry.
    /// </summary>
    private void AddAllLayers()
    {
      foreach (cSKData skd in arlsk)
      {
        AddLayer(skd.LevelNumber, skd.LevelName);
      }
      return;
    }

    /// <summary>
    /// For each sketch in arlsk order: a sketch with block instances is reported and skipped.
    /// Otherwise plain points are written, then a spline warning, then lines, arcs and ellipses,
    /// and finally the associativity entry listing the sketch's 2D entities. A 2D sketch's
    /// transform is written by whichever emitter runs first for that sketch.
    /// </summary>
    private void AddAllEntities()
    {
      object[] skPnts,  skSegs;
      int ispline, icount;
      bool bConstruction;
      icount = 0;
      foreach (cSKData skd in arlsk)
      {
        if (skd.Sketch != null)
        {
          int sblockcnt = skd.Sketch.GetSketchBlockInstanceCount();
          // continue jumps past AddAssEntity, so a sketch with blocks gets no geometry and no
          // associativity entry.
          if (sblockcnt > 0)
          {
            AddBlockEntity(skd, sblockcnt);
            continue;
          }
          skPnts = (object[])skd.Sketch.GetSketchPoints2();
          if (skPnts != null)
          {
            foreach (ISketchPoint swSk in skPnts)
            {
              if (swSk.Type == PlainSketchPointType)
              {
                AddPointEntity(skd, swSk);
              }
            }
          }
          // Splines are not converted: the count only produces an error message, and spline
          // segments fall through the switch below without being written.
          ispline = skd.Sketch.GetSplineCount(ref icount);
          if (ispline > 0)
          {
            skd.SplineCount = ispline;
            AddSplineEntity(skd);
          }
          // CAM sketches export construction geometry too; EDM sketches export only real geometry.
          bConstruction = skd.ExportType == IgesCamExportType ? true : false;
          // A sketch of points alone has no segment array; it still gets its associativity entry.
          skSegs = (object[])skd.Sketch.GetSketchSegments() ?? new object[0];
          foreach (ISketchSegment swSk in skSegs)
          {
            // Non-construction segments always pass; construction segments pass only when
            // bConstruction is true. Segment types other than line, arc, ellipse and spline are
            // ignored without a message.
            if (!swSk.ConstructionGeometry || swSk.ConstructionGeometry & bConstruction)
            {
              switch (swSk.GetType())
              {
                case ((int)swSketchSegments_e.swSketchSPLINE):
                  break;
                case ((int)swSketchSegments_e.swSketchLINE):
                  AddLineEntity(skd, swSk, swSk.ConstructionGeometry);
                  break;
                case ((int)swSketchSegments_e.swSketchARC):
                  AddArcEntity(skd, swSk, swSk.ConstructionGeometry);
                  break;
                case ((int)swSketchSegments_e.swSketchELLIPSE):
                  AddEllipseEntity(skd, swSk, swSk.ConstructionGeometry);
                  break;
              }
            }
          } // for all valid sketch entities
        }
        // add the assembly directory entry to the end of the de section... 
        AddAssEntity(skd);
      } // foreach skSk
      return;
    }
    
    // methods for adding IGS entities    //

    private void AddLayer(int ilevel, string sleveltxt) // this function creates entries for Entities (layers) fields
    {                                                   // the output string positioning is very important :)
      // Every entity takes two directory lines and one or more parameter lines. The first D line
      // points at the P line about to be written, and the P lines point back at that first D line.
      // Entities therefore start on odd D numbers: 1, 3, 5 and so on.
      int iigetyp = 406;
      int iiggform = 3;
      int iigstat = 1;
      
      string strout1 = String.
        Format("{0,8:D}{1,8:D}       0       1{2,8:D}                       000000000D{3,7:D}", iigetyp, ipeseq, ilevel, ideseq);
      arlde.Add(strout1);

      // The name is cut to 41 characters. With its bracketed level it is written as one Hollerith
      // string whose count must equal the text length, e.g. "9HOP10 [10]".
      sleveltxt = sleveltxt.Substring(0, Math.Min(sleveltxt.Length, 41)) + String.Format(" [{0:D}]", ilevel);
      // With the 41-character cut the record fits in 64 columns (with a two-digit level: 8 + 3 +
      // 46 + 1 = 58), which keeps it to the single parameter line that the second directory line
      // declares.
      string strout2 = String.
        Format("{0,3:D},2,0,{1:D}H{2};", iigetyp, sleveltxt.Length, sleveltxt);
      // Every parameter line is 64 data columns, then the 8-column back-pointer to the entity's
      // first D line, the letter P and a 7-digit sequence number, 80 characters in all.
      strout2 = strout2.PadRight(64);
      strout2 += String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq++;
      ideseq++;

      // iigstat fills both the parameter line count, fixed at 1, and the last field of the line.
      strout1 = String.
        Format("{0,8:D}       0       1{1,8:D}{2,8:D}                        {3,8:D}D{4,7:D}", iigetyp, iigstat, iiggform, iigstat, ideseq);
      arlde.Add(strout1);
      ideseq++;
      return;
    }
    /// <summary>
    /// Writes the entity that groups one 2D sketch. Its parameters are the member count, the D
    /// number of the sketch transform and then every D number gathered in arlskde, wrapped across
    /// parameter lines the same way the geometry emitters wrap theirs.
    /// </summary>
    private void AddAssEntity(cSKData cssSK)
    {
      int k, m, com;
      if (cssSK.Is3D)
        return;

      int iigstype = 402;
      int iiggform = 16;
      int iigstat = 1;

      string strout1 = String.
        Format("{0,8:D}{1,8:D}       0       1{2,8:D}                       000000000D{3,7:D}", iigstype, ipeseq, cssSK.LevelNumber, ideseq);
      arlde.Add(strout1);
      string strout2 = String.
        Format("{0,3:D},{1:D},{2:D},{3:D},", iigstype, 1, cssSK.arlskde.Count, cssSK.TransformDE);
      // m is the running width of the current parameter line: when the next number would pass 64,
      // the line is flushed and the number starts a new one, and com counts the lines for the
      // second D line. Example: "402,1,3,5," followed by "7,", "9," and "11," reaches only 17
      // columns, giving the single line "402,1,3,5,7,9,11;" with com = 1.
      m = strout2.Length;
      com = 0;
      foreach (int val in cssSK.arlskde)
      {
        k = val;
        strout1 = String.
          Format("{0:D},", k.ToString());
        m = m + strout1.Length;
        if (m > 64)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strout1.Length;
        }
        strout2 = strout2 + strout1;
      }
      // The trailing comma of the last value becomes the record terminator; with no members, the
      // record ends right after the transform pointer.
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;

      ideseq = ideseq + 1;
      strout1 = String.
        Format("{0,8:D}       0       0{1,8:D}{2,8:D}                2DSKETCH{3,8:D}D{4,7:D}", iigstype, com, iiggform, iigstat, ideseq);
      arlde.Add(strout1);
      ideseq = ideseq + 1;
      return;
    }
    private void AddPointEntity(cSKData cssSK, ISketchPoint swSK)
    {
      int iigstype = 116;

      string str1, strout2, strn;
      int m, com, iform = 0;
      double k;

      // The first entity of a 2D sketch writes the shared transform, so the transform precedes
      // this entity and TransformDE is set for the directory line below. This check asks the
      // sketch itself, while the other emitters use cssSK.Is3D.
      if (!cssSK.Sketch.Is3D() && !cssSK.IsTransformSent)
        AddTransformMatrix(cssSK);

      IgsPoint swSKPoint = new IgsPoint(swSK);

      str1 = String.
        Format("{0,8:D}{1,8:D}       0       1{2,8:D}        {3,8:D}       000200000D{4,7:D}", iigstype, ipeseq, cssSK.LevelNumber, cssSK.TransformDE, ideseq);
      arlde.Add(str1);
      // Records this entity's first D number for the sketch's associativity entry; unlike the
      // segment emitters, it also does so for 3D sketches.
      cssSK.arlskde.Add(ideseq);

      strout2 = String.
          Format("{0,3:D},", iigstype);
      m = strout2.Length;

      com = 0;
      foreach (double val in swSKPoint.Pts)
      {
        // Integral values get a trailing point so they read as reals: 0.5 m in millimetres becomes
        // 500 and is written "500.,", while 12.5 stays "12.5,".
        k = val * UnitScaleFactor;

        if (k == Math.Truncate(k))
          strn = String.
            Format("{0:D}.,", k.ToString());
        else
          strn = String.
            Format("{0:D},", k.ToString());
        m = m + strn.Length;
        // m already includes the new token, so the line is flushed before it would exceed 64
        // columns, and the token then opens the next line.
        if (m > 64)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      
      ideseq = ideseq + 1;

      str1 = String.
        Format("{0,8:D}       0{1,8:D}{2,8:D}       0                        {3,8:D}D{4,7:D}", iigstype, cssSK.ColorNumber, com, iform, ideseq);

      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;
    }

    private void AddLineEntity(cSKData cssSK, ISketchSegment swSK, bool Construction)
    {
      int iigstype = 110;
      string str1, strout2, strn;
      int m, com, iform = 0, istatus;
      double k;

      // Construction segments, which reach here only for CAM sketches, get 4 in the line font
      // field instead of 0.
      istatus = Construction ? 4 : 0;

      if (!cssSK.Is3D)
      {
        if (!cssSK.IsTransformSent)
          AddTransformMatrix(cssSK);
      }

      IgsLine swSKLine = new IgsLine(swSK);

      str1 = String.
        Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}", iigstype, ipeseq, istatus, cssSK.LevelNumber, cssSK.TransformDE, ideseq);
      arlde.Add(str1);
      if (!cssSK.Is3D)
      {
        cssSK.arlskde.Add(ideseq);
      }
      strout2 = String.Format("{0,3:D},", iigstype);
      m = strout2.Length;
      com = 0;
      foreach (double val in swSKLine.LinePts)
      {
        k = val * UnitScaleFactor;

        if (k == Math.Truncate(k))
          strn = String.
            Format("{0:D}.,", k.ToString());
        else
          strn = String.
            Format("{0:D},", k.ToString());
        m = m + strn.Length;
        // Lines, arcs and ellipses wrap once the running width passes 62, not 64.
        if (m > 62)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      ideseq = ideseq + 1;

      str1 = String.
        Format("{0,8:D}       0{1,8:D}{2,8:D}       0                        {3,8:D}D{4,7:D}", iigstype, cssSK.ColorNumber, com, iform, ideseq);

      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;
    }

    /// <summary>
    /// Nothing is written to the file; the spline count is reported and the error flag is set.
    /// </summary>
    private void AddSplineEntity(cSKData cssSK)
    {
      string em = String.Format("Spline(s) in {0} {1}: {2:d}\n", cssSK.OperationName, cssSK.FeatureName, cssSK.SplineCount);
      arlee.Add(em);
      ErrorFlag = true;
      return;
    }

    /// <summary>
    /// Records the block count as an error and sets the flag; the sketch's geometry is skipped by
    /// the caller.
    /// </summary>
    private void AddBlockEntity(cSKData cssSK, int Count)
    {
      string em = String.Format("Block(s) in {0} {1}: {2:d}\n", cssSK.OperationName, cssSK.FeatureName, Count);
      arlee.Add(em);
      ErrorFlag = true;
      return;
    }

    /// <summary>
    /// Same record layout as AddLineEntity, with type 100 and the values from IgsArc.AllPts scaled
    /// by UnitScaleFactor.
    /// </summary>
    private void AddArcEntity(cSKData cssSK, ISketchSegment swSK, bool Construction)
    {
      int iigstype = 100;
      string str1, strout2, strn;
      int m, com, iform = 0, istatus;
      double k;

      istatus = Construction ? 4 : 0;

      if (!cssSK.Is3D)
      {
        if (!cssSK.IsTransformSent)
          AddTransformMatrix(cssSK);
      }

      IgsArc swSKArc = new IgsArc(swSK);

      str1 = String.
        Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}", iigstype, ipeseq, istatus, cssSK.LevelNumber, cssSK.TransformDE, ideseq);
      arlde.Add(str1);
      if (!cssSK.Is3D)
      {
        cssSK.arlskde.Add(ideseq);
      }

      strout2 = String.
          Format("{0,3:D},", iigstype);
      m = strout2.Length;

      com = 0;
      foreach (double val in swSKArc.AllPts)
      {
        k = val * UnitScaleFactor;
        if (k == Math.Truncate(k))
          strn = String.
            Format("{0:D}.,", k.ToString());
        else
          strn = String.
            Format("{0:D},", k.ToString());
        m = m + strn.Length;
        if (m > 62)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      ideseq = ideseq + 1;

      str1 = String.
        Format("{0,8:D}       0{1,8:D}{2,8:D}       0                        {3,8:D}D{4,7:D}", iigstype, cssSK.ColorNumber, com, iform, ideseq);

      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;

    }

    private void AddEllipseEntity(cSKData cssSK, ISketchSegment swSK, bool Construction)
    {
      // make sure ALL ellipse calls specify the sketch transform explicitly. 
      int iigstype = 104;
      string str1, strout2, strn;
      int m, com, istatus, iexpanded = 1, ifont = 0;
      double k;

      istatus = Construction ? 4 : 0;

      if (!cssSK.Is3D)
      {
        if (!cssSK.IsTransformSent)
        AddTransformMatrix(cssSK);
      }

      // The unit factor and the math utility go to IgsEllipse, so the values below are written
      // without UnitScaleFactor being applied here.
      IgsEllipse swSKEllipse = new IgsEllipse(swSK, UnitScaleFactor, swMath);

      // This extra transform belongs to the ellipse alone and leaves TransformDE unchanged. It
      // takes two D lines, so ideseq - 2 below is its first D number: if it occupies D7 and D8,
      // the ellipse starts at D9 and points at 7.
      AddTransformMatrix(swSKEllipse.TransformMatrix);
          
      str1 = String.
        Format("{0,8:D}{1,8:D}       0{2,8:D}{3,8:D}        {4,8:D}       000200000D{5,7:D}", iigstype, ipeseq, istatus, cssSK.LevelNumber, ideseq - 2, ideseq);
      arlde.Add(str1);
      if (!cssSK.Is3D)
      {
        cssSK.arlskde.Add(ideseq);
      }

      strout2 = String.
          Format("{0,3:D},", iigstype);
      m = strout2.Length;

      com = 0;
      foreach (double val in swSKEllipse.AllParameterData)
      {
        k = val;
        if (k == Math.Truncate(val))
          strn = String.
            Format("{0:D}.,", k.ToString());
        else
          strn = String.
            Format("{0:D},", k.ToString());
        m = m + strn.Length;
        if (m > 62)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      ideseq = ideseq + 1;

      // The second line carries 1 in the form field, where the other geometry writes 0.
      str1 = String.
        Format("{0,8:D}       0{1,8:D}{2,8:D}{3,8:D}                        {4,8:D}D{5,7:D}", iigstype, cssSK.ColorNumber, com, iexpanded, ifont, ideseq);

      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;
    }

    /// <summary>
    /// Writes the single transform that a 2D sketch's entities share. TransformDE records its first
    /// D line for the entities that follow, and IsTransformSent stops later entities from writing
    /// it again. It is not added to arlskde, so it is never a member of the associativity entry.
    /// </summary>
    private void AddTransformMatrix(cSKData cssSK)
    {
      int iigstype;
      string str1, strout2, strn;
      int m, iform = 0;
      double k;

      iigstype = 124;

      IgsTransform igsTransform = new IgsTransform(cssSK.Transform, UnitScaleFactor);

      str1 = String.
        Format("{0,8:D}{1,8:D}       0       0       0                       000000000D{2,7:D}", iigstype, ipeseq, ideseq);
      arlde.Add(str1);
      cssSK.TransformDE = ideseq;
      cssSK.IsTransformSent = true;
      strout2 = String.
          Format("{0,3:D},", iigstype);
      m = strout2.Length;
      int com = 0;
      foreach (double val in igsTransform.TransformMatrix)
      {
        k = val;

        // Same integral-value rule as the geometry emitters, but values from IgsTransform are
        // written as given; the unit factor went to its constructor instead.
        if (k == Math.Truncate(val))
        {
          strn = String.
            Format("{0:D}.,", k.ToString());
        }
        else
        {
          strn = String.
            Format("{0:D},", k.ToString());
        }
        m = m + strn.Length;
        if (m > 64)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      ideseq = ideseq + 1;

      str1 = String.
        Format("{0,8:D}       0       0{1,8:D}       0                        {2,8:D}D{3,7:D}", iigstype, com, iform, ideseq);
      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;
    }

   /// <summary>
   /// Same record as the other overload, but no sketch data is updated; the ellipse caller finds it
   /// by its position in the D sequence.
   /// </summary>
   private void AddTransformMatrix(IgsTransform cMtrx)
    {
      int iigstype;
      string str1, strout2, strn;
      int m, iform = 0;
      double k;

      iigstype = 124;

      str1 = String.
        Format("{0,8:D}{1,8:D}       0       0       0                       000000000D{2,7:D}", iigstype, ipeseq, ideseq);
      arlde.Add(str1);
      strout2 = String.
          Format("{0,3:D},", iigstype);
      m = strout2.Length;
      int com = 0;
      foreach (double val in cMtrx.TransformMatrix)
      {
        k = val;

        if (k == Math.Truncate(val))
        {
          strn = String.
            Format("{0:D}.,", k.ToString());
        }
        else
        {
          strn = String.
            Format("{0:D},", k.ToString());
        }
        m = m + strn.Length;
        if (m > 64)
        {
          strout2 = strout2.PadRight(64);
          strout2 = strout2 + String.
            Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
          arlpe.Add(strout2);
          ipeseq = ipeseq + 1;
          com = com + 1;
          strout2 = "";
          m = strn.Length;
        }
        strout2 = strout2 + strn;
      }
      strout2 = strout2.Remove(strout2.Length - 1) + ';';
      strout2 = strout2.PadRight(64);
      strout2 = strout2 + String.
        Format("{0,8:D}P{1,7:D}", ideseq, ipeseq);
      arlpe.Add(strout2);
      ipeseq = ipeseq + 1;
      com = com + 1;
      ideseq = ideseq + 1;

      str1 = String.
        Format("{0,8:D}       0       0{1,8:D}       0                        {2,8:D}D{3,7:D}", iigstype, com, iform, ideseq);
      arlde.Add(str1);
      ideseq = ideseq + 1;
      return;
    }

    /// <summary>
    /// The start count is fixed at 1 to match the single S line that AddGlobalSection writes; the
    /// other counts are the counters minus one. Because this line goes into arlpe, Write emits it
    /// after the last parameter line.
    /// </summary>
    internal void AddTerminateSection()
    {
      string strter = String.
        Format("S{0,7:D}G{1,7:D}D{2,7:D}P{3,7:D}                                        T{4,7:D}", 1, ihdrseq - 1, ideseq - 1, ipeseq - 1, 1);
      arlpe.Add(strter);
    }

    internal void AddGlobalSection()
    {
      // global section
      //    Field #  Description                    Example
      //    1        Parameter Delimeter            ,
      //    2        Record Delimeter               ;
      //    3        Product ID from which written  sample file
      //    4        Name of part file              sample file 
      //    5        Version of Preprocessor        5.0
      //    6        Integer bit count              32
      //    7        Maximum power of 10 for single-precision floating point number   38
      //    8        Number of significant digits in the single-precision
      //             floating point number          6
      //    9        Largest useful power of 10 in a double-precision
      //             floating point number          308
      //    10       Number of significant digits in the double-precision
      //             floating point number          15
      //    11       Product ID for receiving system
      //    12       Model space scale: ratio of Model space distance to 
      //             the conceptual (real) distance Different, [1], [2]
      //    13       Units Flag: 1=Inches, 2=Millimeters Different, [2], [1]
      //    14       Units (string): Inches, MM         Different, [2], [1]
      //    15       Line weight: a reference for the number of graphic units in the file 1
      //    16       Longest edge: the longest line weight 0.16
      //    17       Timestamp of IGES file             20010304.080420
      //    18       Smallest allowable length in file de 0.000032
      //    19       Maximum coordinates in the file - can be used to estimate
      //             how large the file is or what "space" it's model occupies 5000.0
      //    20       Author name
      //    21       Author Company
      //    22       IGES Version Number                3
      //    23       Drafting Standard: Default=0       Default=0
      //    24       Timestamp for latest modification  20010411.090411

      DateTime dtm = System.DateTime.Now;
      // Twenty-six values, each paired with the delimiter that follows it; the two placeholders
      // are filled in below so that the last entry can carry ';' to close the section.
      IgsGlobal[] arrglb = {
                                 new IgsGlobal(PType_.String, ",", ','),
                                 new IgsGlobal(PType_.String, ";", ','),
                                 new IgsGlobal(PType_.String, PartName, ','),
                                 new IgsGlobal(PType_.String, PartName, ','),
                                 new IgsGlobal(PType_.String, swDocVersion, ','),
                                 new IgsGlobal(PType_.String, "IGES 5.3-Subset", ','),
                                 new IgsGlobal(PType_.Integer, 32, ','),
                                 new IgsGlobal(PType_.Integer, 308, ','),
                                 new IgsGlobal(PType_.Integer, 15, ','),
                                 new IgsGlobal(PType_.Integer, 308, ','),
                                 new IgsGlobal(PType_.Integer, 15, ','),
                                 new IgsGlobal(PType_.String, PartName, ','),
                                 new IgsGlobal(PType_.Real, 1.0, ','),
                                 new IgsGlobal(PType_.Integer, igsUnitFlag, ','),
                                 new IgsGlobal(PType_.String, igsUnitName, ','),
                                 new IgsGlobal(PType_.Integer, 1, ','),
                                 new IgsGlobal(PType_.Real, 0.125, ','),
                                 new IgsGlobal(PType_.String, dtm.ToString("yyyyMMdd.HHmmss"), ','),
                                 new IgsGlobal(PType_.Real, 0.00001, ','),
                                 new IgsGlobal(PType_.Real, 1000, ','),
                                 new IgsGlobal(PType_.String, swDoc.SummaryInfo[(int)swSummInfoField_e.swSumInfoSavedBy], ','),
                                 new IgsGlobal(PType_.String, " ", ','),
                                 new IgsGlobal(PType_.Integer, 11, ','),
                                 new IgsGlobal(PType_.Integer, 0, ','),
                                 new IgsGlobal(),
                                 new IgsGlobal()
                             };
      DateTime timeresult;
      // The creation date from summary info is used when it parses; otherwise the export time is
      // used.
      if (!DateTime.TryParse(swDoc.SummaryInfo[(int)swSummInfoField_e.swSumInfoCreateDate], out timeresult))
        timeresult = dtm;
      arrglb[24] = new IgsGlobal(PType_.String, timeresult.ToString("yyyyMMdd.HHmmss"), ',');
      arrglb[25] = new IgsGlobal(PType_.String, " ", ';');

      PType_ ptype;
      // The start section is one fixed line, added ahead of all the global lines.
      string slntxt = "PwrPk IGES Export from SolidWorks";
      slntxt = slntxt.PadRight(72);
      slntxt += String.Format("S{0,7:D}", 1);
      this.arlhdr.Add(slntxt);
      slntxt = "";

      string st1;
      int ilgth, icount = 0, iwlgth;
      // Values are packed into 72-column lines: a value that fits is appended, and a line reaching
      // exactly 72 is flushed. A number that does not fit moves whole to a new line, while a
      // string that does not fit is split across lines. Example: at column 60, a 20-character
      // string puts 12 characters on this line and 8 on the next, which stays open at column 8.
      foreach (IgsGlobal g in arrglb)
      {
        ptype = g.partype;
        st1 = g.ToString();
        if (icount + st1.Length <= 72)
        {
          slntxt += st1;
          icount += st1.Length;
          if (icount == 72)
          {
            AddHeaderLine(slntxt);
            icount = 0;
            slntxt = "";
          }
        }
        else if (ptype == PType_.Integer || ptype == PType_.Real)
        {
          AddHeaderLine(slntxt);
          slntxt = st1;
          icount = slntxt.Length;
        }
        else
        {
          ilgth = 0;
          while (ilgth < st1.Length)
          {
            // Flushes first when the length prelgth reports no longer fits after the current text.
            if (icount + g.prelgth() > 72)
            {
              AddHeaderLine(slntxt);
              icount = 0;
              slntxt = "";
            }
            iwlgth = Math.Min(72 - icount, st1.Length - ilgth);
            slntxt += st1.Substring(ilgth, iwlgth);
            ilgth += iwlgth;
            icount += iwlgth;
            // The string is finished and the line still has room, so the line stays open for the
            // next value.
            if (ilgth == st1.Length && icount < 72)
              break;
            AddHeaderLine(slntxt);
            icount = 0;
            slntxt = "";
          }
        }
      }
      // Flushes the last partial line.
      if (icount > 0)
        AddHeaderLine(slntxt);
    }

    /// <summary>
    /// Pads to 72 columns and adds the letter G and the sequence number, giving 80 characters.
    /// </summary>
    private void AddHeaderLine(string shdr)
    {
      shdr = shdr.PadRight(72);
      shdr = shdr + String.
        Format("G{0,7:D}", this.ihdrseq);
      this.arlhdr.Add(shdr);
      this.ihdrseq = this.ihdrseq + 1;
      return;
    }

    /// <summary>
    /// Writes the records the constructor built, in order: start and global lines, then directory
    /// lines, then parameter lines ending with the terminate line. Any existing file is
    /// overwritten.
    /// </summary>
    internal void Write(string FileName)
    {
        SolidWorks.Interop.sldworks.IFrame swFrame = 
                        (SolidWorks.Interop.sldworks.IFrame)swApplication.Frame();
      swFrame.SetStatusBarText("Starting IGES-CAM Export....");
      try
      {
        // ASCII writes one byte per character, so each 80-character record stays 80 bytes;
        // characters outside ASCII come out as '?'.
        using (StreamWriter sw = new StreamWriter(FileName, false, Encoding.ASCII))
        {
          foreach (var l in arlhdr)
              sw.WriteLine(l);
         
          foreach (var l in arlde)
          {
              sw.WriteLine(l);
          }
         
          foreach (var l in arlpe)
          {
              sw.WriteLine(l);
          }
        }
         
        swFrame.SetStatusBarText(String.
          Format("---IGS-Sketch File Successfully Created!---{0}-", Path.GetFileNameWithoutExtension(FileName)));
          
      }
       
      catch
      {
        // Any failure while opening or writing records an error, sets the flag and raises a new
        // exception naming the file.
        ErrorFlag = true;
        this.arlee.Add(String.
          Format("----Error---IGS Sketch Export file Not Created!----{0}-", Path.GetFileNameWithoutExtension(FileName)));
        swFrame.SetStatusBarText(String.
          Format("----Error---IGS Sketch Export file Not Created!----"));
        throw new Exception(String.
          Format("---Error---IGS-Sketch File Not Created!---{0}-", Path.GetFileNameWithoutExtension(FileName)));
      }
    }

    #endregion
  }
}
