using Zendeza.Data.Analyser.Comparers;
using Zendeza.Data.Common;
using Zendeza.Data.Common.Exceptions;
using Zendeza.Data.Entities;
using Zendeza.Domain;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Data;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Data.Analyser.Data
{
	public class AnalyserDataContextFactory
	{
    }
}
