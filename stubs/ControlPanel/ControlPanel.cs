// Stand-in for the native ControlPanel ActiveX library: the interfaces of the panel, intensity and list-box-pair controls and of their events, as the Ax wrappers call them.
namespace ControlPanel
{
    /// <summary>The immittance control panel control.</summary>
    public interface IPanelCtrl
    {
        int HWND { get; }
        GenericInterpreter.IInterpreter Interpreter { get; set; }
        MSSCommon.t_TMOrderID ActiveTM { get; set; }
        void ShowAdvDialog(int hWndParent);
        void SetTMInfoList(string TMMetaInfoGUID, ref object varList);
        void DoAction(MSSCommon.t_CPCommand command);
    }

    /// <summary>Events of the control panel.</summary>
    public interface _IPanelCtrlEvents
    {
        void OnAfterExecute(int errorCode, string reason, string source);
        void OnBeforeExecute(out bool pbCancel);
        void OnLoadSetup(int index, string text);
        void OnNavigateBack();
        void OnErrorRaised(int hRes, string description);
    }

    /// <summary>The intensity selector control.</summary>
    public interface IIntensity
    {
        int HWND { get; }
        int StartValue { get; set; }
        short Length { get; set; }
        int StepSize { get; set; }
        void Initialize(ref int[] saSteps, int lRangeMin, int lRangeMax, int lRangeStepSize, short lMaxSelection, string strUnit);
    }

    public interface _IIntensityEvents
    {
        void OnChange();
    }

    /// <summary>The pair of list boxes (excluded / included items).</summary>
    public interface IListBoxPair
    {
        int HWND { get; }
        System.Array IncludedItems { get; }
        void AddItem(string bstrCaption, int lValue, bool vbIncluded);
    }

    public interface _IListBoxPairEvents
    {
        void OnChange();
    }
}
