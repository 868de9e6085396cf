/*
 * Events that a calculation service raises for completion, cancellation, error messages and
 * integer progress.
 */
using System;

namespace Zendeza.Service.ExternalCalculation.ServiceContracts
{
    public interface IExternalCalculationServiceEvents
    {
        event EventHandler Completed;
        event EventHandler Cancelled;
        event EventHandler<string> Error;
        event EventHandler<int> Progress;
    }
}
