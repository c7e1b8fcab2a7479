/*
 * Closes the generic TE/SE monaural view base over the TE spectral response line graph type and
 * adds no members of its own.
 */
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using NorsaVel.BinarySerializer;


namespace BriteMex.Plugin.Oae.UI.Te
{
    public class TeViewMonauralBase : TeSeViewMonauralBase<TeSpectralResponseLineGraph>
    {
        public TeViewMonauralBase() : base()
        {
        }
    }
}
