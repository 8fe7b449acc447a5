using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections;

namespace PelroVan.Addin.swPwrPak
{
    #region Property Manager constants

    /// <summary>
    /// The class represents the "Add Component Text" page on the SolidWorks PropertyManager.  Creates
    /// the groups and controls for text, cut features and font.
    /// </summary>
    public class cmdPMPageText // this is a PropertyManagerPage
    {
        #region Local PropertyManager Controls Variables

        /// <summary>
        /// Null when the page could not be created, and every later use of the page depends on it.
        /// </summary>
        private IPropertyManagerPage2 swPropertyPage;
        private PMPHandlercmdText handlercmdText;
        private SolidWorks.Interop.sldworks.ISldWorks iSwApp;
        private SwAddin userAddin;

        // this is the model attached to the cmdPage
        public IModelDoc2 cmdModel;

        // local variables

        /// <summary>
        /// Child 1 groupbox
        /// </summary>
        private IPropertyManagerPageGroup group1;

        /// <summary>
        /// Child 2 groupbox
        /// </summary>
        private IPropertyManagerPageGroup group2;

        /// <summary>
        /// Child 2 and 3 groupbox
        /// </summary>
        private IPropertyManagerPageGroup group3;


        /// <summary>
        /// Child 1 child 2 textbox
        /// </summary>
        public IPropertyManagerPageTextbox textbox1;

        /// <summary>
        /// Child 3 and 4 textbox
        /// </summary>
        public IPropertyManagerPageTextbox textbox2;

        /// <summary>
        /// Child 1 Checkbox (Include Custom Properties)
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox1;


        /// <summary>
        /// Child 2 Checkbox (Cut pocket)
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox2;

        /// <summary>
        /// Child 2 Checkbox (Cut Text)
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox3;

        /// <summary>
        /// Child 1 Checkbox (Select All)
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox4;


        /// <summary>
        /// Child 3 and 4 checkbox (Use System Font)
        /// </summary>
        public IPropertyManagerPageCheckbox checkbox5;


        /// <summary>
        /// Child 1 child 4 list box (components)
        /// </summary>
        public IPropertyManagerPageListbox list1;

        /// <summary>
        /// Child 1 selection box (Prop Text Entity)
        /// </summary>
        public IPropertyManagerPageSelectionbox selectionbox1;


        /// <summary>
        /// Child 2 Number box
        /// </summary>
        public IPropertyManagerPageNumberbox num2;

        /// <summary>
        /// Child 3 and 4 Number box
        /// </summary>
        public IPropertyManagerPageNumberbox num3;

        /// <summary>
        /// Child 3 and 4 Number box for text height
        /// </summary>
        public IPropertyManagerPageNumberbox num4;

        /// <summary>
        /// Button for font dialog
        /// </summary>
        public IPropertyManagerPageButton button1;

        /// <summary>
        /// Child 1 child 3 label
        /// </summary>
        public IPropertyManagerPageLabel label1;

        /// <summary>
        /// Child 1 child 4 label
        /// </summary>
        public IPropertyManagerPageLabel label2;

        /// <summary>
        /// Child 2 child 1 label
        /// </summary>
        public IPropertyManagerPageLabel label3;

        /// <summary>
        /// Child 3 child 3 label
        /// </summary>
        public IPropertyManagerPageLabel label4;

        #region Text Def Entities

        /// <summary>
        /// ID used for group1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int group1ID = 0;

        /// <summary>
        /// ID used for group2 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int group2ID = 1;

        /// <summary>
        /// ID used for group3 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int group3ID = 2;


        /// <summary>
        /// ID used for textbox1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int textbox1ID = 3;

        /// <summary>
        /// ID used for textbox2 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int textbox2ID = 4;

        /// <summary>
        /// ID used for checkbox1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int checkbox1ID = 5;

        /// <summary>
        /// ID used for checkbox2 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int checkbox2ID = 6;

        /// <summary>
        /// ID used for checkbox3 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int checkbox3ID = 7;

        /// <summary>
        /// ID used for checkbox4 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int checkbox4ID = 8;

        /// <summary>
        /// ID used for checkbox5 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int checkbox5ID = 9;

        /// <summary>
        /// ID used for list1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int list1ID = 10;

        /// <summary>
        /// ID used for selectionbox1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int selectionbox1ID = 11;

        /// <summary>
        /// ID used for num2 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int num2ID = 12;

        /// <summary>
        /// ID used for num3 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int num3ID = 13;

        /// <summary>
        /// ID used for num4 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int num4ID = 14;

        /// <summary>
        /// ID used for button1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int button1ID = 15;


        /// <summary>
        /// ID used for label1 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int label1ID = 16;

        /// <summary>
        /// ID used for label2 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int label2ID = 17;

        /// <summary>
        /// ID used for label3 in this code file, 
        /// you can give it any value you want as long as it is unique in this file
        /// </summary>
        public const int label3ID = 18;

        /// <summary>
        /// ID used for label4 in this code file
        /// </summary>
        public const int label4ID = 19;

        #endregion Text Def Entities

        #endregion Local PropertyManager Controls Variables

        // define all variables

        // dummy variables
        public string SelectedEntity;
        /// <summary>
        /// SelectedEntity and SelectedSketch are cleared to empty strings by ClearAll, not to null.
        /// </summary>
        public string SelectedSketch;
        /// <summary>
        /// Holds a swPropertyManagerPageCloseReasons_e value stored as an int.
        /// </summary>
        public int OnExitReason;

        // real variables
        public bool DefaultFontRetrieved = false;

        // this array will hold component data
        public ArrayList ComponentDataArray = new ArrayList(20);

        // this array will hold the open document list
        public ArrayList OpenDocList = new ArrayList(20);

        public cmdPMPageText(SwAddin addin)
        {
            // The add-in is stored first because CreatePropertyManagerPage uses both userAddin and
            // iSwApp.
            userAddin = addin;
            iSwApp = userAddin.SwApp;
            // The page and its controls are built once, here in the constructor. Show only
            // displays that same page again with a new model.
            CreatePropertyManagerPage();
        }

        /// <summary>
        /// Create the propertymanagerpage and add its controls
        /// </summary>
        protected void CreatePropertyManagerPage()
        {
            // errors is passed by reference and receives the error code from
            // CreatePropertyManagerPage. It starts at -1 so that a call which never writes it
            // still fails the Okay test below.
            int errors = -1, options = (int)(swPropertyManagerPageOptions_e.swPropertyManagerOptions_OkayButton | swPropertyManagerPageOptions_e.swPropertyManagerOptions_CancelButton);

            // The handler is created before the page because it is passed into
            // CreatePropertyManagerPage and receives the page's events.
            handlercmdText  = new PMPHandlercmdText(userAddin);
            swPropertyPage  = (IPropertyManagerPage2)
                iSwApp.CreatePropertyManagerPage("Add Component Text",
                                                 options,
                                                 handlercmdText,
                                                 ref errors);

            // Controls are added only when the page was created and the error code returned
            // through errors is Okay. On any other result the page has no controls, so list1,
            // num2 and the other control fields stay null.
            if (swPropertyPage != null && errors == (int)swPropertyManagerPageStatus_e.swPropertyManagerPage_Okay)
            {
                try
                {
                    // An exception while adding controls is reported to the user instead of
                    // escaping the constructor. Controls created before the failure keep their
                    // values, and the rest stay null.
                    AddControls();
                }
                catch (Exception e)
                {
                    iSwApp.SendMsgToUser2(e.Message, 0, 0);
                }
            }
        }

        public void ClearAll()
        {
            // ClearAll resets only the command fields and collections shown here. cmdText is
            // emptied, but cmdTextFormat, cmdUseCustomProperties and cmdUseSystemFont keep their
            // last values.
            cmdCutPocket = false;
            cmdCutText = false;
            cmdPocketDepth = 0.0;
            cmdTextDepth = 0.0;
            cmdText = "";
            // Setting the selection to null, not to an empty array, means code that reads
            // cmdSelectedItems afterwards must handle null.
            cmdSelectedItems = null;

            // list1 is only assigned by AddControls, so ClearAll needs a page whose controls were
            // added. Calling it otherwise would hit a null list.
            list1.Clear();

            SelectedEntity = "";
            SelectedSketch = "";

            // The two lists are emptied but keep their storage, so a cleared page can be filled
            // again without allocating.
            ComponentDataArray.Clear();
            OpenDocList.Clear();

            // The exit reason goes back to the unknown value so a reason from the last close is
            // not read as the reason for the next one.
            OnExitReason = (int)swPropertyManagerPageCloseReasons_e.swPropertyManagerPageClose_UnknownReason;
        }

        /// <summary>
        /// Add the groups and controls to the page
        /// </summary>
        protected void AddControls()
        {
            // Declaration Variables
            short controlType = -1, alignment = -1;
            int style = -1;
            // One filter array serves both selection filters, so it has exactly as many slots as
            // filter types are set below.
            int[] filter = new int[2];

            #region Child 1

            // add a group box
            style = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            
            // Groups appear on the page in the order they are added. They must exist before any
            // control is added to them.
            group1 = swPropertyPage.AddGroupBox(group1ID, "Add Text", style);

            #endregion Child 1

            #region Child 2
            // add a group box
            style = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded;
            group2 = swPropertyPage.AddGroupBox(group2ID, "Cut Features", style);

            #endregion Child 2

            #region Child3 and Child 4

            // add a group box
            style = (int)swAddGroupBoxOptions_e.swGroupBoxOptions_Visible;
            // Unlike the first two groups, the font group is added without the expanded option, so
            // it first appears collapsed.
            group3 = swPropertyPage.AddGroupBox(group3ID, "Text Font", style);

            #endregion Child3

            #region Text Controls - WITHIN DEVELOPMENT

            #region Child 1 First Control (Include Custom Property)

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            checkbox1   = group1.AddControl(checkbox1ID, controlType, "Include Custom Property Text", alignment, style, "Check to Include Custom Property Text");

            #endregion Child 1 First Control

            #region Child 1 Second Control (label1 = Text:)

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            // The label is created with an empty caption and its text is set afterwards. That is
            // why the caption assignment is guarded against a null control.
            label1      = group1.AddControl(label1ID, controlType, "", alignment, style, "");
            
            if (label1 != null)
            {
                label1.Caption = "Text";
            }

            #endregion Child 1 Second Control

            #region Child 1 Third Control (textbox1 = Edit Text Field with border)

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Textbox;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            textbox1    = group1.AddControl(textbox1ID, controlType, "Text", alignment, style, "This is an example textbox");

            if (textbox1 != null)
            {
                textbox1.Text = "";
            }

            #endregion Child 1 Third Control (textbox1 = Edit Text Field with border)

            #region Child 1 Fourth Control (label2 = "Select Text Entity from Base Sketch")

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            label2      = group1.AddControl(label2ID, controlType, "", alignment, style, "");
            
            if (label2 != null)
            {
                label2.Caption = "Text Entity (Line or Arc)";
            }

            #endregion Child 1 Fourth Control (label2 = "Select Text Entity from Base Sketch")

            #region Child 1 Fifth Control (selectionbox1 = "Save To Box" in RFC)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Selectionbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            selectionbox1= group1.AddControl(selectionbox1ID,
                                            controlType,
                                            "Select Text Line",
                                            alignment,
                                            style,
                                            "Select Text Entity From Base Sketch");

            if (selectionbox1 != null)
            {
                // The selection box takes one sketch segment at most, a line or arc from the
                // sketch or an external sketch. It cannot be shared with another selection box.
                selectionbox1.Height = 12;

                selectionbox1.AllowMultipleSelectOfSameEntity = false;
                selectionbox1.AllowSelectInMultipleBoxes = false;
                // With SingleEntityOnly, a new pick replaces the current one rather than adding to
                // it.
                selectionbox1.SingleEntityOnly = true;

                filter[0] = (int)swSelectType_e.swSelSKETCHSEGS;
                filter[1] = (int)swSelectType_e.swSelEXTSKETCHSEGS;

                // SetSelectionFilters copies the array contents at call time, so reusing filter
                // afterwards would not change this box.
                selectionbox1.SetSelectionFilters(filter);
            }

            #endregion Child 1 Fourth Control (selectionbox1 = "Save To Box" in RFC)

            #region Child 1 Sixth Control (list1 - component list)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Listbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            list1        = group1.AddControl(list1ID,
                                            controlType,
                                            "Components",
                                            alignment,
                                            style,
                                            "Select the components which will receive text");

            if (list1 != null)
            {
                list1.Height = 100;

                list1.Style = 4;
            }

            #endregion Child 1 Sixth Control (list1 - component list)

            #region Check Box

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            // The small-gap option puts space between Select All and the component list above it.
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled | (int)swAddControlOptions_e.swControlOptions_SmallGapAbove;

            checkbox4    = group1.AddControl(checkbox4ID, controlType, "Select All", alignment, style, "Check to Include All Listed Components");
            // checkbox4 is used without a null test, unlike the controls around it. If AddControl
            // fails to return a checkbox here, AddControls throws and the catch in
            // CreatePropertyManagerPage reports it.
            checkbox4.Checked = true;

            #endregion Check Box

            #region Child 2

            #region Child 2 First Control (Cut Pocket)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            checkbox2    = group2.AddControl(checkbox2ID, controlType, "Cut Pocket", alignment, style, "Check to Cut Pocket for Text");

            #endregion Child 2 First Control

            #region Child 2 Second Control (num2 = Cut Depth)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Numberbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Enabled | (int)swAddControlOptions_e.swControlOptions_Visible;

            num2         = group2.AddControl(num2ID, controlType, "Cut Depth", alignment, style, "Allows for numerical input");

            if (num2 != null)
            {
                // The API works in meters, so 0.001 starts the cut depth at 1 mm. SetRange then
                // limits it to between 0 and 0.1, which is 0 to 100 mm, in steps of 0.0001, which
                // is 0.1 mm.
                num2.Value = 0.001;

                // The order matters: Value is set before SetRange, so the starting value has to
                // lie inside the range given there.
                num2.SetRange(3, 0, 0.1, 0.0001, true);

            }

            #endregion Child 2 Second Control (num2 = Cut Depth)

            #region Child 2 Third Control (checkbox3 = Text Entity Surface Cut Or Solid Text)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            checkbox3    = group2.AddControl(checkbox3ID, controlType, "Cut Text", alignment, style, "Check to Cut the Text into the Solid");

            #endregion Child 2 Third Control (checkbox3 = Text Entity Surface Cut Or Solid Text)

            #region Child 2 Fourth Control (num3 = Text Depth)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Numberbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Enabled | (int)swAddControlOptions_e.swControlOptions_Visible;

            num3         = group2.AddControl(num3ID, controlType, "Text Depth", alignment, style, "Allows for numerical input");

            if (num3 != null)
            {
                // The text depth uses the same default and limits as the cut depth: 1 mm, 0 to 100
                // mm, and 0.1 mm steps.
                num3.Value = 0.001;

                num3.SetRange(3, 0, 0.1, 0.0001, true);
            }

            #endregion Child 2 Fourth Control (num3 = Text Depth)

            #endregion Child 2

            #region Child 3 First Control (textbox2 = Current Font)

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Textbox;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            textbox2    =  group3.AddControl(textbox2ID, controlType, "Font", alignment, style, "Font to Use for New Text");

            #endregion Child 3 First Control (textbox2 = Current Font)

            #region Child 3 Second Control

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Label;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            label4      = group3.AddControl(label4ID, controlType, "", alignment, style, "");
           
            if (label4 != null)
            {
                label4.Caption = "Text Height";
            }

            #endregion Child 3 Second Control

            #region Child 3 Third Control (num4 = Text Height)

            controlType = (short)swPropertyManagerPageControlType_e.swControlType_Numberbox;
            alignment   = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style       = (int)swAddControlOptions_e.swControlOptions_Enabled | (int)swAddControlOptions_e.swControlOptions_Visible;

            num4        = group3.AddControl(num4ID, controlType, "Text Height", alignment, style, "Text Font Height");

            if (num4 != null)
            {
                // In meters, 0.0035 gives a starting text height of 3.5 mm. The range is 0 to
                // 0.01, which is 0 to 10 mm, in steps of 0.00001, which is 0.01 mm.
                num4.Value = 0.0035;

                num4.SetRange(3, 0, 0.01, 0.00001, true);
            }
            #endregion Child 3 Third Control

            #region Child 4 First Control (Font Button)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Button;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled; 

            // The button's caption is set again after creation. The null test keeps a failed
            // AddControl from throwing here.
            button1      = group3.AddControl(button1ID, controlType, "Font", alignment, style, "Font Dialog");

            if (button1 != null)
            {
                button1.Caption = "Font";
            }

            #endregion Child 4 First Control (Font Button)

            #region Child 4 Second Control (checkbox5 = Use System Font)

            controlType  = (short)swPropertyManagerPageControlType_e.swControlType_Checkbox;
            alignment    = (short)swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge;
            style        = (int)swAddControlOptions_e.swControlOptions_Visible | (int)swAddControlOptions_e.swControlOptions_Enabled;

            checkbox5    = group3.AddControl(checkbox5ID, controlType, "Use System Font", alignment, style, "Use the System Font");

            #endregion Child 4 Second Control (checkbox5 = Use System Font)

            #endregion Text Controls - WITHIN DEVELOPMENT
        }

        /// <summary>
        /// These fields hold the values the command acts on. They are public so the handler and
        /// command code can read and write them directly.
        /// </summary>
        public string cmdText;
        public ITextFormat cmdTextFormat;

        public bool cmdUseCustomProperties;
        public bool cmdCutPocket;
        public bool cmdCutText;
        public double cmdPocketDepth;
        public double cmdTextDepth;
        
        /// <summary>
        /// Holds the indices of the chosen entries in list1. It is null when nothing has been
        /// recorded, including right after ClearAll.
        /// </summary>
        public short[] cmdSelectedItems;
        public bool cmdUseSystemFont;

        /// <summary>
        /// Method to show the property manager page
        /// </summary>
        public void Show(IModelDoc2 Doc)
        {
            // The model is stored before the page is shown, so handlers that run once the page is
            // visible already see the document it belongs to.
            cmdModel  = Doc;

            // Show needs a page that was created. If CreatePropertyManagerPage failed,
            // swPropertyPage is null and this throws.
            swPropertyPage.Show();
        }
    }
    #endregion
}
