/*
 * Builds a SolidWorks PropertyManager page titled "Delete Duplicates" with OK and Cancel buttons,
 * holding one expanded group with a single selection box that accepts only sketch segments. The
 * constructor creates the page right away through the add-in's SwApp and passes a new
 * PMPHandlercmdDelete as its event handler, so the page's callbacks go to that handler. Controls
 * are added only when creation reports success, and Show then displays the page.
 */
namespace PelroVan.Addin.swPwrPak
{
    using System;
    using System.Collections;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;

    public class cmdPMPageDelete
    {
        public System.Collections.ArrayList EntList = new ArrayList(20);
        private SolidWorks.Interop.sldworks.IPropertyManagerPage2 swPropertyPage;

        private PMPHandlercmdDelete handlercmdDelete;
        private SolidWorks.Interop.sldworks.ISldWorks iSwApp;
        private SwAddin userAddin;
        
        private SolidWorks.Interop.sldworks.IPropertyManagerPageGroup group1;
        public SolidWorks.Interop.sldworks.IPropertyManagerPageSelectionbox selectionbox1;
        
        /// <summary>
        /// Control IDs given to AddGroupBox and AddControl; handler callbacks identify controls by
        /// these numbers, so each must stay unique on the page.
        /// </summary>
        public const int group1ID = 0;
        
        
        public const int selectionbox1ID = 1;
        
        public int OnExitReason; 
        
        public cmdPMPageDelete(SwAddin addin)
        {
            userAddin = addin;
            iSwApp = userAddin.SwApp;
            this.CreatePropertyManagerPage();
        }
 
        protected void CreatePropertyManagerPage()
        {
            int options = (int)(swPropertyManagerPageOptions_e.swPropertyManagerOptions_OkayButton
                        | swPropertyManagerPageOptions_e.swPropertyManagerOptions_CancelButton);

            // CreatePropertyManagerPage fills this through ref; controls are added only when it
            // comes back as swPropertyManagerPage_Okay and the page is not null.
            int errors = -1;

            // Create the PropertyManagerPage.
            this.handlercmdDelete = new PMPHandlercmdDelete(userAddin);
            this.swPropertyPage = (IPropertyManagerPage2)iSwApp.CreatePropertyManagerPage("Delete Duplicates", options, 
                        this.handlercmdDelete, ref errors);
            if ((this.swPropertyPage != null) && (errors == (int)swPropertyManagerPageStatus_e.swPropertyManagerPage_Okay))
            {
                try
                {
                    // Add the controls to the PropertyManagerPage.
                    this.AddControls();
                }
                catch (Exception e)
                {
                    // A failure while adding controls is reported to the user in a message box
                    // rather than thrown, and the page keeps any controls added before the
                    // failure.
                    iSwApp.SendMsgToUser2(e.Message, 0, 0);
                    return;
                }
            }
        }
        
        protected void AddControls()
        {
            // The -1 values are placeholders; each is overwritten before it is passed to the API.
            short controlType = -1; 
            short align = -1;
            int options = -1;

            options = (int)(swAddGroupBoxOptions_e.swGroupBoxOptions_Visible 
                        | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded);
            this.group1 = (IPropertyManagerPageGroup)this.swPropertyPage.AddGroupBox(group1ID, "Items to Delete", options);

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Selectionbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_Indent;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible
                                    | swAddControlOptions_e.swControlOptions_Enabled);
            this.selectionbox1 = (IPropertyManagerPageSelectionbox)this.group1.AddControl(selectionbox1ID,
                                                controlType, 
                                                "Delete", 
                                                align, 
                                                options, 
                                                "Select Sketch Segments to Delete");
            this.selectionbox1.Height = 100;

            // One entity cannot be picked twice in this box, and it cannot also appear in another
            // selection box, but several different entities can be selected.
            this.selectionbox1.AllowMultipleSelectOfSameEntity = false;

            this.selectionbox1.AllowSelectInMultipleBoxes = false;
            
            this.selectionbox1.SingleEntityOnly = false;

            // Limits what the user can pick into the box to sketch segments only.
            int[] entityTypesToFilter = {(int)swSelectType_e.swSelSKETCHSEGS}; 
            
            this.selectionbox1.SetSelectionFilters(entityTypesToFilter);
        }
        
        
        public void Show()
        {
            // Relies on the page created in the constructor.
            this.swPropertyPage.Show();
        }
    }
}
