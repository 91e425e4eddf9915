using System.Collections.Generic;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// What a level's results say of the child, for the school forms: for each result from the
    /// best to the worst, the skills the child showed with it; and the examiner's remarks.
    /// </summary>
    public class ResetDescriptionData
    {
        public List<KeyValuePair<string, string>> ResultDescription { get; } = new List<KeyValuePair<string, string>>();
        public string AdditionalInformation { get; set; }
    }
}
