/*
 * Lists the kinds of data an ISolnotiaActionData can report; members have no explicit values, so
 * each one's number is its position, from Illegal at 0 to Session at 50.
 */
namespace IxbeVel.Solnotia.SyraRix.Interface
{
    public enum DataType
    {
        Illegal,  // code = 0

        /// <summary>
        /// Audiogram = MCDPgramType
        /// </summary>
        Audiogram,

        /// <summary>
        /// Audiogram is 1, so REM_L is 2 and REM_R is 3; each _L member is directly followed by its
        /// _R member, so the _R value is always one more.
        /// </summary>
        REM_L,
        REM_R,

        /// <summary>
        /// HIT = HITimgKtestType
        /// </summary>
        HIT_L,
        HIT_R,

        /// <summary>
        /// ERA = ERAimgKtestType
        /// </summary>
        ERA_L,
        ERA_R,

        /// <summary>
        /// SOAE = NOAEimgKtestType
        /// </summary>
        SOAE_L,
        SOAE_R,

        /// <summary>
        /// TEOAE = TEOAEImageKtest
        /// </summary>
        TEOAE_L,
        TEOAE_R,

        DPGram_L,
        DPGram_R,

        Impedance_L,
        Impedance_R,

        LoudnessScaling_L,
        LoudnessScaling_R,

        MCR_L,
        MCR_R,

        NYS_L,
        NYS_R,

        VideoOtoscopy_L,
        VideoOtoscopy_R,

        DPIOOAE_L,
        DPIOOAE_R,

        ProbeFitOAE_L,
        ProbeFitOAE_R,

        OAEScreening_L,
        OAEScreening_R,



        /// <summary>
        /// Adding a member above this point shifts every later number, e.g. OtherMeasurement_L from
        /// 30 to 31.
        /// </summary>
        OtherMeasurement_L,
        OtherMeasurement_R,

        HISelection_L,
        HISelection_R,

        HIFitting_L,
        HIFitting_R,

        RCSelection,
        HIInfo,

        OtherFitting_L,
        OtherFitting_R,


        JournalEntry,
        OtherInfo,
        OrderForm,

        /// <summary>
        /// QuestionnaireInfo = TQuestionnaireInfoType
        /// </summary>
        QuestionnaireInfo,

        FileAttachment,

        eTONAProductOrder,
        eTONAStatusUpdate,
        eTONATransactionProductOrder,

        EarScan_L,
        EarScan_R,

        Session
    };
}
