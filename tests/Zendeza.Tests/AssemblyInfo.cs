using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// Tests share process-wide state (settings service, archive service, messenger): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// The reduction service's WCF session under Mono leaves the process's later archive connections failing: its tests run last.
[assembly: TestCollectionOrderer("Zendeza.Tests.LinksLastOrderer", "Zendeza.Tests")]

namespace Zendeza.Tests
{
    public class LinksLastOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName.Contains(".Links.")).ThenBy(c => c.DisplayName);
    }
}
