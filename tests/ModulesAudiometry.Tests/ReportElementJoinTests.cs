using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TonePresentation;
using IxbeVel.Audiometry.TonePresentation.DataFields.MeasurementDataField;
using IxbeVel.XmlActionSerializer.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The tone presentation's (311) report data field meets the audiogram the report viewer opens.
    /// </summary>
    [TestFixture]
    public class ReportElementJoinTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 9, 15, 0);

        /// <summary>
        /// Job: an "Audiogram values" data field placed on a report with its provider's defaults (right
        /// ear, ER3A, threshold, 500 Hz) shows the right ear's air threshold at 500 Hz of the session's
        /// audiogram (ER3A was a value of its own, the parser types every air transducer Air: the field
        /// was blank).
        /// </summary>
        [Test]
        public void TheDefaultAudiogramValueFieldShowsTheRightAirThreshold()
        {
            var audiogram = new Aud200_13.TAudioSession();
            var thr = audiogram.ToneTHRAudiogram[0];
            thr.MeasCond.SignalType1 = TSignalType.st_Tone;
            thr.MeasCond.SignalOutput1 = TSignalOutput.so_ACR;
            thr.MeasCond.TransType1 = TTransType.tt_TDH39;
            thr.MeasCond.dBWeighting1 = TdBWeighting.dw_HTL;
            thr.Curve.Add(new TTonePoint { Freq1 = 500, Freq2 = 500, Intensity1 = 250, Status = TPointStatus.ps_NoStatus });

            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.LanmeLia.dll", "IxbeVel.Audiometry.ToneModel.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, ((IFriendlyConverter)audiogram).Convert())));
                var controller = new CurrentToneController(null, session.Container.Resolve<IMessenger>(), session.Container.Resolve<IToneRepository>(), OdsTrace.Instance.Logger);
                var field = new MeasurementDataFieldValue(controller, session.Container.Resolve<IGUIMessenger>());

                field.Initialize(new MeasurementDataFieldDefinitionProvider(null, null, null, null).GetDefinitions().Single().DefaultSettings);

                Assert.AreEqual(25.0, field.Value);
            }
        }
    }
}
