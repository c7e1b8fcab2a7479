using System;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary> PatientResponderSelection - enum represents the push button selection. </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum PatientResponderSelection
    {
        /// <summary>push button for this ear is connected to the yellow plug</summary>
        Single,

        /// <summary>push button for both ears is housed in a single unit and connected to the yellow plug. 
        /// For an input signal (push-activated), one way to differentiate between the left and right ears is based 
        /// on the pulse-width pattern. Using this technique, the Diagnostic Audiometer can control 
        /// both patient response switch inputs using the same physical input connection.</summary>
        Dual,
        // names the configuration defaults use
        ResponderPushButton = Single,
        // name 430's tone panel uses
        PushButton = Single,
        // no responder (one gradient for any response) and the DLI panel's dynamic response; no counterpart
        Off = 28672, DynamicResponse = 28673,
        // no responder in use (433's patient-response gradient), as Off
        Disabled = Off
    };

}
