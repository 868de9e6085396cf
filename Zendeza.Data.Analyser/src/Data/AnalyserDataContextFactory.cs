/*
 * Declares an empty public factory class in the analyser data namespace.
 */
using Zendeza.Data.Common;
using Zendeza.Domain;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Data.Analyser.Data
{
	public class AnalyserDataContextFactory
	{
    }
}
