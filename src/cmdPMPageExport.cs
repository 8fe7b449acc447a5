/*
 * Builds and holds a SolidWorks PropertyManager page for picking components and export formats,
 * along with the fields that carry the chosen options. The constructor takes the application from
 * the add-in and builds the page once. Controls are added only when SolidWorks reports that the
 * page was created. Show records the model document and displays that same page, and ClearAll
 * resets the selection lists and option flags between uses. Page events go to a
 * PMPHandlercmdExport built from the same add-in, and the integer ID constants given at creation
 * tell the controls apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorksTools; 
using System.Reflection;
using System.Windows.Forms;

namespace PelroVan.Addin.swPwrPak
{
    /// <summary>
    /// The public fields are the state shared with other code: the page and control handles, the
    /// selection collections, and the option flags that ClearAll resets.
    /// </summary>
    public class cmdPMPageExport
    {
        #region Global Variables

        /// <summary>
        /// Assigned the result of CreatePropertyManagerPage, so it stays null if SolidWorks returns
        /// no page.
        /// </summary>
        public IPropertyManagerPage2 swPropertyPage = null;
        /// <summary>
        /// Created before the page because CreatePropertyManagerPage takes it as the event handler
        /// argument.
        /// </summary>
        public PMPHandlercmdExport handlercmdExport = null;
        public ISldWorks iSwApp;
        public SwAddin userAddin;

        /// <summary>
        /// Untyped list with an initial capacity of 20 that grows past that as entries are added.
        /// ClearAll empties it.
        /// </summary>
        public ArrayList ComponentDataArray = new ArrayList(20);    //Array to contain data on Components selected
        /// <summary>
        /// Also emptied by ClearAll, which resets it together with ComponentDataArray.
        /// </summary>
        public ArrayList OpenDocList = new ArrayList(20);

        /// <summary>
        /// Set by Show to the document the page is opened for. ClearAll does not clear it, so it
        /// keeps the last document shown.
        /// </summary>
        public IModelDoc2 cmdModel;
        /// <summary>
        /// ClearAll resets it to false.
        /// </summary>
        public bool IsPartOnly = false;

        // Output directory
        public const string ExportOutputDirectory = "\\Export\\";
                
        /// <summary>
        /// Holds short values with an initial capacity of 20. ClearAll clears it in the same call
        /// that clears the listbox.
        /// </summary>
        public List<short> SelectedComponents = new List<short>(20);

        //Page Elements handles

        public IPropertyManagerPageGroup group1, group2, group3, group4;
        /// <summary>
        /// Handles returned by AddControl and cast to the checkbox interface so that their Checked
        /// state can be set and read.
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox1, checkbox2, checkbox3, checkbox4, checkbox5, checkbox6, checkbox7, checkbox8, checkbox9,
            checkbox10, checkbox11, checkbox12, checkbox13, checkbox14, checkbox15, checkbox16;

        /// <summary>
        /// Created in group1 by AddControls. ClearAll calls Clear on it, so the page must already
        /// be built before ClearAll runs.
        /// </summary>
        public IPropertyManagerPageListbox list1;
        public IPropertyManagerPageTextbox textbox1;
        public IPropertyManagerPageLabel label1, label2, label3, label4;

        //Ids for handlers
        public const int group1ID = 0;
        /// <summary>
        /// These numbers are passed to AddGroupBox and AddControl, and the page handler receives
        /// them to identify which control raised an event.
        /// </summary>
        public const int group2ID = 1;
        public const int group3ID = 2;
        public const int group4ID = 3;
        public const int checkbox1ID = 4;
        public const int checkbox2ID = 5;
        public const int checkbox3ID = 6;
        public const int checkbox4ID = 7;
        public const int checkbox5ID = 8;
        public const int checkbox6ID = 9;
        public const int checkbox7ID = 10;
        public const int checkbox8ID = 11;
        public const int checkbox9ID = 12;
        public const int checkbox10ID = 13;
        public const int checkbox11ID = 14;
        public const int checkbox12ID = 15;
        public const int checkbox13ID = 16;
        public const int checkbox14ID = 17;
        public const int checkbox15ID = 18;
        public const int checkbox16ID = 19;
        public const int list1ID = 21;
        public const int textbox1ID = 16;
        public const int label1ID = 17;
        public const int label2ID = 18;
        public const int label3ID = 19;
        public const int label4ID = 20;
        /// <summary>
        /// ClearAll puts it back to 0.
        /// </summary>
        public int OnExitReason = 0;       // 0 - initial, 1 - Ok Pressed, 2 - Cancel pressed

        //Page Element values
        public bool cmdAuto;                //Auto Mode for filename creation
        public bool cmdUseSubDirectories = false;    // Create Subdirectories in Target directory for each model component
        public bool cmd3DPDF = false;       //Export 3D PDF for Assembly opttion selected
        public bool cmd3DSAT = false;       //Export 3D Sat File for Assembly option selected
        public bool cmd3DSTEP = false;      //Export 3D STEP File for Assembly option selected
        public bool cmd3DX_T = false;       //Export 3D Parasolid (x_t) File for Assembly option selected
        public bool cmdIgsSolid = false;    //Export Solids in .IGS format
        public bool cmdIgsSurface = false;  //Export Surface in .IGS format
        public bool cmdIgsSketch = false;   //Export Sketch Entities in .IGS format
        public bool cmdDXFSketch = false;   //Export Sketch Entities in DXF format
        /// <summary>
        /// Has no initializer, so it starts as false. ClearAll sets it to true, which matches
        /// checkbox13, the control AddControls checks by default.
        /// </summary>
        public bool cmdPwrPkIgs;            //Export Solids - Surfaces - Sketches to .IGS format
        public bool cmdAssIgs = false;// Export Solids - Surfaces - Sketches to .IGS format in an assembly part
        public bool cmdAssSktch = false;    // Export only Sketch entities with PwrpkMakeIGSExport in an assembly part files
        public bool cmdTSxtDxf = false;     // Export Parasolid files that match a TS-xxx format with their associated DXF files with the same rev
        #endregion

        /// <summary>
        /// Builds the page right away, so the add-in's SwApp must already be set when this runs.
        /// Every later Show call reuses the page built here.
        /// </summary>
        public cmdPMPageExport(SwAddin addin)
        {
            userAddin = addin;
            iSwApp = userAddin.SwApp;
            this.CreatePropertyManagerPage();
        }


        #region PMP Form Properties

        protected void CreatePropertyManagerPage()
        {
            // opt receives the creation status by reference. The value -1 only holds until the
            // call returns.
            int opt = -1;

            // The page gets OK and Cancel buttons. The enum flags are OR-ed together and cast to
            // int because the API takes an integer bitmask.
            var options = (int)(swPropertyManagerPageOptions_e.swPropertyManagerOptions_OkayButton | swPropertyManagerPageOptions_e.swPropertyManagerOptions_CancelButton);

            handlercmdExport = new PMPHandlercmdExport(userAddin);


            // The title, the button options and the handler are fixed here, and the status comes
            // back through opt.
            swPropertyPage = (IPropertyManagerPage2)iSwApp.CreatePropertyManagerPage("Export Components", options, handlercmdExport, ref opt);

            // Both checks are needed: controls are added only to a page that exists and that
            // SolidWorks reports as created with an Okay status.
            if ((this.swPropertyPage != null) && (opt == (int)swPropertyManagerPageStatus_e.swPropertyManagerPage_Okay))
            {

                try
                {

                    // Now add Controls to PropertyPage
                    this.AddControls();
                }
                catch (Exception e)
                {
                    // An exception from AddControls is shown to the user as a message and not
                    // rethrown, so construction still finishes, possibly with only some controls
                    // added.
                    iSwApp.SendMsgToUser2(e.Message, 0, 0);
                }
            }
            else
            {
                // On failure the method returns without a message, and swPropertyPage may then be
                // null.
                return;
            }


        }

        /// <summary>
        /// Resets the selection collections, the listbox and each of the fourteen option flags,
        /// plus OnExitReason. It does not touch the checkboxes' Checked state, so after a call the
        /// flags and the controls on the page can disagree.
        /// </summary>
        public void ClearAll()
        {
            this.IsPartOnly = false;
            this.SelectedComponents.Clear();
            this.list1.Clear();
            this.ComponentDataArray.Clear();
            this.OpenDocList.Clear();

            OnExitReason = 0;
            // cmdAuto and cmdPwrPkIgs come back as true, in line with checkbox1 and checkbox13,
            // which AddControls checks by default. The other flags return to false.
            cmdAuto = true;
            cmdUseSubDirectories = false;
            cmd3DPDF = false;
            cmd3DSAT = false;
            cmd3DSTEP = false;
            cmd3DX_T = false;
            cmdIgsSolid = false;
            cmdIgsSurface = false;
            cmdIgsSketch = false;
            cmdDXFSketch = false;
            cmdPwrPkIgs = true;
            cmdAssIgs = false;
            cmdAssSktch = false;
            cmdTSxtDxf = false;

        }
        /// <summary>
        /// Creates the four groups first, then the listbox and the checkboxes inside them. Within a
        /// group, controls appear in the order they are added, so moving a block changes the
        /// layout. Requires swPropertyPage to be non-null, which CreatePropertyManagerPage checks
        /// before calling.
        /// </summary>
        protected void AddControls()
        {

            short controlType = -1;
            short align = -1;
            int options = -1;


            // Add the groupbox
            options = (int)(swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded);


            // All four groups are added Visible and Expanded. options is assigned the same two
            // flags again before each group.
            this.group1 = this.swPropertyPage.AddGroupBox(group1ID, "Components", options);
            options = (int)(swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded);


            this.group2 = this.swPropertyPage.AddGroupBox(group2ID, "Part Export Type", options);
            options = (int)(swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded);


            this.group3 = this.swPropertyPage.AddGroupBox(group3ID, "Assembly Models", options);
            options = (int)(swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded);


            this.group4 = this.swPropertyPage.AddGroupBox(group4ID, "Auto Name Mode", options);
            // From here on, each control block sets controlType, align and options before calling
            // AddControl, because the three variables are shared across the blocks.
            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Listbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            // AddControl returns a general control object, so the result is cast to the listbox
            // interface before Height and Style can be used.
            this.list1 = (IPropertyManagerPageListbox)this.group1.AddControl(list1ID, controlType, "Components",
                align, options, "Select the components which will receive text");
            // Height and Style are set only when the cast result is non-null.
            if (list1 != null)
            {
                list1.Height = 100;
                list1.Style = 4;
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            // Select All is the only control that adds SmallGapAbove, which puts extra space
            // between it and the listbox above.
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled |
                                    swAddControlOptions_e.swControlOptions_SmallGapAbove);

            this.checkbox2 = (IPropertyManagerPageCheckbox)this.group1.AddControl(checkbox2ID, controlType, "Select All",
                align, options, "Check to Include All Listed Components");
            // Select All starts checked.
            checkbox2.Checked = true;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox3 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox3ID, controlType, "Solids IGS",
                align, options, "Export Solid Bodies to IGS File");
            checkbox3.Checked = false;


            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox4 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox4ID, controlType, "Surfaces IGS",
                align, options, "Export Surface Bodies to IGS File");
            checkbox4.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox5 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox5ID, controlType, "Lines and Arcs IGS",
                align, options, "Export Lines & Arcs to IGS File");
            checkbox5.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox12 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox12ID, controlType, "Lines and Arcs DXF",
                align, options, "Export Lines & Arcs to DXF File");
            checkbox12.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox13 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox13ID, controlType, "PwrPk IGS",
                align, options, "Export All Types to a Single IGS File");
            // PwrPk IGS starts checked, the only option in the Part Export Type group that does.
            checkbox13.Checked = true;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox16 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox16ID, controlType, "TS - Parasolid / DXF",
                align, options, "Export a Parasolid and DXF File for each");
            checkbox16.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            // options is 0 here, so Merge All is added without the Visible or Enabled flags,
            // unlike every other checkbox on the page.
            options = 0;

            this.checkbox6 = (IPropertyManagerPageCheckbox)this.group2.AddControl(checkbox6ID, controlType, "Merge All",
                align, options, "Merge all Types in one IGS File on different Layers");
            checkbox6.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            // The five assembly export options in group3 all start unchecked.
            this.checkbox9 = (IPropertyManagerPageCheckbox)this.group3.AddControl(checkbox9ID, controlType, "Export 3D PDF",
                align, options, "Export an Assembly 3D Model to an Adobe pdf file");
            checkbox9.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox10 = (IPropertyManagerPageCheckbox)this.group3.AddControl(checkbox10ID, controlType, "Export 3D Model (SAT)",
                align, options, "Export an Assembly 3D Model to an ACIS file");
            checkbox10.Checked = false;


            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox11 = (IPropertyManagerPageCheckbox)this.group3.AddControl(checkbox11ID, controlType, "Export 3D Model (Parasolid)",
                align, options, "Export an Assembly 3D Model to an Parasolid file");
            checkbox11.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox14 = (IPropertyManagerPageCheckbox)this.group3.AddControl(checkbox14ID, controlType, "Export 3D Model (IGES)",
                align, options, "Export an Assembly 3D Model to an IGS file");
            checkbox14.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox15 = (IPropertyManagerPageCheckbox)this.group3.AddControl(checkbox15ID, controlType, "Export Marked Sketches (IGES)",
                align, options, "Export Assembly Marked Sketeches to an IGS file");
            checkbox15.Checked = false;

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            // Both options in the Auto Name Mode group start checked.
            this.checkbox1 = (IPropertyManagerPageCheckbox)this.group4.AddControl(checkbox1ID, controlType, "Auto File Name and Revision",
                align, options, "Automatically Determine File Names and Revision Level");
            checkbox1.Checked = true;


            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)(swAddControlOptions_e.swControlOptions_Visible |
                                    swAddControlOptions_e.swControlOptions_Enabled);

            this.checkbox7 = (IPropertyManagerPageCheckbox)this.group4.AddControl(checkbox7ID, controlType, "Use Sub Directories",
                align, options, "Automatically Determine File Locations in Export Folder based on Part Name");
            checkbox7.Checked = true;



        }
        #endregion

        /// <summary>
        /// Stores the document before displaying the page. The same page object is shown on every
        /// call, so state left from an earlier use stays in place unless ClearAll runs first.
        /// </summary>
        public void Show(IModelDoc2 Doc)
        {
            cmdModel = Doc;
            swPropertyPage.Show();

        }

        #region Enumerations
        /// <summary>
        /// Numeric codes for export file types, running from 100 to 107 in steps of one.
        /// </summary>
        public enum zalviniaExportType
        {
            igs = 100,
            igss = 101,
            igsc = 102,
            igsass = 103,
            sat = 104,
            pdf = 105,
            step = 106,
            x_t = 107
        }
        #endregion



    }
}
