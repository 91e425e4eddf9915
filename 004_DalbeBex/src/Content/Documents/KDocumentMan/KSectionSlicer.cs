using DalbeBex.Content.Documents.Section.Division;
using DalbeBex.Element.Controls.Box;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace DalbeBex.Content.Documents.KDocumentMan
{
    internal class KSectionSlicer
    {
        // Podział:	
        public SlicerResult CalculateAndSlice(SlicerMode slicerMode, List<KSekcja> listSection, Size availableContentSize)
        {
            if (slicerMode == SlicerMode.Paged) // Strony
                return CalculateAndSlice(listSection, availableContentSize, false);
            if (slicerMode == SlicerMode.Continuous)
                return CalculateAndSliceContinuous(listSection);
            if (slicerMode == SlicerMode.ForcePages)
                return CalculateAndSlice(listSection, availableContentSize, true);
            throw new NotSupportedException();
        }

        public SlicerResult CalculateAndSliceContinuous(List<KSekcja> listSection)
        {
            var ListSekcji = new List<KSekcja>(32);
            foreach (var sekcja in listSection)
            {
                // Continuous layout never shows split parts, so divided sections are joined back
                // before listing.
                if (sekcja is KSekcjaDiv s && s.IsDivided)
                {
                    s.HideDivision();
                }
                if (sekcja.BoxControl != null && !sekcja.HiddenAndCollapsed)
                {
                    ListSekcji.Add(sekcja);
                }
            }
            return new SlicerResult() { StarOnPageList = new List<bool> { true }, PagesWithSections = new List<List<KSekcja>> { ListSekcji } };
        }

        public SlicerResult CalculateAndSlice(List<KSekcja> listSection, Size availableContentSize, bool divideSection)
        {
            var Result = new SlicerResult();
            var ListStronSekcji = new List<List<KSekcja>>();                     // lista stron z sekcjami
            var StarConditionList = new List<bool>();                            // czy na stronie pojawił się warunek typu Star
            var StarCondition = false;                                           // Aktulany stan true 
            var HeightOfSectionsOnSinglePage = 0d;
            // Slices sections into pages: a section goes on a new page when it doesn't fit, forces
            // a break, or its linked group doesn't fit.
            var AvailableContentHeight = (double)availableContentSize.Height;    // dostępny wzrost strony
            var SinglePageSections = new List<KSekcja>(8);
            var CurrentBox = default(ControlBox);
            var AllowAutoTopMargin = false;                                      // czy możliwe jest dodawanie auto top margin na stronie

            MeasureOrAtLeastTryMeasure(listSection, availableContentSize);
            for (var i = 0; i < listSection.Count; i++)
            {
                // On - służy do sprawdzenia podziału
                CurrentBox = listSection[i].BoxControl;
                var needCheckDiv = listSection[i] as KSekcjaDiv;
                if (needCheckDiv != null)
                {
                    if (divideSection)
                    {
                        // After one section needs placing in the document, the rest of the
                        // divisions are not evaluated in this pass.
                        if (Result.NeedPlaceInDocumentList != null)
                        {
                            // Ponieważ odmierzanie jest asynchroniczne, to K2, wykrywa teoretyczne podzialy, sprawdzajac
                            // pozycje na stronie transformaując współrzędne relatywnie, czasami mamy -Infinity, lub NaN,
                            // jak takie wartości wyjdą, to przerywamy stronicowanie, bo musi się odbyc na nowo, to sprawdzenie
                            // na wszelki, gdyby wystapilo nam w przyszłosci w jakiejś sytuacji odmierzanie kończyło się
                            // nieznanym paniedozwolonym odmierzaniem danych (NaN), ten if nie miał by sensu istnienia.
                            continue;
                        }

                        // Sprawdzenie, czy sekcja będąca Division Start, zmieści się w całości na stronie
                        var disableShortDivPart1 = SinglePageSections.Count == 0 || listSection[i].OptionsStartNewPage || (listSection[i].OptionsNewPageBefore != 0 && ListStronSekcji.Count < listSection[i].OptionsNewPageBefore - 1);
                        var result = needCheckDiv.CalculateDivision(disableShortDivPart1, disableShortDivPart1 ? AvailableContentHeight : AvailableContentHeight - HeightOfSectionsOnSinglePage, AvailableContentHeight);
                        if (result?.NeedPlaceInDocument != null)
                        {
                            (Result.NeedPlaceInDocumentList ?? (Result.NeedPlaceInDocumentList = new List<FrameworkElement>())).Add(result.NeedPlaceInDocument);
                            // Musimy działania wstrzymać, postąpić, jak w przypadku Star warunku resultPage, co powoduje odroczenie stronicnego
                            // i ponowne odmierzenie sekcji na czas wykonania zadania.
                            continue;
                        }

                        // Jeżeli podziały są równe, nie trzeba wykonywać ponownego stronnicowania
                        if (needCheckDiv.CompareDivision(result))
                        {
                            if (needCheckDiv.IsDivided)
                            {
                                continue; // Sekcji Division-la nie dorzucamy na strone, lecz jego potomne.
                            }
                        }
                        else
                        {
                            // Ponowny podział stron z powstałymi lub nie podziałami Division
                            needCheckDiv.ValdateDivision(result);
                            // A changed division alters the section list itself, so slicing stops
                            // here and the whole pass is repeated.
                            Result.NeedInvalidateAgain = true;
                            return Result;
                        }
                    }
                    else
                    {
                        // Jeżeli Division sa aktualnie rozdzielone, to trzeba grupować od Division
                        if (needCheckDiv.IsDivided)
                        {
                            needCheckDiv.HideDivision();
                            Result.NeedInvalidateAgain = true;
                        }
                        // Example: with 1000 available, a division over 750 tall flags the page as
                        // overflowing.
                        Result.ControlHeightOverPage |= needCheckDiv.GetTotalHeight() > AvailableContentHeight * 3 / 4;
                    }
                }

                if (CurrentBox != null)
                {
                    // Hidden sections ride along on the current page without taking height or
                    // triggering a break.
                    if (listSection[i].HiddenAndCollapsed)
                    {
                        SinglePageSections.Add(listSection[i]);
                        continue;
                    }

                    var currentHeightSum = CurrentBox.MeasureHeight;     // aktualna suma wysokości, zmienia się w zalezności od różnych warunków
                    if (SinglePageSections.Count != 0 && listSection[i].OptionsAutoTopMargin != 0)
                    {
                        currentHeightSum += listSection[i].OptionsAutoTopMargin;          // dodatkowy margines bierzący (LIST-EL)
                    }
                    // The last section has no successor and so is never connected to a next one.
                    var nextConnectPrev = (i < listSection.Count - 1) ? listSection[i + 1].OptionsConnectPrev : false;
                    // Strong powoduje włączenie monitorowania od nowa od danego momentu, bez historii na stronie,
                    // w przypadku ostatniego KSekcja, traktujemy od nowej strony.
                    if (listSection[i].OptionsConnectNextStrong)
                    {
                        AllowAutoTopMargin = false;
                    }
                    var LastSinglePageSectiona = listSection[i];
                    // For a linked group, the height of the whole chain is summed so the group
                    // moves to the next page together; this is skipped right after a break caused
                    // by the same group, so it is not pushed forward forever.
                    if (listSection[i].OptionsConnectNext || nextConnectPrev)
                    {
                        // Weźmy wysokość następnej strony (tzw obliczenie warunku - szukamy KSEkcji z  OptionsConnectPrev,
                        // i zapisujemy ostatnie KSekcja z LastConnectStrongSection, aby wiedieć, do którego oddtąd mamy większą
                        // wysokość na stronie, potem OptionsBottomBorderMargin.
                        if (!AllowAutoTopMargin)
                        {
                            var previousSection = listSection[i];
                            // Wyliczenie wysokości bloku krokiem po kroku
                            for (var j = i + 1; j < listSection.Count; j++)
                            {
                                // Trzeba sprawdzić, czy następny KSekcja jest Division
                                var checkDiv = listSection[j] as KSekcjaDiv;
                                if (checkDiv != null)
                                {
                                    // Jeżeli nie mamy OptionsConnectNext, to powyżesze KSekcja już sprawdziliśmy, więc przerywamy
                                    if (!previousSection.OptionsConnectNext && !listSection[j].OptionsConnectPrev)
                                    {
                                        break;
                                    }
                                    // Jeżeli mamy podziały, to najlepiej wziąć tylko wysokość minimalną
                                    if (divideSection)
                                    {
                                        if (previousSection.OptionsAutoBottomMargin != 0)
                                        {
                                            currentHeightSum += previousSection.OptionsAutoBottomMargin;
                                        }
                                        // With splitting on, only the division's minimal first
                                        // part must fit beside the group.
                                        currentHeightSum += checkDiv.GetMinHeightOfFirstPart(false);
                                        LastSinglePageSectiona = checkDiv.MultiBody;
                                        break;
                                    }
                                }

                                // Tylko widoczne sekcje sprawdzamy dalej
                                if (listSection[j].BoxControl == null || listSection[j].HiddenAndCollapsed)
                                {
                                    continue;
                                }

                                if (!previousSection.OptionsConnectNext && !listSection[j].OptionsConnectPrev)
                                {
                                    break;
                                }
                                if (previousSection.OptionsAutoBottomMargin != 0) // Ok, ze sekcję powyżej może występować OptionsConnectNext, wszak ona jest w grupie OptionsConnectNext|Prev
                                {
                                    currentHeightSum += previousSection.OptionsAutoBottomMargin;
                                }
                                if (listSection[j].OptionsAutoTopMargin != 0)
                                {
                                    currentHeightSum += listSection[j].OptionsAutoTopMargin;
                                }
                                currentHeightSum += listSection[j].BoxControl.MeasureHeight;
                                LastSinglePageSectiona = listSection[j];
                                previousSection = listSection[j];
                            }
                        }
                    }
                    else
                    {
                        AllowAutoTopMargin = false;
                    }

                    if (LastSinglePageSectiona.OptionsAutoBottomBorder != 0)
                    {
                        currentHeightSum += LastSinglePageSectiona.OptionsAutoBottomBorder;
                    }

                    var remainingHeight = AvailableContentHeight - HeightOfSectionsOnSinglePage;
                    // Uwaga, use : SinglePageSections.Count != 0, bez tego NeedBottomBorderMargin spowoduje, błędne działanie
                    if (SinglePageSections.Count != 0 &&
                        (listSection[i].OptionsStartNewPage || // Ma oddzielona stronę lub wysokość, jaką ma jeszcze normalny KSekcja jest mniejsza, niż potrzebna
                            currentHeightSum > remainingHeight ||
                            listSection[i].OptionsNewPageBefore != 0 && ListStronSekcji.Count < listSection[i].OptionsNewPageBefore - 1
                        )
                    )
                    {
                        // Przerzucamy niżej, bo kolejno dochodzi dodanie KSekcja, no i przejście do reżimu bardziej inteligentnego stronicowania
                        if (listSection[i].OptionsConnectNext || nextConnectPrev)
                        {
                            AllowAutoTopMargin = true; // Oprócz zmiany stronicowania liczymy normalnie, potrzeben w drugiej z wersji obliczeniowej top border margin.
                        }
                        ListStronSekcji.Add(SinglePageSections);         // Tworzymy nową stronę
                        StarConditionList.Add(StarCondition);
                        StarCondition = false;
                        SinglePageSections = new List<KSekcja>();       // z czystym kontenerem
                        HeightOfSectionsOnSinglePage = 0;               // zerowy wzrost
                    }

                    if (SinglePageSections.Count == 0 && listSection[i].OptionsAutoTopBorder != 0)
                    {
                        HeightOfSectionsOnSinglePage += listSection[i].OptionsAutoTopBorder;                  // Dodajemy na górze, jak mamy KSekcja na stronie
                    }
                    if (listSection[i].OptionsStarHeight > 0 && !listSection[i].NotCheckWhenStarOnPage)
                    {
                        StarCondition = true;
                    }
                    if (SinglePageSections.Count != 0 && listSection[i].OptionsAutoTopMargin != 0)
                    {
                        HeightOfSectionsOnSinglePage += listSection[i].OptionsAutoTopMargin;              // dodatkowy margines bierzący (LIST-EL)
                    }
                    SinglePageSections.Add(listSection[i]);                       // Dodajemy sekcję do aktualnej strony
                    HeightOfSectionsOnSinglePage += CurrentBox.MeasureHeight;     // Dodajemy wysokość sekcji do aktualnej strony 
                    if (listSection[i].OptionsAutoBottomMargin != 0)
                    {
                        HeightOfSectionsOnSinglePage += listSection[i].OptionsAutoBottomMargin;           // dodatkowy margines bierzący (LIST-EL)
                    }
                }
            }

            // The last page is always added, even if empty, so the result has at least one page.
            ListStronSekcji.Add(SinglePageSections);    // Dodajemy ostatnią stronę
            StarConditionList.Add(StarCondition);

            Result.PagesWithSections = ListStronSekcji;
            Result.StarOnPageList = StarConditionList;
            return Result;
        }

        [Conditional("DEBUG")]
        private static void _Info_o_podziale(KSekcja ksekcja, int page, double remainingHeight, double measureHeightSum)
        {
        }

        public static void MeasureOrAtLeastTryMeasure(List<KSekcja> sectionList, Size contentSize)
        {
            foreach (var ksekcja in sectionList)
            {
                // Only sections with stale measurement are measured; unlimited height gives their
                // natural height.
                if (ksekcja.BoxControl?.IsMeasureValid == false)
                {
                    ksekcja.BoxControl.Measure(new Size(contentSize.Width, double.PositiveInfinity));
                }
            }
        }
    }
}
