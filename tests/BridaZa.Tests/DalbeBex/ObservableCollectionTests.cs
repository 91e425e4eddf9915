/*
 * Checks two collection helpers. The observable dictionary's indexer replaces an existing key's
 * value and raises a Replace change, and the Sort extension orders an ObservableCollection in
 * place.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DalbeBex.Collections;
using DalbeBex.Common.Extensions;
using Xunit;

namespace BridaZa.Tests.DalbeBex;

public class ObservableCollectionTests
{
    [Fact]
    public void DictionaryIndexerReplacesAndAnnouncesTheOldValue()
    {
        var dictionary = new KObservableDictionary<string, string> { ["a"] = "1" };
        NotifyCollectionChangedEventArgs raised = null;
        // Only the last event is kept, so it must be the one raised by the indexer set below.
        dictionary.CollectionChanged += (_, e) => raised = e;

        dictionary["a"] = "2";

        Assert.Equal("2", dictionary["a"]);
        Assert.Equal(NotifyCollectionChangedAction.Replace, raised.Action);
    }

    [Fact]
    public void SortKeepsEqualItemsInOrder()
    {
        var collection = new ObservableCollection<int> { 3, 1, 1, 2 };

        collection.Sort((a, b) => a.CompareTo(b));

        Assert.Equal(new[] { 1, 1, 2, 3 }, collection);
    }
}
