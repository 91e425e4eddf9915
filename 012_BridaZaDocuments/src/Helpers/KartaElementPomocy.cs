using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BridaZa.Documents.Helpers
{
    /// <summary>
    /// Kind of a hint shown beside a study card. The card files of several versions name the same
    /// kinds differently, so each name they use stands here.
    /// </summary>
    public enum KartaElementPomocyTyp
    {
        Normal, Text, Tekst, Tekstowy, TextBox, Pole, Info, LittleOk, HorizontalHelp,
        PomImages, CanCreateNextCard, MustCreateNextCard, CardNotComplete, Warning, Ostrzezenie,
        UWAGA_COMMON, Zlapanie, Error, Blad, ErrorPomImages, WarnError, OtherSimpleMustFix
    }

    /// <summary>
    /// Where and how a hint is shown; values combine.
    /// </summary>
    [Flags]
    public enum KartaElementPomocyMode
    {
        None = 0,
        Default = 0,
        CanSee = 1,
        ModeOnlyEdit = 2,
        NoModify = 4,
        NoPinned = 8,
        ShortTime = 16,
        CompleteCard = 32,
        ForDemo = 64,
        OnlyForDemo = 128,
        Print = 256,
        RePrint = 512,
        Priority = 1024,
        Tip = 2048,
        Both = 4096,
        AllPage = 8192,
        Document = 16384,
        SaveEnabled = 32768,
        HideButtonClose = 65536,
        SwitchVisibility = 131072,
        CardWithContinue = 262144,
        NonFilled = 524288,
        BrakKategorii = 1048576,
        BadanieAktywne = 2097152,
        BadanieRealizacja = 4194304,
        ONLY_BADANIE = 8388608,
        banczek_tylkoJedenRaz = 16777216,
        V2 = 33554432,
        V3 = 67108864
    }

    /// <summary>
    /// Order of hints in the panel: a higher value is shown first.
    /// </summary>
    public enum KartaPomocyEnumsPriority
    {
        _Default = 0,
        normal = 0,
        Normal = 0,
        Normalny = 0,
        BADANIE = 1,
        MidPriority = 2,
        ŚredniWażny = 2,
        Priority2 = 3,
        High = 4,
        Priority4 = 5,
        Critical = 6,
        Top = 7
    }

    /// <summary>
    /// One hint of a study card: a language key with its arguments, or a ready element, optional
    /// buttons with their handlers, and how and in what order it is shown.
    /// </summary>
    public partial class KartaElementPomocy
    {
        public KartaElementPomocy(KartaElementPomocyTyp typ, string textKey, string[] args,
            KartaElementPomocyMode mode = KartaElementPomocyMode.Default, KartaPomocyEnumsPriority priority = KartaPomocyEnumsPriority.normal)
            : this(typ, textKey, args, null, null, mode, priority)
        {
        }

        public KartaElementPomocy(KartaElementPomocyTyp typ, string textKey, string[] args, string[] buttons, RoutedEventHandler[] buttonHandlers,
            KartaElementPomocyMode mode = KartaElementPomocyMode.Default, KartaPomocyEnumsPriority priority = KartaPomocyEnumsPriority.normal)
        {
            Typ = typ;
            TextKey = textKey;
            Args = args;
            Buttons = buttons;
            ButtonHandlers = buttonHandlers;
            Mode = mode;
            Priority = priority;
        }

        public KartaElementPomocy(KartaElementPomocyTyp typ, string text, KartaElementPomocyMode mode, KartaPomocyEnumsPriority priority)
            : this(typ, text, null, null, null, mode, priority)
        {
        }

        public KartaElementPomocy(KartaElementPomocyTyp typ, FrameworkElement content, string name, KartaElementPomocyMode mode)
            : this(typ, name, null, null, null, mode, KartaPomocyEnumsPriority.normal)
        {
            Content = content;
        }

        public KartaElementPomocyTyp Typ { get; }
        /// <summary>
        /// Language key of the text, or the text itself when no key of that name exists.
        /// </summary>
        public string TextKey { get; }
        public string[] Args { get; }
        public string[] Buttons { get; }
        public RoutedEventHandler[] ButtonHandlers { get; }
        public FrameworkElement Content { get; }
        public KartaElementPomocyMode Mode { get; }
        public KartaPomocyEnumsPriority Priority { get; }

        /// <summary>
        /// A hint of an error kind: while one stands on a card, the card is not complete.
        /// </summary>
        public bool IsError => Typ == KartaElementPomocyTyp.Error || Typ == KartaElementPomocyTyp.Blad || Typ == KartaElementPomocyTyp.ErrorPomImages
                               || Typ == KartaElementPomocyTyp.WarnError || Typ == KartaElementPomocyTyp.OtherSimpleMustFix;
    }

    /// <summary>
    /// Hints of one card. A hint stands once: adding it again, or adding null, changes nothing.
    /// </summary>
    public class KartaPomocyCollection : ObservableCollection<KartaElementPomocy>
    {
        protected override void InsertItem(int index, KartaElementPomocy item)
        {
            if (item == null || Contains(item))
                return;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// The hints of an error kind, highest priority first.
        /// </summary>
        public List<KartaElementPomocy> GetValidationError()
        {
            return this.Where(x => x.IsError).OrderByDescending(x => x.Priority).ToList();
        }
    }
}
