/*
 * Command that records a usage feature, then asks the business logic to start a new data set for
 * the current data type and the ear given at construction.
 */
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Diagnostics;


namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class NewDataSetCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        Ear ear;

        internal NewDataSetCommand(IBusinessLogic logic, IProcessProperties processProperties, Ear ear)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.ear = ear;
        }

        public CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeNewDataSet.{0}", this.processProperties.DataType));
            bool isNewDataSet = this.logic.NewDataSet(processProperties.DataType, this.ear);

            // The logic's answer becomes the success flag and, inverted, Cancelled, so false reads
            // as a cancel rather than an error.
            return new CommandResponse(isNewDataSet) { Cancelled = !isNewDataSet };
        }
    }
}
