using System;
using System.Threading.Tasks;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.OrganizationalUnits;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using DalbeBex.Language;
using Prism.Mvvm;

namespace BridaZa.Documents.ViewModels.Components
{
    /// <summary>
    /// Header of a document or profile: the organisational unit the practice set (name, address,
    /// place), the object's status and priority as first given, and the functionality that is
    /// asked for to change them.
    /// </summary>
    public class DocumentHeaderViewModel : BindableBase
    {
        private readonly IRequestServiceFactory _requestServiceFactory;
        private OrganizationalUnitData _organizationalUnit = new OrganizationalUnitData();

        public DocumentHeaderViewModel(IRequestServiceFactory requestServiceFactory, ILanguageDict languageDict, string languagePrefix,
            object data, Enum status, Enum priority, Functionalities functionality)
        {
            _requestServiceFactory = requestServiceFactory;
            LanguageDict = languageDict;
            LanguagePrefix = languagePrefix;
            Data = data;
            Status = status;
            Priority = priority;
            Functionality = functionality;
        }

        public ILanguageDict LanguageDict { get; }
        public string LanguagePrefix { get; }
        public object Data { get; }
        public Enum Status { get; }
        public Enum Priority { get; }
        public Functionalities Functionality { get; }
        public string Title => LanguageDict?.GetText(LanguagePrefix);

        public OrganizationalUnitData OrganizationalUnit
        {
            get => _organizationalUnit;
            private set => SetProperty(ref _organizationalUnit, value);
        }

        /// <summary>
        /// Reads the organisational unit; with none stored the header stays empty.
        /// </summary>
        public async Task LoadData()
        {
            var unit = await _requestServiceFactory.Prepare().GetRepository<SettingRepository>().GetOranizationalUnit().ConfigureAwait(true);
            OrganizationalUnit = unit ?? new OrganizationalUnitData();
        }
    }
}
