/*
 * Lists the action data types carried remotely. ActionDataEx casts these values through short to
 * the Noah data type codes, so each number must match its Noah code and fit in a short.
 * Measurements come as consecutive left and right pairs, _L and then _R. The highest value, 32767,
 * equals short.MaxValue.
 */
namespace BriteMex.Kernel.RemoteKernel
{
    public enum RemoteDataType : int
    {
        Audiogram = 1,

        REM_L = 3,
        REM_R = 4,

        HITest_L = 5,
        HITest_R = 6,

        ERA_L = 7,
        ERA_R = 8,

        SOE_L = 9,
        SOE_R = 10,

        TEOE_L = 11,
        TEOE_R = 12,

        DPOE_L = 13,
        DPOE_R = 14,

        Impedance_L = 15,
        Impedance_R = 16,

        LoudnessScaling_L = 17,
        LoudnessScaling_R = 18,

        MCR_L = 19,
        MCR_R = 20,

        NYS_L = 21,
        NYS_R = 22,

        VideoOtoscopy_L = 23,
        VideoOtoscopy_R = 24,

        DPIOC_L = 25,
        DPIOC_R = 26,

        OAEProbeFitting_L = 27,
        OAEProbeFitting_R = 28,

        OAEScreening_L = 29,
        OAEScreening_R = 30,

        OtherMeasurement_L = 125,
        OtherMeasurement_R = 126,

        HISelection_L = 129,
        HISelection_R = 130,

        HIFitting_L = 131,
        HIFitting_R = 132,

        RCSelection = 133,
        HIInfo = 135,
        OtherFitting_L = 136,
        OtherFitting_R = 137,

        JournalEntry = 256,

        OtherInfo = 257,

        OrderForm = 258,

        QuestionaireInfo = 259,

        FileAttachment = 260,

        eTONAProductOrder = 300,
        eTONAStatusUpdate = 301,
        eTONATransactionProductOrder = 302,

        JalvetroPrintRuntimeOptions = 32765,
        JalvetroKernelOptions = 32766,
        JalvetroActors = 32767
    }
}
