/*
 * Holds the severity points built from an overlay; cloning returns a new helper with the same
 * points in order.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Session.ExternalReportingConfigurationProvider
{
	internal class SeverityPointsHelper : List<SeverityPoint>, ISeverityPoints
	{
        object ICloneable.Clone()
        {
            var clone = new SeverityPointsHelper();

            clone.AddRange(this);

            return clone;
        }
	}
}
