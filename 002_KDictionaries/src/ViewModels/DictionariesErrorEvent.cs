/*
 * Prism pub-sub event carrying an ExceptionPayload; KDictionariesEditViewModel publishes it when
 * saving fails.
 */
using BridaZa.Stuff.PrismStuff.PayloadBases;
using Prism.Events;

namespace KDictionaries.ViewModels;

public class DictionariesErrorEvent : PubSubEvent<ExceptionPayload>
{
}
