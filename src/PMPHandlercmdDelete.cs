/*
 * Removes repeated sketch segments from the active document. Each pick into the page's box is
 * added once to the page's entity list. After the page closes with OK, the list is sorted into
 * lines, arcs and ellipses, compared using PwrPk.DuplicateRounding, and the repeats are deleted in
 * one step. The number deleted is reported to the user. The list is emptied after every close, OK
 * or not, so the next use of the page starts empty.
 */
namespace PelroVan.Addin.swPwrPak
{
    using System;
    using System.Collections.Generic;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;
    using SolidWorks.Interop.swpublished;
    using PelroVan.Addin.swPwrPak.netIgs;

    /// <summary>
    /// Page events of the Delete Duplicates page: collects the picked segments and, after the page
    /// closes with OK, deletes each one that repeats an earlier pick of its kind.
    /// </summary>
    public class PMPHandlercmdDelete : IPropertyManagerPage2Handler9
    {
        private SwAddin userAddin;

        public PMPHandlercmdDelete(SwAddin addin)
        {
            this.userAddin = addin;
        }

        private cmdPMPageDelete Page
        {
            get { return this.userAddin.PageDelete; }
        }

        public void OnClose(int Reason)
        {
            this.Page.OnExitReason = Reason;
        }

        public void AfterClose()
        {
            if (this.Page.OnExitReason == (int)swPropertyManagerPageCloseReasons_e.swPropertyManagerPageClose_Okay)
            {
                int deleted = this.DeleteDuplicates();
                this.userAddin.SwApp.SendMsgToUser2(string.Format("{0} duplicate segment(s) deleted.", deleted), 0, 0);
            }
            this.Page.EntList.Clear();
        }

        public bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText)
        {
            // Anything but a sketch segment is refused and stays out of the box.
            if (!(Selection is ISketchSegment))
            {
                return false;
            }
            // A segment picked twice keeps one entry, so it can't be matched against itself and
            // deleted.
            if (!this.Page.EntList.Contains(Selection))
            {
                this.Page.EntList.Add(Selection);
            }
            return true;
        }

        public void OnCheckboxCheck(int Id, bool Checked) { }
        public void OnButtonPress(int Id) { }
        public void OnTextboxChanged(int Id, string Text) { }
        public void OnNumberboxChanged(int Id, double Value) { }
        public void OnListboxSelectionChanged(int Id, int Item) { }
        public void OnSelectionboxListChanged(int Id, int Count) { }

        /// <summary>
        /// Compares each line, arc and ellipse only with the earlier picks of its kind and deletes
        /// the repeats. Returns how many were deleted.
        /// </summary>
        private int DeleteDuplicates()
        {
            List<IgsLine> lines = new List<IgsLine>();
            List<IgsArc> arcs = new List<IgsArc>();
            List<IgsEllipse> ellipses = new List<IgsEllipse>();
            List<ISketchSegment> repeats = new List<ISketchSegment>();
            foreach (ISketchSegment swSeg in this.Page.EntList)
            {
                bool repeat = false;
                // Segments of any other type build no shape and so are never deleted.
                switch ((swSketchSegments_e)swSeg.GetType())
                {
                    case swSketchSegments_e.swSketchLINE:
                        // The new shape joins its list before the check and its own index, the
                        // last, is passed in. For picks L1, A1, L2 with L2 equal to L1, L2 is a
                        // repeat and L1 stays.
                        IgsLine line = new IgsLine(swSeg, PwrPk.DuplicateRounding);
                        lines.Add(line);
                        repeat = line.duplicate(lines.ToArray(), lines.Count - 1);
                        break;
                    case swSketchSegments_e.swSketchARC:
                        IgsArc arc = new IgsArc(swSeg, PwrPk.DuplicateRounding);
                        arcs.Add(arc);
                        repeat = arc.duplicate(arcs.ToArray(), arcs.Count - 1);
                        break;
                    case swSketchSegments_e.swSketchELLIPSE:
                        IgsEllipse ellipse = new IgsEllipse(swSeg, PwrPk.DuplicateRounding);
                        ellipses.Add(ellipse);
                        repeat = ellipse.duplicate(ellipses.ToArray(), ellipses.Count - 1);
                        break;
                }
                if (repeat)
                {
                    repeats.Add(swSeg);
                }
            }
            // Deletion works on the active document, so the picked segments are expected to belong
            // to it.
            IModelDoc2 swDoc = (IModelDoc2)this.userAddin.SwApp.ActiveDoc;
            swDoc.ClearSelection2(true);
            foreach (ISketchSegment swSeg in repeats)
            {
                // Each repeat is added to the selection (append true) so a single EditDelete
                // removes them all.
                swSeg.Select4(true, null);
            }
            // With no repeats nothing is selected, so the delete is skipped.
            if (repeats.Count > 0)
            {
                swDoc.EditDelete();
            }
            return repeats.Count;
        }
    }
}
