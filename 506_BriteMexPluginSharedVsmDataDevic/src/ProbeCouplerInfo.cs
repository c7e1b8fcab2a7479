using System.Collections.Generic;
using BriteMex.Data.RemHit.Rem200_4;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// The RECD coupler responses a probe holds, one per ear and coupler adapter (the
    /// REM device manager's CouplerInfo[ear, adapter], read from and written to the probe).
    /// An entry is created empty on first access.
    /// </summary>
    public class ProbeCouplerInfo
    {
        private readonly Dictionary<KeyValuePair<Plugin.EarStates, TCouplerAdapter>, CouplerInfo> entries =
            new Dictionary<KeyValuePair<Plugin.EarStates, TCouplerAdapter>, CouplerInfo>();

        public CouplerInfo this[Plugin.EarStates ear, TCouplerAdapter adapter]
        {
            get
            {
                var key = new KeyValuePair<Plugin.EarStates, TCouplerAdapter>(ear, adapter);
                CouplerInfo info;
                if (!entries.TryGetValue(key, out info))
                {
                    info = new CouplerInfo();
                    info.CouplerAdapter = adapter;
                    entries[key] = info;
                }
                return info;
            }
        }

        /// <summary>The entries of one ear (Both: of both ears).</summary>
        public IEnumerable<KeyValuePair<TCouplerAdapter, CouplerInfo>> Entries(Plugin.EarStates ear)
        {
            foreach (var entry in entries)
            {
                if (entry.Key.Key == ear || ear == Plugin.EarStates.Both)
                    yield return new KeyValuePair<TCouplerAdapter, CouplerInfo>(entry.Key.Value, entry.Value);
            }
        }

        /// <summary>Empties the entries of one ear (Both: of both ears).</summary>
        public void Clear(Plugin.EarStates ear)
        {
            foreach (var entry in entries)
            {
                if (entry.Key.Key == ear || ear == Plugin.EarStates.Both)
                    entry.Value.Clear();
            }
        }

        public void Clear()
        {
            entries.Clear();
        }
    }
}
