// Stand-in for the SolidWorks constant enums (SolidWorks cannot run here): the members the add-in
// uses, with the host's documented values where the add-in passes raw numbers. Not SolidWorks.
namespace SolidWorks.Interop.swconst
{
    /// <summary>
    /// Each enum here holds only some of the members of the SolidWorks enum of the same name.
    /// </summary>
    public enum swDocumentTypes_e { swDocNONE = 0, swDocPART = 1, swDocASSEMBLY = 2, swDocDRAWING = 3 }
    public enum swBodyType_e { swSolidBody = 0, swSheetBody = 1 }
    public enum swSketchSegments_e { swSketchLINE = 0, swSketchARC = 1, swSketchELLIPSE = 2, swSketchSPLINE = 3, swSketchTEXT = 4, swSketchPARABOLA = 5 }
    public enum swUnitSystem_e { swUnitSystem_CGS = 1, swUnitSystem_MKS = 2, swUnitSystem_IPS = 3, swUnitSystem_Custom = 4, swUnitSystem_MMGS = 5 }
    public enum swLengthUnit_e { swMM = 0, swCM = 1, swMETER = 2, swINCHES = 3, swFEET = 4 }
    public enum swUserPreferenceIntegerValue_e { swUnitSystem = 251 }
    public enum swUserPreferenceOption_e { swDetailingNoOptionSpecified = 0 }
    public enum swUserPreferenceTextFormat_e { swDetailingNoteTextFormat = 0 }
    public enum swSummInfoField_e { swSumInfoTitle = 0, swSumInfoSubject = 1, swSumInfoAuthor = 2, swSumInfoKeywords = 3, swSumInfoComment = 4, swSumInfoSavedBy = 5, swSumInfoCreateDate = 6, swSumInfoSaveDate = 7 }
    public enum swSelectType_e { swSelSKETCHES = 9, swSelSKETCHSEGS = 10, swSelEXTSKETCHSEGS = 41 }
    public enum swPropertyManagerPageOptions_e { swPropertyManagerOptions_OkayButton = 1, swPropertyManagerOptions_CancelButton = 2 }
    public enum swPropertyManagerPageStatus_e { swPropertyManagerPage_Okay = 0 }
    public enum swPropertyManagerPageCloseReasons_e { swPropertyManagerPageClose_UnknownReason = 0, swPropertyManagerPageClose_Okay = 1, swPropertyManagerPageClose_Cancel = 2 }
    public enum swAddGroupBoxOptions_e { swGroupBoxOptions_Checkbox = 1, swGroupBoxOptions_Checked = 2, swGroupBoxOptions_Visible = 4, swGroupBoxOptions_Expanded = 8 }
    public enum swAddControlOptions_e { swControlOptions_Visible = 1, swControlOptions_Enabled = 2, swControlOptions_SmallGapAbove = 4 }
    public enum swPropertyManagerPageControlType_e { swControlType_Label = 1, swControlType_Checkbox = 2, swControlType_Button = 3, swControlType_Option = 4, swControlType_Textbox = 5, swControlType_Listbox = 6, swControlType_Combobox = 7, swControlType_Numberbox = 8, swControlType_Selectionbox = 9 }
    public enum swPropertyManagerPageControlLeftAlign_e { swControlAlign_LeftEdge = 0, swControlAlign_Indent = 1 }
    public enum swPropertyManagerPageLabelStyle_e { swPropertyManagerPageLabel_Sunken = 16 }
    public enum swSaveAsVersion_e { swSaveAsCurrentVersion = 0 }
    public enum swSaveAsOptions_e { swSaveAsOptions_Silent = 1 }
}
