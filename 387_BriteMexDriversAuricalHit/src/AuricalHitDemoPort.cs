/*
 * Wraps the in-memory DemoPort and, when constructed, loads the persisted demo settings from XML
 * and exposes them as Values; Dispose only forwards to the base.
 */
using System;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Drivers.AuricalHit {
    public class AuricalHitDemoPort  : DemoPort, IDisposable
    {

        public AuricalHitDemoPort(DemoPortOptions options): base(options) {
            Values = PersistedDemoValues.LoadPersistetDemoValues();
        }

        public PersistedDemoValues Values { get; private set; }

        #region IDisposable Member

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }
}
