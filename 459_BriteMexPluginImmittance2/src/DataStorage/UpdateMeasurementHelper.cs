/*
 * Copies measurement data into existing objects by passing each source to its destination's
 * IInitializable.Initialize, either for one pair or pairwise over two arrays.
 */
using System;
using BriteMex.Plugin.Immittance2.Configuration;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    public static class UpdateMeasurementHelper
    {
        public static void UpdateMeasurements(ICloneable[] destinations, ICloneable[] sources)
        {
            // Pairs by index over the destinations, so a shorter sources array throws
            // IndexOutOfRangeException and extra sources are ignored.
            for (var i = 0; i < destinations.Length; i++)
            {
                UpdateMeasurement(destinations[i], sources[i]);
            }
        }

        public static void UpdateMeasurement(ICloneable destination, ICloneable source)
        {
            {
                // A destination that does not implement IInitializable gets ArgumentException.
                if (destination is IInitializable initDestination)
                {
                    initDestination.Initialize(source, false);
                }
                else
                    throw new ArgumentException(
                        $"UpdateMeasurement says: Destination must implement IInitializable. Destination is of type {destination.GetType()}");
            }
        }
    }
}
