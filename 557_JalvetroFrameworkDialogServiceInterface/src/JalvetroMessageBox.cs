namespace Jalvetro.Framework.DialogService.Interface
{
    public enum JalvetroMessageBoxButtons
    {
        Ok,
        YesNo,
        YesNoCancel,
        OK = Ok
    }

    public enum JalvetroMessageBoxResult
    {
        Ok,
        Cancel,
        Yes,
        No,
        OK = Ok
    }
}
