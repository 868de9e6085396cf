/*
 * Holds one fixed Guid per acquisition device model, so other code can identify a device type by
 * comparing values rather than names. Every entry is a static field built from a braced
 * hexadecimal string when the class is first touched. The last entry stands for no defined device.
 * Guid equality compares all 128 bits, so matching depends on the exact digits and not on the
 * field name; changing a string gives a value that no longer equals one made from the old string.
 */
using System;

namespace Zendeza.Infrastructure.EegCommon.Hardware
{
    public static class HardwareDeviceGuids
    {
        /// <summary>
        /// The Guid string constructor accepts this braced form with either case of hex digits. A
        /// wrong digit or separator in any entry makes it throw FormatException, and because all
        /// initializers run together, the first access to any member then fails with
        /// TypeInitializationException.
        /// </summary>
        public static Guid IdAcquisitionDeviceBq124 = new Guid("{3E6D7FDB-DD79-4CDB-B2FD-D992C4600F55}");
        /// <summary>
        /// These are fields, not constants, so they cannot be used as plain case labels in a
        /// switch; callers compare with == or Equals.
        /// </summary>
        public static Guid IdAcquisitionDeviceMS40 = new Guid("{ECDEC4C7-31F8-4F89-88B3-DC96890625CF}");
        public static Guid IdAcquisitionDeviceBq132 = new Guid("{E98F806B-4FE1-412A-926C-A33BCA3C6CD0}");
        /// <summary>
        /// The R-suffixed entries carry values unrelated to their base entries, so a test against
        /// one never matches the other, and a check meant to cover both has to name both fields.
        /// </summary>
        public static Guid IdAcquisitionDeviceBq132R = new Guid("{8739410C-922C-45F9-B681-7E65A0104F59}");
        /// <summary>
        /// There is no range or mask over Guids, so code that groups the Sam entries must list each
        /// field it wants.
        /// </summary>
        public static Guid IdAcquisitionDeviceSam25 = new Guid("{52FF513F-E520-4D5B-8BA3-1D400F1598C0}");
        public static Guid IdAcquisitionDeviceSam32 = new Guid("{42DDAC54-4963-44EB-BD8B-2E491645E6D2}");
        public static Guid IdAcquisitionDeviceSam25R = new Guid("{83C3629D-9400-4FC6-A73A-0A86ED1DBDD0}");
        public static Guid IdAcquisitionDeviceSam32R = new Guid("{97730447-6FA8-4A0D-8A02-98082738E321}");
        /// <summary>
        /// The numeric suffixes here and in the following Sd entries exist only in the names; the
        /// Guid carries no count or other figure, so any such number must be kept elsewhere.
        /// </summary>
        public static Guid IdAcquisitionDeviceSd = new Guid("{B555A7FA-948C-4ED3-B146-010E910B623A}");
        public static Guid IdAcquisitionDeviceSd64 = new Guid("{A2A1E1F6-D568-4430-A1DD-1A92AB8B0168}");
        public static Guid IdAcquisitionDeviceSd96 = new Guid("{287970F4-739E-4B40-99AE-325A6BF99A37}");
        public static Guid IdAcquisitionDeviceSd128 = new Guid("{D8D457FF-F7A2-4FB4-9280-5BB47204A80C}");
        public static Guid IdAcquisitionDeviceSd64C = new Guid("{5EDE7C92-78FA-4273-9C9F-7BF132D893E0}");
        public static Guid IdAcquisitionDeviceSd128C = new Guid("{4E225429-094D-4A39-9237-211262D54452}");
        public static Guid IdAcquisitionDeviceMS2K = new Guid("{BD10AC5B-67E3-488C-8D5C-C8F428BC7699}");
        public static Guid IdAcquisitionDeviceSd32 = new Guid("{613CA610-4371-40A3-A111-84D13DDEE1DB}");
        public static Guid IdAcquisitionDeviceSd256 = new Guid("{09B003C1-BBB3-4752-BDE9-370BD01321BF}");
        /// <summary>
        /// SamFo entries are separate values from the Sam entries above even where the number
        /// matches, so Sam25 and SamFo25 never compare equal.
        /// </summary>
        public static Guid IdAcquisitionDeviceSamFo25 = new Guid("{960D6CB4-0AFA-4F9C-A27D-33D1A17F10D0}");
        public static Guid IdAcquisitionDeviceSamFo32 = new Guid("{BAC03FD3-20D7-44D2-9FD4-14EE42ECF73A}");
        public static Guid IdAcquisitionDeviceSamFo25R = new Guid("{AED19E28-9D0A-4D99-A787-489519D7BE18}");
        public static Guid IdAcquisitionDeviceSamFo32R = new Guid("{D541660C-761A-4612-882A-341034340161}");
        public static Guid IdAcquisitionDeviceEmblaN7000 = new Guid("{6A09298B-9A29-4D4C-8168-55477C3D570F}");
        /// <summary>
        /// Entries that differ only by a suffix, such as the Mri and Mri3KHz pair, are still
        /// distinct values, and a lookup keyed by Guid treats them as unrelated devices.
        /// </summary>
        public static Guid IdAcquisitionDeviceSd32Mri = new Guid("{750B3D75-DA12-4FC0-ADCF-9FF99371E1DF}");
        public static Guid IdAcquisitionDeviceSd64Mri = new Guid("{923BBFDF-D0E8-43A1-87B6-37DDAF7510F5}");
        public static Guid IdAcquisitionDeviceSd32Mri3KHz = new Guid("{C9459FF0-DB12-4385-A8CA-77B3AB9DA42B}");
        /// <summary>
        /// The SdLtm, SdLtmEu, SdLtmDesire and SdLtmPlus entries share a name prefix, but their
        /// values share nothing, so a test for the whole family has to list every member.
        /// </summary>
        public static Guid IdAcquisitionDeviceSdLtm32 = new Guid("{F8459357-E674-4BA0-A407-B8F9C358132E}");
        public static Guid IdAcquisitionDeviceSdLtm64 = new Guid("{C1F615DA-4719-45A6-A8E8-9B95D07ACE9C}");
        public static Guid IdAcquisitionDeviceSdLtm128 = new Guid("{ABB7C98D-30E4-428F-ABBB-82276A7F0504}");
        public static Guid IdAcquisitionDeviceSdLtm128C2 = new Guid("{86F618D8-ABE1-4C1E-90D4-D78F340D7F2F}");
        public static Guid IdAcquisitionDeviceMorpheus = new Guid("{4DB30918-DA98-453E-AAD6-2C02AEE79F70}");
        public static Guid IdAcquisitionDeviceBrainSpyPlus = new Guid("{E5EDF124-14C8-49F4-873C-6D3B4FB40750}");
        public static Guid IdAcquisitionDeviceWSpy = new Guid("{E6209984-7F99-4303-A688-7377E353CCF4}");
        public static Guid IdAcquisitionDeviceMatrixLight1001 = new Guid("{96F53536-53E6-488A-BD7E-AB80973E18C8}");
        public static Guid IdAcquisitionDeviceMatrixLight1001Ep = new Guid("{F6071545-9958-4D4C-99E1-F1E3C9B0DF81}");
        public static Guid IdAcquisitionDeviceMatrixLight1002 = new Guid("{8A1C8550-5E2B-4EAF-99E3-303337D8F306}");
        public static Guid IdAcquisitionDeviceMatrixLight1002Ep = new Guid("{095DBD83-DAB9-447A-A7AF-05066035968E}");
        public static Guid IdAcquisitionDeviceMatrix1005 = new Guid("{841EEDFE-0437-4C83-95E3-B5C5CED93A32}");
        public static Guid IdAcquisitionDeviceMatrix1009 = new Guid("{C674F852-E256-4F73-9689-8EF3142CE9BB}");
        public static Guid IdAcquisitionDeviceMatrix1013 = new Guid("{513D55D7-556F-47C0-A39C-04FC6CC27153}");
        public static Guid IdAcquisitionDeviceMatrix1017 = new Guid("{55F090C0-0EC1-4D26-9711-45029332A57F}");
        public static Guid IdAcquisitionDeviceSdLtmEu32 = new Guid("{425BADA9-8FC6-4056-9F23-0DF5B7152B02}");
        public static Guid IdAcquisitionDeviceSdLtmEu64 = new Guid("{E371B04E-FAB6-4269-A380-4D9D11F7910B}");
        public static Guid IdAcquisitionDeviceSdLtmEu128 = new Guid("{BF3818B9-6A31-414D-8F66-73630924201F}");
        public static Guid IdAcquisitionDeviceSdLtmEu256 = new Guid("{CE020EAC-0A2A-4664-AB8D-11B2F02D9211}");
        public static Guid IdAcquisitionDeviceBlackrock128 = new Guid("{73019BA0-5A8D-4927-9AD9-5793481FD9BF}");
        public static Guid IdAcquisitionDeviceBlackrock256 = new Guid("{86929121-DE30-4C98-827E-4B0136B684A0}");
        public static Guid IdAcquisitionDeviceDigitalLinkSx128 = new Guid("{EBFE61E8-BC78-4AC6-9290-C86ABF02C0F4}");
        public static Guid IdAcquisitionDeviceDigitalLinkSx256 = new Guid("{D64009C3-2BE0-40CE-ACA5-F70ECCA8062A}");
        public static Guid IdAcquisitionDeviceSdPlusResearch = new Guid("{D287D656-4E23-45FB-9208-9947AE20A192}");
        public static Guid IdAcquisitionDeviceSdPlusFlexi = new Guid("{86A49609-A169-4EBB-9195-7620CA784BA7}");
        public static Guid IdAcquisitionDeviceSdPlusHighRate = new Guid("{FA507F4F-F8A4-4E0B-B8AC-08463F8B8BCE}");
        public static Guid IdAcquisitionDeviceSdPlusClinic = new Guid("{8B3C3F76-02F8-4F6F-8BAF-1FF69564FC93}");
        public static Guid IdAcquisitionDeviceSdLtmDesire64 = new Guid("{9A43FAA6-C2C3-4A11-B954-AC7413810ED2}");
        public static Guid IdAcquisitionDeviceSdLtmDesire128 = new Guid("{4FC3AFFE-4F81-4BF7-A9BF-DE405C88F301}");
        public static Guid IdAcquisitionDeviceSdLtmDesire256 = new Guid("{CDEF520F-6CC1-4CAF-985B-12843A4E1EC0}");
        public static Guid IdAcquisitionDeviceSdLtmPlus32 = new Guid("{FED7F47A-CD5A-4CA7-9C3F-9FF7E9DC6390}");
        public static Guid IdAcquisitionDeviceSdLtmPlus64 = new Guid("{3D416CF9-B611-42D8-ABFF-E5678565B0AC}");
        public static Guid IdAcquisitionDeviceSdLtmPlus128 = new Guid("{405D6C8F-3403-45F5-963E-5575C04BCDEC}");
        public static Guid IdAcquisitionDeviceSdLtmPlus256 = new Guid("{E5570244-349C-46FB-9816-53D20F0519D4}");
        /// <summary>
        /// Dummy is a parsed value like the others, and nothing in this class marks it as special,
        /// so only comparison with this field tells it apart.
        /// </summary>
        public static Guid IdAcquisitionDeviceDummy = new Guid("{A183A41A-0265-4D4D-99FA-FB1BDF490C37}");
        /// <summary>
        /// Undefined takes Guid.Empty instead of a parsed string, so it is the one entry that needs
        /// no literal and cannot fail during initialization.
        /// </summary>
        public static Guid IdAcquisitionDeviceUndefined = Guid.Empty;
    }
}
