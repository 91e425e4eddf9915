using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ObjectsFinder.Interfaces;
using BridaZa.Stuff.Features.Lists.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace BridaZa.Documents.Features.ObjectsFinder.ViewModels
{
    /// <summary>
    /// Base of a finder page: the window's controller and the object the finder searches for;
    /// each page says which kinds of objects it finds. The text typed finds those not yet joined
    /// to the object, and the one chosen is added.
    /// </summary>
    public abstract class ObjectFinderProxyPageViewModel : BindableBase, IObjectFinderProxy<IObjectFinderElement>
    {
        private const int FoundCount = 20;
        private string textFilter;

        public IDockWindowProviderController Controller { get; }
        public IObjectFinderElement Parent { get; }
        public ObservableCollection<IObjectFinderElement> Found { get; } = new();
        public DelegateCommand<IObjectFinderElement> AddCommand { get; }

        /// <summary>The element chosen, for the owner of the page to add.</summary>
        public event Action<IObjectFinderElement> ElementAdded;

        public string TextFilter
        {
            get => textFilter;
            set
            {
                if (SetProperty(ref textFilter, value))
                    Search();
            }
        }

        protected ObjectFinderProxyPageViewModel(IDockWindowProviderController controller, IObjectFinderElement parent)
        {
            Controller = controller;
            Parent = parent;
            AddCommand = new DelegateCommand<IObjectFinderElement>(AddElement);
        }

        public abstract IEnumerable<Type> GetSupportedTypes();

        public async Task Search()
        {
            var types = GetSupportedTypes().Select(x => x.Name).ToList();
            var result = string.IsNullOrWhiteSpace(TextFilter) ? null
                : await Controller.RequestServiceFactory.Prepare().GetRepository<MemberRepository>().GetCollection(TextFilter, types, Parent, 0, FoundCount).ConfigureAwait(true);
            Found.Clear();
            foreach (var element in result?.Items ?? new List<IObjectFinderElement>())
                Found.Add(element);
        }

        protected virtual void AddElement(IObjectFinderElement element)
        {
            Found.Remove(element);
            ElementAdded?.Invoke(element);
        }
    }
}
