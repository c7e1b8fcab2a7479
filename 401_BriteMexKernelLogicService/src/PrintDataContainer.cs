/*
 * Wraps a print data object as an action. The constructor builds an ActionId from the data type
 * and an optional timestamp, then chooses how the object is exposed as measurement data. Value
 * types are stored in the private Cloner, while reference types must implement ICloneable and are
 * passed to PluginMeasurementData.CreateFrom.
 */
using System;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.Service
{
    public class PrintDataContainer : IAction
    {
        private readonly IPluginMeasurementData _cloner;
        private readonly ActionData _actionData = new ActionData();

        public PrintDataContainer( object printDataObject, DataType dataType, DateTime? timestamp = null )
        {
            _actionData.ActionId = timestamp.HasValue ? new ActionId( dataType, timestamp.Value ) : new ActionId( dataType );
            if ( printDataObject.GetType().IsValueType )
            {
                _cloner = new Cloner( printDataObject );
            }
            else
            {
                // A reference object without ICloneable, such as a List<int>, is rejected here
                // before any measurement data is created.
                if ( !(printDataObject is ICloneable) )
                {
                    throw new ArgumentException( "Object must be cloneable" );
                }

                _cloner = PluginMeasurementData.CreateFrom( printDataObject as ICloneable );
            }
        }

        public ActionData ActionData
        {
            get { return _actionData; }
        }

        public IPluginMeasurementData MeasurementData
        {
            get { return _cloner; }
        }

        private class Cloner : IPluginMeasurementData, ICloneable
        {
            private readonly object _cloneableObject;

            internal Cloner( object cloneableObject )
            {
                _cloneableObject = cloneableObject;
            }

            public object Clone()
            {
                // Returns the stored object itself rather than a copy.
                return _cloneableObject;
            }

            public bool IsEmpty
            {
                // Always false, so a wrapped value is never treated as empty.
                get { return false; }
            }
        }
    }
}
