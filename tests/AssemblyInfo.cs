using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in and the game keep static state (one scene, singletons): tests run one at a time, and the shared
// running game ("game") comes last, since the statics it leaves behind would reach the tests that start from a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("GameLastOrderer", "Tests")]

public class GameLastOrderer : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return collections.OrderBy(c => c.DisplayName == "game" ? 1 : 0).ThenBy(c => c.DisplayName);
    }
}
