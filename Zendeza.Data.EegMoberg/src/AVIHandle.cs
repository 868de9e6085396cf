/*
 * Declares three enums: amplifier input roles as single-bit flags that can be combined, and
 * sequential codes for data reviewer types and data storage formats.
 */
namespace Zendeza.Data.EegMoberg
{
    /// <summary>
    /// Used to define AMP input roles. Used for signal acquisition
    /// </summary>
    public enum AmpInputRole
    {
        NO_ROLE = 0x00,
        GROUND = 0x01,
        REFERENCE = 0x02,
        REFERENTIAL_INPUT = 0x04,
        POSITIVE_DIFFERENTIAL_INPUT = 0x08,
        NEGATIVE_DIFFERENTIAL_INPUT = 0x10,
        /// <summary>
        /// Sum of the two differential flags, 0x08 + 0x10 = 0x18; since their bits don't overlap,
        /// this equals their bitwise OR.
        /// </summary>
        DIFFERENTIAL_INPUT_PAIR = (POSITIVE_DIFFERENTIAL_INPUT + NEGATIVE_DIFFERENTIAL_INPUT),
        AUX_INPUT = 0x20,
        AUX_REFERENCE = 0x40,
        IMP_TEST_SIGNAL = 0x100,
        REF_IMP_TEST_SIGNAL = 0X200,
        ECOG_INPUT = 0x0400
    }

    /// <summary>
    /// Enum to define data reviewer types
    /// </summary>
    public enum  DataReviewerType
    {
        /// <summary>
        /// Sequential codes rather than single bits, so OR-ing two of them can give another
        /// member's value, e.g. 0x01 | 0x02 = 0x03.
        /// </summary>
        UNDEFINED_TYPE = 0x00,
        INTEGER_AGGREGATE = 0x01,
        FLOAT_AGGREGATE = 0x02,
        COMPOSITE_INT_AGGREGATE = 0x03,
        COMPOSITE_FLOAT_AGGREGATE = 0x04,
        CHAR_AGGREGATE = 0x05,
        SPARSE_NUMERIC = 0x06
    }

    public enum DataStorageFormat
    {
        UNSPECIFIED_FORMAT = 0x00,
        ORIGINAL_32_BIT = 0x03,
        UNCOMPRESSED_32_BIT = 0x04,
        UNCOMPRESSED_24_BIT = 0x05,
        COMPRESSED_24_BIT = 0x06
    }
}
