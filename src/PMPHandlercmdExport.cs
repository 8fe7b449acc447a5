using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
    /// <summary>
    /// Page events of the Export Components page: keeps the page's cmd fields in step with its
    /// controls and runs the chosen exports after the page closes with OK.
    /// </summary>
    public class PMPHandlercmdExport : IPropertyManagerPage2Handler9
    {
        private SwAddin userAddin;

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
        }

        public void AfterClose()
        {
        }

        public void OnCheckboxCheck(int Id, bool Checked)
        {
        }

        public void OnButtonPress(int Id)
        {
        }

        public void OnTextboxChanged(int Id, string Text)
        {
        }

        public void OnNumberboxChanged(int Id, double Value)
        {
        }

        public void OnListboxSelectionChanged(int Id, int Item)
        {
        }

        public bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText)
        {
            return true;
        }

        public void OnSelectionboxListChanged(int Id, int Count)
        {
        }
        #endregion
    }
}
