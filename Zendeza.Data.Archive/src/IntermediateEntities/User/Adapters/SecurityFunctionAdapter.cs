/*
 * Converts a T_SecurityFunctions row into a domain SecurityFunction. It copies the row's ID and
 * name and attaches a parent macro function that carries only the ID.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User.Adapters
{
    using Domain.Archive.Entities.User;
    using System;

    public static class SecurityFunctionAdapter
    {
        /// <summary>
        /// From the specified securityFunction.
        /// </summary>
        /// <param name="securityFunction">The security function.</param>
        /// <returns>SecurityFunction</returns>
        public static SecurityFunction FromIntermediate(T_SecurityFunctions securityFunction)
        {
            if (securityFunction == null) 
                return null;
            try
            {
                var ret = new SecurityFunction {ID = securityFunction.ID_Function, Description = securityFunction.FunctionName};
                // Built from the ID_MacroFunction column rather than the navigation property, so
                // no related row has to be loaded. The stub's other members keep their defaults,
                // and the roles collection is not carried over.
                ret.ParentMacroFunction = new SecurityMacroFunction
                {
                    ID = securityFunction.ID_MacroFunction
                };
                return ret;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error in security function adapter (from T_SecurityFunctions (data) to SecurityFunction (domain)", ex);
            }
        }


    }
}
