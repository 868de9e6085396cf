/*
 * Single-member enum naming 8; its default, 0, has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum HospitalDepartmentTypeId
    {
        NullHospDep = 8,
    }
}
