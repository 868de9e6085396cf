/*
 * Converts a T_SecurityRoles row into a domain SecurityRole. A null row returns null, and any copy
 * failure is wrapped in an InvalidOperationException.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User.Adapters
{
    using Domain.Archive.Entities.User;
    using System;

    public static class SecurityRoleAdapter
    {
        /// <summary>
        /// From the specified role.
        /// </summary>
        /// <param name="role">The security role.</param>
        /// <returns>SecurityRole</returns>
        public static SecurityRole FromIntermediate(T_SecurityRoles role)
        {
            if (role == null) 
                return null;
            try
            {
                // RoleName becomes Description. The role's users and functions collections are
                // left behind, so the result holds only these three values.
                return new SecurityRole {Description = role.RoleName, ID = role.ID_Role, IsLocked = role.IsLocked};            
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error in security function adapter (from T_SecurityRoles (data) to SecurityRole (domain)", ex);
            }
        }


    }
}
