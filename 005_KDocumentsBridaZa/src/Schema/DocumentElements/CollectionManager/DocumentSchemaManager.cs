/*
 * Root of a document schema: owns the ages, categories, spheres and therapy collection and is set
 * as their Parent, so FindParent from deeper elements reaches it. Commands create blank
 * categories, spheres and ages, which their collections parent on add. When its changed flag is
 * cleared it clears each child's as well. Queries pick spheres with a PRE path and tests by sphere
 * type, age, category and group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using KDocuments.BridaZa.Schema.Primitives;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;

namespace KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;

public class DocumentSchemaManager : SchemaElementChanged
{
    private AgeCollection ageCollection = new();
    private CategoryCollection categoryCollection = new();
    private ObservableCollection<Sphere> spheres = new();
    private TherapyCollection therapy = new();
    private IStudyViewModel study;

    /// <summary>
    /// Spheres start empty, so subscribing here is enough to parent every later sphere;
    /// AcceptChanged runs last, after all wiring.
    /// </summary>
    public DocumentSchemaManager(IStudyViewModel studyViewModel)
    {
        Study = studyViewModel;
        AgeCollection.Parent = this;
        CategoryCollection.Parent = this;
        Therapy.Parent = this;
        CategoryNew = new DelegateCommand(CategoryNewExecute);
        SferaNew = new DelegateCommand(SferaNewExecute);
        AgeNew = new DelegateCommand(AgeNewExecute);
        Spheres.CollectionChanged += Sfery_CollectionChanged;
        AcceptChanged();
    }

    public ICommand CategoryNew { get; }
    public ICommand CategoryDelete { get; }
    public ICommand SferaNew { get; }
    public ICommand AgeNew { get; }
    public ICommand AgeDelete { get; }

    public IStudyViewModel Study
    {
        get => study;
        private set => SetProperty(ref study, value, SetIsChanged);
    }

    public AgeCollection AgeCollection
    {
        get => ageCollection;
        private set => SetProperty(ref ageCollection, value, SetIsChanged);
    }

    public CategoryCollection CategoryCollection
    {
        get => categoryCollection;
        private set => SetProperty(ref categoryCollection, value, SetIsChanged);
    }

    public ObservableCollection<Sphere> Spheres
    {
        get => spheres;
        private set => SetProperty(ref spheres, value, SetIsChanged);
    }

    public TherapyCollection Therapy
    {
        get => therapy;
        // Public setter; OnTherapyChanged points the new therapy's Parent here before marking the
        // manager changed.
        set => SetProperty(ref therapy, value, OnTherapyChanged);
    }
    public DocumentType documentType;
    public DocumentType studyType;
    public Type documentObjectType;

    public DocumentType GetDocumentType() =>
        documentType;

    public DocumentType GetStudyType() =>
        studyType;

    public Type GetDocumentObjectType() =>
             documentObjectType;

    /// <summary>
    /// True when any sphere reports HasPre; false when there are no spheres.
    /// </summary>
    public bool HasPathPRE => Spheres?.FirstOrDefault(x => x.HasPre) != null;

    public bool CanCreateCardD => Spheres?.FirstOrDefault(x => x.CanCreateCardD) != null;

    /// <summary>
    /// Lazy: filtered when enumerated, so it reflects Spheres at that moment.
    /// </summary>
    public IEnumerable<Sphere> SpheresForPre
    {
        get
        {
            foreach (var s in Spheres)
            {
                if (s.HasPre)
                    yield return s;
            }
        }
    }

    /// <summary>
    /// Walks spheres of the given Type, their levels whose Age equals ageCode, then tests matching
    /// both ids; also lazy, so nothing runs until enumerated.
    /// </summary>
    public IEnumerable<Test> FindAllTestBy(string sphereType, string ageCode, int idCategory, int idGroup)
    {
        foreach (var s in Spheres.Where(x => x.Type == sphereType))
        {
            foreach (var y in s.Levels.Where(x => x.Age == ageCode))
            {
                foreach (var t in y.Tests.Where(x => x.IdCategory == idCategory && x.IdGroup == idGroup))
                {
                    yield return t;
                }
            }
        }
    }

    private void OnTherapyChanged()
    {
        if (Therapy != null)
            Therapy.Parent = this;
        SetIsChanged();
    }

    /// <summary>
    /// Base runs first so IsChanged is current; only when it is false are the spheres, ages,
    /// categories and therapy accepted too.
    /// </summary>
    public override void OnIsChanged()
    {
        base.OnIsChanged();
        if (!IsChanged)
        {
            foreach (var sfera in Spheres)
                sfera.AcceptChanged();

            AgeCollection?.AcceptChanged();
            CategoryCollection?.AcceptChanged();
            Therapy?.AcceptChanged();
        }
    }

    private void Sfery_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
            foreach (Sphere item in e.NewItems)
                item.Parent = this;

        if (e.OldItems != null)
            foreach (Sphere item in e.OldItems)
                item.Parent = null;

        SetIsChanged();
    }

    private void CategoryNewExecute()
    {
        // Next id is one above the current maximum: CatIds 0, 3, 5 give 6; gaps are not reused,
        // and an empty list starts at 0.
        var idCat = CategoryCollection.Categories.Count == 0
            ? 0
            : CategoryCollection.Categories.Max(x => x.CatId) + 1;

        var c = new Category {CatId = idCat};
        // Adding goes through CategoryCollection's handler, which sets Parent and the changed
        // flag.
        CategoryCollection.Categories.Add(c);
    }

    private void SferaNewExecute()
    {
        var c = new Sphere();
        // Parent is set by Sfery_CollectionChanged.
        Spheres.Add(c);
    }

    private void AgeNewExecute()
    {
        var c = new Age();
        AgeCollection.Ages.Add(c);
    }
}
