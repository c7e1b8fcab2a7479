using System;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The handler of a delete request for one point of a SISI or DLI table.
    /// </summary>
    public delegate void SiSiPointDeleteHandler(object obj, SiSiPointToDeleteEventArgs e);

    /// <summary>
    /// The handler of a delete request for the whole curve of a SISI or DLI table.
    /// </summary>
    public delegate void SISICurveDeleteHandler(object obj, EventArgs e);
}
