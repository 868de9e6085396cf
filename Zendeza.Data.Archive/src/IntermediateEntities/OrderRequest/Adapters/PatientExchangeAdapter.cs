/*
 * Converts between OrderEntry and T_RequestExchange in both directions, and returns null for null
 * input. For any other input, each method returns a new, default-built object without reading the
 * source's fields. An exception raised during construction is rethrown as
 * InvalidOperationException, with the original as its inner exception.
 */
using System;


using Zendeza.Data.Archive.IntermediateEntities;
using Zendeza.Data.Archive.IntermediateEntities.OrderRequest;

using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Entities.OrderRequest;

namespace Zendeza.Data.Archive.IntermediateEntities.OrderRequest.Adapters
{
    public static class PatientExchangeAdapter
    {
        public static T_RequestExchange ToDto(OrderEntry request)
        {
            if (request == null)
                return null;
            try
            {
                // The T_RequestExchange constructor sets ID_Patient_SPLUS, ID_Exam_SPLUS and
                // ID_File_SPLUS to -1, so callers receive those values.
                return new T_RequestExchange();

            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error on transfer of Request BO  to RequestExchange DTO", ex);
            }
        }

        public static OrderEntry FromDto(T_RequestExchange exchangeRequest)
        {
            if (exchangeRequest == null)
                return null;
            try
            {
                return new OrderEntry();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error on transfer of RequestExchange DTO to  Request BO", ex);
            }
        }
    }
}
