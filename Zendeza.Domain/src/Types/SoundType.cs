/*
 * Sound choices: none, left or right; None is zero.
 */
namespace Zendeza.Domain.Types
{
    public enum SoundType
    {
        None,
        Left,
        Right,
    }
}
