using System.Collections.ObjectModel;
using System.Linq;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.TherapyProgram.Models
{
    /// <summary>
    /// The study's results handed to a therapy programme: one card per sphere, age level and
    /// category of the attempts the child did not pass.
    /// </summary>
    public class TherapyCardsList
    {
        public ObservableCollection<TherapyCardSpecyfication> CardSpecyfications { get; } = new ObservableCollection<TherapyCardSpecyfication>();

        /// <summary>
        /// Puts the attempt on the card of its sphere, level age and category, which is made on
        /// the first attempt that needs it; an attempt already on its card is not added twice.
        /// </summary>
        public void AddTest(Test test)
        {
            string sphereType = test.FindParent<Sphere>()?.Type;
            string codeAge = test.FindParent<Level>()?.Age;

            TherapyCardSpecyfication card = CardSpecyfications.FirstOrDefault(x =>
                x.SphereType == sphereType && x.CodeAge == codeAge && x.IdCategory == test.IdCategory);
            if (card == null)
            {
                card = new TherapyCardSpecyfication { SphereType = sphereType, CodeAge = codeAge, IdCategory = test.IdCategory };
                CardSpecyfications.Add(card);
            }

            if (!card.Attempts.Contains(test.Attempt))
                card.Attempts.Add(test.Attempt);
        }
    }
}
