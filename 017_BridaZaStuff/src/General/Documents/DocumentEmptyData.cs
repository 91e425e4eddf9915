using System;
using System.Windows.Input;
using BridaZa.Stuff.Services.Documents;
using Prism.Mvvm;

namespace BridaZa.Stuff.General.Documents;

/// <summary>
/// Klasa przechowująca informację o badaniu
/// </summary>
public class DocumentEmptyData : BindableBase {
    private Interface.IStudyType type;
    private string title;
    private string subTitle;
    private string subGroupName;
    private string cardType;
    private ICommand selectStudyCommand;
    /// <summary>
    /// Card factory supplied by the creator; it receives the study view model and this instance.
    /// </summary>
    private Func<IBadanieViewModel, DocumentEmptyData, IKartaBadania> funcPrepareCard;

    /// <summary>
    /// Nazwa badania
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Setters go through SetProperty so WPF bindings update only when the value actually changes.
    /// </summary>
    public string CardType {
        get => cardType;
        set => SetProperty(ref cardType, value);
    }

    /// <summary>
    /// Tytuł (nazwa dokumentu, nazwa pozycji z klasyfikacji).
    /// Jeżeli nie jest wypełniony to przyjmuje nazwę badania.
    /// </summary>
#pragma warning disable CS8603
    public string Title {
        // Falls back to the study type's title when title is empty or whitespace; throws if Type
        // is null too.
        get {
            if (!string.IsNullOrWhiteSpace(title))
                return title;
            return Type.Title;
        }
        set => SetProperty(ref title, value);
    }
#pragma warning restore CS8603

    /// <summary>
    /// Opis badania
    /// </summary>
    public string SubTitle {
        get => subTitle;
        set => SetProperty(ref subTitle, value);
    }

    /// <summary>
    /// Dana grupa.
    /// </summary>
    public string GroupName => Type.Title;

    /// <summary>
    /// Dana grupa.
    /// </summary>
    public string SubGroupName {
        get => subGroupName;
        set => SetProperty(ref subGroupName, value);
    }

    /// <summary>
    /// Dostęp, w jakim znajduje się badanie
    /// </summary>
#pragma warning disable CS8603
    public string Permission => Type.Permission;
#pragma warning restore CS8603

    /// <summary>
    /// Komenda przycisku
    /// </summary>
    public ICommand SelectStudyCommand {
        get => selectStudyCommand;
        set => SetProperty(ref selectStudyCommand, value);
    }

    /// <summary>
    /// Typ badania
    /// </summary>
    public DocumentTypeGroup Kind => Type.DocumentTypeGroup;

    /// <summary>
    /// Rodzaj badania
    /// </summary>
    public Interface.IStudyType Type {
        get => type;
        set => SetProperty(ref type, value);
    }

    /// <summary>
    /// Prywatny konstruktor
    /// </summary>
    private DocumentEmptyData() {
    }

    /// <summary>
    /// Konstruktor inicjalizujący wszystkie wartości parametrami
    /// </summary>
    public DocumentEmptyData(Func<IBadanieViewModel, DocumentEmptyData, IKartaBadania> prepareFunction) : this() {
        funcPrepareCard = prepareFunction;
    }

    /// <summary>
    /// Ponowne sprawdza dane ze źródła
    /// </summary>
    public void Refresh() {
        // Reloads the underlying study type; properties derived from Type do not raise change
        // notifications afterwards.
        Type.Refresh();
    }

    public IKartaBadania PrepareCard(IBadanieViewModel badanie) {
        // Returns null when no prepare function was given.
        return funcPrepareCard?.Invoke(badanie, this);
    }
}
