using System;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Action of a key on the audiometer control panel</summary>
    public enum AcpKeyAction
    {
        /// <summary>Key on</summary>
        On,

        /// <summary>Key off</summary>
        Off,

        /// <summary>Key repeated</summary>
        Repeat,
        // names 423 uses (other version)
        Down = 12288, Up = 12289
    }
}
