/*
 * Connects the add-in to the host and routes the host's command clicks to the tools. ConnectToSW
 * keeps the application and cookie and registers this object as the callback target. It then
 * builds one command group of five items and creates the four pages, and DisconnectFromSW removes
 * the group and drops the pages. Each command names its handler only by a method-name string, so
 * renaming a method under UI Callbacks without changing its string breaks that command. The text
 * and export handlers fill their page lists through the shared FillComponentList before showing
 * the page.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using SolidWorksTools;

namespace PelroVan.Addin.swPwrPak
{
    /// <summary>
    /// The add-in's start: the host calls ConnectToSW when it loads the add-in and DisconnectFromSW
    /// when it unloads it. It keeps the host application, builds the pages once and registers one
    /// command for each of its tools.
    /// </summary>
    [Guid("6b1e2c47-3f0a-4c8e-9d52-7a41c0e5b9d3"), ComVisible(true)]
    [SwAddin(Description = "PwrPk sketch export, connector, text and component export tools", Title = PwrPk.PwrPkName, LoadAtStartup = true)]
    public class SwAddin : ISwAddin
    {
        #region Local Variables
        /// <summary>
        /// Set by ConnectToSW and cleared by DisconnectFromSW; the callbacks use them with no null
        /// check, so they work only while connected.
        /// </summary>
        ISldWorks iSwApp = null;
        ICommandManager iCmdMgr = null;
        int addinID = 0;

        /// <summary>
        /// The same id creates the group in AddCommandMgr and removes it in RemoveCommandMgr, so
        /// both must keep using this constant.
        /// </summary>
        public const int mainCmdGroupID = 5;
        /// <summary>
        /// User ids of the five commands, passed to AddCommandItem2 in this order.
        /// </summary>
        public const int mainItemID1 = 0;
        public const int mainItemID2 = 1;
        public const int mainItemID3 = 2;
        public const int mainItemID4 = 3;
        public const int mainItemID5 = 4;

        /// <summary>
        /// Created in AddPMP and set to null in RemovePMP; the Show callbacks dereference them
        /// directly.
        /// </summary>
        cmdPMPageConnector ppageConnector;
        cmdPMPageDelete ppageDelete;
        cmdPMPageText ppageText;
        cmdPMPageExport ppageExport;
        #endregion

        #region Properties
        public ISldWorks SwApp
        {
            get { return iSwApp; }
        }
        public cmdPMPageConnector PageConnector
        {
            get { return ppageConnector; }
        }
        public cmdPMPageDelete PageDelete
        {
            get { return ppageDelete; }
        }
        public cmdPMPageText PageText
        {
            get { return ppageText; }
        }
        public cmdPMPageExport PageExport
        {
            get { return ppageExport; }
        }
        #endregion

        #region ISwAddin Implementation
        /// <summary>
        /// Order matters: the command manager must be fetched before AddCommandMgr uses it, and the
        /// pages are made last. Always reports success.
        /// </summary>
        public bool ConnectToSW(object ThisSW, int cookie)
        {
            iSwApp = (ISldWorks)ThisSW;
            addinID = cookie;
            // The host calls the command callbacks below by name on this object.
            iSwApp.SetAddinCallbackInfo2(0, this, addinID);
            iCmdMgr = iSwApp.GetCommandManager(cookie);
            AddCommandMgr();
            AddPMP();
            return true;
        }

        /// <summary>
        /// The group is removed while iCmdMgr is still set, because RemoveCommandMgr needs it; only
        /// then are the references cleared.
        /// </summary>
        public bool DisconnectFromSW()
        {
            RemoveCommandMgr();
            RemovePMP();
            iCmdMgr = null;
            iSwApp = null;
            return true;
        }
        #endregion

        #region UI Methods
        public void AddCommandMgr()
        {
            int cmdGroupErr = 0;
            CommandGroup cmdGroup = iCmdMgr.CreateCommandGroup2(mainCmdGroupID, PwrPk.PwrPkName, "PwrPk Tools", "PwrPk Tools", -1, true, ref cmdGroupErr);
            int menuToolbarOption = 3;
            // The string after the image index is the callback method name and must match a public
            // method of this class exactly; the empty string after it gives no enable method.
            cmdGroup.AddCommandItem2("Sketch Export", -1, "Export the marked sketches to IGES or DXF", "Sketch Export", 0, "ExportSketches", "", mainItemID1, menuToolbarOption);
            cmdGroup.AddCommandItem2("Create 3D Connectors", -1, "Connect two profile sketches with a 3D sketch", "Create 3D Connectors", 1, "ShowPMPConnector", "", mainItemID2, menuToolbarOption);
            cmdGroup.AddCommandItem2("Delete Duplicates", -1, "Delete repeated sketch segments", "Delete Duplicates", 2, "ShowPMPDelete", "", mainItemID3, menuToolbarOption);
            cmdGroup.AddCommandItem2("Add Component Text", -1, "Add text to the selected components", "Add Component Text", 3, "ShowPMPText", "", mainItemID4, menuToolbarOption);
            cmdGroup.AddCommandItem2("Export Components", -1, "Export the selected components", "Export Components", 4, "ShowPMPExport", "", mainItemID5, menuToolbarOption);
            cmdGroup.HasToolbar = true;
            cmdGroup.HasMenu = true;
            cmdGroup.Activate();
        }

        public void RemoveCommandMgr()
        {
            iCmdMgr.RemoveCommandGroup(mainCmdGroupID);
        }

        public void AddPMP()
        {
            ppageConnector = new cmdPMPageConnector(this);
            ppageDelete = new cmdPMPageDelete(this);
            ppageText = new cmdPMPageText(this);
            ppageExport = new cmdPMPageExport(this);
        }

        public void RemovePMP()
        {
            ppageConnector = null;
            ppageDelete = null;
            ppageText = null;
            ppageExport = null;
        }
        #endregion

        #region UI Callbacks
        public void ExportSketches()
        {
            try
            {
                // The SketchExport constructor does the whole export; the scale 1000.0 and the
                // IGES type are fixed here, and any exception is shown to the user instead of
                // reaching the host.
                new SketchExport(iSwApp, (IModelDoc2)iSwApp.ActiveDoc, 1000.0, PwrPk.SketchExportFileType.IGES);
            }
            catch (Exception e)
            {
                iSwApp.SendMsgToUser2(e.Message, 0, 0);
            }
        }

        public void ShowPMPConnector()
        {
            // Cleared first, so the page opens with nothing left over from its last use.
            ppageConnector.ClearAll();
            ppageConnector.Show((IModelDoc2)iSwApp.ActiveDoc);
        }

        public void ShowPMPDelete()
        {
            ppageDelete.Show();
        }

        public void ShowPMPText()
        {
            IModelDoc2 doc = (IModelDoc2)iSwApp.ActiveDoc;
            ppageText.ClearAll();
            FillComponentList(doc, ppageText.ComponentDataArray, ppageText.list1);
            // The note font is read from the document only on the first show; later shows keep
            // whatever cmdTextFormat the page holds, until a reconnect makes a new page.
            if (!ppageText.DefaultFontRetrieved)
            {
                ppageText.cmdTextFormat = (ITextFormat)doc.Extension.GetUserPreferenceTextFormat((int)swUserPreferenceTextFormat_e.swDetailingNoteTextFormat, 0);
                ppageText.textbox2.Text = ppageText.cmdTextFormat.TypeFaceName;
                ppageText.DefaultFontRetrieved = true;
            }
            ppageText.Show(doc);
        }

        public void ShowPMPExport()
        {
            IModelDoc2 doc = (IModelDoc2)iSwApp.ActiveDoc;
            ppageExport.ClearAll();
            // IsPartOnly is true when the active document is a part, as FillComponentList reports.
            ppageExport.IsPartOnly = FillComponentList(doc, ppageExport.ComponentDataArray, ppageExport.list1);
            ppageExport.Show(doc);
        }
        #endregion

        /// <summary>
        /// Lists the unique components of an assembly, sorted by name, or the part itself. Returns
        /// true when the document is a part.
        /// </summary>
        internal static bool FillComponentList(IModelDoc2 doc, ArrayList componentData, IPropertyManagerPageListbox list)
        {
            // Compares the document type code with the part value; every other type goes to the
            // assembly branch.
            bool isPart = doc.GetType() == (int)swDocumentTypes_e.swDocPART;
            if (isPart)
            {
                // A part adds only its file name without the extension, so Bracket.SLDPRT gives
                // Bracket; componentData is left as it was.
                list.AddItems(new string[] { System.IO.Path.GetFileNameWithoutExtension(doc.GetPathName()) });
                return true;
            }
            // GetComponents(false) asks for components at every level, not only the top level; a
            // null result leaves the list with no names.
            object[] components = (object[])((IAssemblyDoc)doc).GetComponents(false);
            if (components != null)
            {
                foreach (IComponent2 component in components)
                {
                    zalviniaComponentData data = new zalviniaComponentData(component);
                    // ArrayList.Contains compares with Equals, so which components count as
                    // repeats is decided by zalviniaComponentData.
                    if (!componentData.Contains(data))
                        componentData.Add(data);
                }
            }
            // Names are taken after sorting, so list row i matches componentData[i]; any entries
            // already in componentData are sorted and listed too.
            componentData.Sort(new zalviniaComponentData.myXTlsDataSorter());
            string[] names = new string[componentData.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = ((zalviniaComponentData)componentData[i]).CpName;
            list.AddItems(names);
            return false;
        }
    }
}
