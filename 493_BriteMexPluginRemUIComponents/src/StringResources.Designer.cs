namespace BriteMex.Plugin.Rem.UI.Components {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Rem.UI.Components.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap question_mark_32x32 {
            get {
                object obj = ResourceManager.GetObject("question_mark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string cancelButton {
            get {
                return ResourceManager.GetString("cancelButton", resourceCulture);
            }
        }

        internal static string dB {
            get {
                return ResourceManager.GetString("dB", resourceCulture);
            }
        }

        internal static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }

        internal static string helpButton {
            get {
                return ResourceManager.GetString("helpButton", resourceCulture);
            }
        }

        internal static string howToLabel {
            get {
                return ResourceManager.GetString("howToLabel", resourceCulture);
            }
        }

        internal static string KeepExisting {
            get {
                return ResourceManager.GetString("KeepExisting", resourceCulture);
            }
        }

        internal static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }

        internal static string ManualAllowedValues {
            get {
                return ResourceManager.GetString("ManualAllowedValues", resourceCulture);
            }
        }

        internal static string msgCalibratingLeft {
            get {
                return ResourceManager.GetString("msgCalibratingLeft", resourceCulture);
            }
        }

        internal static string msgCalibratingRight {
            get {
                return ResourceManager.GetString("msgCalibratingRight", resourceCulture);
            }
        }

        internal static string msgDone {
            get {
                return ResourceManager.GetString("msgDone", resourceCulture);
            }
        }

        internal static string msgFailed {
            get {
                return ResourceManager.GetString("msgFailed", resourceCulture);
            }
        }

        internal static string msgMeasuring {
            get {
                return ResourceManager.GetString("msgMeasuring", resourceCulture);
            }
        }

        internal static string msgStartOpenRemMeasurement {
            get {
                return ResourceManager.GetString("msgStartOpenRemMeasurement", resourceCulture);
            }
        }

        internal static string msgUclTriggeredStop {
            get {
                return ResourceManager.GetString("msgUclTriggeredStop", resourceCulture);
            }
        }

        internal static string okButton {
            get {
                return ResourceManager.GetString("okButton", resourceCulture);
            }
        }

        internal static string openRemTitle {
            get {
                return ResourceManager.GetString("openRemTitle", resourceCulture);
            }
        }

        internal static string ReadOnlyMode {
            get {
                return ResourceManager.GetString("ReadOnlyMode", resourceCulture);
            }
        }

        internal static string Recd {
            get {
                return ResourceManager.GetString("Recd", resourceCulture);
            }
        }

        internal static string Reur {
            get {
                return ResourceManager.GetString("Reur", resourceCulture);
            }
        }

        internal static string ReurAndRecd {
            get {
                return ResourceManager.GetString("ReurAndRecd", resourceCulture);
            }
        }

        internal static string str_AdvancedSetting {
            get {
                return ResourceManager.GetString("str_AdvancedSetting", resourceCulture);
            }
        }

        internal static string str0grad {
            get {
                return ResourceManager.GetString("str0grad", resourceCulture);
            }
        }

        internal static string str1mm {
            get {
                return ResourceManager.GetString("str1mm", resourceCulture);
            }
        }

        internal static string str2mm {
            get {
                return ResourceManager.GetString("str2mm", resourceCulture);
            }
        }

        internal static string str3_5mm {
            get {
                return ResourceManager.GetString("str3_5mm", resourceCulture);
            }
        }

        internal static string str3mm {
            get {
                return ResourceManager.GetString("str3mm", resourceCulture);
            }
        }

        internal static string str45grad {
            get {
                return ResourceManager.GetString("str45grad", resourceCulture);
            }
        }

        internal static string str90grad {
            get {
                return ResourceManager.GetString("str90grad", resourceCulture);
            }
        }

        internal static string strABRMoldeHL {
            get {
                return ResourceManager.GetString("strABRMoldeHL", resourceCulture);
            }
        }

        internal static string strAbrNone {
            get {
                return ResourceManager.GetString("strAbrNone", resourceCulture);
            }
        }

        internal static string strABRTipeHL {
            get {
                return ResourceManager.GetString("strABRTipeHL", resourceCulture);
            }
        }

        internal static string strAdult {
            get {
                return ResourceManager.GetString("strAdult", resourceCulture);
            }
        }

        internal static string strAdvancedSetting_ {
            get {
                return ResourceManager.GetString("strAdvancedSetting_", resourceCulture);
            }
        }

        internal static string strAfterOpenREM {
            get {
                return ResourceManager.GetString("strAfterOpenREM", resourceCulture);
            }
        }

        internal static string strAfterStoredEQ {
            get {
                return ResourceManager.GetString("strAfterStoredEQ", resourceCulture);
            }
        }

        internal static string strAgToolTip {
            get {
                return ResourceManager.GetString("strAgToolTip", resourceCulture);
            }
        }

        internal static string strApply {
            get {
                return ResourceManager.GetString("strApply", resourceCulture);
            }
        }

        internal static string strApplyToCurrentMeasurementSettings {
            get {
                return ResourceManager.GetString("strApplyToCurrentMeasurementSettings", resourceCulture);
            }
        }

        internal static string strArToolTip {
            get {
                return ResourceManager.GetString("strArToolTip", resourceCulture);
            }
        }

        internal static string strBilateral {
            get {
                return ResourceManager.GetString("strBilateral", resourceCulture);
            }
        }

        internal static string strBinaural {
            get {
                return ResourceManager.GetString("strBinaural", resourceCulture);
            }
        }

        internal static string strBody {
            get {
                return ResourceManager.GetString("strBody", resourceCulture);
            }
        }

        internal static string strBTE {
            get {
                return ResourceManager.GetString("strBTE", resourceCulture);
            }
        }

        internal static string strCalculate {
            get {
                return ResourceManager.GetString("strCalculate", resourceCulture);
            }
        }

        internal static string strCalibrationFailed {
            get {
                return ResourceManager.GetString("strCalibrationFailed", resourceCulture);
            }
        }

        internal static string strCalibrationRunning {
            get {
                return ResourceManager.GetString("strCalibrationRunning", resourceCulture);
            }
        }

        internal static string strCalibrationSuccess {
            get {
                return ResourceManager.GetString("strCalibrationSuccess", resourceCulture);
            }
        }

        internal static string strCannotMixRecdTypes {
            get {
                return ResourceManager.GetString("strCannotMixRecdTypes", resourceCulture);
            }
        }

        internal static string strChild {
            get {
                return ResourceManager.GetString("strChild", resourceCulture);
            }
        }

        internal static string strCIC {
            get {
                return ResourceManager.GetString("strCIC", resourceCulture);
            }
        }

        internal static string strCicDeep {
            get {
                return ResourceManager.GetString("strCicDeep", resourceCulture);
            }
        }

        internal static string strCicShallow {
            get {
                return ResourceManager.GetString("strCicShallow", resourceCulture);
            }
        }

        internal static string strClickStartOpenREM {
            get {
                return ResourceManager.GetString("strClickStartOpenREM", resourceCulture);
            }
        }

        internal static string strClickStartStoredEQ {
            get {
                return ResourceManager.GetString("strClickStartStoredEQ", resourceCulture);
            }
        }

        internal static string strClose {
            get {
                return ResourceManager.GetString("strClose", resourceCulture);
            }
        }

        internal static string strClosedDome {
            get {
                return ResourceManager.GetString("strClosedDome", resourceCulture);
            }
        }

        internal static string strCompressionThrError {
            get {
                return ResourceManager.GetString("strCompressionThrError", resourceCulture);
            }
        }

        internal static string strCompressionThresholdHasError {
            get {
                return ResourceManager.GetString("strCompressionThresholdHasError", resourceCulture);
            }
        }

        internal static string strCompressionThresoldIsNegative {
            get {
                return ResourceManager.GetString("strCompressionThresoldIsNegative", resourceCulture);
            }
        }

        internal static string strComSpeedDual {
            get {
                return ResourceManager.GetString("strComSpeedDual", resourceCulture);
            }
        }

        internal static string strComSpeedFast {
            get {
                return ResourceManager.GetString("strComSpeedFast", resourceCulture);
            }
        }

        internal static string strComSpeedSlow {
            get {
                return ResourceManager.GetString("strComSpeedSlow", resourceCulture);
            }
        }

        internal static string strConnectionLost {
            get {
                return ResourceManager.GetString("strConnectionLost", resourceCulture);
            }
        }

        internal static string strControlPanel {
            get {
                return ResourceManager.GetString("strControlPanel", resourceCulture);
            }
        }

        internal static string strCouplerMeasurementPageTitle {
            get {
                return ResourceManager.GetString("strCouplerMeasurementPageTitle", resourceCulture);
            }
        }

        internal static string strCurrentSession {
            get {
                return ResourceManager.GetString("strCurrentSession", resourceCulture);
            }
        }

        internal static string strDepthDeep {
            get {
                return ResourceManager.GetString("strDepthDeep", resourceCulture);
            }
        }

        internal static string strDepthShallow {
            get {
                return ResourceManager.GetString("strDepthShallow", resourceCulture);
            }
        }

        internal static string strDepthStandard {
            get {
                return ResourceManager.GetString("strDepthStandard", resourceCulture);
            }
        }

        internal static string strDeviceSelection {
            get {
                return ResourceManager.GetString("strDeviceSelection", resourceCulture);
            }
        }

        internal static string strDisplayInfoLabel {
            get {
                return ResourceManager.GetString("strDisplayInfoLabel", resourceCulture);
            }
        }

        internal static string strErrorDuringProbeSaving {
            get {
                return ResourceManager.GetString("strErrorDuringProbeSaving", resourceCulture);
            }
        }

        internal static string strExperienceExperienced {
            get {
                return ResourceManager.GetString("strExperienceExperienced", resourceCulture);
            }
        }

        internal static string strExperienceNew {
            get {
                return ResourceManager.GetString("strExperienceNew", resourceCulture);
            }
        }

        internal static string strFsGain {
            get {
                return ResourceManager.GetString("strFsGain", resourceCulture);
            }
        }

        internal static string strFsGainToolTip {
            get {
                return ResourceManager.GetString("strFsGainToolTip", resourceCulture);
            }
        }

        internal static string strFsResponse {
            get {
                return ResourceManager.GetString("strFsResponse", resourceCulture);
            }
        }

        internal static string strFsResponseToolTip {
            get {
                return ResourceManager.GetString("strFsResponseToolTip", resourceCulture);
            }
        }

        internal static string strGetOldRecdData {
            get {
                return ResourceManager.GetString("strGetOldRecdData", resourceCulture);
            }
        }

        internal static string strHa1Mold {
            get {
                return ResourceManager.GetString("strHa1Mold", resourceCulture);
            }
        }

        internal static string strHa1Tip {
            get {
                return ResourceManager.GetString("strHa1Tip", resourceCulture);
            }
        }

        internal static string strHa2Mold {
            get {
                return ResourceManager.GetString("strHa2Mold", resourceCulture);
            }
        }

        internal static string strHa2Tip {
            get {
                return ResourceManager.GetString("strHa2Tip", resourceCulture);
            }
        }

        internal static string strHAMHA1 {
            get {
                return ResourceManager.GetString("strHAMHA1", resourceCulture);
            }
        }

        internal static string strHAMHA2 {
            get {
                return ResourceManager.GetString("strHAMHA2", resourceCulture);
            }
        }

        internal static string strHAP {
            get {
                return ResourceManager.GetString("strHAP", resourceCulture);
            }
        }

        internal static string strHeadphones {
            get {
                return ResourceManager.GetString("strHeadphones", resourceCulture);
            }
        }

        internal static string strIgToolTip {
            get {
                return ResourceManager.GetString("strIgToolTip", resourceCulture);
            }
        }

        internal static string strInsertMold {
            get {
                return ResourceManager.GetString("strInsertMold", resourceCulture);
            }
        }

        internal static string strInsertTip {
            get {
                return ResourceManager.GetString("strInsertTip", resourceCulture);
            }
        }

        internal static string strITC {
            get {
                return ResourceManager.GetString("strITC", resourceCulture);
            }
        }

        internal static string strITE {
            get {
                return ResourceManager.GetString("strITE", resourceCulture);
            }
        }

        internal static string strLabelAmplification {
            get {
                return ResourceManager.GetString("strLabelAmplification", resourceCulture);
            }
        }

        internal static string strLabelAppliedUCL {
            get {
                return ResourceManager.GetString("strLabelAppliedUCL", resourceCulture);
            }
        }

        internal static string strLabelDept {
            get {
                return ResourceManager.GetString("strLabelDept", resourceCulture);
            }
        }

        internal static string strLabelExperience {
            get {
                return ResourceManager.GetString("strLabelExperience", resourceCulture);
            }
        }

        internal static string strLabelFitting {
            get {
                return ResourceManager.GetString("strLabelFitting", resourceCulture);
            }
        }

        internal static string strLabelHIType {
            get {
                return ResourceManager.GetString("strLabelHIType", resourceCulture);
            }
        }

        internal static string strLabelLanguage {
            get {
                return ResourceManager.GetString("strLabelLanguage", resourceCulture);
            }
        }

        internal static string strLabelRECD {
            get {
                return ResourceManager.GetString("strLabelRECD", resourceCulture);
            }
        }

        internal static string strLabelTransducer {
            get {
                return ResourceManager.GetString("strLabelTransducer", resourceCulture);
            }
        }

        internal static string strLabelUseBoneConduction {
            get {
                return ResourceManager.GetString("strLabelUseBoneConduction", resourceCulture);
            }
        }

        internal static string strLabelVenting {
            get {
                return ResourceManager.GetString("strLabelVenting", resourceCulture);
            }
        }

        internal static string strLeft {
            get {
                return ResourceManager.GetString("strLeft", resourceCulture);
            }
        }

        internal static string strLeftMono {
            get {
                return ResourceManager.GetString("strLeftMono", resourceCulture);
            }
        }

        internal static string strLeftProbe {
            get {
                return ResourceManager.GetString("strLeftProbe", resourceCulture);
            }
        }

        internal static string strLeftProbeNotSuitedForRECD {
            get {
                return ResourceManager.GetString("strLeftProbeNotSuitedForRECD", resourceCulture);
            }
        }

        internal static string strListenAtTheEardrum {
            get {
                return ResourceManager.GetString("strListenAtTheEardrum", resourceCulture);
            }
        }

        internal static string strListenInTheCoupler {
            get {
                return ResourceManager.GetString("strListenInTheCoupler", resourceCulture);
            }
        }

        internal static string strManualInfoDescriptionFitting {
            get {
                return ResourceManager.GetString("strManualInfoDescriptionFitting", resourceCulture);
            }
        }

        internal static string strManualInfoDescriptionLegend {
            get {
                return ResourceManager.GetString("strManualInfoDescriptionLegend", resourceCulture);
            }
        }

        internal static string strMeasured {
            get {
                return ResourceManager.GetString("strMeasured", resourceCulture);
            }
        }

        internal static string strMeasuredHa1 {
            get {
                return ResourceManager.GetString("strMeasuredHa1", resourceCulture);
            }
        }

        internal static string strMeasuredHa2 {
            get {
                return ResourceManager.GetString("strMeasuredHa2", resourceCulture);
            }
        }

        internal static string strMeasurementOngoing {
            get {
                return ResourceManager.GetString("strMeasurementOngoing", resourceCulture);
            }
        }

        internal static string strMinimalOcclusion {
            get {
                return ResourceManager.GetString("strMinimalOcclusion", resourceCulture);
            }
        }

        internal static string strMonaural {
            get {
                return ResourceManager.GetString("strMonaural", resourceCulture);
            }
        }

        internal static string strNo {
            get {
                return ResourceManager.GetString("strNo", resourceCulture);
            }
        }

        internal static string strNonTonal {
            get {
                return ResourceManager.GetString("strNonTonal", resourceCulture);
            }
        }

        internal static string strNoOcclusion {
            get {
                return ResourceManager.GetString("strNoOcclusion", resourceCulture);
            }
        }

        internal static string strNoRecdData {
            get {
                return ResourceManager.GetString("strNoRecdData", resourceCulture);
            }
        }

        internal static string strNrGain {
            get {
                return ResourceManager.GetString("strNrGain", resourceCulture);
            }
        }

        internal static string strNrGainToolTip {
            get {
                return ResourceManager.GetString("strNrGainToolTip", resourceCulture);
            }
        }

        internal static string strNrResponse {
            get {
                return ResourceManager.GetString("strNrResponse", resourceCulture);
            }
        }

        internal static string strNrResponseToolTip {
            get {
                return ResourceManager.GetString("strNrResponseToolTip", resourceCulture);
            }
        }

        internal static string strOccluded {
            get {
                return ResourceManager.GetString("strOccluded", resourceCulture);
            }
        }

        internal static string strOcclusion {
            get {
                return ResourceManager.GetString("strOcclusion", resourceCulture);
            }
        }

        internal static string strOcclusionEffectMeasurement {
            get {
                return ResourceManager.GetString("strOcclusionEffectMeasurement", resourceCulture);
            }
        }

        internal static string strOcclusionMeasurementFailed {
            get {
                return ResourceManager.GetString("strOcclusionMeasurementFailed", resourceCulture);
            }
        }

        internal static string strOneProbeInvalid {
            get {
                return ResourceManager.GetString("strOneProbeInvalid", resourceCulture);
            }
        }

        internal static string strOpen {
            get {
                return ResourceManager.GetString("strOpen", resourceCulture);
            }
        }

        internal static string strOpenParkingSensorDialog {
            get {
                return ResourceManager.GetString("strOpenParkingSensorDialog", resourceCulture);
            }
        }

        internal static string strOpenREMCalibration {
            get {
                return ResourceManager.GetString("strOpenREMCalibration", resourceCulture);
            }
        }

        internal static string strPAA {
            get {
                return ResourceManager.GetString("strPAA", resourceCulture);
            }
        }

        internal static string strPaaToolTip {
            get {
                return ResourceManager.GetString("strPaaToolTip", resourceCulture);
            }
        }

        internal static string strPediatric {
            get {
                return ResourceManager.GetString("strPediatric", resourceCulture);
            }
        }

        internal static string strPFT {
            get {
                return ResourceManager.GetString("strPFT", resourceCulture);
            }
        }

        internal static string strPleaseRepeatOpenREM {
            get {
                return ResourceManager.GetString("strPleaseRepeatOpenREM", resourceCulture);
            }
        }

        internal static string strPleaseRepeatStoredEQ {
            get {
                return ResourceManager.GetString("strPleaseRepeatStoredEQ", resourceCulture);
            }
        }

        internal static string strPleaseTurnOffOpenREM {
            get {
                return ResourceManager.GetString("strPleaseTurnOffOpenREM", resourceCulture);
            }
        }

        internal static string strPleaseTurnOffStoredEQ {
            get {
                return ResourceManager.GetString("strPleaseTurnOffStoredEQ", resourceCulture);
            }
        }

        internal static string strPOM {
            get {
                return ResourceManager.GetString("strPOM", resourceCulture);
            }
        }

        internal static string strPredicted {
            get {
                return ResourceManager.GetString("strPredicted", resourceCulture);
            }
        }

        internal static string strPredictedFT {
            get {
                return ResourceManager.GetString("strPredictedFT", resourceCulture);
            }
        }

        internal static string strPredictedOM {
            get {
                return ResourceManager.GetString("strPredictedOM", resourceCulture);
            }
        }

        internal static string strReadOnlyFittingDetailsFormTitle {
            get {
                return ResourceManager.GetString("strReadOnlyFittingDetailsFormTitle", resourceCulture);
            }
        }

        internal static string strReag {
            get {
                return ResourceManager.GetString("strReag", resourceCulture);
            }
        }

        internal static string strReagToolTip {
            get {
                return ResourceManager.GetString("strReagToolTip", resourceCulture);
            }
        }

        internal static string strRear {
            get {
                return ResourceManager.GetString("strRear", resourceCulture);
            }
        }

        internal static string strRearToolTip {
            get {
                return ResourceManager.GetString("strRearToolTip", resourceCulture);
            }
        }

        internal static string strRecdCouplerMeasurementButtonLeft {
            get {
                return ResourceManager.GetString("strRecdCouplerMeasurementButtonLeft", resourceCulture);
            }
        }

        internal static string strRecdCouplerMeasurementButtonRight {
            get {
                return ResourceManager.GetString("strRecdCouplerMeasurementButtonRight", resourceCulture);
            }
        }

        internal static string strRecdDisable {
            get {
                return ResourceManager.GetString("strRecdDisable", resourceCulture);
            }
        }

        internal static string strRecdEnable {
            get {
                return ResourceManager.GetString("strRecdEnable", resourceCulture);
            }
        }

        internal static string strRecdMeasurement {
            get {
                return ResourceManager.GetString("strRecdMeasurement", resourceCulture);
            }
        }

        internal static string strREIG {
            get {
                return ResourceManager.GetString("strREIG", resourceCulture);
            }
        }

        internal static string strReigToolTip {
            get {
                return ResourceManager.GetString("strReigToolTip", resourceCulture);
            }
        }

        internal static string strRemReadOnlyAnswerCancel {
            get {
                return ResourceManager.GetString("strRemReadOnlyAnswerCancel", resourceCulture);
            }
        }

        internal static string strRemReadOnlyAnswerKeepAll {
            get {
                return ResourceManager.GetString("strRemReadOnlyAnswerKeepAll", resourceCulture);
            }
        }

        internal static string strRemReadOnlyAnswerNo {
            get {
                return ResourceManager.GetString("strRemReadOnlyAnswerNo", resourceCulture);
            }
        }

        internal static string strRemReadOnlyAnswerYes {
            get {
                return ResourceManager.GetString("strRemReadOnlyAnswerYes", resourceCulture);
            }
        }

        internal static string strRemReadOnlyWarning {
            get {
                return ResourceManager.GetString("strRemReadOnlyWarning", resourceCulture);
            }
        }

        internal static string strReog {
            get {
                return ResourceManager.GetString("strReog", resourceCulture);
            }
        }

        internal static string strReogToolTip {
            get {
                return ResourceManager.GetString("strReogToolTip", resourceCulture);
            }
        }

        internal static string strReor {
            get {
                return ResourceManager.GetString("strReor", resourceCulture);
            }
        }

        internal static string strReorToolTip {
            get {
                return ResourceManager.GetString("strReorToolTip", resourceCulture);
            }
        }

        internal static string strReug {
            get {
                return ResourceManager.GetString("strReug", resourceCulture);
            }
        }

        internal static string strReugToolTip {
            get {
                return ResourceManager.GetString("strReugToolTip", resourceCulture);
            }
        }

        internal static string strReur {
            get {
                return ResourceManager.GetString("strReur", resourceCulture);
            }
        }

        internal static string strReurMeasurementsMissingACDC {
            get {
                return ResourceManager.GetString("strReurMeasurementsMissingACDC", resourceCulture);
            }
        }

        internal static string strReurMeasurementsMissingPAA {
            get {
                return ResourceManager.GetString("strReurMeasurementsMissingPAA", resourceCulture);
            }
        }

        internal static string strReurMeasurementsMissingREIG {
            get {
                return ResourceManager.GetString("strReurMeasurementsMissingREIG", resourceCulture);
            }
        }

        internal static string strReurToolTip {
            get {
                return ResourceManager.GetString("strReurToolTip", resourceCulture);
            }
        }

        internal static string strRight {
            get {
                return ResourceManager.GetString("strRight", resourceCulture);
            }
        }

        internal static string strRightMono {
            get {
                return ResourceManager.GetString("strRightMono", resourceCulture);
            }
        }

        internal static string strRightProbe {
            get {
                return ResourceManager.GetString("strRightProbe", resourceCulture);
            }
        }

        internal static string strRightProbeNotSuitedForRECD {
            get {
                return ResourceManager.GetString("strRightProbeNotSuitedForRECD", resourceCulture);
            }
        }

        internal static string strSaveData {
            get {
                return ResourceManager.GetString("strSaveData", resourceCulture);
            }
        }

        internal static string strSelectEar {
            get {
                return ResourceManager.GetString("strSelectEar", resourceCulture);
            }
        }

        internal static string strSelectValidTargetRule {
            get {
                return ResourceManager.GetString("strSelectValidTargetRule", resourceCulture);
            }
        }

        internal static string strSF0 {
            get {
                return ResourceManager.GetString("strSF0", resourceCulture);
            }
        }

        internal static string strSF45 {
            get {
                return ResourceManager.GetString("strSF45", resourceCulture);
            }
        }

        internal static string strSF90 {
            get {
                return ResourceManager.GetString("strSF90", resourceCulture);
            }
        }

        internal static string strShowGraphForBothEars {
            get {
                return ResourceManager.GetString("strShowGraphForBothEars", resourceCulture);
            }
        }

        internal static string strShowGraphForLeftEar {
            get {
                return ResourceManager.GetString("strShowGraphForLeftEar", resourceCulture);
            }
        }

        internal static string strShowGraphForRightEar {
            get {
                return ResourceManager.GetString("strShowGraphForRightEar", resourceCulture);
            }
        }

        internal static string strShowHideCurveLegend {
            get {
                return ResourceManager.GetString("strShowHideCurveLegend", resourceCulture);
            }
        }

        internal static string strShowLiveVideoOtoscopy {
            get {
                return ResourceManager.GetString("strShowLiveVideoOtoscopy", resourceCulture);
            }
        }

        internal static string strShowTubeCalibrationWizard {
            get {
                return ResourceManager.GetString("strShowTubeCalibrationWizard", resourceCulture);
            }
        }

        internal static string strSignal {
            get {
                return ResourceManager.GetString("strSignal", resourceCulture);
            }
        }

        internal static string strSignalMonitoringAtEarDrum {
            get {
                return ResourceManager.GetString("strSignalMonitoringAtEarDrum", resourceCulture);
            }
        }

        internal static string strSpeakLouder {
            get {
                return ResourceManager.GetString("strSpeakLouder", resourceCulture);
            }
        }

        internal static string strSpeakSofter {
            get {
                return ResourceManager.GetString("strSpeakSofter", resourceCulture);
            }
        }

        internal static string strSpeechLinkWasDisconnected {
            get {
                return ResourceManager.GetString("strSpeechLinkWasDisconnected", resourceCulture);
            }
        }

        internal static string strStoredEQ {
            get {
                return ResourceManager.GetString("strStoredEQ", resourceCulture);
            }
        }

        internal static string strSwitchToNormalMode {
            get {
                return ResourceManager.GetString("strSwitchToNormalMode", resourceCulture);
            }
        }

        internal static string strSwitchToOnTopMode {
            get {
                return ResourceManager.GetString("strSwitchToOnTopMode", resourceCulture);
            }
        }

        internal static string strSwitchToOpenRem {
            get {
                return ResourceManager.GetString("strSwitchToOpenRem", resourceCulture);
            }
        }

        internal static string strSwitchToStoredEQ {
            get {
                return ResourceManager.GetString("strSwitchToStoredEQ", resourceCulture);
            }
        }

        internal static string strTestModality {
            get {
                return ResourceManager.GetString("strTestModality", resourceCulture);
            }
        }

        internal static string strTight {
            get {
                return ResourceManager.GetString("strTight", resourceCulture);
            }
        }

        internal static string strToggleBetweenHlSplView {
            get {
                return ResourceManager.GetString("strToggleBetweenHlSplView", resourceCulture);
            }
        }

        internal static string strToggleBetweenViewModes {
            get {
                return ResourceManager.GetString("strToggleBetweenViewModes", resourceCulture);
            }
        }

        internal static string strTonal {
            get {
                return ResourceManager.GetString("strTonal", resourceCulture);
            }
        }

        internal static string strTransferToOption {
            get {
                return ResourceManager.GetString("strTransferToOption", resourceCulture);
            }
        }

        internal static string strUnilateral {
            get {
                return ResourceManager.GetString("strUnilateral", resourceCulture);
            }
        }

        internal static string strUnknownManufacturer {
            get {
                return ResourceManager.GetString("strUnknownManufacturer", resourceCulture);
            }
        }

        internal static string strUseOpenREMcalibration {
            get {
                return ResourceManager.GetString("strUseOpenREMcalibration", resourceCulture);
            }
        }

        internal static string strUseStoredEQ {
            get {
                return ResourceManager.GetString("strUseStoredEQ", resourceCulture);
            }
        }

        internal static string strVocalizeLonger {
            get {
                return ResourceManager.GetString("strVocalizeLonger", resourceCulture);
            }
        }

        internal static string strVocalizeLongI {
            get {
                return ResourceManager.GetString("strVocalizeLongI", resourceCulture);
            }
        }

        internal static string strYes {
            get {
                return ResourceManager.GetString("strYes", resourceCulture);
            }
        }

        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
    }
}
