/*
 * Exposes one plain EventHandler event named PropertyUpdatedEventHandler.
 */
using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    public interface IHandleSettingUpdated
    {
        event EventHandler PropertyUpdatedEventHandler;
    }
}
