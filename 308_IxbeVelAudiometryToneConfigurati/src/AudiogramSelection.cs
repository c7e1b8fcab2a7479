/*
 * Decides whether the audiogram at a given index should be shown: a null index set shows every
 * audiogram, and otherwise only the listed indices pass.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    internal class AudiogramSelection : IAudiogramSelection
    {
        IEnumerable<int> _indicesToShow;
        public AudiogramSelection( IEnumerable<int> indicesToShow )
        {
            _indicesToShow = indicesToShow;
        }

        public bool ShowAudiogram(int audiogramIx)
        {
            // If no selection specified, we show all
            if (_indicesToShow == null)
            {
                return true;
            }

            // An empty but non-null set hides every audiogram. The stored sequence is enumerated
            // again on every call, so a lazy sequence is re-evaluated each time.
            return _indicesToShow.Contains( audiogramIx );
        }
    }
}
