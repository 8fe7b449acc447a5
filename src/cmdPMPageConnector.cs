/*
 * Builds and shows a SolidWorks PropertyManager page for picking two sketches and choosing loft
 * and export options. The constructor creates the page once through the running SolidWorks
 * application and passes a PMPHandlercmdConnector to it, so SolidWorks sends the page's events to
 * that handler. It then fills the page with four groups: a sketch selection box with five count
 * and check labels in each of the first two, loft-type checkboxes in the third, and an
 * export-marking checkbox in the fourth. The controls, their integer IDs and the selection state
 * are public fields that code outside the class reads and sets. ClearAll resets the state and
 * captions, and Show binds a model document and displays the same page again.
 */
using System;
using PelroVan.Addin.swPwrPak;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak {
    /// <summary>
    /// This class implements the property manager page for the Create Sketch Connector
    /// </summary>
    public class cmdPMPageConnector {
        // The IPropertyManagerPage2 interfaceis the UI that defines the PropertyManagerPage and
        // also represents the PropertyManagerPage after it is created
        private IPropertyManagerPage2 swPropertyPage = default(IPropertyManagerPage2);

        // This is specialized class bases on the SolidWorks IPropertyManagerPageHandler2 interface
        private PMPHandlercmdConnector handlercmdConnector = null;
        /// <summary>
        /// Copied from userAddin.SwApp in the constructor; it creates the page, reports AddControls
        /// errors and is passed to every new cSSCon.
        /// </summary>
        ISldWorks iSwApp;
        SwAddin userAddin;
        /// <summary>
        /// Replaced with the document given to Show each time the page is displayed.
        /// </summary>
        public IModelDoc2 cmdModel = null;

        // Declare the groups that will contain the controls
        IPropertyManagerPageGroup group1;
        /// <summary>
        /// Each group must exist before its controls, because AddControls adds every control
        /// through its group object.
        /// </summary>
        IPropertyManagerPageGroup group2;
        IPropertyManagerPageGroup group3;
        IPropertyManagerPageGroup group4;

        // Declare the controls that are in each group
        public IPropertyManagerPageSelectionbox selectionbox1;
        public IPropertyManagerPageSelectionbox selectionbox2;
        public IPropertyManagerPageSelectionbox selectionbox3;
        public IPropertyManagerPageCheckbox checkbox1;
        public IPropertyManagerPageCheckbox checkbox2;
        public IPropertyManagerPageCheckbox checkbox3;
        public IPropertyManagerPageLabel label1;
        public IPropertyManagerPageLabel label2;
        public IPropertyManagerPageLabel label3;
        public IPropertyManagerPageLabel label4;
        public IPropertyManagerPageLabel label5;
        public IPropertyManagerPageLabel label6;
        public IPropertyManagerPageLabel label7;
        public IPropertyManagerPageLabel label8;
        public IPropertyManagerPageLabel label9;
        public IPropertyManagerPageLabel label10;

        // Declare the group control IDs
        public const int group1ID = 0;
        public const int group2ID = 1;
        public const int group3ID = 2;
        public const int group4ID = 3;

        // Declare the select box control IDs
        public const int selectionbox1ID = 4;
        public const int selectionbox2ID = 5;
        public const int selectionbox3ID = 6;

        // Declare the label box control IDs
        public const int label1ID = 7;
        public const int label2ID = 8;
        public const int label3ID = 9;
        public const int label4ID = 10;
        public const int label5ID = 11;
        public const int label6ID = 12;
        public const int label7ID = 13;
        public const int label8ID = 14;
        public const int label9ID = 15;
        public const int label10ID = 16;
        // Declare the check box control IDs
        public const int checkbox1ID = 17;
        public const int checkbox2ID = 18;
        public const int checkbox3ID = 19;

        // Declare miscellaneous variales here
        public string SelectedSketch1;
        public ISketch swSketch1 = null;
        public int Sketch1TotalCount = 0;
        public bool CheckSketch1 = false;
        public string SelectedSketch2;
        public ISketch swSketch2 = null;
        public bool CheckSketch2 = false;
        public int Sketch2TotalCount = 0;
        public string Selected3DSketch;
        public ISketch sw3DSketch = null;
        public int OnExitReason = 0;
        public int SketchCount = 0;
        /// <summary>
        /// Created in the constructor and again by every Show; ClearAll sets it to null, so after
        /// ClearAll it is only usable again once Show has run.
        /// </summary>
        public cSSCon addConnectors;
        public bool CreateLoftCut = false;
        public bool CreateLoft = false;
        public bool RenameSketches = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public cmdPMPageConnector(SwAddin addin) {
            // The order matters: iSwApp comes from userAddin, and both the page creation and
            // cSSCon need iSwApp to be set first.
            userAddin = addin;
            iSwApp = userAddin.SwApp;
            CreatePropertyManagerPage();
            addConnectors = new cSSCon(iSwApp);
        }

        protected void CreatePropertyManagerPage() {
            // Starts at -1, so it only counts as success when CreatePropertyManagerPage writes the
            // Okay status into it.
            int errors = -1;
            // The two flags are combined with a bitwise OR, so the page shows both an OK and a
            // Cancel button.
            int options = (int)(swPropertyManagerPageOptions_e.swPropertyManagerOptions_OkayButton | swPropertyManagerPageOptions_e.swPropertyManagerOptions_CancelButton);
            handlercmdConnector = new PMPHandlercmdConnector(userAddin);
            swPropertyPage = (IPropertyManagerPage2)iSwApp.CreatePropertyManagerPage("Create 3D Connectors", options,
                    handlercmdConnector, ref errors);
            // Controls are added only when the page exists and the status is Okay; otherwise every
            // control field stays null, and ClearAll, which uses them without checks, would throw.
            if (swPropertyPage != null && errors == (int)swPropertyManagerPageStatus_e.swPropertyManagerPage_Okay) {
                try {
                    AddControls();
                }
                catch (Exception e) {
                    // An exception from AddControls is shown to the user instead of propagating,
                    // so the constructor finishes with whatever controls were added before the
                    // failure.
                    iSwApp.SendMsgToUser2(e.Message, 0, 0);
                }
            }
        }

        /// <summary>
        /// Clear all entries
        /// </summary>
        public void ClearAll() {
            // Reset all internal variables and controls
            SelectedSketch1 = "";
            // Entity counts go back to zero and the selected sketch names become empty strings
            // rather than null.
            Sketch1TotalCount = 0;
            SelectedSketch2 = "";
            Sketch2TotalCount = 0;
            Selected3DSketch = "";
            swSketch1 = null;
            swSketch2 = null;
            sw3DSketch = null;
            // This drops the cSSCon instance; Show creates a new one before the page is displayed
            // again.
            addConnectors = null;
            CreateLoftCut = true;
            CreateLoft = false;
            RenameSketches = false;
            OnExitReason = 0;
            // The format {0,5:D} right-aligns an integer in five characters after a tab, so 0
            // gives "Lines:\t    0" and 123 gives "Lines:\t  123".
            label1.Caption = string.Format("Lines:\t{0,5:D}", 0);
            label2.Caption = string.Format("Arcs:\t{0,5:D}", 0);
            label3.Caption = string.Format("Splines:\t{0,5:D}", 0);
            label4.Caption = string.Format("Total:\t{0,5:D}", 0);
            label5.Caption = "Check:";
            label6.Caption = string.Format("Lines:\t{0,5:D}", 0);
            label7.Caption = string.Format("Arcs:\t{0,5:D}", 0);
            label8.Caption = string.Format("Splines:\t{0,5:D}", 0);
            label9.Caption = string.Format("Total:\t{0,5:D}", 0);
            label10.Caption = "Check:";
            // AddControls never sets Checked, so these lines set the visible defaults: Cut Loft
            // on, Extrude Loft off and Mark -EDM on.
            checkbox1.Checked = true;
            checkbox2.Checked = false;
            checkbox3.Checked = true;
        }

        /// <summary>
        /// Add the controls into the property manager page instance
        /// </summary>
        protected void AddControls() {
            short controlType;
            short align;
            int options;

            // Visible and Expanded are combined with a bitwise OR, so each group is shown open;
            // the same value is rebuilt before every group.
            options = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            group1 = (IPropertyManagerPageGroup)swPropertyPage.AddGroupBox(group1ID, "Sketch 1", options);

            options = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            group2 = (IPropertyManagerPageGroup)swPropertyPage.AddGroupBox(group2ID, "Sketch 2", options);

            options = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            group3 = (IPropertyManagerPageGroup)swPropertyPage.AddGroupBox(group3ID, "Loft Type", options);

            options = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            group4 = (IPropertyManagerPageGroup)swPropertyPage.AddGroupBox(group4ID, "Mark for Export -EDM", options);

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Selectionbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // The caption and the tooltip are both "Select Sketch 1"; the result is cast to the
            // selection box interface and checked for null before it is configured.
            selectionbox1 = (IPropertyManagerPageSelectionbox)group1.AddControl(selectionbox1ID, controlType, "Select Sketch 1", align,
                options, "Select Sketch 1");
            if (selectionbox1 != null) {
                // Height sets the box's size in the page; the three flags make the box hold at
                // most one sketch and stop that sketch from also being taken by the other box.
                selectionbox1.Height = 12;
                selectionbox1.AllowMultipleSelectOfSameEntity = false;
                selectionbox1.AllowSelectInMultipleBoxes = false;
                selectionbox1.SingleEntityOnly = true;
                // The filter holds only swSelSKETCHES, so the box accepts sketches and no other
                // entity type.
                int[] filter = new int[1] { (int)swSelectType_e.swSelSKETCHES };
                selectionbox1.SetSelectionFilters(filter);
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // Created with an empty caption; the caption is set below and later rewritten with
            // counts in the format ClearAll uses.
            label1 = (IPropertyManagerPageLabel)group1.AddControl(label1ID, controlType, "", align,
                options, "# of Line Entities in Sketch 1");
            if (label1 != null) {
                // The sunken style is applied to label1 through label5 in group 1; the group 2
                // labels keep the default style.
                label1.Style = (int)swPropertyManagerPageLabelStyle_e.swPropertyManagerPageLabel_Sunken;
                label1.Caption = "Lines:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label2 = (IPropertyManagerPageLabel)group1.AddControl(label2ID, controlType, "", align,
                options, "# Arcs Entities in Sketch 1");
            if (label2 != null) {
                label2.Style = (int)swPropertyManagerPageLabelStyle_e.swPropertyManagerPageLabel_Sunken;
                label2.Caption = "Arcs:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label3 = (IPropertyManagerPageLabel)group1.AddControl(label3ID, controlType, "", align,
                options, "# Spline Entities in Sketch 1");
            if (label3 != null) {
                label3.Style = (int)swPropertyManagerPageLabelStyle_e.swPropertyManagerPageLabel_Sunken;
                label3.Caption = "Splines:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label4 = (IPropertyManagerPageLabel)group1.AddControl(label4ID, controlType, "", align,
                options, "Total # Entities in Sketch 2");
            if (label4 != null) {
                label4.Style = (int)swPropertyManagerPageLabelStyle_e.swPropertyManagerPageLabel_Sunken;
                label4.Caption = "Total:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label5 = (IPropertyManagerPageLabel)group1.AddControl(label5ID, controlType, "", align,
                options, "Check Sketch for Loft");
            if (label5 != null) {
                label5.Style = (int)swPropertyManagerPageLabelStyle_e.swPropertyManagerPageLabel_Sunken;
                label5.Caption = "Check:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Selectionbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // Configured like selectionbox1: one sketch at most, not shared with the other box,
            // and filtered to sketches only.
            selectionbox2 = (IPropertyManagerPageSelectionbox)group2.AddControl(selectionbox2ID, controlType, "Select Sketch 2", align,
                options, "Select Sketch 2");
            if (selectionbox2 != null) {
                selectionbox2.Height = 12;
                selectionbox2.AllowMultipleSelectOfSameEntity = false;
                selectionbox2.AllowSelectInMultipleBoxes = false;
                selectionbox2.SingleEntityOnly = true;
                int[] filter = new int[1] { (int)swSelectType_e.swSelSKETCHES };
                selectionbox2.SetSelectionFilters(filter);
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // Labels 6 to 10 match labels 1 to 5 in meaning but belong to group 2 and report on
            // Sketch 2.
            label6 = (IPropertyManagerPageLabel)group2.AddControl(label6ID, controlType, "", align,
                options, "# of Line Entities in Sketch 2");
            if (label6 != null) {
                label6.Caption = "Lines:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label7 = (IPropertyManagerPageLabel)group2.AddControl(label7ID, controlType, "", align,
                options, "# Arcs Entities in Sketch 2");
            if (label7 != null) {
                label7.Caption = "Arcs:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label8 = (IPropertyManagerPageLabel)group2.AddControl(label8ID, controlType, "", align,
                options, "# Spline Entities in Sketch 2");
            if (label8 != null) {
                label8.Caption = "Splines:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label9 = (IPropertyManagerPageLabel)group2.AddControl(label9ID, controlType, "", align,
                options, "Total # Entities in Sketch 2");
            if (label9 != null) {
                label9.Caption = "Total:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            label10 = (IPropertyManagerPageLabel)group2.AddControl(label10ID, controlType, "", align,
                options, "Check Sketch for Loft");
            if (label10 != null) {
                label10.Caption = "Check:";
            }

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // The checkbox is created without an initial state; ClearAll sets Checked on all three
            // checkboxes.
            checkbox1 = (IPropertyManagerPageCheckbox)group3.AddControl(checkbox1ID, controlType, "Cut Loft", align,
                options, "Check to Create a Cut Loft");

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            checkbox2 = (IPropertyManagerPageCheckbox)group3.AddControl(checkbox2ID, controlType, "Extrude Loft", align,
                options, "Check to Create a Cut Loft");

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            align = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            options = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;
            // The only control in group 4; ClearAll ticks it by default.
            checkbox3 = (IPropertyManagerPageCheckbox)group4.AddControl(checkbox3ID, controlType, "Mark -EDM", align,
                options, "Rename each Selected Sketch and the new 3D Sketch for CAM Export");
        }

        /// <summary>
        /// The page built in the constructor is reused on every call; only cmdModel and
        /// addConnectors are replaced before it is displayed.
        /// </summary>
        public void Show(IModelDoc2 Doc) {
            cmdModel = Doc;
            // A new cSSCon replaces any earlier one, including the null left by ClearAll, so each
            // showing starts with a fresh instance.
            addConnectors = new cSSCon(iSwApp);
            swPropertyPage.Show();
        }
    }
}
