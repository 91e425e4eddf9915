/*
 * Card contract used in study analysis: it joins IKartaGeneral and ICard and exposes the card's
 * karta_main database row and its StudyCardTypes kind.
 */
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents;
using BridaZa.Documents.General.Interface;
using System;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface ICardAnalysis : IKartaGeneral, BridaZa.Documents.General.Interface.ICard
    {
        badanieDataSet.karta_mainRow DbKartaMainRow { get; }
        StudyCardTypes Type { get; }
    }
}
