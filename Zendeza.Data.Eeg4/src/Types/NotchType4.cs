/*
 * Int-backed notch mode whose default value, zero, is None.
 */
namespace Zendeza.Data.Eeg4.Types
{
    enum NotchType4 : int
    {
        None = 0,
        SingleFrequency = 1,
        Multifrequency = 2
    }
}
