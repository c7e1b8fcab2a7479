// Stands in for the DirectShowWrapper COM server (CDirectShowWrap), which the sound graphs create for graph events; there is no COM here.
using System;

namespace DirectShowWrapper
{
    public interface IDirectShowWrap
    {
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
    }
}
