namespace Zendeza.Infrastructure.EegCommon.Events
{
    /// <summary>
    /// Enum of all the possible values
    /// of the: guid_classe_evento
    /// </summary>
    public static class EventCategoryDefinitionGuids
    {
        public static string Special => "{C37226C2-7C85-4AFC-9813-F370F6E75A76}";
        public static string General => "{04A375F6-C567-4653-9B24-C3A15ACE9EC9}";
        public static string Hfo => "{27E2727F-E49D-4113-AA8C-4944EF8F2588}";
        public static string Sleep => "{5BD88EBA-9C19-4FC2-9585-6ADBB86BFAB9}";
    }

    /// <summary>
    /// Enum of all the possible values
    /// of the following codes:
    /// 
    /// guid_tipo_marcatura, &lt; exist into the header4 'TipiMarcatura'
    /// 
    /// TIPO_MARCATURA          == Causa == tipo_marcatura == 3506
    /// ANNOT_UFF               == Annotazioni/Causa == tipo_annotazione == 3577
    /// ANNOT_PAZIENTE          == Annotazioni/Causa == tipo_annotazione == 3577
    /// ANNOT_TEC               == Annotazioni/Causa == tipo_annotazione == 3577
    /// TRIGGER_DIGITALE        == Causa == tipo_marcatura == 3506
    /// RED_FLAG                == Causa == tipo_marcatura == 3506
    /// EVENT_A                 == Causa == tipo_marcatura == 3506
    /// EVENT_B                 == Causa == tipo_marcatura == 3506
    /// EVENT_MAP               == Renere == id_evento - descrizione == 2036 == "Event Map"
    /// EVENT_PHOTIC            == Renere == id_evento - descrizione == 2027 == "Photic Stimulation"
    /// EVENT_OPEN_EYES         == Renere == id_evento - descrizione == 2033 == "Eyes Open"
    /// EVENT_CLOSE_EYES        == Renere == id_evento - descrizione == 2032 == "Eyes Closed"
    /// EVENT_HIPERVENTILATION  == Renere == id_evento - descrizione == 2039 == "Hyperventilation"
    /// EVENT_MOVEMENT          == Renere == id_evento - descrizione == 2022 == "Movement"
    /// EVENT_ARTEFACT          == Renere == id_evento - descrizione == 2021 == "Artefact"
    /// EVENT_CRISIS            == Renere == id_evento - descrizione == 2029 == "Seizure"
    /// EVENT_SLEEP             == Renere == id_evento - descrizione == 2031 == "Sleep"
    /// EVENT_SPEAKING          == Renere == id_evento - descrizione == 2038 == "Speaking"
    /// EVENT_NOCEPTOR_STIM     == Renere == id_evento - descrizione == 2028 == "Pain Stimulus"
    /// EVENT_ACUST_STIM        == Renere == id_evento - descrizione == 2034 == "Acoustic Stimulus"
    /// EVENT_MENTAL_ACT        == Renere == id_evento - descrizione == 2040 == "Attention"
    /// 
    /// Where:
    /// guid_tipo_marcatura,    is equal to: "{GUID}"   
    /// id_evento,              is equal to: 2020...    
    /// tipo_marcatura,         is equal to: 18000...
    /// tipo_annotazione,       is equal to: 17900...
    /// </summary>
    public static class EventMarkerDefinitionGuids
    {
        public static string Read => "{E882A5B4-26E2-4D6A-995F-2B2F73816AE0}";
        public static string Note => "{1EBE75A8-218A-4180-9968-9F99DB7E4DCD}";
        public static string Annotation => "{384FE4DD-F0B8-4158-8FE3-828683E67C66}";
        public static string DigitalTrigger => "{B5A4C7C7-D7EE-40C2-99DD-E9B04AF1BC40}";
        public static string RedFlag => "{EA433A44-69D2-431A-9F84-2EE24F2C7490}";
        public static string EventA => "{0188CE00-CF60-465D-AE90-57A2336741F0}";
        public static string EventB => "{53EF03B0-0842-4B3D-B930-95921F2CC8BF}";
        public static string MapFlag => "{AAB186DA-A1EB-47AE-94BB-FC7BF01DEAF4}";
        public static string PhoticFlag => "{6D54AA9C-E417-42AA-A644-2DD9C00D544F}";
        public static string EyesOpen => "{B9226CFF-58DB-431C-86C6-C72AA2A20462}";
        public static string EyesClosed => "{35836A45-6484-4C39-98C7-77BFF101A005}";
        public static string Hyperventilation => "{7D6DB13D-6537-4792-82F4-73AD3DED52D1}";
        public static string Movement => "{AB8A3B3A-2543-40C3-A17C-EFBA02A96086}";
        public static string Artefact => "{5360696A-9D0A-4912-96D7-9A4062C8EE38}";
        public static string Seizure => "{43E8F06E-4494-48C0-AB6C-C539F7D81AE8}";
        public static string Sleep => "{7EF54E8E-6851-42C1-917F-FA32CAB36442}";
        public static string Speaking => "{D89D3936-C60B-4717-85ED-68C06D078408}";
        public static string PainStimulus => "{12313FB6-55E5-4682-9051-98E3D283DB03}";
        public static string AcousticStimulus => "{8EE9ECB4-BFC6-4389-9665-4CA0672BD9ED}";
        public static string Attention => "{5A6A1C8F-25CD-4423-98F5-9126985633D1}";
        public static string SeizureDetected => "{1488BFD7-A5EB-4F50-8154-05AA115E66EC}";
        public static string ResolvedSpikeDetected => "{7E66BC7F-BAD4-4EE0-9881-24F8877E67A5}";
        public static string SpikeBurstDetected => "{41F7A211-A497-4803-BDE5-4520471D6404}";
        public static string RhythmicBurstDetected => "{C735CF01-B378-43B3-A0B3-2944FA28140B}";
        public static string HfoGamma => "{4fd4b81d-3584-47f9-96ab-dcf3daf92e68}";
        public static string HfoRipple => "{167b6fad-f95a-4880-a9c6-968f468a1297}";
        public static string HfoFastRipple => "{e0a58c9c-b3c0-4a7d-a3c3-d3ed6a57dc3a}";
        public static string HfoSpike => "{bf513752-2cb7-43bc-93f5-370def800b93}";
        public static string RespirationObstructiveApnea => "{A2282497-5D9C-4727-815E-ECEFE293705E}";
        public static string RespirationCentralApnea => "{2A723BE8-FD51-4FF5-85EC-9945F3234DBF}";
        public static string RespirationMixedApnea => "{E07A97D7-78D3-42B9-851A-6ADAFB88F1CA}";
        public static string RespirationNotClassifiedApnea => "{731CE91F-5B6C-45B2-95B0-E9BAB0B6D6B2}";
        public static string RespirationObstructiveHypopnea => "{DD206BAC-34EA-4BD7-AE0E-E80AA9FA471C}";
        public static string RespirationCentralHypopnea => "{AA11D00D-0D2C-4934-9D9E-54F5B81BE8C4}";
        public static string RespirationMixedHypopnea => "{CBBBD527-CD17-4E38-AC2A-5E131656C72F}";
        public static string RespirationNotClassifiedHypopnea => "{52E0C672-6812-4D32-BDAE-B3D8D24AD795}";
        public static string RespirationPeriodicalBreathing => "{D3A129FD-23ED-42A2-9322-CEA15D26ECCC}";
        public static string RespirationFlowLimitation => "{1E5F73CB-1269-40BE-AD80-5BB6965FC03E}";
        public static string ScoringWake => "{A50C684A-6C5D-4F43-8241-EF7C06C390A5}";
        public static string ScoringRem => "{7F056504-5DC6-44B7-97EB-F31964983482}";
        public static string ScoringN1 => "{9CECE906-C59A-4A25-9667-982916693EB9}";
        public static string ScoringN2 => "{46B78B0D-A50F-4529-82A7-7D7CDD3E1164}";
        public static string ScoringN3 => "{C5D305A0-EF76-49CA-9A02-85955014DFFA}";
        public static string ScoringArousal => "{89A1B2FE-F693-4E4F-9A3F-4A590489473E}";
        public static string ScoringLightsOut => "{1F746379-823E-459D-85CB-EA16D4099F9F}";
        public static string ScoringLightsOn => "{67546BC3-5812-459E-A238-2EF789A0D82D}";
    }

    /// <summary>
    /// Guids of the predefined event sub-categories
    /// </summary>
    public static class EventSubCategoryDefinitionGuids
    {
        public static string SpecialAnnotation => "{1D417016-16CB-46E4-B70E-17E03CED72E9}";
        public static string Annotation => "{1E34311C-B279-4F32-8B62-4DD85E112C84}";
        public static string Trigger => "{FA1B0E2F-BA20-4F4F-94D2-B9183D0F661B}";
        public static string Selection => "{09608881-E1AD-4F92-A392-A299862D8D65}";
        public static string Observation => "{BE04B1FE-B95A-4BEE-8B1E-B2A38C898186}";
        public static string Detection => "{5171662B-1A61-4342-8D10-517A4EB66585}";
        public static string DefaultHfo => "{B37D47DC-6893-4508-B914-ABDE12252AC7}";
        public static string Respiration => "{C3450B86-85D5-4BB3-844B-2D427C1BE882}";
        public static string Scoring => "{CB09C2B2-2C55-4129-ABF9-28AA64DD7C9D}";
    }
}
