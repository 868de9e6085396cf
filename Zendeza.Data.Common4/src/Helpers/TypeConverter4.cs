/*
 * Converts in both directions between the domain and filtering enums and the byte, short and uint
 * codes used in stored electrode and montage records such as Montage4. Each method is an
 * independent switch with no shared state, so calls can be made in any order. The pairs are not
 * always exact inverses: several inputs can fold into one code, so reading a value back can give a
 * different member. Most unrecognised inputs fall back to a default instead of failing; the
 * exceptions are ToElectrodeType, which returns false, and ToUnitOfMeasure, which throws. The
 * compound-field helpers pack the graphic line type into the low two bits of a byte and the filter
 * type into the high bits.
 */
using Zendeza.Data.Common4.Types;
using Zendeza.Domain.Types;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Infrastructure.EegCommon;
using System;

namespace Zendeza.Data.Common4.Helpers
{
    /// <summary>
    /// Stateless static helpers, so the class can be used from any thread without setup; the
    /// extension methods let callers write electrodeType.ToCombinedType() or
    /// channelByte.ToElectrodePropertyType().
    /// </summary>
    public static class TypeConverter4
    {
        /// <summary>
        /// Maps each electrode type to the combined-type byte written to storage, and never fails:
        /// any member without its own case, including values cast from out-of-range integers, gets
        /// the Bio code.
        /// </summary>
        public static byte ToCombinedType(this ElectrodeType electrodeType)
        {
            switch (electrodeType)
            {
                case ElectrodeType.Bipolar:
                    return CombinedTypeDefs4.CombinedTypeBio;
                // NotPresent shares the Bio code with Bipolar, so after a round trip through
                // ToElectrodeType a NotPresent electrode comes back as Bipolar.
                case ElectrodeType.NotPresent:
                    return CombinedTypeDefs4.CombinedTypeBio;
                case ElectrodeType.Marker:
                    return CombinedTypeDefs4.CombinedTypeTrigger;
                case ElectrodeType.Phase:
                    return CombinedTypeDefs4.CombinedTypePhase;
                case ElectrodeType.Monopolar:
                    return CombinedTypeDefs4.CombinedTypeEeg;
                case ElectrodeType.HZ350001:
                    return CombinedTypeDefs4.CombinedTypeHZ350001;
                default:
                    return CombinedTypeDefs4.CombinedTypeBio;
            }
        }

        /// <summary>
        /// Reverse of ToCombinedType that reports success instead of guessing: it returns true for
        /// any combined code it recognises and false for any other byte. The out value is preset to
        /// Bipolar before the switch, so it is Bipolar both for the Bio and ECG codes and after a
        /// false return.
        /// </summary>
        public static bool ToElectrodeType(byte combinedType, out ElectrodeType electrodeType)
        {
            // Set first because an out parameter must be assigned on every path, and the Bio, ECG
            // and default branches rely on this value rather than assigning their own.
            electrodeType = ElectrodeType.Bipolar;

            switch (combinedType)
            {
                case CombinedTypeDefs4.CombinedTypeBio:
                    break;

                case CombinedTypeDefs4.CombinedTypeEeg:
                    electrodeType = ElectrodeType.Monopolar;
                    break;

                case CombinedTypeDefs4.CombinedTypeTrigger:
                    electrodeType = ElectrodeType.Marker;
                    break;

                case CombinedTypeDefs4.CombinedTypePhase:
                    electrodeType = ElectrodeType.Phase;
                    break;

                // The ECG combined code has no counterpart in ToCombinedType, so it reads as
                // Bipolar and would be written back as the Bio code.
                case CombinedTypeDefs4.CombinedTypeBiCardioECG:
                    break;

                case CombinedTypeDefs4.CombinedTypeHZ350001:
                    electrodeType = ElectrodeType.HZ350001;
                    break;

                // Three distinct combined codes, the base one and its 8-bit and expanded forms,
                // all read as HZ350001; writing back always produces the base code, so the variant
                // is not preserved.
                case CombinedTypeDefs4.CombinedTypeHZ350001_8Bit001:
                    electrodeType = ElectrodeType.HZ350001;
                    break;

                case CombinedTypeDefs4.CombinedTypeHZ350001_Expanded:
                    electrodeType = ElectrodeType.HZ350001;
                    break;

                // Unknown codes return false; callers that ignore the result still receive Bipolar
                // from the preset above.
                default:
                    return false;
            }

            return true;
        }
 
        /// <summary>
        /// Converts an electrode property to the channel-type byte; any member without its own case
        /// falls back to the NoreferenceAvgP code.
        /// </summary>
        public static byte ToChannelProperty(this ElectrodePropertyType value)
        {
            switch (value)
            {   
                case ElectrodePropertyType.NoReferenceAvgP:
                    return INPSElectrode.ChannelType_NoreferenceAvgP;
                case ElectrodePropertyType.EcgBeat:
                    return INPSElectrode.ChannelType_ECG;
                case ElectrodePropertyType.PatMotion:
                    return INPSElectrode.ChannelType_PatMotion;
                case ElectrodePropertyType.BandScalp:
                    return INPSElectrode.ChannelType_BandScalp;
                case ElectrodePropertyType.SmallScalp:
                    return INPSElectrode.ChannelType_SmallScalp;
                case ElectrodePropertyType.UnknownReference:
                    return INPSElectrode.ChannelType_UnknownReference;
                case ElectrodePropertyType.CarL:
                    return INPSElectrode.ChannelType_CarL;
                case ElectrodePropertyType.CarR:
                    return INPSElectrode.ChannelType_CarR;
                case ElectrodePropertyType.Photic:
                    return INPSElectrode.ChannelType_Photic;
                case ElectrodePropertyType.PtGaita:
                    return INPSElectrode.ChannelType_PtGaita;
                case ElectrodePropertyType.Phase:
                    return INPSElectrode.ChannelType_Phase;
                case ElectrodePropertyType.Iw:
                    return INPSElectrode.ChannelType_IW;
                // Unknown is written as the NoreferenceAvgP code, and ToElectrodePropertyType
                // reads that code as NoReferenceAvgP, so Unknown does not survive a round trip.
                case ElectrodePropertyType.Unknown:
                    return INPSElectrode.ChannelType_NoreferenceAvgP;
                default:
                    return INPSElectrode.ChannelType_NoreferenceAvgP;
            }

        }

        /// <summary>
        /// Reverse of ToChannelProperty; each recognised channel-type byte maps back to its own
        /// property, and any other byte becomes Unknown rather than raising an error.
        /// </summary>
        public static ElectrodePropertyType ToElectrodePropertyType(this byte channelProperty)
        {
            switch (channelProperty)
            {
                case INPSElectrode.ChannelType_NoreferenceAvgP:
                    return ElectrodePropertyType.NoReferenceAvgP;
                case INPSElectrode.ChannelType_ECG:
                    return ElectrodePropertyType.EcgBeat;
                case INPSElectrode.ChannelType_PatMotion:
                    return ElectrodePropertyType.PatMotion;
                case INPSElectrode.ChannelType_BandScalp:
                    return ElectrodePropertyType.BandScalp;
                case INPSElectrode.ChannelType_SmallScalp:
                    return ElectrodePropertyType.SmallScalp;
                case INPSElectrode.ChannelType_UnknownReference:
                    return ElectrodePropertyType.UnknownReference;
                case INPSElectrode.ChannelType_CarL:
                    return ElectrodePropertyType.CarL;
                case INPSElectrode.ChannelType_CarR:
                    return ElectrodePropertyType.CarR;
                case INPSElectrode.ChannelType_Photic:
                    return ElectrodePropertyType.Photic;
                case INPSElectrode.ChannelType_PtGaita:
                    return ElectrodePropertyType.PtGaita;
                case INPSElectrode.ChannelType_Phase:
                    return ElectrodePropertyType.Phase;
                case INPSElectrode.ChannelType_IW:
                    return ElectrodePropertyType.Iw;
                default:
                    return ElectrodePropertyType.Unknown;
            }
        }

        /// <summary>
        /// Returns the packed colour value for a montage colour enum; every value in the table has
        /// 0xFF in its top byte, and the hue and level are carried in the lower three bytes.
        /// </summary>
        public static UInt32 ToMontageColor(Montage4ColorType color)
        {
            switch (color)
            {
                case Montage4ColorType.WHITE:
                    return 0xFFFFFFFF;
                case Montage4ColorType.GRAY2:
                    return 0xFFE0E0E0;
                case Montage4ColorType.GRAY3:
                    return 0xFFC0C0C0;
                case Montage4ColorType.GRAY4:
                    return 0xFF808080;
                case Montage4ColorType.GRAY5:
                    return 0xFF404040;
                case Montage4ColorType.BLACK:
                    return 0xFF000000;
                case Montage4ColorType.RED1:
                    return 0xFFFFC0C0;
                case Montage4ColorType.RED2:
                    return 0xFFFF8080;
                case Montage4ColorType.RED3:
                    return 0xFFFF0000;
                case Montage4ColorType.RED4:
                    return 0xFFC00000;
                case Montage4ColorType.RED5:
                    return 0xFF800000;
                case Montage4ColorType.RED6:
                    return 0xFF400000;
                case Montage4ColorType.ORANGE1:
                    return 0xFFFFE0C0;
                case Montage4ColorType.ORANGE2:
                    return 0xFFFFC080;
                case Montage4ColorType.ORANGE3:
                    return 0xFFFF8000;
                case Montage4ColorType.ORANGE4:
                    return 0xFFC04000;
                case Montage4ColorType.ORANGE5:
                    return 0xFF804000;
                case Montage4ColorType.ORANGE6:
                    return 0xFF804040;
                case Montage4ColorType.YELLOW1:
                    return 0xFFFFFFC0;
                case Montage4ColorType.YELLOW2:
                    return 0xFFFFFF80;
                case Montage4ColorType.YELLOW3:
                    return 0xFFFFFF00;
                case Montage4ColorType.YELLOW4:
                    return 0xFFC0C000;
                case Montage4ColorType.YELLOW5:
                    return 0xFF808000;
                case Montage4ColorType.YELLOW6:
                    return 0xFF404000;
                case Montage4ColorType.GREEN1:
                    return 0xFFC0FFC0;
                case Montage4ColorType.GREEN2:
                    return 0xFF80FF80;
                case Montage4ColorType.GREEN3:
                    return 0xFF00FF00;
                case Montage4ColorType.GREEN4:
                    return 0xFF00C000;
                case Montage4ColorType.GREEN5:
                    return 0xFF008000;
                case Montage4ColorType.GREEN6:
                    return 0xFF004000;
                case Montage4ColorType.CYAN1:
                    return 0xFFC0FFFF;
                case Montage4ColorType.CYAN2:
                    return 0xFF80FFFF;
                case Montage4ColorType.CYAN3:
                    return 0xFF00FFFF;
                case Montage4ColorType.CYAN4:
                    return 0xFF00C0C0;
                case Montage4ColorType.CYAN5:
                    return 0xFF008080;
                case Montage4ColorType.CYAN6:
                    return 0xFF004040;
                case Montage4ColorType.BLUE1:
                    return 0xFFC0C0FF;
                case Montage4ColorType.BLUE2:
                    return 0xFF8080FF;
                case Montage4ColorType.BLUE3:
                    return 0xFF0000FF;
                case Montage4ColorType.BLUE4:
                    return 0xFF0000C0;
                case Montage4ColorType.BLUE5:
                    return 0xFF000080;
                case Montage4ColorType.BLUE6:
                    return 0xFF000040;
                case Montage4ColorType.MAGENTA1:
                    return 0xFFFFC0FF;
                case Montage4ColorType.MAGENTA2:
                    return 0xFFFF80FF;
                case Montage4ColorType.MAGENTA3:
                    return 0xFFFF00FF;
                case Montage4ColorType.MAGENTA4:
                    return 0xFFC000C0;
                case Montage4ColorType.MAGENTA5:
                    return 0xFF800080;
                case Montage4ColorType.MAGENTA6:
                    return 0xFF400040;
                // Any enum value outside the table, for example one cast from an unlisted integer,
                // is written as black.
                default:    // BLACK
                    return 0xFF000000;
            }
        }
        /// <summary>
        /// Overload of the method above with the opposite direction; the switch lists the same
        /// pairs, so every enum member written by the other overload reads back unchanged. Only
        /// exact matches are recognised: a value that differs in any byte, including the top one,
        /// falls to black.
        /// </summary>
        public static Montage4ColorType ToMontageColor(UInt32 color)
        {
            switch (color)
            {
                case 0xFFFFFFFF:
                    return Montage4ColorType.WHITE;
                case 0xFFE0E0E0:
                    return Montage4ColorType.GRAY2;
                case 0xFFC0C0C0:
                    return Montage4ColorType.GRAY3;
                case 0xFF808080:
                    return Montage4ColorType.GRAY4;
                case 0xFF404040:
                    return Montage4ColorType.GRAY5;
                case 0xFF000000:
                    return Montage4ColorType.BLACK;
                case 0xFFFFC0C0:
                    return Montage4ColorType.RED1;
                case 0xFFFF8080:
                    return Montage4ColorType.RED2;
                case 0xFFFF0000:
                    return Montage4ColorType.RED3;
                case 0xFFC00000:
                    return Montage4ColorType.RED4;
                case 0xFF800000:
                    return Montage4ColorType.RED5;
                case 0xFF400000:
                    return Montage4ColorType.RED6;
                case 0xFFFFE0C0:
                    return Montage4ColorType.ORANGE1;
                case 0xFFFFC080:
                    return Montage4ColorType.ORANGE2;
                case 0xFFFF8000:
                    return Montage4ColorType.ORANGE3;
                case 0xFFC04000:
                    return Montage4ColorType.ORANGE4;
                case 0xFF804000:
                    return Montage4ColorType.ORANGE5;
                case 0xFF804040:
                    return Montage4ColorType.ORANGE6;
                case 0xFFFFFFC0:
                    return Montage4ColorType.YELLOW1;
                case 0xFFFFFF80:
                    return Montage4ColorType.YELLOW2;
                case 0xFFFFFF00:
                    return Montage4ColorType.YELLOW3;
                case 0xFFC0C000:
                    return Montage4ColorType.YELLOW4;
                case 0xFF808000:
                    return Montage4ColorType.YELLOW5;
                case 0xFF404000:
                    return Montage4ColorType.YELLOW6;
                case 0xFFC0FFC0:
                    return Montage4ColorType.GREEN1;
                case 0xFF80FF80:
                    return Montage4ColorType.GREEN2;
                case 0xFF00FF00:
                    return Montage4ColorType.GREEN3;
                case 0xFF00C000:
                    return Montage4ColorType.GREEN4;
                case 0xFF008000:
                    return Montage4ColorType.GREEN5;
                case 0xFF004000:
                    return Montage4ColorType.GREEN6;
                case 0xFFC0FFFF:
                    return Montage4ColorType.CYAN1;
                case 0xFF80FFFF:
                    return Montage4ColorType.CYAN2;
                case 0xFF00FFFF:
                    return Montage4ColorType.CYAN3;
                case 0xFF00C0C0:
                    return Montage4ColorType.CYAN4;
                case 0xFF008080:
                    return Montage4ColorType.CYAN5;
                case 0xFF004040:
                    return Montage4ColorType.CYAN6;
                case 0xFFC0C0FF:
                    return Montage4ColorType.BLUE1;
                case 0xFF8080FF:
                    return Montage4ColorType.BLUE2;
                case 0xFF0000FF:
                    return Montage4ColorType.BLUE3;
                case 0xFF0000C0:
                    return Montage4ColorType.BLUE4;
                case 0xFF000080:
                    return Montage4ColorType.BLUE5;
                case 0xFF000040:
                    return Montage4ColorType.BLUE6;
                case 0xFFFFC0FF:
                    return Montage4ColorType.MAGENTA1;
                case 0xFFFF80FF:
                    return Montage4ColorType.MAGENTA2;
                case 0xFFFF00FF:
                    return Montage4ColorType.MAGENTA3;
                case 0xFFC000C0:
                    return Montage4ColorType.MAGENTA4;
                case 0xFF800080:
                    return Montage4ColorType.MAGENTA5;
                case 0xFF400040:
                    return Montage4ColorType.MAGENTA6;
                // For example 0x00000000 differs from the black entry only in its top byte and
                // still returns BLACK, as does any colour not in the table.
                default:    // BLACK 
                    return Montage4ColorType.BLACK;
            }
        }

        /// <summary>
        /// Maps a stored reference-type byte to the domain enum; the COMMON code and every
        /// unrecognised byte both produce G2.
        /// </summary>
        public static ReferenceType ToReferenceType(byte referenceType4)
        {
            switch(referenceType4)
            {
                case ReferenceTypeDefs4.IWFMontageReferenceTypeCOMMON:
                    return ReferenceType.G2;
                case ReferenceTypeDefs4.IWFMontageReferenceTypeBIPOLAR:
                    return ReferenceType.Bipolar;
                case ReferenceTypeDefs4.IWFMontageReferenceTypeMONOPOLAR:
                    return ReferenceType.Monopolar;
                case ReferenceTypeDefs4.IWFMontageReferenceTypeECG:
                    return ReferenceType.Ecg;
            }

            // Reached only when no case matched, so an unknown stored byte is treated as a common
            // reference rather than rejected.
            return ReferenceType.G2;
        }

        /// <summary>
        /// Reverse of the overload above; the four listed members round-trip exactly, and any other
        /// enum value is written as the COMMON code.
        /// </summary>
        public static byte ToReferenceType(ReferenceType referenceType)
        {
            switch(referenceType)
            {
                case ReferenceType.G2:
                    return ReferenceTypeDefs4.IWFMontageReferenceTypeCOMMON;
                case ReferenceType.Bipolar:
                    return ReferenceTypeDefs4.IWFMontageReferenceTypeBIPOLAR;
                case ReferenceType.Monopolar:
                    return ReferenceTypeDefs4.IWFMontageReferenceTypeMONOPOLAR;
                case ReferenceType.Ecg:
                    return ReferenceTypeDefs4.IWFMontageReferenceTypeECG;
            }

            return ReferenceTypeDefs4.IWFMontageReferenceTypeCOMMON;
        }

        /// <summary>
        /// Only the NONE code counts as no filter; any other byte, whether it is a predefined band
        /// or the custom code, yields Predefined, so this cannot report Custom.
        /// </summary>
        public static FilterType ToBandPassType(byte filterType4)
        {
            if (filterType4 == WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassNONE)
                return FilterType.None;

            return FilterType.Predefined;
        }

        /// <summary>
        /// Reads the graphic line type from the low two bits of a compound byte and ignores the
        /// filter bits above them; for example 0x41 &amp; 0x03 is 1, giving LFF.
        /// </summary>
        public static GraphicLineType ToGraphicLineType(byte compoundValue)
        {
            switch (compoundValue & 0x03)
            {
                case 0:
                    return GraphicLineType.Lines;

                case 1:
                    return GraphicLineType.LFF;

                case 2:
                    return GraphicLineType.HFF;
            }

            // Bit pattern 3 has no case and reads as Lines, the same as 0.
            return GraphicLineType.Lines;
        }

        /// <summary>
        /// Builds a compound byte from two independent switches that each OR their bits into one
        /// accumulator: line type in bits 0-1 and filter type at 0x40 or 0x80. For example HFF with
        /// Custom gives 0x02 | 0x80 = 0x82.
        /// </summary>
        public static byte ToCompoundField(GraphicLineType graphicLineType, FilterType filterType)
        {
            // Starts at zero so Lines and None, and any unlisted enum value, contribute no bits.
            byte bits = 0;

            switch (graphicLineType)
            {
                case GraphicLineType.Lines:
                    break;
                case GraphicLineType.LFF:
                    bits |= 0x01;
                    break;
                case GraphicLineType.HFF:
                    bits |= 0x02;
                    break;
                default:
                    break;
            }
            // The two switches touch disjoint bits, so their order does not change the result.
            switch (filterType)
            {
                case FilterType.None:
                    break;
                case FilterType.Predefined:
                    bits |= 0x40;
                    break;
                case FilterType.Custom:
                    bits |= 0x80;
                    break;
                default:
                    break;
            }

            return bits;
        }

        /// <summary>
        /// Reads the filter type from the top three bits as a value from 0 to 7 and matches it
        /// against the band-pass constants; values that match none of them give None.
        /// </summary>
        public static FilterType ToFilterType(byte compoundValue)
        {
            // Masking with 0xE0 and shifting right by 5 turns the bits set by ToCompoundField into
            // small numbers: 0x40 reads as 2 and 0x80 as 4. The filter type returned for those
            // values depends on which band-pass constant equals each number.
            switch ((compoundValue & 0xE0) >> 5)
            {
                case WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassNONE:
                    return FilterType.None;

                case WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassBROAD_BAND_:
                case WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassEEG:
                case WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassCURRENTRIPPLE:
                    return FilterType.Predefined;

                case WaveformFilterDefs4.IWFRecordingSettingsWaveformLineTypeBandPassCUSTOM:
                    return FilterType.Custom;
            }

            // Reached when the three-bit value matches none of the listed band-pass codes.
            return FilterType.None;
        }

        /// <summary>
        /// Unlike the other converters this fails loudly: units without a case are not given a
        /// default code.
        /// </summary>
        public static short ToUnitOfMeasure(UnitOfMeasure unitOfMeasure)
        {
            switch (unitOfMeasure)
            {
                case UnitOfMeasure.Adimensional:
                    return UnitDefs4.IWFUnitTypeNO_UNIT;
                case UnitOfMeasure.Hertz:
                    return UnitDefs4.IWFUnitTypeHERTZ;
                case UnitOfMeasure.MicroVolt:
                    return UnitDefs4.IWFUnitTypeMICROVOLT;
                case UnitOfMeasure.MilliVolt:
                    return UnitDefs4.IWFUnitTypeMILLIVOLT;
                case UnitOfMeasure.Millimeters:
                    return UnitDefs4.IWFUnitTypeMILLIMETER;
                case UnitOfMeasure.Second:
                    return UnitDefs4.IWFUnitTypeSECOND;
                case UnitOfMeasure.Milliseconds:
                    return UnitDefs4.IWFUnitTypeMILLISECOND;
            }

            // Thrown for any UnitOfMeasure value not listed above, including values cast from
            // unlisted integers, so callers writing units must handle or prevent this.
            throw new ArgumentException("ToUnitOfMeasure: unknown unit of measure");
        }
    }
}
