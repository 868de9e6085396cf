using System;

namespace Zendeza.Domain.Core.Common.Exceptions
{
    /// <summary>Thrown when the files opened together were recorded with different electrode setups.</summary>
    public class ConnectMismatchException : Exception
    {
        public ConnectMismatchException(string message) : base(message) { }
    }
}
