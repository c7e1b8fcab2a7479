/* Stands in for the DSL m[i/o] prescription library IDSLmio.dll (ComputeTarget, Init, Version), which is not available: it computes nothing. */
#include <stddef.h>

#define DSL_UNDEFINED (-32767)
#define DSL_VALUES_PER_BUFFER (2 * 21)

typedef struct { short freq; double level; } DslElement;

typedef struct {
    int age_mo, client, transducer, acousticTransform, recdAcousticTransformProcedure, reugAcousticTransformProcedure,
        mold, circuit, environment, aurality, verificationFormat, verificationSignal, venting, compressionChannels,
        reportRecdForAssessment;
} InputParams;

/* No version of the library is loaded. */
int Version(void)
{
    return 0;
}

/* Refuses: the library is not initialised. */
int Init(const char *directory, const int *hl2spl_cB)
{
    (void)directory; (void)hl2spl_cB;
    return -1;
}

static void fill_undefined(int **buffer)
{
    if (buffer == NULL || *buffer == NULL)
        return;
    for (int i = 0; i < DSL_VALUES_PER_BUFFER; i++)
        (*buffer)[i] = DSL_UNDEFINED;
}

/* Refuses: every result value is left undefined and an error is returned. */
int ComputeTarget(int level_dB, DslElement *levelLeft, DslElement *levelRight, int anyInputLevel, InputParams inputParams,
                  int *htlLeft, int *htlRight, int *uclLeft, int *uclRight, int *bctLeft, int *bctRight,
                  int *reugLeft, int *reugRight, int resolutionReugLeft, int resolutionReugRight,
                  int *recdLeft, int *recdRight, int resolutionRecdLeft, int resolutionRecdRight,
                  int *redd, int *nHl2eHl,
                  int **targetGains_cB, int **uclBuffer_cB, int **recdBuffer_cB, int **reugBuffer_cB, int **adultEquivalentHlBuffer_cB)
{
    (void)level_dB; (void)levelLeft; (void)levelRight; (void)anyInputLevel; (void)inputParams;
    (void)htlLeft; (void)htlRight; (void)uclLeft; (void)uclRight; (void)bctLeft; (void)bctRight;
    (void)reugLeft; (void)reugRight; (void)resolutionReugLeft; (void)resolutionReugRight;
    (void)recdLeft; (void)recdRight; (void)resolutionRecdLeft; (void)resolutionRecdRight; (void)redd; (void)nHl2eHl;
    fill_undefined(targetGains_cB);
    fill_undefined(uclBuffer_cB);
    fill_undefined(recdBuffer_cB);
    fill_undefined(reugBuffer_cB);
    fill_undefined(adultEquivalentHlBuffer_cB);
    return -1;
}
