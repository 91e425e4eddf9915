/*
 * Adds a phone-system setting to a therapy program document of type PTLD. The value lives in a
 * DocumentParameterKOLD held in Parameters, which the accessors create when it is null.
 * ReadParameters parses the stored "parameters" text, and SaveParameters writes it back as
 * "PhoneType: n". The phone system's enum name also serves as the prefix for XML resource
 * documents.
 */
using BridaZa.DataGov.KOLD;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.MainContentGov.Ustawienia.Settings.Definition;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Data;
using System.Windows;

namespace BridaZa.DataGov
{
    public class TherapyProgramKOLD : BridaZa.DataGov.General.Study.TherapyProgramAC.TherapyProgramForAC
    {
        public TherapyProgramKOLD(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = 0, int? idBadania = null, 
             BadanieViewModel parentViewModel = null) : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        public override DocumentType TypBadania
        {
            get { return DocumentType.PTLD; }
        }

        internal EnumPhoneSystem StudyPhoneType
        {
            get
            {
                if (Parameters == null)
                {
                    Parameters = new DocumentParameterKOLD();
                }
                return GetParameter<DocumentParameterKOLD>().PhoneSystem;
            }
            private set
            {
                // Returning early on an equal value avoids a redundant property-changed
                // notification.
                if (StudyPhoneType == value) return;
                StudyPhoneTypeSet(value);
                RaisePropertyChanged("StudyPhoneType");
            }
        }

        private void StudyPhoneTypeSet(EnumPhoneSystem value)
        {
            if (Parameters == null)
            {
                Parameters = new DocumentParameterKOLD();
            }
            GetParameter<DocumentParameterKOLD>().PhoneSystem = value;
        }

        protected override void CreateParameterIfIsNull()
        {
            Parameters = new DocumentParameterKOLD();
        }

        protected override void ReadParameters(DataRowView row)
        {
            if (Parameters == null)
            {
                Parameters = new DocumentParameterKOLD();
            }

            object o = row["parameters"];
            // A null column leaves the parameter at its default.
            if (o == null) return;

            string t = o as string;
            if (t != null && !string.IsNullOrEmpty(t))
            {
                // For "PhoneType: 2" the parts are "PhoneType" and " 2". int.TryParse accepts the
                // leading space, so ip is 2. Text without a colon or without a number keeps the
                // current value.
                string[] l = t.Split(':');
                int ip;
                if (l.Length > 1 && int.TryParse(l[1], out ip))
                {
                    ((DocumentParameterKOLD)Parameters).PhoneSystem = (EnumPhoneSystem)ip;
                }
            }
        }

        protected override void SaveParameters()
        {
            // The format must keep the number after the first colon for ReadParameters to parse it
            // back.
            BadanieRowView["parameters"] = $"PhoneType: {(int)((DocumentParameterKOLD)Parameters).PhoneSystem}";
        }

        public override string PrefixForAllXMLResourceDocument()
        {
            // The enum name, not its numeric value, becomes the prefix.
            return StudyPhoneType.ToString();
        }
    }
}
