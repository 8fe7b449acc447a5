/*
 * Drives the Create 3D Connectors page through the page object the add-in holds, so every event
 * sees the same sketches, counts and flags. Picking a sketch into either box stores it and shows
 * its segment counts and a loft check. The checkboxes set the cut, loft and rename flags. The host
 * calls OnClose before AfterClose, so the close reason and rename choice are stored before
 * AfterClose acts on them. Building runs only on OK with both sketches picked, and each failed
 * step stops it with a message.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace PelroVan.Addin.swPwrPak {
    /// <summary>
    /// Page events of the Create 3D Connectors page: keeps the page's fields in step with its
    /// controls and builds the connectors after the page closes with OK.
    /// </summary>
    public class PMPHandlercmdConnector : IPropertyManagerPage2Handler9 {
        /// <summary>
        /// Add-in that owns the page object and the host application; every member reaches the page
        /// through it.
        /// </summary>
        SwAddin userAddin;

        public PMPHandlercmdConnector(SwAddin addin) {
            userAddin = addin;
        }

        /// <summary>
        /// Read through the add-in on each access, so the handler always works on whichever page
        /// object the add-in holds at that moment.
        /// </summary>
        cmdPMPageConnector Page {
            get { return userAddin.PageConnector; }
        }

        #region IPropertyManagerPage2Handler9 Members
        public void OnClose(int Reason) {
            Page.OnExitReason = Reason;
            // ClearAll leaves RenameSketches false while checkbox3 shows checked; the page's choice
            // is read here.
            Page.RenameSketches = Page.checkbox3.Checked;
        }

        public void AfterClose() {
            // Cancel or a missing profile builds nothing; CreateConnectors uses both sketches
            // without checking them for null.
            if (Page.OnExitReason == (int)swPropertyManagerPageCloseReasons_e.swPropertyManagerPageClose_Okay
                && Page.swSketch1 != null && Page.swSketch2 != null) {
                CreateConnectors();
            }
        }

        public void OnCheckboxCheck(int Id, bool Checked) {
            switch (Id) {
                case cmdPMPageConnector.checkbox1ID:
                    Page.CreateLoftCut = Checked;
                    break;
                case cmdPMPageConnector.checkbox2ID:
                    Page.CreateLoft = Checked;
                    break;
                case cmdPMPageConnector.checkbox3ID:
                    Page.RenameSketches = Checked;
                    break;
            }
        }

        public bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText) {
            // Anything but a sketch returns false, which keeps it out of the box; a sketch
            // submitted with any other Id is accepted but stored nowhere.
            ISketch swSketch = Selection as ISketch;
            if (swSketch == null)
                return false;
            if (Id == cmdPMPageConnector.selectionbox1ID) {
                Page.swSketch1 = swSketch;
                // The sketch object is cast to IFeature to read its name in the feature tree.
                Page.SelectedSketch1 = ((IFeature)swSketch).Name;
                Page.Sketch1TotalCount = ShowCounts(swSketch, Page.label1, Page.label2, Page.label3, Page.label4);
                Page.CheckSketch1 = ShowCheck(swSketch, Page.label5);
            }
            else if (Id == cmdPMPageConnector.selectionbox2ID) {
                Page.swSketch2 = swSketch;
                Page.SelectedSketch2 = ((IFeature)swSketch).Name;
                Page.Sketch2TotalCount = ShowCounts(swSketch, Page.label6, Page.label7, Page.label8, Page.label9);
                Page.CheckSketch2 = ShowCheck(swSketch, Page.label10);
            }
            return true;
        }

        public void OnButtonPress(int Id) { }
        public void OnTextboxChanged(int Id, string Text) { }
        public void OnNumberboxChanged(int Id, double Value) { }
        public void OnListboxSelectionChanged(int Id, int Item) { }
        public void OnSelectionboxListChanged(int Id, int Count) { }
        #endregion

        /// <summary>
        /// Shows the sketch's line, arc and spline counts, construction geometry left out, and
        /// returns the total of its segments.
        /// </summary>
        int ShowCounts(ISketch swSketch, IPropertyManagerPageLabel lines, IPropertyManagerPageLabel arcs,
            IPropertyManagerPageLabel splines, IPropertyManagerPageLabel total) {
            // Four slots indexed by segment type, of which only the line, arc and spline slots get
            // a label.
            int[] counts = new int[4];
            int iTotal = 0;
            object[] segments = swSketch.GetSketchSegments();
            if (segments != null) {
                foreach (ISketchSegment swSeg in segments) {
                    // Construction geometry is skipped before both the per-kind count and the
                    // total.
                    if (swSeg.ConstructionGeometry)
                        continue;
                    // Types numbered above the spline fall outside the four slots and add to the
                    // total only. For 4 lines, 2 arcs and 1 construction line the labels read 4,
                    // 2, 0 and 6, and 6 is returned.
                    if (swSeg.GetType() <= (int)swSketchSegments_e.swSketchSPLINE)
                        counts[swSeg.GetType()]++;
                    iTotal++;
                }
            }
            lines.Caption = string.Format("Lines:\t{0,5:D}", counts[(int)swSketchSegments_e.swSketchLINE]);
            arcs.Caption = string.Format("Arcs:\t{0,5:D}", counts[(int)swSketchSegments_e.swSketchARC]);
            splines.Caption = string.Format("Splines:\t{0,5:D}", counts[(int)swSketchSegments_e.swSketchSPLINE]);
            total.Caption = string.Format("Total:\t{0,5:D}", iTotal);
            return iTotal;
        }

        /// <summary>
        /// Shows whether the sketch suits a loft section.
        /// </summary>
        bool ShowCheck(ISketch swSketch, IPropertyManagerPageLabel check) {
            int iStatus = 0, iError = 0;
            // A zero return from CheckFeatureUse counts as a good section; the status and error
            // outputs are not read.
            bool bGood = swSketch.CheckFeatureUse(18, ref iStatus, ref iError) == 0;
            check.Caption = bGood ? "Check:\tOK" : "Check:\tNot a loft section";
            return bGood;
        }

        /// <summary>
        /// Pairs the two profiles and builds the connector sketch, or the guide sketches and a loft.
        /// </summary>
        void CreateConnectors() {
            ISldWorks iSwApp = userAddin.SwApp;
            cSSCon addConnectors = Page.addConnectors;
            IModelDoc2 swDoc = Page.cmdModel;
            ISketch swSketch1 = Page.swSketch1;
            ISketch swSketch2 = Page.swSketch2;
            // AddSketch takes its sketch by ref, so the page's sketches are copied into locals
            // first; slot 0 takes the first box and slot 1 the second.
            addConnectors.AddSketch(0, ref swSketch1);
            addConnectors.AddSketch(1, ref swSketch2);
            // Each check below relies on the one before, and any failure returns before a sketch
            // is made, so the profiles are not renamed after an error.
            if (!addConnectors.CheckEntityMatch()) {
                iSwApp.SendMsgToUser2("Sketch 1 and Sketch 2 do not hold the same number of lines and arcs!", 0, 0);
                return;
            }
            try {
                // CheckSketchforFeature reports a problem by throwing; its message goes to the
                // user unchanged.
                addConnectors.CheckSketchforFeature();
            }
            catch (Exception e) {
                iSwApp.SendMsgToUser2(e.Message, 0, 0);
                return;
            }
            if (!addConnectors.BuildChain(addConnectors.topPointsArray, addConnectors.topChainedPointsArray)
                || !addConnectors.BuildChain(addConnectors.bottomPointsArray, addConnectors.bottomChainedPointsArray)) {
                iSwApp.SendMsgToUser2("A profile sketch is not one closed chain!", 0, 0);
                return;
            }
            addConnectors.BuildLgthChart(ref swDoc);
            // The start index and direction pair the points of one chain with those of the other;
            // both building paths take them.
            addConnectors.DetermineSync(out int iStart, out bool bDirection);
            if (Page.CreateLoftCut || Page.CreateLoft) {
                List<ISketch> guides = new List<ISketch>();
                if (!addConnectors.CreateLinked3DSketches(iStart, bDirection, Page.RenameSketches, ref guides)) {
                    iSwApp.SendMsgToUser2("The connector sketches could not be created!", 0, 0);
                    return;
                }
                // Profiles carry selection mark 1 and guides mark 2, the marks the loft features
                // read; clearing first keeps earlier picks out of the loft.
                swDoc.ClearSelection2(true);
                ((IFeature)swSketch1).Select2(true, 1);
                ((IFeature)swSketch2).Select2(true, 1);
                foreach (ISketch guide in guides)
                    ((IFeature)guide).Select2(true, 2);
                // The loft cut wins when both boxes are ticked.
                if (Page.CreateLoftCut)
                    swDoc.FeatureManager.InsertCutBlend(false, true, true, 1, 0, 0, false, 0, 0, 0, true, true);
                else
                    swDoc.FeatureManager.InsertProtrusionBlend2(false, true, true, 1, 0, 0, 1, 1, true, true, false, 0, 0, 0, true, true, true, 0);
            }
            else if (!addConnectors.Create3DSketch(iStart, bDirection, out ISketch sw3DSketch)) {
                iSwApp.SendMsgToUser2("The connector sketch could not be created!", 0, 0);
                return;
            }
            // The marker is appended only when absent, so running the command again on the same
            // profiles doesn't add it twice.
            if (Page.RenameSketches) {
                foreach (IFeature swFeat in new IFeature[] { (IFeature)swSketch1, (IFeature)swSketch2 }) {
                    if (!swFeat.Name.Contains(PwrPk.EDMExportMarker))
                        swFeat.Name = swFeat.Name + PwrPk.EDMExportMarker;
                }
            }
        }
    }
}
