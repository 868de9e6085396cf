/*
 * Ways an EEG file can be opened, handed to the multi-exam unit of work.
 */
namespace Zendeza.Domain.Core.Common.Types
{
    public enum FileOpenMode
    {
        ReadOnly = 1,
        Edit = 2,
        CreateNew = 3,
        CreateNewTempFile = 4,
        Append = 5,
        DefinitionsOnly = 6,
    }
}
