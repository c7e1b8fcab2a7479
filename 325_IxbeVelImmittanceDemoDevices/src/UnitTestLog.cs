/*
 * Records the stimulus levels of a reflex run in call order. Each entry carries either a found or
 * not-found result or a paused mark. GetEntries returns a new list on each call, and because the
 * entries are structs, callers cannot alter the log through it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.DemoDevices
{
    [ExcludeFromCodeCoverage]
    internal sealed class UnitTestLog
    {
        private readonly List<UnitTestLogEntry> _entries;

        internal UnitTestLog()
        {
            _entries = new List<UnitTestLogEntry>();
        }

        internal void AddEntry(double stimulusLevel, bool reflexFound)
        {
            _entries.Add(new UnitTestLogEntry(stimulusLevel, reflexFound));
        }

        internal void AddPausedEntry(double stimulusLevel)
        {
            _entries.Add(new UnitTestLogEntry(stimulusLevel));
        }

        internal List<UnitTestLogEntry> GetEntries()
        {
            var ret = new List<UnitTestLogEntry>();
            ret.AddRange(_entries);
            return ret;
        }
    }
}
