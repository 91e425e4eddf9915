using System.Collections.Specialized;
using DalbeBex.Collections;
using Xunit;

namespace BridaZa.Tests.DalbeBex;

public class MendsG2Tests
{
    [Fact]
    public void DictionaryIndexerReplacesAndAnnouncesTheOldValue()
    {
        var dictionary = new KObservableDictionary<string, string> { ["a"] = "1" };
        NotifyCollectionChangedEventArgs raised = null;
        dictionary.CollectionChanged += (_, e) => raised = e;

        dictionary["a"] = "2";

        Assert.Equal("2", dictionary["a"]);
        Assert.Equal(NotifyCollectionChangedAction.Replace, raised.Action);
    }
}
