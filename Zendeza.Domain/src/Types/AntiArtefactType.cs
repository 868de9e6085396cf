/*
 * Anti-artefact settings; Off is zero, followed by two numbered choices.
 */
namespace Zendeza.Domain.Types
{
    public enum AntiArtefactType
    {
        Off,
        Choice1,
        Choice2
    }
}
