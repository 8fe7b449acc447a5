// Stand-in for the SolidWorks interop types (SolidWorks cannot run here): only the members the
// add-in and the host runner call, shaped as the add-in's files call them. Not SolidWorks.
using System.Collections.Generic;

namespace SolidWorks.Interop.sldworks
{
    public interface ISldWorks
    {
        object ActiveDoc { get; }
        IMathUtility IGetMathUtility();
        object GetMathUtility();
        object Frame();
        void GetBuildNumbers(out string BaseVersion, out string CurrentVersion);
        int SendMsgToUser2(string Message, int Icon, int Buttons);
        object CreatePropertyManagerPage(string Title, int Options, object Handler, ref int Errors);
        bool SetAddinCallbackInfo2(long ModuleHandle, object AddinCallbacks, int Cookie);
        ICommandManager GetCommandManager(int Cookie);
    }
    public interface SldWorks : ISldWorks { }

    public interface IFrame { void SetStatusBarText(string Text); }

    public interface ICommandManager
    {
        CommandGroup CreateCommandGroup2(int UserID, string Title, string ToolTip, string Hint, int Position, bool IgnorePreviousVersion, ref int Errors);
        int RemoveCommandGroup(int UserID);
    }
    public interface ICommandGroup
    {
        int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption);
        bool HasMenu { get; set; }
        bool HasToolbar { get; set; }
        bool Activate();
    }
    public interface CommandGroup : ICommandGroup { }

    public interface IMathUtility
    {
        object CreatePoint(object ArrayDataIn);
        object CreateVector(object ArrayDataIn);
        MathTransform CreateTransform(object ArrayDataIn);
    }
    public interface IMathTransform
    {
        double[] ArrayData { get; }
        object Inverse();
    }
    public interface MathTransform : IMathTransform { }
    public interface IMathPoint
    {
        object ArrayData { get; }
        IMathPoint MultiplyTransform(object Transform);
        MathPoint IMultiplyTransform(MathTransform Transform);
    }
    public interface MathPoint : IMathPoint { }
    public interface IMathVector
    {
        object ArrayData { get; }
        object MultiplyTransform(MathTransform Transform);
        object Normalise();
    }

    public interface IModelDocExtension
    {
        int GetUserPreferenceInteger(int UserPreferenceValue, int UserPreferenceOption);
        object GetUserPreferenceTextFormat(int UserPreferenceValue, int UserPreferenceOption);
        bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings);
    }

    public interface IModelDoc2
    {
        string GetPathName();
        string GetTitle();
        int GetType();
        IModelDocExtension Extension { get; }
        int LengthUnit { get; }
        IList<string> SummaryInfo { get; }
        string get_SummaryInfo(int FieldId);
        IFeature IFirstFeature();
        object FirstFeature();
        double[] MaterialPropertyValues { get; }
        void ClearSelection2(bool All);
        void Insert3DSketch2(bool UpdateEditRebuild);
        object SelectionManager { get; }
        void SetAddToDB(bool Setting);
        SketchSegment ICreateLine2(double X1, double Y1, double Z1, double X2, double Y2, double Z2);
        void SketchAddConstraints(string IdStr);
        object GetActiveSketch2();
        void BlankSketch();
        FeatureManager FeatureManager { get; }
        SketchManager SketchManager { get; }
        bool EditDelete();
    }
    public interface ModelDoc2 : IModelDoc2
    {
        string GetCustomInfoValue(string Configuration, string FieldName);
    }
    public interface IPartDoc { object[] GetBodies2(int BodyType, bool BVisibleOnly); }
    public interface PartDoc : IPartDoc { }
    public interface IAssemblyDoc { object GetComponents(bool ToplevelOnly); }
    public interface AssemblyDoc : IAssemblyDoc { }
    public interface IDrawingDoc { }

    public interface IComponent2
    {
        string GetPathName();
        string ReferencedConfiguration { get; }
        object GetModelDoc();
        object GetModelDoc2();
    }
    public interface Component2 : IComponent2 { }

    public interface IBody2
    {
        string Name { get; }
        double[] GetMassProperties(double Density);
        int GetType();
        void HideBody(bool Hide);
        bool Visible { get; }
    }
    public interface Body2 : IBody2
    {
        double[] MaterialPropertyValues2 { get; set; }
    }

    public interface IFeature
    {
        string Name { get; set; }
        string GetTypeName2();
        object GetSpecificFeature2();
        IFeature GetOwnerFeature();
        IFeature IGetNextFeature();
        object GetNextFeature();
        int IGetChildCount();
        object[] GetChildren();
        bool Select2(bool Append, int Mark);
    }
    public interface Feature : IFeature { }

    public interface IFeatureManager
    {
        bool IsNameUsed(int Type, string Name);
        Feature FeatureCut4(bool Sd, bool Flip, bool Dir, int T1, int T2, double D1, double D2, bool Dchk1, bool Dchk2, bool Ddir1, bool Ddir2, double Dang1, double Dang2, bool OffsetReverse1, bool OffsetReverse2, bool TranslateSurface1, bool TranslateSurface2, bool NormalCut, bool UseFeatScope, bool UseAutoSelect, bool AssemblyFeatureScope, bool AutoSelectComponents, bool PropagateFeatureToParts, int T0, double StartOffset, bool FlipStartOffset, bool OptimizeGeometry);
        Feature InsertCutBlend(bool Closed, bool KeepTangency, bool ForceNonRational, double TessToleranceFactor, short StartMatchingType, short EndMatchingType, bool IsThinBody, double Thickness1, double Thickness2, short ThinType, bool UseFeatScope, bool UseAutoSelect);
        Feature InsertProtrusionBlend2(bool Closed, bool KeepTangency, bool ForceNonRational, double TessToleranceFactor, short StartMatchingType, short EndMatchingType, double StartTangentLength, double EndTangentLength, bool StartTangentDir, bool EndTangentDir, bool IsThinBody, double Thickness1, double Thickness2, short ThinType, bool Merge, bool UseFeatScope, bool UseAutoSelect, int GuideCurveInfluence);
    }
    public interface FeatureManager : IFeatureManager { }

    public interface ISketchManager
    {
        bool SketchUseEdge3(bool Chain, bool InnerLoops);
        void InsertSketch(bool UpdateEditRebuild);
        SketchText InsertSketchText(double Ptx, double Pty, double Ptz, string Text, int Alignment, int FlipDirection, int HorizontalMirror, int WidthFactor, int SpaceBetweenChars);
    }
    public interface ISketchText { bool SetTextFormat(bool UseDoc, object TextFormat); }
    public interface SketchText : ISketchText { }
    public interface IEntity { bool Select4(bool Append, object Data); }
    public interface SketchManager : ISketchManager { }

    public interface ISelectionMgr
    {
        int GetSelectedObjectCount2(int Mark);
        object GetSelectedObject6(int Index, int Mark);
    }
    public interface SelectionMgr : ISelectionMgr { }

    public interface ISketch
    {
        IMathTransform ModelToSketchTransform { get; }
        bool Is3D();
        object[] GetSketchSegments();
        object[] GetSketchPoints2();
        int GetSketchBlockInstanceCount();
        int GetSplineCount(ref int PointCount);
        int CheckFeatureUse(int FeatureType, ref int Status, ref int Error);
        object GetReferenceEntity(ref int EntityType);
    }
    public interface Sketch : ISketch { }

    public interface ISketchSegment
    {
        bool ConstructionGeometry { get; set; }
        int GetType();
        bool Select4(bool Append, object Data);
        string GetName();
        object GetSketch();
    }
    public interface SketchSegment : ISketchSegment { }

    public interface ISketchPoint
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        int Type { get; }
        object GetID();
        bool Select4(bool Append, object Data);
    }
    public interface SketchPoint : ISketchPoint { }

    public interface ISketchLine
    {
        ISketchPoint IGetStartPoint2();
        ISketchPoint IGetEndPoint2();
    }
    public interface ISketchArc
    {
        ISketchPoint IGetStartPoint2();
        ISketchPoint IGetEndPoint2();
        ISketchPoint IGetCenterPoint2();
        int GetRotationDir();
        double GetRadius();
        int IsCircle();
    }
    public interface ISketchEllipse
    {
        ISketchPoint GetStartPoint2();
        ISketchPoint GetEndPoint2();
        ISketchPoint GetCenterPoint2();
        ISketchPoint GetMajorPoint2();
        ISketchPoint GetMinorPoint2();
        ISketchPoint IGetStartPoint2();
        ISketchPoint IGetEndPoint2();
        ISketchPoint IGetCenterPoint2();
        ISketchPoint IGetMajorPoint2();
        ISketchPoint IGetMinorPoint2();
        int GetRotationDir();
    }
    public interface ISketchSpline
    {
        int GetPointCount();
        object GetPoints2();
    }

    public interface ITextFormat
    {
        string TypeFaceName { get; set; }
        double CharHeight { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
    }

    public interface IPropertyManagerPage2
    {
        IPropertyManagerPageGroup AddGroupBox(int Id, string Caption, int Options);
        int Show();
    }
    public interface IPropertyManagerPageGroup
    {
        dynamic AddControl(int Id, short ControlType, string Caption, short LeftAlign, int Options, string Tip);
    }
    public interface IPropertyManagerPageLabel { string Caption { get; set; } int Style { get; set; } }
    public interface IPropertyManagerPageCheckbox { bool Checked { get; set; } }
    public interface IPropertyManagerPageButton { string Caption { get; set; } }
    public interface IPropertyManagerPageTextbox { string Text { get; set; } }
    public interface IPropertyManagerPageNumberbox
    {
        double Value { get; set; }
        void SetRange(int Units, double Minimum, double Maximum, double Increment, bool Inclusive);
    }
    public interface IPropertyManagerPageListbox
    {
        int Height { get; set; }
        int Style { get; set; }
        void Clear();
        void AddItems(object Texts);
        int ItemCount { get; }
        object GetSelectedItems();
    }
    public interface IPropertyManagerPageSelectionbox
    {
        int Height { get; set; }
        bool AllowMultipleSelectOfSameEntity { get; set; }
        bool AllowSelectInMultipleBoxes { get; set; }
        bool SingleEntityOnly { get; set; }
        void SetSelectionFilters(object Filters);
    }
}

namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }

    /// <summary>The page events the host runner raises.</summary>
    public interface IPropertyManagerPage2Handler9
    {
        void OnClose(int Reason);
        void AfterClose();
        void OnCheckboxCheck(int Id, bool Checked);
        void OnButtonPress(int Id);
        void OnTextboxChanged(int Id, string Text);
        void OnNumberboxChanged(int Id, double Value);
        void OnListboxSelectionChanged(int Id, int Item);
        bool OnSubmitSelection(int Id, object Selection, int SelType, ref string ItemText);
        void OnSelectionboxListChanged(int Id, int Count);
    }
}

namespace SolidWorksTools
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class SwAddinAttribute : System.Attribute
    {
        public string Description { get; set; }
        public string Title { get; set; }
        public bool LoadAtStartup { get; set; }
    }
}
