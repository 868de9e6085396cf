/*
 * Contract for listing external calculation plugins as DTOs and for starting or stopping one
 * plugin chosen by its Guid.
 */
using Zendeza.ExternalCalculation.Common.Dto;
using System;
using System.Collections.Generic;

namespace Zendeza.Service.ExternalCalculation.ServiceContracts
{
    public interface IExternalCalculationService
    {
        List<PluginDto> GetExternalCalculationPlugin();
        int Start(Guid guid, PluginParametersDto pluginParameters);
        bool Stop(Guid guid);
    }
}
