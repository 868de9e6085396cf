using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// Tests share process-wide state (settings service, archive service, messenger): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Mono's WCF: ServiceHost.Open() leaves an active transaction as Transaction.Current on the thread that opened the host;
// later archive connections on that thread enlist in it and its writes are rolled back at its timeout. The reduction
// service's tests therefore run last.
[assembly: TestCollectionOrderer("Zendeza.Tests.LinksLastOrderer", "Zendeza.Tests")]

namespace Zendeza.Tests
{
    public class LinksLastOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName.Contains(".Links.")).ThenBy(c => c.DisplayName);
    }
}
