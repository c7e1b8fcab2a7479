/*
 * Lists three HlSpl conversion choices: ISO 389-7 alone, with Kemar correction, or with Kemar and
 * monaural correction.
 */
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    internal enum HlSplConversionType
    {
        ISO_389_7,
        ISO_389_7WithKemarCorrection,
        ISO_389_7WithKemarAndMonauralCorrection
    }
}
