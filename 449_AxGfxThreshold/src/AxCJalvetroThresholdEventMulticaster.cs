using System;
using System.Runtime.InteropServices;
using AxHost = System.Windows.Forms.AxHost;
using STAThreadAttribute = System.STAThreadAttribute;
using GfxThreshold;

namespace AxGfxThreshold
{
    /// <summary>
    ///    Handles the delegate marshalling for the events originating from the COM server that 
    ///    are received through the AxHost and reissued through the .NET event system.
    /// </summary>
    [
        System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)
    ]
    public class AxCJalvetroThresholdEventMulticaster : _IJalvetroThresholdEvents {
        /// <summary>
        ///    The parent object with the events.
        /// </summary>
        AxCJalvetroThreshold parent;
        /// <summary>
        ///    Creates and initializes an AxCJalvetroThresholdEventMulticaster to access the specified AxCJalvetroThreshold object.
        /// </summary>
        /// <param name='parent'>The source.</param>
        public AxCJalvetroThresholdEventMulticaster(AxCJalvetroThreshold parent) {
            // Held as the only link back to the hosting wrapper, so events the COM server raises
            // can be reissued through it as .NET events. The field is assigned nowhere else.
            this.parent = parent;
        }
    }
}
