/*
 * Named code values for byte and short fields of type-4 headers and montages. Each static class
 * groups the codes of one field, so callers compare raw stored values against these constants
 * instead of using an enum.
 */
namespace Zendeza.Data.Common4.Types
{
    /// <summary>Combined type of an electrode in a type 4 header.</summary>
    public static class CombinedTypeDefs4
    {
        /// <summary>
        /// Combined type codes run contiguously from 0 to 7.
        /// </summary>
        public const byte CombinedTypeBio = 0;
        public const byte CombinedTypeEeg = 1;
        public const byte CombinedTypeTrigger = 2;
        public const byte CombinedTypePhase = 3;
        public const byte CombinedTypeBiCardioECG = 4;
        public const byte CombinedTypeHZ350001 = 5;
        public const byte CombinedTypeHZ350001_8Bit001 = 6;
        public const byte CombinedTypeHZ350001_Expanded = 7;
    }

    /// <summary>Channel property of an electrode in a type 4 header.</summary>
    public static class INPSElectrode
    {
        /// <summary>
        /// Channel property codes run from 0 to 11 and are stored in the ChannelProperty byte of
        /// Electrode4.
        /// </summary>
        public const byte ChannelType_NoreferenceAvgP = 0;
        public const byte ChannelType_ECG = 1;
        public const byte ChannelType_PatMotion = 2;
        public const byte ChannelType_BandScalp = 3;
        public const byte ChannelType_SmallScalp = 4;
        public const byte ChannelType_UnknownReference = 5;
        public const byte ChannelType_CarL = 6;
        public const byte ChannelType_CarR = 7;
        public const byte ChannelType_Photic = 8;
        public const byte ChannelType_PtGaita = 9;
        public const byte ChannelType_Phase = 10;
        public const byte ChannelType_IW = 11;
    }

    /// <summary>Reference type of a type 4 montage.</summary>
    public static class ReferenceTypeDefs4
    {
        /// <summary>
        /// Reference type codes 0 to 3 are stored as a byte in a type-4 montage record.
        /// </summary>
        public const byte IWFMontageReferenceTypeCOMMON = 0;
        public const byte IWFMontageReferenceTypeBIPOLAR = 1;
        public const byte IWFMontageReferenceTypeMONOPOLAR = 2;
        public const byte IWFMontageReferenceTypeECG = 3;
    }

    /// <summary>Band pass filter type of a waveform line (bits 5-7 of the compound byte).</summary>
    public static class WaveformFilterDefs4
    {
        /// <summary>
        /// These values, 0 to 4, fit within the three bits that the compound byte reserves for the
        /// filter type, which can hold up to 7.
        /// </summary>
        public const byte IWFRecordingSettingsWaveformLineTypeBandPassNONE = 0;
        public const byte IWFRecordingSettingsWaveformLineTypeBandPassBROAD_BAND_ = 1;
        public const byte IWFRecordingSettingsWaveformLineTypeBandPassEEG = 2;
        public const byte IWFRecordingSettingsWaveformLineTypeBandPassCURRENTRIPPLE = 3;
        public const byte IWFRecordingSettingsWaveformLineTypeBandPassCUSTOM = 4;
    }

    /// <summary>Unit of measure code of an electrode (0, -1, 1, 2 scale microvolts; 100.. are named units).</summary>
    public static class UnitDefs4
    {
        /// <summary>
        /// The named units shown start at 100 and leave the codes between 0 and 100 free.
        /// </summary>
        public const short IWFUnitTypeMICROVOLT = 0;
        public const short IWFUnitTypeMILLIVOLT = 100;
        public const short IWFUnitTypeNO_UNIT = 200;
        public const short IWFUnitTypeHERTZ = 201;
        public const short IWFUnitTypeMILLIMETER = 202;
        public const short IWFUnitTypeSECOND = 203;
        public const short IWFUnitTypeMILLISECOND = 204;
    }
}
