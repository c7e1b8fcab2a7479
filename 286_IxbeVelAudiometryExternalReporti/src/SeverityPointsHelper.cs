/*
 * A list of SeverityPoint items exposed through ISeverityPoints, which can be cloned into a
 * separate list.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Audiometry.ExternalReportingConfigurationProvider
{
    class SeverityPointsHelper : List<SeverityPoint>, ISeverityPoints
    {
        #region ICloneable Members

        object ICloneable.Clone()
        {
            var result = new SeverityPointsHelper();

            // The new list holds the same elements in the same order; the elements themselves are
            // not cloned.
            result.AddRange(this);

            return result;
        }

        #endregion
    }
}
