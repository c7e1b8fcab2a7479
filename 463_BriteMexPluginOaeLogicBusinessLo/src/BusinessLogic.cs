/*
 * Combines device control and measurement-data storage behind one IBusinessLogic object. The
 * constructor creates a UsbLiteDeviceControl on the given handler and a MeasurementDataClient. It
 * then re-raises every event of both with this object as sender, so subscribers see device and
 * data events from one source. Data operations pass straight to the client and measurement actions
 * straight to the device; SaveCurrentCurve and RemeasureDpPoint are the two places where the
 * device and the stored data meet. Dispose releases the device and then the client.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Logic.DeviceControl;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// The OAE business logic: the measurements run on the USB-Lite device control, the curves are
    /// kept by the measurement-data service. The device's events are passed on as they come; the
    /// curve the device measured last is stored when a screen saves it under its curve id.
    /// </summary>
    public class BusinessLogic : IBusinessLogic
    {
        /// <summary>
        /// Owned by this object and disposed in Dispose.
        /// </summary>
        private readonly UsbLiteDeviceControl device;
        private readonly MeasurementDataClient data;

        public BusinessLogic(UsbLiteDeviceHandler usbLiteDeviceHandler)
        {
            device = new UsbLiteDeviceControl(usbLiteDeviceHandler);
            data = new MeasurementDataClient(typeof(BusinessLogic));

            // Each lambda reads this class's event field at the moment the device fires, so
            // handlers added after construction are reached too; passing the field at subscription
            // time would freeze it at null.
            device.DeviceStateChanged += (s, e) => Raise(DeviceStateChanged, e);
            device.MeatalResponseChanged += (s, e) => Raise(MeatalResponseChanged, e);
            device.LiveDpCurveChanged += (s, e) => Raise(LiveDpCurveChanged, e);
            device.LiveTeSeDataChanged += (s, e) => Raise(LiveTeSeDataChanged, e);
            device.MeasurementProgressChanged += (s, e) => Raise(MeasurementProgressChanged, e);
            device.MeasurementEnded += (s, e) => Raise(MeasurementEnded, e);
            // Exceptions from the device and from the data client both end up in the one
            // UnhandledExceptionOccured event.
            device.UnhandledExceptionOccured += (s, e) => Raise(UnhandledExceptionOccured, e);
            data.DataChanged += (s, e) => Raise(DataChanged, e);
            data.UnhandledExceptionOccured += (s, e) => Raise(UnhandledExceptionOccured, e);
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // Invoking a null delegate would throw a NullReferenceException, so an event nobody
            // listens to is dropped.
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;

        #region Measurement data

        public int SessionId
        {
            get { return data.SessionId; }
        }

        public OaeDataContainer GetCurve(CurveId curveId)
        {
            return data.GetCurve(curveId);
        }

        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            return data.GetAllCurves(dataType, ear, identifier);
        }

        public List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            return data.GetHistoricalOverview(dataType, ear);
        }

        public void SetCurve(CurveId curveId, OaeDataContainer curve)
        {
            data.SetCurve(curveId, curve);
        }

        public void DeleteCurve(CurveId curveId)
        {
            data.DeleteCurve(curveId);
        }

        public void DeleteAllCurves(OaeDataType dataType, Ear ear)
        {
            data.DeleteAllCurves(dataType, ear);
        }

        public EarSwapResult SwapEarData(OaeDataType dataType)
        {
            return data.SwapEarData(dataType);
        }

        /// <summary>
        /// Stores the curve the device measured last (DP-gram and DP-I/O: the DP curve; TE and SE:
        /// the TE/SE data) under the given curve id.
        /// </summary>
        public void SaveCurrentCurve(CurveId curveId)
        {
            object curve;
            // Only DPGram and DPIOOAE read the DP curve; every other data type, TE and SE
            // included, reads the TE/SE data. For example, a curve id whose DataType is DPIOOAE
            // stores device.GetDpCurve().
            if (curveId.DataType == OaeDataType.DPGram || curveId.DataType == OaeDataType.DPIOOAE)
            {
                curve = device.GetDpCurve();
            }
            else
            {
                curve = device.GetTeSeData();
            }

            // When the device returns nothing, nothing is stored and no error is raised, so the
            // caller cannot tell a save from a skip.
            if (curve != null)
            {
                // Only the curve content is supplied; the container's second argument is left
                // null.
                data.SetCurve(curveId, new OaeDataContainer(curve, null));
            }
        }

        public void SetCurveComment(CurveId curveId, string comment)
        {
            data.SetCurveComment(curveId, comment);
        }

        public string GetCurveComment(CurveId curveId)
        {
            return data.GetCurveComment(curveId);
        }

        public bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            return data.OpenForEdit(dataType, ear, newDataSet);
        }

        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            return data.NewDataSet(dataType, ear);
        }

        #endregion

        #region Device info and event propagation

        public DeviceState DeviceState
        {
            get { return device.DeviceState; }
        }

        public event EventHandler<EventArgs<DeviceState>> DeviceStateChanged;
        public event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged;
        public event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged;
        public event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged;
        public event EventHandler<EventArgs<int>> MeasurementProgressChanged;
        public event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded;
        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;

        #endregion

        #region Actions

        public int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit)
        {
            return device.StartDpGramMeasurement(dpGramMeasurementSetup, doProbeFit);
        }

        /// <summary>
        /// Measures one point of a stored DP curve again (the curve the point id names, in the ear
        /// it names); the device carries the rest of the curve over.
        /// </summary>
        public int RemeasureDpPoint(OaeDataType dataType, PointId pointId, bool doProbeFit)
        {
            // The stored curve is looked up from the point id. For example, a DPGram point whose
            // Ear is Left and CurveId is 3 reads CurveId(DPGram, Left, 3).
            OaeDataContainer container = data.GetCurve(new CurveId(dataType, pointId.Ear, pointId.CurveId));
            // A missing curve, or content that is not a DpCurve, ends as null here.
            var curve = container == null ? null : container.Content as DpCurve;
            if (curve == null)
            {
                // Returns -1 without touching the device when there is no DP curve to remeasure.
                return -1;
            }

            // The stored curve and the point's index go to the device, and its int result is
            // passed back unchanged.
            return device.RemeasureDpPoint(curve, pointId.PointIndex, doProbeFit);
        }

        public int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit)
        {
            return device.StartDpIoMeasurement(dpIoMeasurementSetup, doProbeFit);
        }

        public int StartTeMeasurement(TeMeasurementSetup teSeMeasurementSetup, bool doProbeFit)
        {
            return device.StartTeMeasurement(teSeMeasurementSetup, doProbeFit);
        }

        public int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit)
        {
            return device.StartSeMeasurement(seMeasurementSetup, doProbeFit);
        }

        public int SetTeArtifactRejectLevel(double artifactRejectLevel)
        {
            return device.SetTeArtifactRejectLevel(artifactRejectLevel);
        }

        public void StopMeasurement()
        {
            device.StopMeasurement();
        }

        public void AbortOperation()
        {
            // AbortOperation is served by the device's AbortMeasurement.
            device.AbortMeasurement();
        }

        public int PauseMeasurement()
        {
            return device.PauseMeasurement();
        }

        public int ResumeMeasurement(int index)
        {
            return device.ResumeMeasurement(index);
        }

        public int StartProbeFit()
        {
            return device.StartProbeFit();
        }

        public int EndProbeFit()
        {
            return device.EndProbeFit();
        }

        public MeatalResponse GetMeatalResponse()
        {
            // Reads the device's measurement meatal response rather than a value kept from
            // MeatalResponseChanged.
            return device.GetMeasurementMeatalResponse();
        }

        public DeviceInfo GetDeviceInfo()
        {
            return device.GetDeviceInfo();
        }

        #endregion

        public void Dispose()
        {
            // The device is released before the data client.
            device.Dispose();
            data.Dispose();
        }
    }
}
