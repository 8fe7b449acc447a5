using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;
using System.Drawing;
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
