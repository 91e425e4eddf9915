using BridaZa.Stuff.General.Data;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.TherapyProgram.Structure
{
    /// <summary>
    /// The study a therapy programme is edited for outside any patient's document (the settings'
    /// programme editor): only its type; no patient, so no sex.
    /// </summary>
    public class ConfigurationTherapyStudy : IStudyViewModel
    {
        public ConfigurationTherapyStudy(string typBadania)
        {
            TypBadaniaString = typBadania;
        }

        public string TypBadaniaString { get; }

        public SexEnum Sex => SexEnum.Unknown;
    }
}
