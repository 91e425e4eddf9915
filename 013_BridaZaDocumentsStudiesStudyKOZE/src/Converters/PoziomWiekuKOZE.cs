namespace BridaZa.Documents.Studies.StudyKOZE.Converters
{
    public class PoziomWiekuKOZE
    {
        private int _id;

        public PoziomWiekuKOZE(int? id = null)
        {
            // Without an id, id stays 0 and name and description stay null.
            if (id == null)
            {
                return;
            }

            this.id = (int)id;
        }

        public int id
        {
            get => _id; set
            {
                // Assigning the current id skips the lookups, so setting 0 on a new object leaves
                // name null.
                if (value == _id) { return; }
                _id = value;
                this.name = PoziomWiekowyKOZE.ConvertIntToString(_id);
                // Ids outside 1–4 make this throw after _id and name have already changed.
                this.description = PoziomWiekowyKOZE.ConvertToTextPrzedzialWiekowy(name);
            }
        }
        public string name { get; private set; }
        public string description { get; private set; }
    }
}
