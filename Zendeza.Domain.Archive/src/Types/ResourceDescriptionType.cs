namespace Zendeza.Domain.Archive.Types
{
    /// <summary>
    /// ResourceDescriptionType est l'enumeration de ChampCIS(CIS) si vous cherchez comment elle est utilisée
    /// </summary>
    public enum ResourceDescriptionType
    {
        Unknown = 0,
        LOC = 1,
        AUX = 2,
        REM = 3,
        DAT = 4,
        STO = 5,
        STM = 6,
        STC = 7,
        MOB = 8,
        AllPatientDatabase = 9,
        HolterEcg = 10,
        HolterMap = 11,
        ECGPressCG = 12,
    }
}
