/*
 * Single-member enum naming 17; its default, 0, has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum DoctorTechnicianTypeId
    {
        NullDocTech = 17,
    }
}
