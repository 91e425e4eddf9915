/*
 * Activation and deactivation callbacks, each receiving a ModelEventArg, for a model whose content
 * is activated or deactivated.
 */
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using BridaZa.Documents;
using BridaZa.MainContentGov.Badania.Utility.Model;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    public interface IModelEvent
    {
        void OnContentActivate(ModelEventArg arg);
        void OnContentDeactivate(ModelEventArg arg);
    }
}
