/*
 * Adds text to components from the Add Component Text page. Every control event copies the
 * controls into the page's cmd fields, and the Font button edits the shared text format. A picked
 * line or arc is kept only by its sketch's name and its own. On OK each chosen component's
 * document is searched for that sketch and entity by name, a new sketch on the same plane gets the
 * text at the entity's start point, and the ticked cuts follow. Each component's result becomes a
 * report line, and one failure doesn't stop the rest.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
    /// <summary>
    /// Page events of the Add Component Text page: keeps the page's cmd fields in step with its
    /// controls and adds the text to each chosen component after the page closes with OK.
    /// </summary>
    public class PMPHandlercmdText : IPropertyManagerPage2Handler9
    {
        private SwAddin userAddin;
        /// <summary>
        /// An inch is 0.0254 m and a point is 1/72 inch, so this turns points into the metres
        /// CharHeight is held in.
        /// </summary>
        private const double MetersPerPoint = 0.0254 / 72;

        public PMPHandlercmdText(SwAddin addin)
        {
            userAddin = addin;
        }

        private cmdPMPageText Page
        {
            get { return userAddin.PageText; }
        }

        #region IPropertyManagerPage2Handler9 Members
        public void OnClose(int Reason)
        {
            Page.OnExitReason = Reason;
            ReadControls();
        }

        public void AfterClose()
        {
            // A null item list means no component was chosen, and then nothing is added.
            if (Page.OnExitReason == (int)swPropertyManagerPageCloseReasons_e.swPropertyManagerPageClose_Okay && Page.cmdSelectedItems != null)
            {
                AddComponentText();
            }
        }

        public void OnCheckboxCheck(int Id, bool Checked)
        {
            ReadControls();
        }

        public void OnTextboxChanged(int Id, string Text)
        {
            ReadControls();
        }

        public void OnNumberboxChanged(int Id, double Value)
        {
            ReadControls();
        }

        public void OnListboxSelectionChanged(int Id, int Item)
        {
            ReadControls();
        }

        /// <summary>
        /// The "Font" button opens the font dialog; the chosen face, size and style become the
        /// text format.
        /// </summary>
        public void OnButtonPress(int Id)
        {
            if (Id != cmdPMPageText.button1ID)
                return;
            ITextFormat format = Page.cmdTextFormat;
            using (FontDialog dialog = new FontDialog())
            {
                // The format's bold and italic flags set the dialog's starting style, and
                // CharHeight in metres is turned into points for its size.
                FontStyle style = (format.Bold ? FontStyle.Bold : FontStyle.Regular) | (format.Italic ? FontStyle.Italic : FontStyle.Regular);
                dialog.Font = new Font(format.TypeFaceName, (float)(format.CharHeight / MetersPerPoint), style);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    format.TypeFaceName = dialog.Font.Name;
                    // Points go back to metres: 12 pt gives 12 × 0.0254 / 72 ≈ 0.004233 m.
                    format.CharHeight = dialog.Font.SizeInPoints * MetersPerPoint;
                    format.Bold = dialog.Font.Bold;
                    format.Italic = dialog.Font.Italic;
                    Page.textbox2.Text = format.TypeFaceName;
                    // num4 must take the new height, because ReadControls copies num4 into
                    // CharHeight on the next event and would otherwise undo the dialog's size.
                    Page.num4.Value = format.CharHeight;
                }
            }
        }

        /// <summary>
        /// A line or arc picked into the box is kept by its sketch's name and its own, so the same
        /// entity can be found in each component.
        /// </summary>
        public bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText)
        {
            ISketchSegment swSeg = Selection as ISketchSegment;
            // Only lines and arcs are accepted, since AddText reads the start point of one or the
            // other.
            if (swSeg == null || (swSeg.GetType() != (int)swSketchSegments_e.swSketchLINE && swSeg.GetType() != (int)swSketchSegments_e.swSketchARC))
                return false;
            // Names, not the object, are kept so the match can be made in other documents; a later
            // pick replaces the earlier names.
            Page.SelectedSketch = ((IFeature)swSeg.GetSketch()).Name;
            Page.SelectedEntity = swSeg.GetName();
            return true;
        }

        public void OnSelectionboxListChanged(int Id, int Count)
        {
        }
        #endregion

        /// <summary>
        /// The page's fields take the controls' values; "Select All" takes every listed item.
        /// </summary>
        private void ReadControls()
        {
            cmdPMPageText p = Page;
            p.cmdText = p.textbox1.Text;
            p.cmdUseCustomProperties = p.checkbox1.Checked;
            p.cmdCutPocket = p.checkbox2.Checked;
            p.cmdCutText = p.checkbox3.Checked;
            p.cmdUseSystemFont = p.checkbox5.Checked;
            p.cmdPocketDepth = p.num2.Value;
            p.cmdTextDepth = p.num3.Value;
            p.cmdTextFormat.CharHeight = p.num4.Value;
            if (p.checkbox4.Checked)
            {
                // "Select All" (checkbox4) lists every index from 0 to ItemCount-1.
                p.cmdSelectedItems = new short[p.list1.ItemCount];
                for (short i = 0; i < p.cmdSelectedItems.Length; i++)
                    p.cmdSelectedItems[i] = i;
            }
            else
            {
                // Otherwise the highlighted indexes, which may come back null.
                p.cmdSelectedItems = (short[])p.list1.GetSelectedItems();
            }
        }

        private void AddComponentText()
        {
            cmdPMPageText p = Page;
            StringBuilder report = new StringBuilder();
            // In a part every chosen item works on the part itself.
            bool isPart = p.cmdModel.GetType() == (int)swDocumentTypes_e.swDocPART;
            foreach (short item in p.cmdSelectedItems)
            {
                IModelDoc2 model = isPart ? p.cmdModel : (IModelDoc2)((zalviniaComponentData)p.ComponentDataArray[item]).swComp.GetModelDoc2();
                // A component whose document comes back null is skipped without a report line.
                if (model == null)
                    continue;
                string name = System.IO.Path.GetFileNameWithoutExtension(model.GetPathName());
                try
                {
                    AddText(model);
                    report.AppendLine(string.Format("{0}: text added", name));
                }
                catch (Exception e)
                {
                    report.AppendLine(string.Format("{0}: {1}", name, e.Message));
                }
            }
            userAddin.SwApp.SendMsgToUser2(report.ToString(), 0, 0);
        }

        /// <summary>
        /// Adds a sketch on the base sketch's plane holding the text along the chosen entity, then
        /// the ticked cuts.
        /// </summary>
        private void AddText(IModelDoc2 model)
        {
            cmdPMPageText p = Page;
            IFeature baseSketch = null;
            // The whole tree is walked with no break, so when several sketches share the name the
            // last one wins; the entity search below keeps its last match the same way.
            for (IFeature swFeat = model.IFirstFeature(); swFeat != null; swFeat = swFeat.IGetNextFeature())
            {
                if (swFeat.Name == p.SelectedSketch && swFeat.GetSpecificFeature2() is ISketch)
                    baseSketch = swFeat;
            }
            if (baseSketch == null)
                throw new Exception(string.Format("no sketch {0}", p.SelectedSketch));
            ISketch swSketch = (ISketch)baseSketch.GetSpecificFeature2();
            ISketchSegment entity = null;
            object[] segments = swSketch.GetSketchSegments();
            if (segments != null)
            {
                foreach (ISketchSegment swSeg in segments)
                {
                    if (swSeg.GetName() == p.SelectedEntity)
                        entity = swSeg;
                }
            }
            if (entity == null)
                throw new Exception(string.Format("no entity {0} in {1}", p.SelectedEntity, p.SelectedSketch));
            string text = p.cmdText;
            if (p.cmdUseCustomProperties)
            {
                // The text names a custom property; the empty configuration name reads the
                // document-level value, and an empty result counts as missing.
                text = ((ModelDoc2)model).GetCustomInfoValue("", p.cmdText);
                if (text == "")
                    throw new Exception(string.Format("no custom property {0}", p.cmdText));
            }

            int entityType = 0;
            model.ClearSelection2(true);
            ((IEntity)swSketch.GetReferenceEntity(ref entityType)).Select4(false, null);
            model.SketchManager.InsertSketch(true);
            // Kept while active so the text cut can select it after the sketch closes.
            ISketch textSketch = (ISketch)model.GetActiveSketch2();
            entity.Select4(false, null);
            // The entity's start point, in the base sketch, gives the text's position.
            ISketchPoint start = entity.GetType() == (int)swSketchSegments_e.swSketchLINE ? ((ISketchLine)entity).IGetStartPoint2() : ((ISketchArc)entity).IGetStartPoint2();
            ISketchText swText = model.SketchManager.InsertSketchText(start.X, start.Y, start.Z, text, 0, 0, 0, 100, 0);
            swText.SetTextFormat(p.cmdUseSystemFont, p.cmdTextFormat);
            // The second InsertSketch closes the text sketch before any cut.
            model.SketchManager.InsertSketch(true);

            // The pocket cut uses the base sketch itself and the text cut the new sketch, each to
            // its own depth.
            if (p.cmdCutPocket)
                Cut(model, baseSketch, p.cmdPocketDepth);
            if (p.cmdCutText)
                Cut(model, (IFeature)textSketch, p.cmdTextDepth);
        }

        private static void Cut(IModelDoc2 model, IFeature sketch, double depth)
        {
            model.ClearSelection2(true);
            // Only the given sketch is selected, so the cut takes its profile from it alone; the
            // same depth goes into both depth arguments.
            sketch.Select2(false, 0);
            model.FeatureManager.FeatureCut4(true, false, false, 0, 0, depth, depth, false, false, false, false, 0, 0,
                false, false, false, false, false, true, true, true, true, false, 0, 0, false, false);
        }
    }
}
