/*
 * Converts a T_GenericUser row into the domain GenericUser by copying its fields one by one. Any
 * failure during the copy is wrapped in an InvalidOperationException that keeps the original
 * exception as its inner exception.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User.Adapters
{
    using Domain.Archive.Entities.User;
    using System;

    public static class GenericUserAdapter
    {
        /// <summary>
        /// From the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>GenericUser</returns>
        public static GenericUser FromIntermediate(T_GenericUser user)
        {
            // A null row yields null rather than an exception.
            if (user == null) 
                return null;
            try
            {
                // Reading DecryptedUserPassword creates a COM object, so that read can throw and
                // be wrapped below. Int_Ext, Free and the role navigation are not copied, and
                // Access_Type lands in RoleID.
                return new GenericUser
                {
                    BirthDate = user.B_Date,
                    DochTech = user.Doc_Tech,
                    FirstName = user.F_Name,
                    LastName = user.L_Name,
                    RoleID = user.Access_Type,
                    Title = user.Title,
                    UserName = user.User_Name,
                    UserPassword = user.User_Passwd,
                    DecryptedUserPassword = user.DecryptedUserPassword
                };
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error in security function adapter (from T_GenericUser (data) to GenericUser (domain)", ex);
            }
        }


    }
}
