/*
 * Lists the outcomes a control layout check can report, fits included.
 */
namespace NorsaVel.MeasureControls.Shared
{
    public enum ControlLayoutStatus
    {
        ControlFits,
        ControlIsBiggerThanParent,
        ControlCantContainText,
        ControlsOverlap
    }    
}
