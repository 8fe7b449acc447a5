/*
 * Caches facts about SolidWorks documents so that lists of them can be compared, sorted and
 * searched. zalviniaComponentData wraps an assembly component and records its path, short name,
 * referenced configuration, document type, whether it is a multibody part and whether its
 * ExportMfg property is Yes. Its equality uses path and configuration. cXTlsSWData does the same
 * for an open model document and cXTlsDrwData for a drawing. The nested sorter and finder
 * comparers both order by short name, so a list sorted with one can be binary-searched by name
 * with the other.
 */
using System;
using System.Collections.Generic;

namespace PelroVan.Addin.swPwrPak
{
    public class zalviniaComponentData
    {
        /// <summary>
        /// Set once in the constructors and only read afterwards, since there are no setters.
        /// </summary>
        private SolidWorks.Interop.sldworks.IComponent2 swCp;
        private string sCpName;
        private string sCpPath;
        private string sCpConfig;
        private SolidWorks.Interop.swconst.swDocumentTypes_e eCpType;
        private bool bMultiBodyCp;
        private bool bExportMfgCp;

        public zalviniaComponentData()
        {
            swCp = null;
            sCpName = "";
            sCpPath = "";
            sCpConfig = "";
            eCpType = SolidWorks.Interop.swconst.swDocumentTypes_e.swDocNONE;
            bMultiBodyCp = false;
            bExportMfgCp = false;
        }
        /// <summary>
        /// Order matters here. GetName reads sCpPath, and both the multibody check and the export
        /// check branch on eCpType, so each value must be set before the call that uses it.
        /// </summary>
        public zalviniaComponentData(SolidWorks.Interop.sldworks.IComponent2 swComp)
        {
            swCp = swComp;
            sCpPath = swCp.GetPathName();
            sCpName = GetName();
            sCpConfig = swCp.ReferencedConfiguration;
            eCpType = GetDocType();
            bMultiBodyCp = IsMultibodyCp();
            // A suppressed or lightweight component has no model loaded, so its type stays
            // swDocNONE and it is not flagged.
            bExportMfgCp = IsFlaggedExportMfg();
        }
        public SolidWorks.Interop.sldworks.IComponent2 swComp {
            get { return swCp; }
        }
        public bool IsMultiBody
        {
            get { return bMultiBodyCp; }
        }
        public bool IsExportMfg
        {
            get { return bExportMfgCp; }
        }
        public string CpName
        {
            get { return sCpName; }
        }
        public string CpPath
        {
            get { return sCpPath; }
        }


        /// <summary>
        /// Removes whatever PwrPk.RemoveDirectoryPathRE matches, then drops the last seven
        /// characters, the length of an extension such as .SLDPRT or .SLDASM. For example, a
        /// remainder of Bracket.SLDPRT gives Bracket. An empty path returns early, but a non-empty
        /// remainder shorter than seven characters makes Substring throw.
        /// </summary>
        private string GetName()
        {
            string sName = "";
            if (sCpPath == "")
            {
                return "";
            }
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(PwrPk.RemoveDirectoryPathRE);
            sName = r.Replace(sCpPath, "");
            sName = sName.Substring(0, sName.Length - 7);
            return sName;
        }

        private SolidWorks.Interop.swconst.swDocumentTypes_e GetDocType()
        {
            // A null model document is reported as swDocNONE rather than being dereferenced.
            SolidWorks.Interop.sldworks.IModelDoc2 swModel = (SolidWorks.Interop.sldworks.IModelDoc2)swCp.GetModelDoc();
            if (swModel == null)
            { return SolidWorks.Interop.swconst.swDocumentTypes_e.swDocNONE; }
            return (SolidWorks.Interop.swconst.swDocumentTypes_e)swModel.GetType();
        }
        /// <summary>
        /// Only parts can count as multibody. More than one solid body gives true, while a null
        /// list or a single body gives false.
        /// </summary>
        private bool IsMultibodyCp()
        {
            int bodyfilter = (int)SolidWorks.Interop.swconst.swBodyType_e.swSolidBody;
            if (eCpType == SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART)
            {
                object[] bodies = ((SolidWorks.Interop.sldworks.PartDoc)swCp.GetModelDoc()).GetBodies2(bodyfilter, false);
                if (bodies != null)
                {
                    if (bodies.Length > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private bool IsFlaggedExportMfg() {
            // The type test short-circuits, so the model document is only dereferenced when one
            // was found. The empty configuration name reads the document-level property, and only
            // the exact, case-sensitive text Yes counts.
            if (eCpType != SolidWorks.Interop.swconst.swDocumentTypes_e.swDocNONE && ((SolidWorks.Interop.sldworks.ModelDoc2)swCp.GetModelDoc()).GetCustomInfoValue("", "ExportMfg") == "Yes")
            { return true; }
            return false;
        }

        /// <summary>
        /// Joins path and name with no separator into one key string.
        /// </summary>
        public string TosforIO()
        {
            return (sCpPath + sCpName);
        }
        /// <summary>
        /// Two instances of the same file in the same configuration compare equal even when they
        /// are different components. Any other type, or null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is zalviniaComponentData)
            {
                zalviniaComponentData c1 = (zalviniaComponentData)obj;
                if (sCpPath.Equals(c1.sCpPath) && sCpConfig.Equals(c1.sCpConfig))
                { return true; }
                else
                { return false; }
            }
            else
            { return false; }
        }
        /// <summary>
        /// Hash follows Equals: it comes from the path and the referenced configuration.
        /// </summary>
        public override int GetHashCode()
        {
            return sCpPath.GetHashCode() ^ sCpConfig.GetHashCode();
        }
        public override string ToString()
        {
            return "Component: " + this.sCpName + "\nPath: " + this.sCpPath + "Configuration:  " + this.sCpConfig
                +  "\nMultibody Component:  " + ((!bMultiBodyCp) ? "MB:No" : "MB:Yes")
                + "\nHardware:  " + ((!bExportMfgCp) ? "No" : "Yes");
        }
        /// <summary>
        /// Orders records by cached short name using string.CompareTo, which is culture-sensitive.
        /// Anything other than two zalviniaComponentData objects throws.
        /// </summary>
        public class myXTlsDataSorter : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(object x, object y)
            {
                if ((x is zalviniaComponentData) & (y is zalviniaComponentData))
                {
                    zalviniaComponentData xT1 = (zalviniaComponentData)x;
                    zalviniaComponentData xT2 = (zalviniaComponentData)y;
                    string sname1 = xT1.sCpName;
                    string sname2 = xT2.sCpName;
                    return sname1.CompareTo(sname2);
                }
                else
                {
                    throw new ArgumentException("object is not a cXTlsData");
                }
            }
        }
        /// <summary>
        /// Compares a list element with a name string, the argument order ArrayList.BinarySearch
        /// uses, so it can find a component by name in a list already sorted with myXTlsDataSorter.
        /// Any other pair of types throws.
        /// </summary>
        public class myXTlsDataFinder : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(object x, object y)
            {
                if ((x is zalviniaComponentData) & (y is string))
                {
                    zalviniaComponentData xT1 = (zalviniaComponentData)x;
                    string sname1 = y.ToString();
                    return xT1.sCpName.CompareTo(sname1);

                }
                else
                {
                    throw new ArgumentException("object is not a cXTlsData");
                }
            }
        }
    }
    /// <summary>
    /// Same cached facts as zalviniaComponentData but for an open model document, without configuration
    /// or export flag.
    /// </summary>
    public class cXTlsSWData
    {
        /// <summary>
        /// Holds the model document itself, so the multibody test casts it straight to PartDoc
        /// instead of fetching a model through a component.
        /// </summary>
        private SolidWorks.Interop.sldworks.IModelDoc2 swCp;
        private string sCpName;
        private string sCpPath;
        private SolidWorks.Interop.swconst.swDocumentTypes_e eCpType;
        private bool bMultiBodyCp;

        public cXTlsSWData()
        {
            swCp = null;
            sCpName = "";
            sCpPath = "";
            eCpType = SolidWorks.Interop.swconst.swDocumentTypes_e.swDocNONE;
            bMultiBodyCp = false;
        }
        /// <summary>
        /// Uses the same set-up order as the component version: path, then name, then type, then
        /// the multibody check, which depends on the type.
        /// </summary>
        public cXTlsSWData(SolidWorks.Interop.sldworks.IModelDoc2 swComp)
        {
            swCp = swComp;
            sCpPath = swCp.GetPathName();
            sCpName = GetName();
            eCpType = GetDocType();
            bMultiBodyCp = IsMultibodyCp();
        }
        public object swComp
        {
            get { return swCp; }
        }
        public string CpName
        {
            get { return sCpName; }
        }
        public string CpPath
        {
            get { return sCpPath; }
        }
        public bool IsMultiBody
        {
            get { return bMultiBodyCp; }
        }


        private string GetName()
        {
            string sName = "";
            if (sCpPath == "")
            {
                return "";
            }
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(PwrPk.RemoveDirectoryPathRE);
            sName = r.Replace(sCpPath, "");
            sName = sName.Substring(0, sName.Length - 7);
            return sName;
        }

        /// <summary>
        /// IModelDoc2.GetType returns the document type as an integer, which is cast to the enum
        /// here. There is no null check, so a document must have been supplied.
        /// </summary>
        private SolidWorks.Interop.swconst.swDocumentTypes_e GetDocType()
        {
            return (SolidWorks.Interop.swconst.swDocumentTypes_e)swCp.GetType();
        }
        private bool IsMultibodyCp()
        {
            int bodyfilter = (int)SolidWorks.Interop.swconst.swBodyType_e.swSolidBody;
            if (eCpType == SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART)
            {
                object[] bodies = ((SolidWorks.Interop.sldworks.PartDoc)swCp).GetBodies2(bodyfilter, false);
                if (bodies != null)
                {
                    if (bodies.Length > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public string TosforIO()
        {
            return (sCpPath + sCpName);
        }
        /// <summary>
        /// Equality is by path alone. Unlike zalviniaComponentData, comparing with another type, or
        /// with null, throws ArgumentException instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is cXTlsSWData)
            {
                cXTlsSWData c1 = (cXTlsSWData)obj;
                if (sCpPath.Equals(c1.sCpPath))
                { return true; }
                else
                { return false; }
            }
            else
            {
                throw new ArgumentException("object is not a cXTlsSWData");
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override string ToString()
        {
            return "Component: " + this.sCpName + "\nPath: " + this.sCpPath;
        }
    }
    /// <summary>
    /// Drawing counterpart of the component records. It keeps the path and short name of a drawing
    /// document and reports its type as a drawing.
    /// </summary>
    public class cXTlsDrwData
    {
        private SolidWorks.Interop.sldworks.IDrawingDoc swCp;
        private string sCpName;
        private string sCpPath;
        private SolidWorks.Interop.swconst.swDocumentTypes_e eCpType;

        public cXTlsDrwData()
        {
            swCp = null;
            sCpName = "";
            sCpPath = "";
            eCpType = SolidWorks.Interop.swconst.swDocumentTypes_e.swDocNONE;
        }
        public cXTlsDrwData(SolidWorks.Interop.sldworks.IDrawingDoc swComp)
        {
            swCp = swComp;
            // The drawing is cast to IModelDoc2 because the path is read through the general
            // document interface.
            sCpPath = ((SolidWorks.Interop.sldworks.IModelDoc2)swCp).GetPathName();
            sCpName = GetName();
            eCpType = GetDocType();
        }
        public object swComp
        {
            get { return swCp; }
        }
        public string CpName
        {
            get { return sCpName; }
        }
        public string CpPath
        {
            get { return sCpPath; }
        }
        /// <summary>
        /// Same trimming as the other GetName methods, so a path ending in .SLDDRW loses its
        /// seven-character extension.
        /// </summary>
        private string GetName()
        {
            string sName = "";
            if (sCpPath == "")
                return "";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(PwrPk.RemoveDirectoryPathRE);
            sName = r.Replace(sCpPath, "");
            sName = sName.Substring(0, sName.Length - 7);
            return sName;
        }

        private SolidWorks.Interop.swconst.swDocumentTypes_e GetDocType()
        {
            // Always reports a drawing without querying the document.
            return SolidWorks.Interop.swconst.swDocumentTypes_e.swDocDRAWING;
        }
        public string TosforIO()
        {
            return (sCpPath + sCpName);
        }
        public override string ToString()
        {
            return "Component: " + this.sCpName + "\nPath: " + this.sCpPath;
        }

        /// <summary>
        /// Sorts drawing records by short name. Pair it with myXTlsDataFinder below for name
        /// lookups by binary search.
        /// </summary>
        public class myXTlsDataSorter : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(Object x, Object y)
            {
                if ((x is cXTlsDrwData) & (y is cXTlsDrwData))
                {
                    cXTlsDrwData xT1 = (cXTlsDrwData)x;
                    cXTlsDrwData xT2 = (cXTlsDrwData)y;
                    string sname1 = xT1.sCpName;
                    string sname2 = xT2.sCpName;
                    return sname1.CompareTo(sname2);
                }
                else
                {
                    throw new ArgumentException("object is not a cXTlsDrwData");
                }
            }
        }

        /// <summary>
        /// Takes a drawing record first and the sought name second and returns their name order.
        /// Any other argument types throw.
        /// </summary>
        public class myXTlsDataFinder : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(Object x, Object y)
            {
                if ((x is cXTlsDrwData) & (y is string))
                {
                    cXTlsDrwData xT1 = (cXTlsDrwData)x;
                    string sname1 = y.ToString();
                    return xT1.sCpName.CompareTo(sname1);

                }
                else
                {
                    throw new ArgumentException("object is not a cXTlsData");
                }
            }
        }
    }
}
