/*
 * Settable shared measurement state: the CD reference and track, the selected file, the output
 * destination and the sound source. Change events are raised for the track, the CD content, the
 * file and the source. CD content is obtained through the GetCdContentMethod delegate.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System;
    using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
    using BriteMex.Plugin.Shared.Vsm.Types;

    public interface ICommonMeasurement
    {
        int CdReferenceId { get; set; }

        int CdTrackIndex { get; set; }

        event IntEventHandler CdTrackIndexChanged;

        event EventHandler CdContentChanged;

        GetCdContentDelegate GetCdContentMethod { get; set; }

        string FileSelection { get; set; }

        event StringEventHandler FileSelectionChanged;

        /// <summary>
        /// OutputDestination and CdReferenceId have no change event of their own.
        /// </summary>
        OutputSelection OutputDestination { get; set; }

        SoundSource SoundSourceSelection { get; set; }

        event SoundSourceSelectionChangedEventHandler SoundSourceSelectionChanged;
    }
}
