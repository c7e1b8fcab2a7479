// Stand-in for the native GfxGenericContainer type library: the interface of the Jalvetro generic container control (a row of hosted controls) and its events.
namespace GfxGenericContainer
{
    /// <summary>The container control: hosts controls made from their class ids, one key each.</summary>
    public interface IJalvetroGenericContainer
    {
        int SpaceBetweenControls { get; set; }
        int LeftMargin { get; set; }
        void CreateControl(string bstrGUID, out int nKey, out object pIUnknown);
        void RemoveControl(int nId);
        void SetControlSelected(int nKey);
        void SwapControls(int nKey1, int nKey2);
    }

    /// <summary>Events of the container control.</summary>
    public interface _IJalvetroGenericContainerEvents
    {
    }
}
