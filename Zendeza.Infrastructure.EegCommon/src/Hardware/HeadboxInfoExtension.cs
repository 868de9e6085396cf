/*
 * Translates an integer headbox code into one of the shared HeadboxInfo definitions, as an
 * extension method on int. The code is cast to a private enum whose member values are the accepted
 * codes, and a switch selects the matching static member of HeadboxDefinitions. Several codes
 * resolve to the same definition. Any code without a case of its own is logged and then rejected
 * with an ArgumentException, so callers must be ready for that exception.
 */
using System;
using Common.Logging;
using Zendeza.Domain.Entities;

namespace Zendeza.Infrastructure.EegCommon.Hardware
{
    /// <summary>
    /// The headbox info extension.
    /// </summary>
    public static class HeadboxInfoExtension
    {
        /// <summary>
        /// Shared by every call and written only when a code is not recognized. The write happens
        /// just before the exception is thrown, so the rejected number reaches the "filelogger" log
        /// even if the caller catches the exception.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Each member's value is exactly the integer code a caller passes in. The values are not
        /// contiguous: 3 to 5 and 66 to 999 have no member. The enum is private, so the int
        /// extension below is the only way to use it.
        /// </summary>
        private enum HeadboxTypes
        {
            TESTINA24 = 0,
            MS40 = 1,
            BQ132 = 2,
            PCMCIA24 = 6,
            PCMCIA_SAM32 = 7,
            PCMCIA_SAM25 = 8,
            BQ132SREV = 9,
            PCMCIA_SAM25REV = 10,
            PCMCIA_SAM32REV = 11,
            ISA_SAM32 = 12,
            ISA_SAM25 = 13,
            ISA_SAM25REV = 14,
            ISA_SAM32REV = 15,
            SD = 16,
            SD128 = 17,
            SD96 = 18,
            SD64 = 19,
            SD128C = 20,
            SD64C = 21,
            PCMCIABQ132 = 22,
            PCMCIABQ132REV = 23,
            MS2K = 24,
            SD32 = 25,
            SD256 = 26,
            SAM25FO_FC1 = 27,
            SAM32FO_FC1 = 28,
            EMBLA_N7000 = 29,
            SAM25FO_FC1_R = 30,
            SAM32FO_FC1_R = 31,
            SD32_MRI = 32,
            SD64_MRI = 33,
            SD_LTM_32 = 34,
            SD_LTM_64 = 35,
            SD_LTM_128 = 36,
            SD32_MRI_3KHZ = 37,
            MORPHEUS = 38,
            BRAINSPYPLUS = 39,
            SD_LTM_128_C2 = 40,
            WEEG = 41,
            MATRIX_LIGHT_1002 = 42,
            MATRIX_1005 = 43,
            MATRIX_1009 = 44,
            MATRIX_1013 = 45,
            MATRIX_1017 = 46,
            SD_LTM_EU_32 = 47,
            SD_LTM_EU_64 = 48,
            SD_LTM_EU_128 = 49,
            SD_LTM_EU_256 = 50,
            BLACKROCK_128 = 51,
            DIGITAL_LINX_SX = 52,
            BLACKROCK_256 = 53,
            DIGITAL_LINX_SX_256 = 54,
            SD_PLUS_48 = 55,
            SD_PLUS_FLEXI = 56,
            SD_PLUS_HR = 57,
            SD_PLUS_CLINIC = 58,
            SD_LTM_DESIRE_64 = 59,
            SD_LTM_DESIRE_128 = 60,
            SD_LTM_DESIRE_256 = 61,
            SD_LTM_PLUS_32 = 62,
            SD_LTM_PLUS_64 = 63,
            SD_LTM_PLUS_128 = 64,
            SD_LTM_PLUS_256 = 65,
            /// <summary>
            /// DUMMY and NO_HEADBOX_DEFINED sit far outside the dense 0 to 65 range, so new
            /// hardware codes can be added after 65 without clashing with them.
            /// </summary>
            DUMMY = 1000,
            NO_HEADBOX_DEFINED = 65535
        }

        /// <summary>
        /// The system plus eeg code to headbox info.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="HeadboxInfo"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// </exception>
        public static HeadboxInfo SystemPlusEegCodeToHeadboxInfo(this int value)
        {
            // Casting an int to an enum never fails in C#, so any value, including 3 or -1,
            // reaches the switch. Values without a matching case are caught only by the default
            // branch.
            switch ((HeadboxTypes)value)
            {
                // Several codes share one definition. TESTINA24 (0) and PCMCIA24 (6) both yield
                // the Bq124 info. The PCMCIA/ISA and plain/PCMCIA pairs below work the same way.
                case HeadboxTypes.TESTINA24:
                case HeadboxTypes.PCMCIA24:
                    return HeadboxDefinitions.HeadboxInfoBq124;
                case HeadboxTypes.BQ132:
                case HeadboxTypes.PCMCIABQ132:
                    return HeadboxDefinitions.HeadboxInfoBq132;
                // The REV codes get their own R definitions, separate from the non-REV codes of
                // the same family. Mixing them up would return the wrong variant for that
                // hardware.
                case HeadboxTypes.BQ132SREV:
                case HeadboxTypes.PCMCIABQ132REV:
                    return HeadboxDefinitions.HeadboxInfoBq132R;
                case HeadboxTypes.PCMCIA_SAM25:
                case HeadboxTypes.ISA_SAM25:
                    return HeadboxDefinitions.HeadboxInfoSam25;
                case HeadboxTypes.PCMCIA_SAM25REV:
                case HeadboxTypes.ISA_SAM25REV:
                    return HeadboxDefinitions.HeadboxInfoSam25R;
                case HeadboxTypes.PCMCIA_SAM32:
                case HeadboxTypes.ISA_SAM32:
                    return HeadboxDefinitions.HeadboxInfoSam32;
                case HeadboxTypes.PCMCIA_SAM32REV:
                case HeadboxTypes.ISA_SAM32REV:
                    return HeadboxDefinitions.HeadboxInfoSam32R;
                // From here on most codes map one to one onto a single HeadboxDefinitions member.
                case HeadboxTypes.SD:
                    return HeadboxDefinitions.HeadboxInfoSd;
                case HeadboxTypes.SD64:
                    return HeadboxDefinitions.HeadboxInfoSd64;
                case HeadboxTypes.SD64C:
                    return HeadboxDefinitions.HeadboxInfoSd64C;
                case HeadboxTypes.SD96:
                    return HeadboxDefinitions.HeadboxInfoSd96;
                case HeadboxTypes.SD128:
                    return HeadboxDefinitions.HeadboxInfoSd128;
                case HeadboxTypes.SD128C:
                    return HeadboxDefinitions.HeadboxInfoSd128C;
                case HeadboxTypes.SD256:
                    return HeadboxDefinitions.HeadboxInfoSd256;
                case HeadboxTypes.SD32:
                    return HeadboxDefinitions.HeadboxInfoSd32Compact;
                case HeadboxTypes.SAM25FO_FC1:
                    return HeadboxDefinitions.HeadboxInfoSamFo25;
                case HeadboxTypes.SAM32FO_FC1:
                    return HeadboxDefinitions.HeadboxInfoSamFo32;
                case HeadboxTypes.SAM25FO_FC1_R:
                    return HeadboxDefinitions.HeadboxInfoSamFo25R;
                case HeadboxTypes.SAM32FO_FC1_R:
                    return HeadboxDefinitions.HeadboxInfoSamFo32R;
                case HeadboxTypes.SD32_MRI:
                    return HeadboxDefinitions.HeadboxInfoSd32Mri;
                case HeadboxTypes.SD32_MRI_3KHZ:
                    return HeadboxDefinitions.HeadboxInfoSd32Mri3Khz;
                case HeadboxTypes.SD64_MRI:
                    return HeadboxDefinitions.HeadboxInfoSd64Mri;
                case HeadboxTypes.SD_LTM_32:
                    return HeadboxDefinitions.HeadboxInfoSdLtm32;
                case HeadboxTypes.SD_LTM_64:
                    return HeadboxDefinitions.HeadboxInfoSdLtm64;
                case HeadboxTypes.SD_LTM_128:
                    return HeadboxDefinitions.HeadboxInfoSdLtm128;
                case HeadboxTypes.SD_LTM_128_C2:
                    return HeadboxDefinitions.HeadboxInfoSdLtm128C2;
                case HeadboxTypes.MATRIX_LIGHT_1002:
                    return HeadboxDefinitions.HeadboxInfoMatrixLight1002;
                case HeadboxTypes.MATRIX_1005:
                    return HeadboxDefinitions.HeadboxInfoMatrix1005;
                case HeadboxTypes.MATRIX_1009:
                    return HeadboxDefinitions.HeadboxInfoMatrix1009;
                case HeadboxTypes.MATRIX_1013:
                    return HeadboxDefinitions.HeadboxInfoMatrix1013;
                case HeadboxTypes.MATRIX_1017:
                    return HeadboxDefinitions.HeadboxInfoMatrix1017;
                // The EU codes map onto the Express definitions, and SD_PLUS_48 maps onto the
                // research definition. Because the case names and definition names differ, search
                // by case label rather than by definition name when changing a mapping.
                case HeadboxTypes.SD_LTM_EU_32:
                    return HeadboxDefinitions.HeadboxInfoSdLtm32Express;
                case HeadboxTypes.SD_LTM_EU_64:
                    return HeadboxDefinitions.HeadboxInfoSdLtm64Express;
                case HeadboxTypes.SD_LTM_EU_128:
                    return HeadboxDefinitions.HeadboxInfoSdLtm128Express;
                case HeadboxTypes.SD_LTM_EU_256:
                    return HeadboxDefinitions.HeadboxInfoSdLtm256Express;
                case HeadboxTypes.SD_PLUS_48:
                    return HeadboxDefinitions.HeadboxInfoSdPlusResearch;
                case HeadboxTypes.SD_PLUS_FLEXI:
                    return HeadboxDefinitions.HeadboxInfoSdPlusFlexi;
                case HeadboxTypes.SD_PLUS_HR:
                    return HeadboxDefinitions.HeadboxInfoSdPlusHighRate;
                case HeadboxTypes.SD_PLUS_CLINIC:
                    return HeadboxDefinitions.HeadboxInfoSdPlusClinic;
                case HeadboxTypes.SD_LTM_PLUS_32:
                    return HeadboxDefinitions.HeadboxInfoSdLtmPlus32;
                case HeadboxTypes.SD_LTM_PLUS_64:
                    return HeadboxDefinitions.HeadboxInfoSdLtmPlus64;
                case HeadboxTypes.SD_LTM_PLUS_128:
                    return HeadboxDefinitions.HeadboxInfoSdLtmPlus128;
                case HeadboxTypes.SD_LTM_PLUS_256:
                    return HeadboxDefinitions.HeadboxInfoSdLtmPlus256;
                // MS40 (1) and MS2K (24) appear here, out of numeric order. Order does not affect
                // the result, because C# forbids duplicate case labels and each code can match
                // only one case.
                case HeadboxTypes.MS40:
                    return HeadboxDefinitions.HeadboxInfoMS40;
                case HeadboxTypes.MS2K:
                    return HeadboxDefinitions.HeadboxInfoMS2K;
                case HeadboxTypes.MORPHEUS:
                    return HeadboxDefinitions.HeadboxInfoMorpheus;
                case HeadboxTypes.BRAINSPYPLUS:
                    return HeadboxDefinitions.HeadboxInfoBrainSpyPlus;
                case HeadboxTypes.WEEG:
                    return HeadboxDefinitions.HeadboxInfoWSpy;
                case HeadboxTypes.EMBLA_N7000:
                    return HeadboxDefinitions.HeadboxInfoEmblaN7000;
                case HeadboxTypes.BLACKROCK_128:
                    return HeadboxDefinitions.HeadboxInfoBlackrock128;
                case HeadboxTypes.BLACKROCK_256:
                    return HeadboxDefinitions.HeadboxInfoBlackrock256;
                case HeadboxTypes.DIGITAL_LINX_SX:
                    return HeadboxDefinitions.HeadboxInfoDigitalLinkSx128;
                case HeadboxTypes.DIGITAL_LINX_SX_256:
                    return HeadboxDefinitions.HeadboxInfoDigitalLinkSx256;
                case HeadboxTypes.DUMMY:
                    return HeadboxDefinitions.HeadboxInfoDummy;
                // The code 65535 returns a definition instead of throwing. This lets a caller tell
                // "no headbox" apart from an unknown code.
                case HeadboxTypes.NO_HEADBOX_DEFINED:
                    return HeadboxDefinitions.NoHeadboxDefined;
                // The three DESIRE codes are listed but share the default branch. They therefore
                // fail the same way as an unlisted code such as 3.
                case HeadboxTypes.SD_LTM_DESIRE_64:
                case HeadboxTypes.SD_LTM_DESIRE_128:
                case HeadboxTypes.SD_LTM_DESIRE_256:
                default:
                    // Only the log message carries the rejected value; the exception text is
                    // fixed. For example, input 3 logs a message containing "3", while the
                    // ArgumentException only says the code was not recognized.
                    string msg = $"HeadboxInfoExtension->SystemPlusEegCodeToHeadboxInfo failed: headbox code \"{value}\" not recognized";
                    log.Error(msg);
                    throw new ArgumentException("headbox code not recognized");
            }
        }
    }
}
