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
        public void AddTest(Test test) => AddAttempt(test.FindParent<Sphere>()?.Type, test.FindParent<Level>()?.Age, test.IdCategory, test.Attempt);

        /// <summary>
        /// Puts the attempt (e.g. "A3") on the card of the sphere, age level code and category given.
        /// </summary>
        public void AddAttempt(string sphereType, string codeAge, int idCategory, string attempt)
        {
            TherapyCardSpecyfication card = CardSpecyfications.FirstOrDefault(x =>
                x.SphereType == sphereType && x.CodeAge == codeAge && x.IdCategory == idCategory);
            if (card == null)
            {
                card = new TherapyCardSpecyfication { SphereType = sphereType, CodeAge = codeAge, IdCategory = idCategory };
                CardSpecyfications.Add(card);
            }

            if (!card.Attempts.Contains(attempt))
                card.Attempts.Add(attempt);
        }
    }
}
