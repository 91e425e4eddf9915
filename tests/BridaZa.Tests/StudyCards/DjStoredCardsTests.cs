using System.Linq;
using BridaZa.DataGov.DJ;
using BridaZa.Documents;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    // The DJ study (a view model on WPF types) opens a stored study's cards by this rule over its karta_main rows.
    public class DjStoredCardsTests
    {
        // A card makes its karta_main row when it is first shown: a study saved after only DJ-7 and DJ-1 were
        // shown (in that order) holds their rows alone, and a study closed right after creation none.
        [Fact]
        public void ReopenedStudyHasEveryDjCardWithTheRowsItStored()
        {
            var data = new badanieDataSet();
            foreach (var (id, code) in new[] { (5, "Patient"), (6, "DJ-7"), (7, "DJ-1      ") })
            {
                var row = data.karta_main.NewTypedRow();
                row.id = id;
                row.typ_karty = code;
                data.karta_main.AddRow(row);
            }

            var cards = BadanieKODJKarty.StoredCards(data.karta_main);
            Assert.Equal(new[] { "DJ-1", "DJ-2.1", "DJ-2.2", "DJ-3", "DJ-4", "DJ-5", "DJ-6", "DJ-7", "DJ-8.1;8.2" }, cards.Select(x => x.Code));
            Assert.Equal(new int?[] { 7, null, null, null, null, null, null, 6, null }, cards.Select(x => x.KartaMainId));
            Assert.All(BadanieKODJKarty.StoredCards(new badanieDataSet().karta_main), x => Assert.Null(x.KartaMainId));
        }
    }
}
