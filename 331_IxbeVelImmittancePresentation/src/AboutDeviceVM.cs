/*
 * Builds the label and value rows of a device information view and keeps them current. On
 * construction, and on every device connection or hardware info event, UpdateProperties reads the
 * provider's device details again and replaces Properties with a newly built list. That list holds
 * a main board section, then optional sections for the quick check probe, the diagnostic probe and
 * the contralateral phone, each headed by a label row and separated by an empty row. The copy
 * command flattens those rows into text on the clipboard, and Dispose drops the messenger
 * registrations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Presentation
{
    [ExcludeFromCodeCoverage]
    public class AboutDeviceVM : ViewModelBase, IDisposable
    {
        private readonly IDeviceDetailsProvider _deviceDetailsProvider;
        private IDeviceDetails _deviceDetails;

        private readonly IMessenger _messenger;

        /// <summary>
        /// Prefix that marks a row as a child of the header row above it; the clipboard text keeps
        /// it, so nested rows stay indented there too.
        /// </summary>
        private const string _indent = "   ";

        public AboutDeviceVM(IMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider)
        {
            _messenger = messenger;
            _deviceDetailsProvider = deviceDetailsProvider;

            // Without a provider nothing is built: Properties stays unset and no copy command
            // exists. This guard is what lets UpdateProperties and CopyToClipboardCommandExecute
            // use the provider and Properties without null checks.
            if (_deviceDetailsProvider != null)
            {
                _deviceDetails = _deviceDetailsProvider.DeviceDetails;
                CopyToClipboardCommand = new DelegateCommand(CopyToClipboardCommandExecute);
                UpdateProperties();
            }

            // Events are subscribed only when both are present, so with a provider but no
            // messenger the rows are built once and never refreshed.
            if (_messenger != null && _deviceDetailsProvider != null)
            {
                _messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);
                _messenger.Register<HardwareInfoUpdatedEvent>(this, HandleEvent);
            }
        }

        private void HandleEvent(HardwareInfoUpdatedEvent ev)
        {
            UpdateProperties();
        }

        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            UpdateProperties();
        }

        public IList<PropertyValue> Properties
        {
            get { return GetValue<List<PropertyValue>>("Properties"); }
            protected set { SetValue("Properties", value); }
        }

        /// <summary>
        /// Turns the sub type into its display label; Unknown and any value not listed fall back to
        /// the same unknown text.
        /// </summary>
        private static string ToString(DeviceSubType subtype)
        {
            switch (subtype)
            {
                case DeviceSubType.Unknown: return StringResource.TypeUnknown;
                case DeviceSubType.ZodiacDemo: return "Zodiac Demo";
                case DeviceSubType.ZodiacStandalone: return StringResource.ZodiacStandalone;
                case DeviceSubType.ZodiacPcBased: return StringResource.ZodiacPcBased;
                case DeviceSubType.OtoflexStandalone: return "OTOflex";
                case DeviceSubType.OtoflexDemo: return "OTOflex Demo";
                default: return StringResource.TypeUnknown;
            }
        }
        
        /// <summary>
        /// Always assigns a new list rather than editing the old one, so the Properties setter
        /// receives a new value on each refresh. A null details object yields an empty list, and a
        /// disconnected device yields a single not-connected row with an empty value.
        /// </summary>
        private void UpdateProperties()
        {
            var properties = new List<PropertyValue>();

            // Read again on every call instead of relying on the field set in the constructor, so
            // each refresh uses whatever the provider returns at that moment.
            _deviceDetails = _deviceDetailsProvider.DeviceDetails;

            if (_deviceDetails != null)
            {
                if (!_deviceDetails.Connected)
                {
                    properties.Add(new PropertyValue(StringResource.NotConnected, ""));
                }
                else
                {
                    // Header rows carry a null value, which the clipboard export writes as the
                    // label alone, without " = ".
                    properties.Add(new PropertyValue(StringResource.MainBoard + ":", null));
                    properties.Add(new PropertyValue(_indent + StringResource.DeviceName,
                        _deviceDetails.DeviceName));
                    properties.Add(new PropertyValue(_indent + StringResource.ZodiacDeviceSegmentLicense,
                        _deviceDetails.HardwareInfo.DeviceSegment));
                    properties.Add(new PropertyValue(_indent + StringResource.SerialNumber,
                        _deviceDetails.SerialNumber));
                    properties.Add(new PropertyValue(_indent + StringResource.HardwareVersion,
                        _deviceDetails.HardwareInfo.HardwareVersion));
                    properties.Add(new PropertyValue(_indent + StringResource.FirmwareVersion,
                        _deviceDetails.HardwareInfo.FirmwareVersion.ToString()));
                    properties.Add(new PropertyValue(_indent + StringResource.DeviceType,
                        ToString(_deviceDetails.DeviceSubType)));
                    properties.Add(new PropertyValue(_indent + StringResource.PressureCalibrationDate,
                        _deviceDetails.HardwareInfo.PressureCalibrationDate.ToShortDateString()));
                    properties.Add(new PropertyValue(_indent + StringResource.PressureCalibrationOperatorId,
                        _deviceDetails.HardwareInfo.PressureCalibrationOperatorId));
                    properties.Add(new PropertyValue(_indent + StringResource.ProductionDate,
                        _deviceDetails.HardwareInfo.ProductionDate.ToShortDateString()));

                    if (_deviceDetails.HardwareInfo.ScreenerProbeAvailable)
                    {
                        // A (null, null) row is an empty separator line between sections.
                        properties.Add(new PropertyValue(null, null));
                        var probe = _deviceDetails.HardwareInfo.ScreenerProbe;
                        properties.Add(new PropertyValue(StringResource.QuickCheckProbe + ":", null));
                        AddProbeInfoToList(probe, properties);
                    }
                    if (_deviceDetails.HardwareInfo.DiagnosticProbeAvailable)
                    {
                        properties.Add(new PropertyValue(null, null));
                        var probe = _deviceDetails.HardwareInfo.DiagnosticProbe;
                        properties.Add(new PropertyValue(StringResource.DiagnosticProbe + ":", null));
                        AddProbeInfoToList(probe, properties);
                    }
                    if (_deviceDetails.HardwareInfo.ContraPhoneAvailable)
                    {
                        properties.Add(new PropertyValue(null, null));
                        properties.Add(new PropertyValue(StringResource.ContralateralPhone + ":", null));
                        var contraPhone = _deviceDetails.HardwareInfo.ContraPhone;
                        // Any contra phone type other than Insert is labelled supra-aural.
                        string type = contraPhone.Type == ContraPhoneType.Insert
                            ? StringResource.InsertContraPhone
                            : StringResource.SupraAuralContraPhone;
                        properties.Add(new PropertyValue(_indent + StringResource.ContraPhoneType, type));
                        properties.Add(new PropertyValue(_indent + StringResource.SerialNumber,
                            contraPhone.SerialNumber));
                        properties.Add(new PropertyValue(_indent + StringResource.CalibrationDate,
                            contraPhone.CalibrationDate.ToShortDateString()));
                        properties.Add(new PropertyValue(_indent + StringResource.CalibrationStandard,
                            CalibrationStandardString.ToStandardString(contraPhone.CalibrationStandard)));
                        properties.Add(new PropertyValue(_indent + StringResource.CalibrationOperatorId,
                            contraPhone.CalibrationId));
                        properties.Add(new PropertyValue(_indent + StringResource.ProductionDate,
                            contraPhone.ProductionDate.ToShortDateString()));
                    }
                }
            }
            
            
            Properties = properties;
        }

        /// <summary>
        /// Appends the seven indented rows shared by both probe sections, in a fixed order, to the
        /// list passed in; the caller adds the separator and header before it.
        /// </summary>
        private void AddProbeInfoToList(Probe p, List<PropertyValue> list)
        {
            list.Add(new PropertyValue(_indent + StringResource.SerialNumber, p.SerialNumber));
            list.Add(new PropertyValue(_indent + StringResource.HardwareVersion, p.HardwareVersion));
            list.Add(new PropertyValue(_indent + StringResource.CalibrationDate, p.CalibrationDate.ToShortDateString()));
            list.Add(new PropertyValue(_indent + StringResource.CalibrationStandard,
                CalibrationStandardString.ToStandardString(p.CalibrationStandard)));
            list.Add(new PropertyValue(_indent + StringResource.CalibrationOperatorId,p.CalibrationId));
            list.Add(new PropertyValue(_indent + StringResource.AdmittanceCalDate, p.AdmittanceCalibrationDate.ToShortDateString()));
            list.Add(new PropertyValue(_indent + StringResource.ProductionDate, p.ProductionDate.ToShortDateString()));
        }

        /// <summary>
        /// Writes one line per row: the label, then " = " and the value only when the value has
        /// non-whitespace text. For example a row ("   Serial", "A12") becomes "   Serial = A12", a
        /// header ("Label:", null) becomes just "Label:", and a separator (null, null) becomes an
        /// empty line, since appending a null string adds nothing.
        /// </summary>
        private void CopyToClipboardCommandExecute()
        {
            var sb = new StringBuilder();

            foreach (PropertyValue prop in Properties)
            {
                sb.Append(prop.Property);
                if (!string.IsNullOrWhiteSpace(prop.Value))
                {
                    sb.Append(" = ");
                }
                sb.AppendLine(prop.Value);
            }

            // Replaces the clipboard's text with the whole block; this is the WPF clipboard, which
            // has to be used from an STA thread such as the UI thread.
            Clipboard.SetText(sb.ToString());
        }

        public ICommand CopyToClipboardCommand
        {
            get { return GetValue<ICommand>("CopyToClipboardCommand"); }
            private set { SetValue("CopyToClipboardCommand", value); }
        }

        /// <summary>
        /// Removes every registration this instance made, so the messenger stops calling
        /// UpdateProperties after disposal.
        /// </summary>
        public void Dispose()
        {
            if (_messenger != null)
            {
                _messenger.Unregister(this);
            }
        }
    }
}
