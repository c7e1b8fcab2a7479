/*
 * Report styling: the header background color, plus a clone operation.
 */
using System;
using System.Windows.Media;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public interface IReportElementConfiguration : ICloneable
    {
        Color HeaderBackground { get; }
    }
}
