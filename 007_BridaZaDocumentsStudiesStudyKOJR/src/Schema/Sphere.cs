/*
 * Root of one schema XML file: a titled sphere holding regions, with its own comment text.
 * GetResults and SetResults pass the shared answer dictionary down through every region and item.
 * GetSummary joins region summaries under a sphere heading, and NeedCompleteSphere is true if any
 * region still needs answers. IsChanged is a plain flag that AcceptChanges clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOJR.Schema
{
    [XmlRoot("Sphere")]
    public class Sphere : BridaZa.Documents.General.Interface.IExtensionCardData, INotifyPropertyChanged
    {
        #region Pola i właściwości XMl
        [XmlAttribute]
        public string Id { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public string Title { get; set; }
        [XmlAttribute]
        public string TitleShort { get; set; }
        [XmlIgnore]
        private string comments;

        [XmlIgnore]
        public string Comments
        {
            get { return comments; }
            set
            {
                comments = value;
                OnPropertyChanged("Comments");
            }
        }


        [XmlElement("Region")]
        public List<Region> Regions { get; set; }
        #endregion Pola i właściwości XMl

        #region Methods

        /// <summary>
        /// Adds the sphere comment under its Id first; Dictionary.Add throws if any Id repeats
        /// across the sphere, its regions and its items.
        /// </summary>
        public void GetResults(Dictionary<string, string> results)
        {
            results.Add(Id, Comments);

            if (Regions != null && Regions.Count > 0)
            {
                foreach (var item in Regions)
                    item.GetResults(results);
            }
        }

        public void SetResults(Dictionary<string, string> results)
        {
            if (results != null && results.ContainsKey(Id))
                Comments = results[Id];

            if (Regions != null && Regions.Count > 0)
            {
                foreach (var item in Regions)
                    item.SetResults(results);
            }
        }

        //type - rodzaj opisu pliku: FD, IPZP, IO
        //text -  tekst na wyjściu gdzie wszystkie elementy
        public void GetSummary(Cards.CardP.SummaryFieldTypeEnum fieldType, ref string text)
        {
            string localText = "";

            // Regions must not be null here, whereas GetResults and SetResults check for null.
            foreach (var item in Regions)
            {
				string SpherePartText = "";
				item.GetSummary(fieldType, ref SpherePartText);
				localText += SpherePartText;
			}

			// A sphere adds nothing when no region produced text. Otherwise it writes "Type.
			// Title" followed by the region text, set off from earlier spheres by a blank line, so
			// Type "A" and Title "Motor" open with "A. Motor".
			if (localText != "")
			{
				localText = Type + ". " + Title + localText;
				text += (text == "") ? localText : ("\n\n" + localText);
			}
				
		}

        public bool NeedCompleteSphere()
        {
            // Stops at the first region that needs answers; Regions must not be null.
            foreach (var item in Regions)
            {
                if (item.NeedCompleteSphere())
                    return true;
            }
            return false;
        }

        #endregion Methods

        #region SphereChanges

        public bool IsChanged { get; set; }
        public void AcceptChanges()
        {
            IsChanged = false;
        }

        #endregion SphereChanges

        #region OnProperty

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion OnProperty
    }
}
