/*
 * Turns a string of '0' and '1' characters into ten feature flags. Each flag reads the character
 * at a fixed position given by the constants below. CreateDemoKey and CreateEmptyKey pass all-ones
 * and all-zeros strings through the same Initialize method.
 */
using Common.Logging;

namespace Zendeza.EegReviewX.Services
{
  /// <summary>
  /// Provides methods to decode and manage key feature bits.
  /// </summary>
  public sealed class KeyManagerService
  {
    #region Properties
    public bool IsVideoEnabled { get; private set; }
    public bool IsVideoHdEnabled { get; private set; }
    public bool IsHfoEnabled { get; private set; }
    public bool IsAnalyserReviewEnabled { get; private set; }
    public bool IsXmlInterfaceEnabled { get; private set; }
    public bool IsLanrelorEnabled { get; private set; }
    /// <summary>
    /// These three setters are internal rather than private, so other code in this assembly can
    /// change them after Initialize.
    /// </summary>
    public bool IsMapEnabled { get; internal set; }
    public bool IsMapAdvancedEnabled { get; internal set; }
    public bool IsDataAverageEnabled { get; internal set; }
    public bool IsExternalCalculationEnabled { get; private set; }
    #endregion

    #region Fields
    private static readonly ILog log = LogManager.GetLogger("filelogger");

    /// <summary>
    /// These are character indexes into the key string, not binary bit positions.
    /// </summary>
    private const int videoBit = 0;
    private const int videoHdBit = 1;
    private const int hfoBit = 2;
    private const int analyserReviewBit = 3;
    private const int xmlInterfaceBit = 4;
    private const int lanrelorBit = 5;
    private const int mapBit = 6;
    private const int mapAdvancedBit = 7;
    private const int dataAverageBit = 8;
    private const int externalCalculationBit = 9;
    #endregion

    #region Methods
    public void Initialize(string keybits)
    {
      // PadRight pads with spaces to at least ten characters, so all ten indexes exist. For
      // example, "101" becomes "101" followed by seven spaces, which enables only video and HFO.
      // Characters past position 9 are ignored. A null key throws here, before the try block.
      keybits = keybits.PadRight(10);

      try
      {
        // Only the exact character '1' enables a feature; '0', a space or any other character
        // disables it.
        IsVideoEnabled = (keybits[videoBit] == '1');
        log.InfoFormat("Key VideoEnabled: {0}", IsVideoEnabled);

        IsVideoHdEnabled = (keybits[videoHdBit] == '1');
        log.InfoFormat("Key VideoHdEnabled: {0}", IsVideoHdEnabled);

        IsHfoEnabled = (keybits[hfoBit] == '1');
        log.InfoFormat("Key HfoEnabled: {0}", IsHfoEnabled);

        IsAnalyserReviewEnabled = (keybits[analyserReviewBit] == '1');
        log.InfoFormat("Key AnalyserReviewEnabled: {0}", IsAnalyserReviewEnabled);

        IsXmlInterfaceEnabled = (keybits[xmlInterfaceBit] == '1');
        log.InfoFormat("Key XmlInterfaceEnabled: {0}", IsXmlInterfaceEnabled);

        IsLanrelorEnabled = (keybits[lanrelorBit] == '1');
        log.InfoFormat("Key LanrelorEnabled: {0}", IsLanrelorEnabled);

        IsMapEnabled = (keybits[mapBit] == '1');
        log.InfoFormat("Key MapEnabled: {0}", IsMapEnabled);

        IsMapAdvancedEnabled = (keybits[mapAdvancedBit] == '1');
        log.InfoFormat("Key MapAdvancedEnabled: {0}", IsMapAdvancedEnabled);

        IsDataAverageEnabled = (keybits[dataAverageBit] == '1');
        log.InfoFormat("Key DataAverageEnabled: {0}", IsDataAverageEnabled);

        IsExternalCalculationEnabled = (keybits[externalCalculationBit] == '1');
        log.InfoFormat("Key ExternalCalculationEnabled: {0}", IsExternalCalculationEnabled);
      }
      catch { }
    }

    public void CreateDemoKey()
    {
      // Ten '1' characters turn on every flag.
      Initialize("1111111111");
    }

    public void CreateEmptyKey()
    {
      Initialize("0000000000");
    }
    #endregion
  }
}
