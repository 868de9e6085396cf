/*
 * Builds a fixed catalogue of acquisition device descriptions. Each device is a public static
 * HeadboxInfo field, and NoHeadboxDefined is a placeholder for when no device is set. The static
 * constructor assigns every field first. It then copies all device fields except the placeholder
 * into AllHeadboxInfos, and filters that list into AllEegWorkingHeadboInfos, keeping entries whose
 * UsedForEeg is set and IsDismissed is clear. That order matters because each step reads what the
 * step before produced. Every Id comes from HardwareDeviceGuids, and three pairs of entries read
 * the same HardwareDeviceGuids member, so a search by Id can match two entries.
 */
namespace Zendeza.Infrastructure.EegCommon.Hardware
{
    using System;
    using System.Collections.Generic;
    using Domain.Entities;

    /// <summary>
    /// The static class holds a single catalogue. The runtime runs the static constructor below
    /// exactly once, before the first access to any field or property, and it does so even when
    /// several threads touch the class at the same time.
    /// </summary>
    public static class HeadboxDefinitions
    {
        /// <summary>
        /// These fields are public and writable. The static constructor assigns every one of them,
        /// so callers find them set unless some caller reassigns them. Reassigning a field later
        /// does not change AllHeadboxInfos or AllEegWorkingHeadboInfos, which keep the value read
        /// during construction.
        /// </summary>
        public static HeadboxInfo HeadboxInfoBq124;
        public static HeadboxInfo HeadboxInfoBq132;
        public static HeadboxInfo HeadboxInfoBq132R;
        public static HeadboxInfo HeadboxInfoSam25;
        public static HeadboxInfo HeadboxInfoSam25R;
        public static HeadboxInfo HeadboxInfoSam32;
        public static HeadboxInfo HeadboxInfoSam32R;
        public static HeadboxInfo HeadboxInfoMS40;
        public static HeadboxInfo HeadboxInfoMS2K;
        public static HeadboxInfo HeadboxInfoMorpheus;
        public static HeadboxInfo HeadboxInfoWSpy;
        public static HeadboxInfo HeadboxInfoBrainSpyPlus;
        public static HeadboxInfo HeadboxInfoSd;
        public static HeadboxInfo HeadboxInfoSd64;
        public static HeadboxInfo HeadboxInfoSd64C;
        public static HeadboxInfo HeadboxInfoSd96;
        public static HeadboxInfo HeadboxInfoSd128;
        public static HeadboxInfo HeadboxInfoSd128C;
        public static HeadboxInfo HeadboxInfoSd256;
        public static HeadboxInfo HeadboxInfoSd32Compact;
        public static HeadboxInfo HeadboxInfoSd32Mri;
        public static HeadboxInfo HeadboxInfoSd32Mri3Khz;
        public static HeadboxInfo HeadboxInfoSd64Mri;
        public static HeadboxInfo HeadboxInfoSdLtm32;
        public static HeadboxInfo HeadboxInfoSdLtm64;
        public static HeadboxInfo HeadboxInfoSdLtm128;
        public static HeadboxInfo HeadboxInfoSdLtm128C2;
        public static HeadboxInfo HeadboxInfoSamFo25;
        public static HeadboxInfo HeadboxInfoSamFo25R;
        public static HeadboxInfo HeadboxInfoSamFo32;
        public static HeadboxInfo HeadboxInfoSamFo32R;
        public static HeadboxInfo HeadboxInfoEmblaN7000;
        public static HeadboxInfo HeadboxInfoBlackrock128;
        public static HeadboxInfo HeadboxInfoBlackrock256;
        public static HeadboxInfo HeadboxInfoDigitalLinkSx128;
        public static HeadboxInfo HeadboxInfoDigitalLinkSx256;
        public static HeadboxInfo HeadboxInfoMatrixLight1001;
        public static HeadboxInfo HeadboxInfoMatrixLight1001Ep;
        public static HeadboxInfo HeadboxInfoMatrixLight1002;
        public static HeadboxInfo HeadboxInfoMatrixLight1002Ep;
        public static HeadboxInfo HeadboxInfoMatrix1005;
        public static HeadboxInfo HeadboxInfoMatrix1009;
        public static HeadboxInfo HeadboxInfoMatrix1013;
        public static HeadboxInfo HeadboxInfoMatrix1017;
        public static HeadboxInfo HeadboxInfoSdLtm32Express;
        public static HeadboxInfo HeadboxInfoSdLtm64Express;
        public static HeadboxInfo HeadboxInfoSdLtm128Express;
        public static HeadboxInfo HeadboxInfoSdLtm256Express;
        public static HeadboxInfo HeadboxInfoSdPlusResearch;
        public static HeadboxInfo HeadboxInfoSdPlusFlexi;
        public static HeadboxInfo HeadboxInfoSdPlusHighRate;
        public static HeadboxInfo HeadboxInfoSdPlusClinic;
        public static HeadboxInfo HeadboxInfoSdLtmPlus32;
        public static HeadboxInfo HeadboxInfoSdLtmPlus64;
        public static HeadboxInfo HeadboxInfoSdLtmPlus128;
        public static HeadboxInfo HeadboxInfoSdLtmPlus256;
        public static HeadboxInfo HeadboxInfoDummy;
        /// <summary>
        /// This placeholder is the one field not copied into AllHeadboxInfos, so callers can reach
        /// it only through this field.
        /// </summary>
        public static HeadboxInfo NoHeadboxDefined;

        /// <summary>
        /// Holds every device field except NoHeadboxDefined, in the same order as the declarations
        /// above. The property has no setter, so only the static constructor assigns the list,
        /// though callers can still add or remove its items.
        /// </summary>
        public static List<HeadboxInfo> AllHeadboxInfos { get; }

        /// <summary>
        /// The constructor computes this once from AllHeadboxInfos. FindAll builds a separate list,
        /// so items added to or removed from AllHeadboxInfos afterwards do not show up here.
        /// </summary>
        public static List<HeadboxInfo> AllEegWorkingHeadboInfos { get; }

        /// <summary>
        /// The constructor assigns each entry, then the full list, then the filtered list. If the
        /// list were built above the assignments, its initializer would read the fields before they
        /// are set and store their default values. If any statement here throws, the type cannot be
        /// used, and every later access to it raises TypeInitializationException.
        /// </summary>
        static HeadboxDefinitions()
        {
            // The 21 monopolar and 3 bipolar channels add up to TotalChannels: 21 + 3 = 24.
            // IsDismissed is set, so the final filter leaves this entry out of
            // AllEegWorkingHeadboInfos even though UsedForEeg is true. The same holds for the six
            // entries after it, through Sam32R.
            HeadboxInfoBq124 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceBq124,
                                   Name            = "Bq124",
                                   Description     = "BQ124",
                                   UsedForEeg      = true,
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 24,
                                   MaxMonopolarChannels = 21,
                                   MaxBipolarChannels   = 3,
                                   PhysicalMarkers      = 1
                               };
            // Same layout as Bq124 but with 11 bipolar channels, so 21 + 11 = 32, which matches
            // TotalChannels. Only the seven entries from Bq124 to Sam32R and the Morpheus entry
            // set MaxMonopolarChannels, MaxBipolarChannels and PhysicalMarkers. Every other entry
            // leaves them at whatever HeadboxInfo gives by default.
            HeadboxInfoBq132 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceBq132,
                                   Name            = "Bq132",
                                   Description     = "BQ132",
                                   UsedForEeg      = true,
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 32,
                                   MaxMonopolarChannels = 21,
                                   MaxBipolarChannels   = 11,
                                   PhysicalMarkers      = 1
                               };
            // The channel split, marker count and flags are identical to Bq132. Only Id, Name and
            // Description differ, so code that must tell the two apart has to compare Id or Name,
            // not channel figures.
            HeadboxInfoBq132R = new HeadboxInfo
                                {
                                    Id              = HardwareDeviceGuids.IdAcquisitionDeviceBq132R,
                                    Name            = "Bq132R",
                                    Description     = "BQ132 Reverse",
                                    UsedForEeg      = true,
                                    IsDismissed     = true,
                                    IsHeadbox       = true,
                                    IsHolter        = false,
                                    TotalChannels   = 32,
                                    MaxMonopolarChannels = 21,
                                    MaxBipolarChannels   = 11,
                                    PhysicalMarkers      = 1
                                };
            // 21 monopolar plus 4 bipolar channels give the 25 in TotalChannels. The entry is
            // dismissed, so the working list leaves it out.
            HeadboxInfoSam25 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceSam25,
                                   Name            = "SAM25",
                                   Description     = "SAM25",
                                   UsedForEeg      = true,
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 25,
                                   MaxMonopolarChannels = 21,
                                   MaxBipolarChannels   = 4,
                                   PhysicalMarkers      = 1
                               };
            // Counts and flags are identical to SAM25; Id, Name and Description are the only
            // differences.
            HeadboxInfoSam25R = new HeadboxInfo
                                {
                                    Id              = HardwareDeviceGuids.IdAcquisitionDeviceSam25R,
                                    Name            = "SAM25R",
                                    Description     = "SAM25 Reverse",
                                    UsedForEeg      = true,
                                    IsDismissed     = true,
                                    IsHeadbox       = true,
                                    IsHolter        = false,
                                    TotalChannels   = 25,
                                    MaxMonopolarChannels = 21,
                                    MaxBipolarChannels   = 4,
                                    PhysicalMarkers      = 1
                                };
            // Uses the same 21 + 11 = 32 split as Bq132, with its own Id.
            HeadboxInfoSam32 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceSam32,
                                   Name            = "SAM32",
                                   Description     = "SAM32",
                                   UsedForEeg      = true,
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 32,
                                   MaxMonopolarChannels = 21,
                                   MaxBipolarChannels   = 11,
                                   PhysicalMarkers      = 1
                               };
            // HeadboxInfoSd below reads the same Id member as this entry. This entry comes earlier
            // in AllHeadboxInfos, so a first-match search by that Id returns this entry, not Sd.
            // Both entries are dismissed, so the filtered list never holds the pair.
            HeadboxInfoSam32R = new HeadboxInfo
                                {
                                    Id              = HardwareDeviceGuids.IdAcquisitionDeviceSam32R,
                                    Name            = "SAM32R",
                                    Description     = "SAM32 Reverse",
                                    UsedForEeg      = true,
                                    IsDismissed     = true,
                                    IsHeadbox       = true,
                                    IsHolter        = false,
                                    TotalChannels   = 32,
                                    MaxMonopolarChannels = 21,
                                    MaxBipolarChannels   = 11,
                                    PhysicalMarkers      = 1
                                };
            // IsHeadbox is clear, IsHolter is set and TotalChannels is 0, with no channel split.
            // MS2K reads the same Id member, and this entry sits earlier in AllHeadboxInfos, so a
            // first-match search by that Id yields this entry. It is dismissed, so the filter
            // drops it.
            HeadboxInfoMS40 = new HeadboxInfo
                              {
                                  Id              = HardwareDeviceGuids.IdAcquisitionDeviceMS40,
                                  Name            = "MS40",
                                  Description     = "MS40",
                                  UsedForEeg      = true,
                                  IsDismissed     = true,
                                  IsHeadbox       = false,
                                  IsHolter        = true,
                                  TotalChannels   = 0
                              };
            // Declares 32 channels, while MS40, whose Id it shares, declares 0. The channel count
            // a search by that Id reports therefore depends on which of the two entries it finds
            // first. Both entries are dismissed.
            HeadboxInfoMS2K = new HeadboxInfo
                              {
                                  Id              = HardwareDeviceGuids.IdAcquisitionDeviceMS40, // Intentionally, same ID as MS40 
                                  Name            = "MS2K",
                                  Description     = "BS 2100 / 3100",
                                  UsedForEeg      = true,
                                  DismissDate     = new DateTime(2014, 4, 29),
                                  IsDismissed     = true,
                                  IsHeadbox       = false,
                                  IsHolter        = true,
                                  TotalChannels   = 32
                              };
            // Sets UsedForEeg and leaves IsDismissed clear, so it is the first entry in list order
            // that the final filter keeps. It is also the only kept entry that sets the channel
            // split and PhysicalMarkers.
            HeadboxInfoMorpheus = new HeadboxInfo
                                  {
                                      Id              = HardwareDeviceGuids.IdAcquisitionDeviceMorpheus,
                                      Name            = "morpheus",
                                      Description     = "Morpheus",
                                      UsedForEeg      = true,
                                      ReleaseDate     = new DateTime(2007, 6, 28),
                                      IsDismissed     = false,
                                      IsHeadbox       = false,
                                      IsHolter        = true,
                                      TotalChannels   = 31,
                                      MaxMonopolarChannels = 21,
                                      MaxBipolarChannels   = 11,
                                      PhysicalMarkers      = 1
                                  };
            // A holter-type entry with 11 channels and no split. UsedForEeg is set and IsDismissed
            // is clear, so AllEegWorkingHeadboInfos includes it.
            HeadboxInfoWSpy = new HeadboxInfo
                              {
                                  Id              = HardwareDeviceGuids.IdAcquisitionDeviceWSpy,
                                  Name            = "wspy",
                                  Description     = "WSPY",
                                  UsedForEeg      = true,
                                  ReleaseDate     = new DateTime(2009, 7, 12),
                                  IsDismissed     = false,
                                  IsHeadbox       = false,
                                  IsHolter        = true,
                                  TotalChannels   = 11
                              };
            // Reads the same Id member as the Morpheus entry. Both pass the filter, so each list
            // holds two entries with that Id. A first-match search returns Morpheus, which is
            // earlier in both lists, and so reports 31 channels rather than this entry's 18.
            HeadboxInfoBrainSpyPlus = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceMorpheus,
                                          Name            = "BrainSpyPlus",
                                          Description     = "BrainSpy Plus",
                                          UsedForEeg      = true,
                                          IsDismissed     = false,
                                          IsHeadbox       = false,
                                          IsHolter        = true,
                                          TotalChannels   = 18
                                      };
            // Shares the Sam32R Id member, so only Name or Description, "SD" against "SAM32R",
            // separates the two. It has both ReleaseDate and DismissDate, but the filter reads
            // only IsDismissed, so neither date affects either list.
            HeadboxInfoSd = new HeadboxInfo
                            {
                                Id              = HardwareDeviceGuids.IdAcquisitionDeviceSam32R, // INTENTIONALLY SET SAME AS SAM32R
                                Name            = "SD",
                                Description     = "SD + Jackbox",
                                UsedForEeg      = true,
                                ReleaseDate     = new DateTime(2003, 3, 13),
                                DismissDate     = new DateTime(2014, 4, 29),
                                IsDismissed     = true,
                                IsHeadbox       = true,
                                IsHolter        = false,
                                TotalChannels   = 32
                            };
            // A 64-channel entry with its own Id. This entry and every SD entry after it through
            // SdLtm128C2 are dismissed, so none of them reaches AllEegWorkingHeadboInfos.
            HeadboxInfoSd64 = new HeadboxInfo
                              {
                                  Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd64,
                                  Name            = "SD64",
                                  Description     = "SD64",
                                  UsedForEeg      = true,
                                  ReleaseDate     = new DateTime(2003, 3, 13),
                                  DismissDate     = new DateTime(2014, 4, 29),
                                  IsDismissed     = true,
                                  IsHeadbox       = true,
                                  IsHolter        = false,
                                  TotalChannels   = 64
                              };
            // Counts and flags are identical to Sd64; only Id, Name and Description differ.
            HeadboxInfoSd64C = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd64C,
                                   Name            = "SD64C",
                                   Description     = "SD64C",
                                   UsedForEeg      = true,
                                   ReleaseDate     = new DateTime(2003, 3, 13),
                                   DismissDate     = new DateTime(2014, 4, 29),
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 64
                               };
            // 96 channels, a count no other entry uses.
            HeadboxInfoSd96 = new HeadboxInfo
                              {
                                  Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd96,
                                  Name            = "SD96",
                                  Description     = "SD96",
                                  UsedForEeg      = true,
                                  ReleaseDate     = new DateTime(2003, 3, 13),
                                  DismissDate     = new DateTime(2014, 4, 29),
                                  IsDismissed     = true,
                                  IsHeadbox       = true,
                                  IsHolter        = false,
                                  TotalChannels   = 96
                              };
            // Several later entries also have 128 channels, so TotalChannels alone does not
            // identify a device.
            HeadboxInfoSd128 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd128,
                                   Name            = "SD128",
                                   Description     = "SD128",
                                   UsedForEeg      = true,
                                   ReleaseDate     = new DateTime(2003, 3, 13),
                                   DismissDate     = new DateTime(2014, 4, 29),
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 128
                               };
            // Pairs with Sd128 the way Sd64C pairs with Sd64: same count and flags, its own Id.
            HeadboxInfoSd128C = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd128C,
                                         Name            = "SD128C",
                                         Description     = "SD128C",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2003, 3, 13),
                                         DismissDate     = new DateTime(2014, 4, 29),
                                         IsDismissed     = true,
                                         IsHeadbox       = true,
                                         IsHolter        = false,
                                         TotalChannels   = 128
                                     };
            // 256 is the largest TotalChannels in the catalogue, and four later entries share it.
            // Its DismissDate differs from the other SD entries, but the filter reads IsDismissed,
            // which is set here as well.
            HeadboxInfoSd256 = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd256,
                                   Name            = "SD256",
                                   Description     = "SD256",
                                   UsedForEeg      = true,
                                   ReleaseDate     = new DateTime(2003, 3, 13),
                                   DismissDate     = new DateTime(2009, 6, 16),
                                   IsDismissed     = true,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 256
                               };
            // Name is only "SD32"; the word Compact appears in the field identifier and
            // Description, so a search by Name must use "SD32".
            HeadboxInfoSd32Compact = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd32,
                                         Name            = "SD32",
                                         Description     = "SD32 Compact",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2003, 3, 13),
                                         DismissDate     = new DateTime(2014, 4, 29),
                                         IsDismissed     = true,
                                         IsHeadbox       = true,
                                         IsHolter        = false,
                                         TotalChannels   = 32
                                     };
            // Name "SD32MRI" has no space while Description "SD32 MRI" does, so the two strings
            // cannot be swapped in comparisons.
            HeadboxInfoSd32Mri = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd32Mri,
                                     Name            = "SD32MRI",
                                     Description     = "SD32 MRI",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2004, 4, 20),
                                     DismissDate     = new DateTime(2014, 4, 29),
                                     IsDismissed     = true,
                                     IsHeadbox       = true,
                                     IsHolter        = false,
                                     TotalChannels   = 32
                                 };
            // The field identifier spells Khz, while the Id member and Name spell KHz. A
            // case-sensitive Name comparison needs "SD32MRI3KHz".
            HeadboxInfoSd32Mri3Khz = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd32Mri3KHz,
                                         Name            = "SD32MRI3KHz",
                                         Description     = "SD32 MRI 3KHz",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2006, 11, 13),
                                         DismissDate     = new DateTime(2014, 4, 29),
                                         IsDismissed     = true,
                                         IsHeadbox       = true,
                                         IsHolter        = false,
                                         TotalChannels   = 32
                                     };
            // The 64-channel counterpart of Sd32Mri, with the same flags and its own Id.
            HeadboxInfoSd64Mri = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSd64Mri,
                                     Name            = "SD64MRI",
                                     Description     = "SD64 MRI",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2004, 4, 20),
                                     DismissDate     = new DateTime(2014, 4, 29),
                                     IsDismissed     = true,
                                     IsHeadbox       = true,
                                     IsHolter        = false,
                                     TotalChannels   = 64
                                 };
            // Sets both IsHeadbox and IsHolter, so the two flags do not exclude each other. Code
            // that branches on one cannot assume the other is clear. The entry is dismissed, so
            // the working list omits it.
            HeadboxInfoSdLtm32 = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtm32,
                                     Name            = "SdLtm32",
                                     Description     = "SD LTM32",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2005, 2, 3),
                                     DismissDate     = new DateTime(2014, 4, 29),
                                     IsDismissed     = true,
                                     IsHeadbox       = true,
                                     IsHolter        = true,
                                     TotalChannels   = 32
                                 };
            // Same flags as SdLtm32, with 64 channels; also dismissed.
            HeadboxInfoSdLtm64 = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtm64,
                                     Name            = "SdLtm64",
                                     Description     = "SD LTM64",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2005, 2, 3),
                                     DismissDate     = new DateTime(2014, 4, 29),
                                     IsDismissed     = true,
                                     IsHeadbox       = true,
                                     IsHolter        = true,
                                     TotalChannels   = 64
                                 };
            // Same flags as SdLtm32, with 128 channels; also dismissed.
            HeadboxInfoSdLtm128 = new HeadboxInfo
                                  {
                                      Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtm128,
                                      Name            = "SdLtm128",
                                      Description     = "SD LTM128",
                                      UsedForEeg      = true,
                                      ReleaseDate     = new DateTime(2005, 2, 3),
                                      DismissDate     = new DateTime(2014, 4, 29),
                                      IsDismissed     = true,
                                      IsHeadbox       = true,
                                      IsHolter        = true,
                                      TotalChannels   = 128
                                  };
            // IsHolter is clear here, unlike the three SdLtm entries before it, so a selection on
            // IsHolter picks SdLtm32, SdLtm64 and SdLtm128 but not this entry.
            HeadboxInfoSdLtm128C2 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtm128C2,
                                        Name            = "SdLtm128C2",
                                        Description     = "SD LTM128 High Rate (Twin Cable)",
                                        UsedForEeg      = true,
                                        ReleaseDate     = new DateTime(2005, 2, 3),
                                        DismissDate     = new DateTime(2014, 4, 29),
                                        IsDismissed     = true,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 128
                                    };
            // The first of four SamFo entries that set UsedForEeg and leave IsDismissed clear, so
            // all four reach AllEegWorkingHeadboInfos, unlike the SAM25 and SAM32 entries near the
            // top. They give only TotalChannels, with no split.
            HeadboxInfoSamFo25 = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSamFo25,
                                     Name            = "SamFo25",
                                     Description     = "SAM25FO FC1",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2003, 5, 12),
                                     IsDismissed     = false,
                                     IsHeadbox       = true,
                                     IsHolter        = false,
                                     TotalChannels   = 25
                                 };
            // Same 25 channels and flags as SamFo25, under its own Id; the filter keeps it.
            HeadboxInfoSamFo25R = new HeadboxInfo
                                  {
                                      Id              = HardwareDeviceGuids.IdAcquisitionDeviceSamFo25R,
                                      Name            = "SamFo25R",
                                      Description     = "SAM25FO FC1 Reverse",
                                      UsedForEeg      = true,
                                      ReleaseDate     = new DateTime(2004, 4, 19),
                                      IsDismissed     = false,
                                      IsHeadbox       = true,
                                      IsHolter        = false,
                                      TotalChannels   = 25
                                  };
            // The 32-channel SamFo entry; the filter keeps it.
            HeadboxInfoSamFo32 = new HeadboxInfo
                                 {
                                     Id              = HardwareDeviceGuids.IdAcquisitionDeviceSamFo32,
                                     Name            = "SamFo32",
                                     Description     = "SAM32FO FC1",
                                     UsedForEeg      = true,
                                     ReleaseDate     = new DateTime(2003, 5, 12),
                                     IsDismissed     = false,
                                     IsHeadbox       = true,
                                     IsHolter        = false,
                                     TotalChannels   = 32
                                 };
            // The last of the four SamFo entries. It matches SamFo32 apart from Id, Name and
            // Description.
            HeadboxInfoSamFo32R = new HeadboxInfo
                                  {
                                      Id              = HardwareDeviceGuids.IdAcquisitionDeviceSamFo32R,
                                      Name            = "SamFo32R",
                                      Description     = "SAM32FO FC1 Reverse",
                                      UsedForEeg      = true,
                                      ReleaseDate     = new DateTime(2004, 4, 19),
                                      IsDismissed     = false,
                                      IsHeadbox       = true,
                                      IsHolter        = false,
                                      TotalChannels   = 32
                                  };
            // 40 channels, a count no other entry uses. IsDismissed is set, so the working list
            // leaves it out.
            HeadboxInfoEmblaN7000 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceEmblaN7000,
                                        Name            = "EmblaN7000",
                                        Description     = "Embla N7000",
                                        UsedForEeg      = true,
                                        ReleaseDate     = new DateTime(2005, 2, 3),
                                        DismissDate     = new DateTime(2003, 5, 19),
                                        IsDismissed     = true,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 40
                                    };
            // A 128-channel entry that the filter keeps. With the next three entries it gives
            // AllEegWorkingHeadboInfos two 128-channel and two 256-channel devices in a row.
            HeadboxInfoBlackrock128 = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceBlackrock128,
                                          Name            = "BlackRock128",
                                          Description     = "BlackRock 128",
                                          UsedForEeg      = true,
                                          ReleaseDate     = new DateTime(2011, 5, 23),
                                          IsDismissed     = false,
                                          IsHeadbox       = true,
                                          IsHolter        = false,
                                          TotalChannels   = 128
                                      };
            // A 256-channel entry with UsedForEeg set and IsDismissed clear, so the working list
            // keeps it.
            HeadboxInfoBlackrock256 = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceBlackrock256,
                                          Name            = "BlackRock256",
                                          Description     = "BlackRock 256",
                                          UsedForEeg      = true,
                                          ReleaseDate     = new DateTime(2013, 2, 11),
                                          IsDismissed     = false,
                                          IsHeadbox       = true,
                                          IsHolter        = false,
                                          TotalChannels   = 256
                                      };
            // The field identifier and Name spell the device differently, so a search by Name must
            // use the exact Name string above, not one built from the field identifier.
            HeadboxInfoDigitalLinkSx128 = new HeadboxInfo
                                          {
                                              Id              = HardwareDeviceGuids.IdAcquisitionDeviceDigitalLinkSx128,
                                              Name            = "DigitalLynxSx128",
                                              Description     = "Digital Lynx Sx 128",
                                              UsedForEeg      = true,
                                              ReleaseDate     = new DateTime(2011, 6, 6),
                                              IsDismissed     = false,
                                              IsHeadbox       = true,
                                              IsHolter        = false,
                                              TotalChannels   = 128
                                          };
            // Has the same spelling gap between field identifier and Name as the entry above. It
            // has 256 channels, and the filter keeps it.
            HeadboxInfoDigitalLinkSx256 = new HeadboxInfo
                                          {
                                              Id              = HardwareDeviceGuids.IdAcquisitionDeviceDigitalLinkSx256,
                                              Name            = "DigitalLynxSx256",
                                              Description     = "Digital Lynx Sx 256",
                                              UsedForEeg      = true,
                                              ReleaseDate     = new DateTime(2012, 7, 25),
                                              IsDismissed     = false,
                                              IsHeadbox       = true,
                                              IsHolter        = false,
                                              TotalChannels   = 256
                                          };
            // Leaves UsedForEeg unset while IsDismissed is clear, so whether
            // AllEegWorkingHeadboInfos includes this entry depends on the default HeadboxInfo
            // gives UsedForEeg. The same holds for the next three entries.
            HeadboxInfoMatrixLight1001 = new HeadboxInfo
                                         {
                                             Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrixLight1001,
                                             Name            = "MatrixLight1001",
                                             Description     = "Matrix Light 1001",
                                             IsDismissed     = false,
                                             IsHeadbox       = true,
                                             IsHolter        = false,
                                             TotalChannels   = 2
                                         };
            // Two channels and the same flags as MatrixLight1001, with UsedForEeg likewise unset.
            HeadboxInfoMatrixLight1001Ep = new HeadboxInfo
                                           {
                                               Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrixLight1001Ep,
                                               Name            = "MatrixLight1001Ep",
                                               Description     = "Matrix Light 1001 EP",
                                               IsDismissed     = false,
                                               IsHeadbox       = true,
                                               IsHolter        = false,
                                               TotalChannels   = 2
                                           };
            // Three channels, with UsedForEeg unset like the two entries above.
            HeadboxInfoMatrixLight1002 = new HeadboxInfo
                                         {
                                             Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrixLight1002,
                                             Name            = "MatrixLight1002",
                                             Description     = "Matrix Light 1002",
                                             IsDismissed     = false,
                                             IsHeadbox       = true,
                                             IsHolter        = false,
                                             TotalChannels   = 3
                                         };
            // The last of the four entries whose place in the working list follows the HeadboxInfo
            // default for UsedForEeg.
            HeadboxInfoMatrixLight1002Ep = new HeadboxInfo
                                           {
                                               Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrixLight1002Ep,
                                               Name            = "MatrixLight1002Ep",
                                               Description     = "Matrix Light 1002 EP",
                                               IsDismissed     = false,
                                               IsHeadbox       = true,
                                               IsHolter        = false,
                                               TotalChannels   = 3
                                           };
            // Unlike the four entries above, this one sets UsedForEeg, so with IsDismissed clear
            // the working list keeps it. It has five channels.
            HeadboxInfoMatrix1005 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrix1005,
                                        Name            = "Matrix1005",
                                        Description     = "Matrix 1005",
                                        UsedForEeg      = true,
                                        IsDismissed     = false,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 5
                                    };
            // Nine channels, kept by the filter for the same reason as Matrix1005.
            HeadboxInfoMatrix1009 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrix1009,
                                        Name            = "Matrix1009",
                                        Description     = "Matrix 1009",
                                        UsedForEeg      = true,
                                        IsDismissed     = false,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 9
                                    };
            // Leaves UsedForEeg unset and sets IsDismissed, so the filter drops it whatever
            // UsedForEeg defaults to. It is the only one of the eight Matrix entries that is
            // dismissed.
            HeadboxInfoMatrix1013 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrix1013,
                                        Name            = "Matrix1013",
                                        Description     = "Matrix 1013",
                                        IsDismissed     = true,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 13
                                    };
            // 17 channels. The channel counts in this group run 2, 2, 3, 3, 5, 9, 13, 17, so only
            // the last four rise in steps of four. The filter keeps this entry.
            HeadboxInfoMatrix1017 = new HeadboxInfo
                                    {
                                        Id              = HardwareDeviceGuids.IdAcquisitionDeviceMatrix1017,
                                        Name            = "Matrix1017",
                                        Description     = "Matrix 1017",
                                        UsedForEeg      = true,
                                        IsDismissed     = false,
                                        IsHeadbox       = true,
                                        IsHolter        = false,
                                        TotalChannels   = 17
                                    };
            // The Id comes from IdAcquisitionDeviceSdLtmEu32, not a member named after Express, so
            // this device is listed in HardwareDeviceGuids under SdLtmEu; the same holds for the
            // next three entries. It sets both IsHeadbox and IsHolter, and the filter keeps it.
            HeadboxInfoSdLtm32Express = new HeadboxInfo
                                        {
                                            Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmEu32,
                                            Name            = "SdLtmExpress32",
                                            Description     = "SD LTM32 EXPRESS",
                                            UsedForEeg      = true,
                                            ReleaseDate     = new DateTime(2012, 4, 12),
                                            IsDismissed     = false,
                                            IsHeadbox       = true,
                                            IsHolter        = true,
                                            TotalChannels   = 32
                                        };
            // 64 channels with both flags set, kept by the filter. Its ReleaseDate is earlier than
            // the 32-channel entry above, so list order does not follow release order.
            HeadboxInfoSdLtm64Express = new HeadboxInfo
                                        {
                                            Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmEu64,
                                            Name            = "SdLtmExpress64",
                                            Description     = "SD LTM64 EXPRESS",
                                            UsedForEeg      = true,
                                            ReleaseDate     = new DateTime(2009, 11, 6),
                                            IsDismissed     = false,
                                            IsHeadbox       = true,
                                            IsHolter        = true,
                                            TotalChannels   = 64
                                        };
            // 128 channels with both IsHeadbox and IsHolter set, kept by the filter.
            HeadboxInfoSdLtm128Express = new HeadboxInfo
                                         {
                                             Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmEu128,
                                             Name            = "SdLtmExpress128",
                                             Description     = "SD LTM128 EXPRESS",
                                             UsedForEeg      = true,
                                             ReleaseDate     = new DateTime(2011, 2, 28),
                                             IsDismissed     = false,
                                             IsHeadbox       = true,
                                             IsHolter        = true,
                                             TotalChannels   = 128
                                         };
            // Like SdLtm128C2, this 256-channel variant clears IsHolter while its smaller siblings
            // set it. UsedForEeg is set and IsDismissed is clear, so the working list still keeps
            // it.
            HeadboxInfoSdLtm256Express = new HeadboxInfo
                                         {
                                             Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmEu256,
                                             Name            = "SdLtmExpress256",
                                             Description     = "SD LTM256 EXPRESS",
                                             UsedForEeg      = true,
                                             ReleaseDate     = new DateTime(2011, 2, 28),
                                             IsDismissed     = false,
                                             IsHeadbox       = true,
                                             IsHolter        = false,
                                             TotalChannels   = 256
                                         };
            // 48 channels, a count no other entry uses. It is the first of four SdPlus entries,
            // and all four reach AllEegWorkingHeadboInfos.
            HeadboxInfoSdPlusResearch = new HeadboxInfo
                                        {
                                            Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdPlusResearch,
                                            Name            = "SdPlusResearch",
                                            Description     = "SD PLUS Research",
                                            UsedForEeg      = true,
                                            ReleaseDate     = new DateTime(2012, 10, 29),
                                            IsDismissed     = false,
                                            IsHeadbox       = true,
                                            IsHolter        = false,
                                            TotalChannels   = 48
                                        };
            // Name is spelled "SdPlusFlexy" while the field identifier and Description use Flexi,
            // so a search by Name needs the spelling with y.
            HeadboxInfoSdPlusFlexi = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdPlusFlexi,
                                         Name            = "SdPlusFlexy",
                                         Description     = "SD PLUS Flexi",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2013, 12, 9),
                                         IsDismissed     = false,
                                         IsHeadbox       = true,
                                         IsHolter        = false,
                                         TotalChannels   = 38
                                     };
            // Name writes "SdPlusHighrate" with a lower-case r, unlike the field identifier. It
            // has 29 channels, the same as SdPlusClinic.
            HeadboxInfoSdPlusHighRate = new HeadboxInfo
                                        {
                                            Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdPlusHighRate,
                                            Name            = "SdPlusHighrate",
                                            Description     = "SD PLUS HighRate",
                                            UsedForEeg      = true,
                                            ReleaseDate     = new DateTime(2013, 12, 9),
                                            IsDismissed     = false,
                                            IsHeadbox       = true,
                                            IsHolter        = false,
                                            TotalChannels   = 29
                                        };
            // Shares the 29-channel count and every flag with SdPlusHighRate, so only Id, Name and
            // Description tell the two apart.
            HeadboxInfoSdPlusClinic = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdPlusClinic,
                                          Name            = "SdPlusClinic",
                                          Description     = "SD PLUS Clinic",
                                          UsedForEeg      = true,
                                          ReleaseDate     = new DateTime(2013, 12, 9),
                                          IsDismissed     = false,
                                          IsHeadbox       = true,
                                          IsHolter        = false,
                                          TotalChannels   = 29
                                      };
            // TotalChannels is 41, not the 32 in the name, so the number in a name is not always
            // the channel count. Here 41 - 32 = 9, and the next two entries are 5 and 6 above
            // their named sizes.
            HeadboxInfoSdLtmPlus32 = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmPlus32,
                                         Name            = "SdLtmPlus32",
                                         Description     = "SD LTM 32 PLUS",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2016, 12, 5),
                                         IsDismissed     = false,
                                         IsHeadbox       = true,
                                         IsHolter        = true,
                                         TotalChannels   = 41
                                     };
            // 69 channels against the 64 in the name, so 69 - 64 = 5. Both flags are set, and the
            // filter keeps the entry.
            HeadboxInfoSdLtmPlus64 = new HeadboxInfo
                                     {
                                         Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmPlus64,
                                         Name            = "SdLtmPlus64",
                                         Description     = "SD LTM 64 PLUS",
                                         UsedForEeg      = true,
                                         ReleaseDate     = new DateTime(2016, 12, 5),
                                         IsDismissed     = false,
                                         IsHeadbox       = true,
                                         IsHolter        = true,
                                         TotalChannels   = 69
                                     };
            // 134 channels against the 128 in the name, so 134 - 128 = 6. This is the largest
            // count below 256 in the catalogue.
            HeadboxInfoSdLtmPlus128 = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmPlus128,
                                          Name            = "SdLtmPlus128",
                                          Description     = "SD LTM 128 PLUS",
                                          UsedForEeg      = true,
                                          ReleaseDate     = new DateTime(2016, 12, 5),
                                          IsDismissed     = false,
                                          IsHeadbox       = true,
                                          IsHolter        = true,
                                          TotalChannels   = 134
                                      };
            // Unlike the three entries before it, TotalChannels matches the number in the name at
            // 256, and IsHolter is clear.
            HeadboxInfoSdLtmPlus256 = new HeadboxInfo
                                      {
                                          Id              = HardwareDeviceGuids.IdAcquisitionDeviceSdLtmPlus256,
                                          Name            = "SdLtmPlus256",
                                          Description     = "SD LTM 256 PLUS",
                                          UsedForEeg      = true,
                                          ReleaseDate     = new DateTime(2016, 12, 5),
                                          IsDismissed     = false,
                                          IsHeadbox       = true,
                                          IsHolter        = false,
                                          TotalChannels   = 256
                                      };
            // A single-channel entry with IsHeadbox set. UsedForEeg is set and IsDismissed is
            // clear, so it is kept, and because it is last in AllHeadboxInfos it is also last in
            // AllEegWorkingHeadboInfos.
            HeadboxInfoDummy = new HeadboxInfo
                               {
                                   Id              = HardwareDeviceGuids.IdAcquisitionDeviceDummy,
                                   Name            = "dummy",
                                   Description     = "MKR only",
                                   UsedForEeg      = true,
                                   ReleaseDate     = new DateTime(2012, 9, 26),
                                   IsDismissed     = false,
                                   IsHeadbox       = true,
                                   IsHolter        = false,
                                   TotalChannels   = 1
                               };
            // Clears IsHeadbox and IsHolter, leaves UsedForEeg unset and has 0 channels. The list
            // below does not include it, so neither list ever yields it as a match, and code
            // needing a fallback must refer to this field directly.
            NoHeadboxDefined = new HeadboxInfo
                               {
                                   Id          = HardwareDeviceGuids.IdAcquisitionDeviceUndefined,
                                   Name        = "undefined",
                                   Description = "No headbox defined",
                                   IsDismissed = false,
                                   IsHeadbox   = false,
                                   IsHolter    = false,
                                   TotalChannels   = 0
                               };

            // Lists the 57 device entries in declaration order. The initializer reads the fields,
            // so it must come after every assignment above. A device added to the class needs a
            // line here, or both lists miss it.
            AllHeadboxInfos = new List<HeadboxInfo>
            {
                HeadboxInfoBq124,
                HeadboxInfoBq132,
                HeadboxInfoBq132R,
                HeadboxInfoSam25,
                HeadboxInfoSam25R,
                HeadboxInfoSam32,
                HeadboxInfoSam32R,
                HeadboxInfoMS40,
                HeadboxInfoMS2K,
                HeadboxInfoMorpheus,
                HeadboxInfoWSpy,
                HeadboxInfoBrainSpyPlus,
                HeadboxInfoSd,
                HeadboxInfoSd64,
                HeadboxInfoSd64C,
                HeadboxInfoSd96,
                HeadboxInfoSd128,
                HeadboxInfoSd128C,
                HeadboxInfoSd256,
                HeadboxInfoSd32Compact,
                HeadboxInfoSd32Mri,
                HeadboxInfoSd32Mri3Khz,
                HeadboxInfoSd64Mri,
                HeadboxInfoSdLtm32,
                HeadboxInfoSdLtm64,
                HeadboxInfoSdLtm128,
                HeadboxInfoSdLtm128C2,
                HeadboxInfoSamFo25,
                HeadboxInfoSamFo25R,
                HeadboxInfoSamFo32,
                HeadboxInfoSamFo32R,
                HeadboxInfoEmblaN7000,
                HeadboxInfoBlackrock128,
                HeadboxInfoBlackrock256,
                HeadboxInfoDigitalLinkSx128,
                HeadboxInfoDigitalLinkSx256,
                HeadboxInfoMatrixLight1001,
                HeadboxInfoMatrixLight1001Ep,
                HeadboxInfoMatrixLight1002,
                HeadboxInfoMatrixLight1002Ep,
                HeadboxInfoMatrix1005,
                HeadboxInfoMatrix1009,
                HeadboxInfoMatrix1013,
                HeadboxInfoMatrix1017,
                HeadboxInfoSdLtm32Express,
                HeadboxInfoSdLtm64Express,
                HeadboxInfoSdLtm128Express,
                HeadboxInfoSdLtm256Express,
                HeadboxInfoSdPlusResearch,
                HeadboxInfoSdPlusFlexi,
                HeadboxInfoSdPlusHighRate,
                HeadboxInfoSdPlusClinic,
                HeadboxInfoSdLtmPlus32,
                HeadboxInfoSdLtmPlus64,
                HeadboxInfoSdLtmPlus128,
                HeadboxInfoSdLtmPlus256,
                HeadboxInfoDummy
            };

            // FindAll keeps list order and returns a new list. Checked entry by entry, it keeps 27
            // entries with UsedForEeg set and IsDismissed clear, from Morpheus through Dummy. It
            // keeps the four MatrixLight entries only if HeadboxInfo defaults UsedForEeg to true,
            // while MS40, Sd and every other dismissed entry drop out.
            AllEegWorkingHeadboInfos = AllHeadboxInfos.FindAll(h => h.UsedForEeg && !h.IsDismissed);
        }
    }
}
