/*
 * Builds a SferaObiektyPrzetwarzane from a seven-slot object array that describes a starting
 * document and two related documents found through the sfera lookups. The three setters fill the
 * builder's fields. Each Build overload checks those fields, then calls fillDocumentsArray.
 * fillDocumentsArray records the start document, follows links backward to a Zamowienie and
 * forward to a DokumentHandlowy or DokumentMagazynowy, and writes each document it finds into its
 * own slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalbeBex.Insert.GT;
using DalbeBex.Insert.GT.Data.COMWrappers;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Language;

namespace Solveno.Webservice.Insert.GT
{
    public class SferaObiektyPrzetwarzaneBuilder
    {
        Sfera sfera;
        ILanguageDict languageDict;
        IUserCommunicationFacade userCommunicationFacade;

        public SferaObiektyPrzetwarzaneBuilder setSfera(Sfera sfera)
        {
            this.sfera = sfera;
            return this;
        }

        public SferaObiektyPrzetwarzaneBuilder setLanguageDict(ILanguageDict languageDict)
        {
            this.languageDict = languageDict;
            return this;
        }

        public SferaObiektyPrzetwarzaneBuilder setUserCommunication(IUserCommunicationFacade userCommunicationFacade)
        {
            this.userCommunicationFacade = userCommunicationFacade;
            return this;
        }

        /// <summary>
        /// Both Build overloads call this before any lookup. A builder with a missing setter
        /// therefore fails at once, naming the first missing field in the order sfera,
        /// languageDict, userCommunicationFacade.
        /// </summary>
        void buildSetParametersCheck()
        {
            if (this.sfera == null)
                throw new NullReferenceException("sfera object cannot be null");
            if (languageDict == null)
                throw new NullReferenceException("languageDict cannot be null");
            if (userCommunicationFacade == null)
                throw new NullReferenceException("userCommunicationFacade cannot be null");
        }

        public SferaObiektyPrzetwarzane Build(ISuDokument obj)
        {
            buildSetParametersCheck();

            SferaObiektyPrzetwarzane ret = new SferaObiektyPrzetwarzane();
            ret.setObiektyPrzetwarzane(fillDocumentsArray(obj, sfera));

            return ret;
        }

        /// <summary>
        /// Looks up documents by numerOryginalny. Exactly one match is built, zero matches give
        /// null instead of an empty result, and two or more matches throw with localized text that
        /// includes the number.
        /// </summary>
        public SferaObiektyPrzetwarzane Build(string numerOryginalny)
        {
            buildSetParametersCheck();

            dynamic lic = sfera.FindDokument_NO(numerOryginalny);

            if(lic.Liczba == 1)
            {
                SferaObiektyPrzetwarzane ret = new SferaObiektyPrzetwarzane();
                // The lookup collection is read from index 1, matching the Liczba == 1 check
                // above.
                ret.setObiektyPrzetwarzane(fillDocumentsArray(new SuDokument(lic.Element(1)), sfera));

                return ret;
            }

            if (lic.Liczba == 0)
                return null;

            throw new Exception(languageDict.GetText("txtSynchronizeLicTooMany", numerOryginalny));
        }

        /// <summary>
        /// Slot layout: 0 is the start type, 1 the start document, 2 the Zamowienie's
        /// NumerOryginalny, 3 its type, 4 the Zamowienie, 5 the other document's type and 6 that
        /// document. Slots whose search finds nothing stay null.
        /// </summary>
        object[] fillDocumentsArray(ISuDokument suDokument, Sfera sfera)
        {
            object[] ret = new object[7];
            fillDocumentsArray_fillArrayFromStartObject(suDokument, ret);

            // Both searches start from the original document, so neither depends on the other's
            // result.
            ISuDokument zamowienieKlienta = fillDocumentsArray_findZamowienieKlienta(suDokument, sfera);
            if (zamowienieKlienta != null)
                fillDocumentsArray_fillArrayFromZamowienieKlienta(zamowienieKlienta, ret);

            ISuDokument faktura = fillDocumentsArray_findFaktura(suDokument, sfera);
            if (faktura != null)
                fillDocumentsArray_fillArrayFromFaktura(faktura, ret);

            return ret;
        }

        /// <summary>
        /// Walks backward recursively until it reaches a Zamowienie. An element document follows
        /// DoDokumentuId, and handlowy or magazynowy documents follow DoDokumentuNumerPelny. Any
        /// other type, including one reached partway through the chain, throws
        /// NotSupportedException.
        /// </summary>
        ISuDokument fillDocumentsArray_findZamowienieKlienta(ISuDokument obj, dynamic sfera)
        {
            switch ((SubiektDokumentEnum)obj.ObiektId)
            {
                case SubiektDokumentEnum.Zamowienie:
                    {
                        return obj;
                    }
                case SubiektDokumentEnum.DokumentMagazynowyElementRozchodu:
                    {
                        // A missing link id, whether null or a database DBNull, ends the search
                        // with no Zamowienie.
                        if ((obj == null) || (obj.DoDokumentuId == null) || (obj.DoDokumentuId is DBNull))
                            return null;

                        ISuDokument dokument = sfera.FindDokument((int)obj.DoDokumentuId);

                        return fillDocumentsArray_findZamowienieKlienta(dokument, sfera);
                    }
                case SubiektDokumentEnum.DokumentHandlowy:
                case SubiektDokumentEnum.DokumentMagazynowy:
                    {
                        if (string.IsNullOrEmpty(obj.DoDokumentuNumerPelny))
                            return null;

                        IList<ISuDokument> kolekcja = sfera.FindDokument(obj.DoDokumentuNumerPelny);
                        switch (kolekcja.Count)
                        {
                            case 0:
                                return null;
                            case 1:
                                return fillDocumentsArray_findZamowienieKlienta(kolekcja[0], sfera);
                            // When the number matches several documents, the user picks from a
                            // list. The walk continues from the first chosen entry only, because
                            // the loop returns on its first pass. An empty answer falls through to
                            // the null return.
                            default:
                                {
                                    dynamic zestawienie = sfera.GetSuDokumentKolekcja(kolekcja);
                                    dynamic tekst = userCommunicationFacade.AskUserMultipleSubiektList(zestawienie, false);

                                    foreach (dynamic entry in tekst)
                                        return fillDocumentsArray_findZamowienieKlienta(new SuDokument(sfera.Wczytaj(entry)), sfera);

                                    break;
                                }
                        }

                        return null;
                    }
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Walks forward recursively and stops at the first DokumentHandlowy or DokumentMagazynowy.
        /// Unlike the backward search, a type not listed here yields null rather than an exception.
        /// </summary>
        ISuDokument fillDocumentsArray_findFaktura(ISuDokument obj, Sfera sfera)
        {
            if (obj == null)
                return null;

            dynamic licObrot;

            switch ((SubiektDokumentEnum)obj.ObiektId)
            {
                case SubiektDokumentEnum.Zamowienie:
                    {
                        // A Zamowienie is followed through the documents whose DoDokId equals its
                        // Identyfikator. Exactly one follower continues the walk, and more than
                        // one throws NotSupportedException.
                        licObrot = sfera.FindDokumentDoDokId(obj.Identyfikator);

                        if(licObrot.Liczba == 0)
                            return null;

                        if(licObrot.Liczba == 1)
                            return fillDocumentsArray_findFaktura(new SuDokument(licObrot.Element[1]), sfera);

                        throw new NotSupportedException();
                    }
                case SubiektDokumentEnum.DokumentMagazynowyElementRozchodu:
                    {
                        licObrot = sfera.FindDokumentDoDokNumerPelny(obj.NumerPelny);

                        if (licObrot.Liczba == 0)
                            return null;

                        // From an element document, the first of the listed types in the follower
                        // collection is chosen, and the walk recurses on it.
                        if (licObrot.Liczba >= 1)
                            return this.fillDocumentsArray_findFaktura(sfera.FindDokumentTypeInKolekcja(licObrot,
                                new System.Collections.ObjectModel.Collection<SubiektDokumentEnum>() { SubiektDokumentEnum.DokumentHandlowy, SubiektDokumentEnum.DokumentMagazynowy }), sfera);

                        return null;
                    }
                case SubiektDokumentEnum.DokumentHandlowy:
                case SubiektDokumentEnum.DokumentMagazynowy:
                    {
                        return obj;
                    }
            }

            return null;
        }

        /// <summary>
        /// Rejects any type other than handlowy or magazynowy before writing, so slots 5 and 6
        /// never hold a document of another type.
        /// </summary>
        void fillDocumentsArray_fillArrayFromFaktura(ISuDokument obj, object[] ret)
        {
            switch ((SubiektDokumentEnum)obj.ObiektId)
            {
                case SubiektDokumentEnum.DokumentHandlowy:
                    break;
                case SubiektDokumentEnum.DokumentMagazynowy:
                    break;
                default:
                    {
                        throw new NotSupportedException();
                    }
            }

            ret[5] = (SubiektDokumentEnum)obj.ObiektId;
            ret[6] = obj;
        }

        /// <summary>
        /// Only a Zamowienie is accepted, so slot 3 always holds that type when slot 4 is filled.
        /// </summary>
        void fillDocumentsArray_fillArrayFromZamowienieKlienta(ISuDokument obj, object[] ret)
        {
            switch ((SubiektDokumentEnum)obj.ObiektId)
            {
                case SubiektDokumentEnum.Zamowienie:
                    break;
                default:
                    {
                        throw new NotSupportedException();
                    }
            }

            ret[2] = obj?.NumerOryginalny;
            ret[3] = (SubiektDokumentEnum)obj.ObiektId;
            ret[4] = obj;
        }

        /// <summary>
        /// Slots 0 and 1 are filled for every build, so the start document is recorded even when
        /// neither search finds anything.
        /// </summary>
        void fillDocumentsArray_fillArrayFromStartObject(ISuDokument obj, object[] ret)
        {
            ret[0] = (SubiektDokumentEnum)obj.ObiektId;
            ret[1] = obj;
        }
    }
}
