/*
 * Extends the command factory with a command that remeasures one DP point; every other command ID
 * goes to the base factory. RemeasureDpPointCommand sets the ear and curve for the ongoing
 * measurement and asks the business logic to open the data for edit. If that is granted, it
 * selects the point, prepares the measurement, starts the remeasurement and records a
 * usage-tracking event.
 */
using System;
using NorsaVel.BinarySerializer;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    public class DpCommands : Commands
    {
        protected DpCommands( IBusinessLogic logic, IProcessProperties processProperties, OaeMeasurementOptions oaeMeasurementOptions )
               : base( logic, processProperties, oaeMeasurementOptions)
        {   
        }
               
        /// <summary>
        /// Argument is read as the PointId to remeasure and Argument2 as the flag for doing a probe
        /// fit.
        /// </summary>
        protected override ICommand ProvideCommand( CommandDescriptor command )
        {            
            switch ( command.CommandID )
            {
                case CommandId.RemeasureDpPoint:                    
                    return new RemeasureDpPointCommand( logic, processProperties, 
                                                        SafeCast<PointId>( command.Argument ),
                                                        SafeCast<bool>( command.Argument2 ) );                    
                default:
                    return base.ProvideCommand( command );
            }
        }
        
    }
    internal class RemeasureDpPointCommand : ICommand
    {
        internal RemeasureDpPointCommand( IBusinessLogic logic, IProcessProperties processProperties, PointId pointId, bool doProbeFit )
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.pointId = pointId;
            this.doProbeFit = doProbeFit;
        }

        public CommandResponse Execute()
        {
            // The ear must be set first, because OpenForEdit reads
            // SelectedEarForOngoingMeasurement. The ear and curve stay set even when the edit is
            // refused.
            processProperties.SelectedEarForOngoingMeasurement = pointId.Ear;
            processProperties.SelectedCurveIdForOngoingMeasurement = pointId.CurveId;

            // A refused edit shows a warning, and the command stops without remeasuring.
            if ( ! logic.OpenForEdit( processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, false ) )
            {
                ExceptionHandler.ShowWarningDialogWpf( StringResources.strRemeasureReadonly );
                return new CommandResponse( false ) { Cancelled = true };
            }

            // The point is selected and the measurement prepared before logic.RemeasureDpPoint
            // starts the new measurement.
            processProperties.SetSelectedCurveAndPoint( pointId, true );
            processProperties.PrepareForStartMeasurement( processProperties.SelectedEarForOngoingMeasurement, pointId.CurveId, true );
            logic.RemeasureDpPoint( processProperties.DataType, new PointId( pointId ), doProbeFit );

            // Any exception from tracking is ignored, so the command still returns success after
            // remeasuring.
            try
            {
                TrackingAnalyst.Instance.TrackFeature( String.Format( "OaeRemeasureDpGramPointCommand.{0}", OaeDataType.DPGram ) ); 
            }
            catch { };


            return new CommandResponse( true );            
        }

        private IBusinessLogic logic;
        private IProcessProperties processProperties;
        private PointId pointId;
        private bool doProbeFit;        
    }
}
