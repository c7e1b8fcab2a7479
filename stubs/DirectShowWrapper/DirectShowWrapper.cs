// Stands in for the DirectShowWrapper COM server (CDirectShowWrap), which the sound graphs create for graph events; there is no COM here.
using System;
using System.Runtime.InteropServices;

namespace DirectShowWrapper
{
    public interface IDirectShowWrap
    {
        /// <summary>Sets the capture filter's buffer length (in ms) on its output pin.</summary>
        void SetAudioProperties([MarshalAs(UnmanagedType.IUnknown)] object captureFilter, int bufferTime);
    }

    /// <summary>
    /// The wrapper's coclass; creating it needs the COM server, which this machine lacks.
    /// </summary>
    public class CDirectShowWrapClass : IDirectShowWrap
    {
        public CDirectShowWrapClass()
        {
            throw new NotSupportedException("DirectShowWrapper not installed");
        }

        public void SetAudioProperties(object captureFilter, int bufferTime)
        {
            throw new NotSupportedException("DirectShowWrapper not installed");
        }
    }
}
