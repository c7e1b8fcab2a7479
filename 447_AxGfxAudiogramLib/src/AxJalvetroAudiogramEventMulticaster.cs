/*
 * Defines a COM event sink implementing _IJalvetroAudiogramEvents that is bound to one
 * AxJalvetroAudiogram instance.
 */
namespace AxGfxAudiogramLib
{
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Security.Permissions;

    using MSSCommon;
    using GraphicElementLib;

    using GfxAudiogramLib;
    /// <summary>
    /// No class interface is generated, so COM sees only the event interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxJalvetroAudiogramEventMulticaster : GfxAudiogramLib._IJalvetroAudiogramEvents
    {
        private AxJalvetroAudiogram parent;

        public AxJalvetroAudiogramEventMulticaster(AxJalvetroAudiogram parent)
        {
            this.parent = parent;
        }
    }
}
