/*
 * Runs the exports chosen on the Export Components page. Every checkbox or list change, and the
 * close itself, copies the controls into the page's cmd fields, and AfterClose works from those
 * fields. On OK each chosen component that is a part is exported into a folder beside its file,
 * then the assembly-level exports run. Every result or error becomes one line of a report shown at
 * the end. Body exports hide every body that should not go out, save through the host and show
 * them all again, and the PwrPk IGES is merged from one temporary save per body.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PelroVan.Addin.swPwrPak.netIgs;

namespace PelroVan.Addin.swPwrPak
{
    /// <summary>
    /// Page events of the Export Components page: keeps the page's cmd fields in step with its
    /// controls and runs the chosen exports after the page closes with OK.
    /// </summary>
    public class PMPHandlercmdExport : IPropertyManagerPage2Handler9
    {
        private SwAddin userAddin;
        /// <summary>
        /// Held across calls so each export can add its line; AfterClose clears it first, so the
        /// message shows only the current run.
        /// </summary>
        private StringBuilder report = new StringBuilder();

        public PMPHandlercmdExport(SwAddin addin)
        {
            userAddin = addin;
        }

        private cmdPMPageExport Page
        {
            get { return userAddin.PageExport; }
        }

        #region IPropertyManagerPage2Handler9 Members
        public void OnClose(int Reason)
        {
            Page.OnExitReason = Reason;
            // Read again at close so the fields match the controls even when no change event
            // followed the last edit.
            ReadControls();
        }

        public void AfterClose()
        {
            if (Page.OnExitReason == (int)swPropertyManagerPageCloseReasons_e.swPropertyManagerPageClose_Okay)
            {
                report.Clear();
                ExportComponents();
                userAddin.SwApp.SendMsgToUser2(report.ToString(), 0, 0);
            }
        }

        public void OnCheckboxCheck(int Id, bool Checked)
        {
            ReadControls();
        }

        public void OnListboxSelectionChanged(int Id, int Item)
        {
            ReadControls();
        }

        public void OnButtonPress(int Id) { }
        public void OnTextboxChanged(int Id, string Text) { }
        public void OnNumberboxChanged(int Id, double Value) { }
        public bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText) { return true; }
        public void OnSelectionboxListChanged(int Id, int Count) { }
        #endregion

        /// <summary>
        /// The page's fields take the checkboxes' state; "Select All" takes every listed item.
        /// </summary>
        private void ReadControls()
        {
            cmdPMPageExport p = Page;
            p.cmdAuto = p.checkbox1.Checked;
            p.cmdIgsSolid = p.checkbox3.Checked;
            p.cmdIgsSurface = p.checkbox4.Checked;
            p.cmdIgsSketch = p.checkbox5.Checked;
            p.cmdUseSubDirectories = p.checkbox7.Checked;
            p.cmd3DPDF = p.checkbox9.Checked;
            p.cmd3DSAT = p.checkbox10.Checked;
            p.cmd3DX_T = p.checkbox11.Checked;
            p.cmdDXFSketch = p.checkbox12.Checked;
            p.cmdPwrPkIgs = p.checkbox13.Checked;
            p.cmdAssIgs = p.checkbox14.Checked;
            p.cmdAssSktch = p.checkbox15.Checked;
            p.cmdTSxtDxf = p.checkbox16.Checked;
            // Rebuilt from scratch on each read, so an item no longer highlighted doesn't stay
            // chosen.
            p.SelectedComponents.Clear();
            if (p.checkbox2.Checked)
            {
                // "Select All" (checkbox2) adds every index from 0 to ItemCount-1 whatever is
                // highlighted; otherwise the highlighted indexes are used, and none leaves the
                // list empty.
                for (short i = 0; i < p.list1.ItemCount; i++)
                    p.SelectedComponents.Add(i);
            }
            else if (p.list1.GetSelectedItems() != null)
            {
                p.SelectedComponents.AddRange((short[])p.list1.GetSelectedItems());
            }
        }

        #region Exports
        private void ExportComponents()
        {
            cmdPMPageExport p = Page;
            foreach (short item in p.SelectedComponents)
            {
                // A part-only page exports its own model for each chosen item; otherwise the index
                // picks the component's document, and a null document or one that isn't a part is
                // skipped.
                IModelDoc2 part = p.IsPartOnly ? p.cmdModel : (IModelDoc2)((zalviniaComponentData)p.ComponentDataArray[item]).swComp.GetModelDoc2();
                if (part != null && part.GetType() == (int)swDocumentTypes_e.swDocPART)
                    ExportPart(part);
            }
            // Assembly-level exports run once, after the parts, on the page's own model.
            if (!p.IsPartOnly)
            {
                if (p.cmd3DPDF)
                    Export(p.cmdModel, cmdPMPageExport.zalviniaExportType.pdf);
                if (p.cmd3DSAT)
                    Export(p.cmdModel, cmdPMPageExport.zalviniaExportType.sat);
                if (p.cmd3DX_T)
                    Export(p.cmdModel, cmdPMPageExport.zalviniaExportType.x_t);
                if (p.cmdAssIgs)
                    Export(p.cmdModel, cmdPMPageExport.zalviniaExportType.igsass);
                if (p.cmdAssSktch)
                    ExportSketches(p.cmdModel, PwrPk.SketchExportFileType.IGES);
            }
        }

        private void ExportPart(IModelDoc2 part)
        {
            cmdPMPageExport p = Page;
            // The folder is made before any export writes into it; CreateDirectory does nothing
            // when it already exists.
            Directory.CreateDirectory(ExportDirectory(part));
            if (p.cmdIgsSketch)
                ExportSketches(part, PwrPk.SketchExportFileType.IGES);
            if (p.cmdDXFSketch)
                ExportSketches(part, PwrPk.SketchExportFileType.DXF);
            if (p.cmdIgsSolid)
                Export(part, cmdPMPageExport.zalviniaExportType.igs);
            if (p.cmdIgsSurface)
                Export(part, cmdPMPageExport.zalviniaExportType.igss);
            if (p.cmdPwrPkIgs)
                Export(part, cmdPMPageExport.zalviniaExportType.igsc);
            // The x_t and DXF pair runs only for part names matching PwrPk.RemoveNameTypeNumberRE.
            if (p.cmdTSxtDxf && Regex.IsMatch(Name(part), PwrPk.RemoveNameTypeNumberRE))
            {
                Export(part, cmdPMPageExport.zalviniaExportType.x_t);
                ExportSketches(part, PwrPk.SketchExportFileType.DXF);
            }
        }

        private void ExportSketches(IModelDoc2 doc, PwrPk.SketchExportFileType fileType)
        {
            try
            {
                // Constructing SketchExport performs the export; a throw becomes a report line and
                // the other exports still run.
                new SketchExport(userAddin.SwApp, doc, 1000.0, Page.cmdAuto, fileType, Page.cmdUseSubDirectories);
                report.AppendLine(string.Format("{0}: marked sketches exported to {1}", Name(doc), fileType));
            }
            catch (Exception e)
            {
                report.AppendLine(string.Format("{0}: {1}", Name(doc), e.Message.Trim()));
            }
        }

        /// <summary>
        /// Writes the document through the host in the format the type names; parts show only the
        /// bodies the type exports while the file is written.
        /// </summary>
        private void Export(IModelDoc2 doc, cmdPMPageExport.zalviniaExportType type)
        {
            // Folder string and name are joined with no separator added; for a part named Plate
            // the x_t file is that folder string followed by Plate.x_t.
            string file = ExportDirectory(doc) + Name(doc);
            try
            {
                switch (type)
                {
                    case cmdPMPageExport.zalviniaExportType.igs:
                        file += "-Solids.igs";
                        SaveAs(doc, file, Shown(Bodies(doc, swBodyType_e.swSolidBody), "solid"));
                        break;
                    case cmdPMPageExport.zalviniaExportType.igss:
                        file += "-Surfaces.igs";
                        SaveAs(doc, file, Shown(Pockets(doc), "surface"));
                        break;
                    case cmdPMPageExport.zalviniaExportType.igsc:
                        file += "-PwrPk.igs";
                        WritePwrPkIges(doc, file);
                        break;
                    case cmdPMPageExport.zalviniaExportType.igsass:
                        file += PwrPk.DefaultIGSExtension;
                        SaveAs(doc, file, null);
                        break;
                    default:
                        // The enum name becomes the extension, so pdf, sat and x_t give ".pdf",
                        // ".sat" and ".x_t". Parts send only their solids; other documents pass
                        // null and save with nothing hidden.
                        file += "." + type;
                        SaveAs(doc, file, doc.GetType() == (int)swDocumentTypes_e.swDocPART ? Bodies(doc, swBodyType_e.swSolidBody) : null);
                        break;
                }
                report.AppendLine("Exported " + file);
            }
            catch (Exception e)
            {
                // Any failure, the host's save error included, becomes one report line and the
                // next export still runs.
                report.AppendLine(string.Format("{0} not exported: {1}", file, e.Message.Trim()));
            }
        }

        /// <summary>
        /// The sketches of the part with its solids on levels 700+10n (wire frame 600+10n) and its
        /// pockets on levels 100+10n, in one IGES file.
        /// </summary>
        private void WritePwrPkIges(IModelDoc2 doc, string file)
        {
            List<object> solids = Bodies(doc, swBodyType_e.swSolidBody);
            List<object> pockets = Pockets(doc);
            // FullIgsDocument is told how many pockets and solids follow; its errors are reported,
            // but the file is still written.
            FullIgsDocument full = new FullIgsDocument(userAddin.SwApp, doc, Name(doc), pockets.Count, solids.Count);
            if (full.errorFlag)
                report.AppendLine(full.getErrorMessages().Trim());
            igesMerge merge = new igesMerge(full.Output());
            // One temporary file, named by a new GUID in the temp folder, is overwritten by each
            // body's save and merged before the next save.
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + PwrPk.DefaultIGSExtension);
            try
            {
                for (int n = 0; n < solids.Count; n++)
                {
                    SaveAs(doc, temp, new List<object> { solids[n] });
                    // Solid n goes on PwrPk.MC_Solid_Level plus n steps of MC_Solid_Level_Inc, and
                    // its wire frame on the wire-frame base plus the same step; with 700+10n and
                    // 600+10n, the second solid (n = 1) lands on 710 and 610.
                    merge.Merge(temp, true, PwrPk.MC_Solid_Level + PwrPk.MC_Solid_Level_Inc * n,
                        PwrPk.MC_Solid_WireFrame_Level + PwrPk.MC_Solid_Level_Inc * n, PwrPk.MC_Solid_Color);
                }
                for (int n = 0; n < pockets.Count; n++)
                {
                    SaveAs(doc, temp, new List<object> { pockets[n] });
                    int level = PwrPk.MC_Surface_Level + PwrPk.MC_Surface_Level_Inc * n;
                    // Pockets cycle through the document's colour list by index modulo its length;
                    // with three colours the fourth pocket (n = 3) takes the first colour again.
                    merge.Merge(temp, false, level, level, full.colorList[n % full.colorList.Count].colorDE);
                }
                merge.WriteFile(file);
            }
            finally
            {
                // Runs even when a save or merge throws, so the temporary file doesn't stay
                // behind; File.Delete does nothing when no file was written.
                File.Delete(temp);
            }
        }

        /// <summary>
        /// The surface bodies to export, those marked -DNX left out, each coloured away from the
        /// colour of the largest solid.
        /// </summary>
        private List<object> Pockets(IModelDoc2 doc)
        {
            List<object> pockets = new List<object>();
            foreach (object body in Bodies(doc, swBodyType_e.swSheetBody))
            {
                if (!((IBody2)body).Name.Contains(PwrPk.SurfaceDoNotExportMarker))
                    pockets.Add(body);
            }
            // Colours change only when there are both pockets and solids, and the new colours are
            // written into the model's own bodies.
            if (pockets.Count > 0 && Bodies(doc, swBodyType_e.swSolidBody).Count > 0)
            {
                RGBColor largest = new Part_Bodies(doc).BodyColor;
                foreach (Body2 body in pockets)
                    body.MaterialPropertyValues2 = SurfaceColor.GetNextColor(largest).colorforproperties();
            }
            return pockets;
        }

        /// <summary>
        /// An empty list would make SaveAs hide every body, so having no bodies of the kind is
        /// turned into an error for the report.
        /// </summary>
        private static List<object> Shown(List<object> bodies, string kind)
        {
            if (bodies.Count == 0)
                throw new Exception(string.Format("no {0} bodies", kind));
            return bodies;
        }

        private static List<object> Bodies(IModelDoc2 doc, swBodyType_e type)
        {
            // The cast to IPartDoc means callers pass parts only; false asks GetBodies2 for hidden
            // bodies too, so SaveAs can find and restore bodies it hid. A null result becomes an
            // empty list.
            object[] bodies = ((IPartDoc)doc).GetBodies2((int)type, false);
            return bodies == null ? new List<object>() : new List<object>(bodies);
        }

        /// <summary>
        /// Saves through the host; with a body list, only those bodies show while it writes.
        /// </summary>
        private static void SaveAs(IModelDoc2 doc, string file, List<object> shown)
        {
            int errors = 0, warnings = 0;
            List<object> all = new List<object>();
            if (shown != null)
            {
                // With a list given, every solid and surface body is hidden unless it is in the
                // list.
                all.AddRange(Bodies(doc, swBodyType_e.swSolidBody));
                all.AddRange(Bodies(doc, swBodyType_e.swSheetBody));
                foreach (IBody2 body in all)
                    body.HideBody(!shown.Contains(body));
            }
            try
            {
                // A silent save in the current version; a false return is turned into an exception
                // carrying the host's error code.
                if (!doc.Extension.SaveAs(file, (int)swSaveAsVersion_e.swSaveAsCurrentVersion, (int)swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref errors, ref warnings))
                    throw new Exception(string.Format("the host reported error {0}", errors));
            }
            finally
            {
                // Every collected body is shown again whether or not the save worked, including
                // any body that was hidden before the export.
                foreach (IBody2 body in all)
                    body.HideBody(false);
            }
        }

        private static string ExportDirectory(IModelDoc2 doc)
        {
            return Path.GetDirectoryName(doc.GetPathName()) + PwrPk.ExportOutputDirectory;
        }

        private static string Name(IModelDoc2 doc)
        {
            // Name without folder or extension, used both in file names and in report lines.
            return Path.GetFileNameWithoutExtension(doc.GetPathName());
        }
        #endregion
    }
}
