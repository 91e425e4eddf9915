/*
 * Groups items and nested regions of a sphere schema and judges the answers to the region's own
 * normal items. AnalyzeResult sets IsResultPositive when every normal leaf is answered '+' or 'D'.
 * It sets IsResultNegative when all are answered and some hold another character, and it sets
 * neither when any normal leaf is unanswered. SetResults restores comments and answers from the
 * shared dictionary and then runs that analysis. GetSummary and NeedCompleteSphere read the flags
 * left by the last analysis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOJR.Schema
{
    public class Region : INotifyPropertyChanged
    {
        #region Pola i właściwości XMl
        [XmlAttribute]
		public string Id { get; set; }
		[XmlAttribute]
		public string Title { get; set; }
		[XmlElement("Behavior")]
		public List<Behavior> Behaviors { get; set; }
		[XmlElement("Region")]
		public List<Region> Regions { get; set; }

		[XmlAttribute]
		public bool ShowPositiveTextResult { get; set; } = true;

		#region Properties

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

		[XmlIgnore]
		private bool isResultNegative;
		[XmlIgnore]
		public bool IsResultNegative
		{
			get { return isResultNegative; }
			set
			{
				isResultNegative = value;
				OnPropertyChanged("IsResultNegative");
				OnIsResultNegativeChanged(new EventArgs());
			}
		}

		[XmlIgnore]
		private bool isResultPositive;
		[XmlIgnore]
		public bool IsResultPositive
		{
			get { return isResultPositive; }
			set
			{
				isResultPositive = value;
				OnPropertyChanged("IsResultPositive");
				OnIsResultPositiveChanged(new EventArgs());
			}
		}

		/// <summary>
		/// Starts with both flags true and lets each leaf only clear them; a positive result then
		/// clears the negative flag. Leaves '+' and 'D' give positive, '+' and 'x' give negative,
		/// and '+' with a blank give neither. Abnormal and spacer leaves are ignored. Every
		/// assignment raises change events, so listeners can see intermediate values during the
		/// walk. Behaviors must not be null here.
		/// </summary>
		public void AnalyzeResult()
		{
			IsResultPositive = true;
			IsResultNegative = true;

			foreach (var item in Behaviors)
			{
				AnalyzeResultBehavior(item);
			}

			if (IsResultPositive)
				IsResultNegative = false;
		}

		private void AnalyzeResultBehavior(Behavior behavior)
		{
			if (behavior.Behaviors != null && behavior.Behaviors.Count > 0)
			{
				foreach (var item in behavior.Behaviors)
				{
					AnalyzeResultBehavior(item);
				}
			}
			else
			{
				if (behavior.Type != "Abnormal" && !behavior.IsSpacer)
				{
					// An unanswered leaf clears both flags. The return ends only the handling of
					// this leaf, and no later leaf can set either flag back.
					if (!behavior.ResultValue.HasValue || behavior.ResultValue.Equals('\0') || behavior.ResultValue.Equals(' '))
					{
						IsResultPositive = false;
						IsResultNegative = false;
						return;
					}

					if (!behavior.ResultValue.Equals('+') && !behavior.ResultValue.Equals('D'))
					{
						IsResultPositive = false;
						//Nie wykluczamy jednak fałszywku, jeśli chociaż 1 cecha ma wynik na nie.
					}
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

		public event EventHandler IsResultPositiveChanged;
		private void OnIsResultPositiveChanged(EventArgs e)
		{
			IsResultPositiveChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler IsResultNegativeChanged;
		private void OnIsResultNegativeChanged(EventArgs e)
		{
			IsResultNegativeChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion Properties

		#endregion Pola i właściwości XMl

		#region Methods

		/// <summary>
		/// Writes the region comment under its Id, then the sub-regions, then the items, all into
		/// the same dictionary, so region Ids must not clash with item Ids.
		/// </summary>
		public void GetResults(Dictionary<string, string> results)
        {
            results.Add(Id, Comments);


            if (Regions != null && Regions.Count > 0)
            {
                foreach (var item in Regions)
                    item.GetResults(results);
            }

            if (Behaviors != null && Behaviors.Count > 0)
            {
                foreach (var item in Behaviors)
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

            if (Behaviors != null && Behaviors.Count > 0)
            {
                foreach (var item in Behaviors)
                    item.SetResult(results);

                // Analysis runs only for regions that have items, after their answers are
                // restored; a region with only sub-regions keeps both flags false.
                AnalyzeResult();
            }
        }

		/// <summary>
		/// The region's own items are listed only when the flag for fieldType is set: positive for
		/// FunctionalDificiencies, negative for the other two kinds. Sub-region text is gathered
		/// separately and appended under this region's Title again, so Title "R" with item text
		/// "\n- a" gives "\nR\n- a".
		/// </summary>
		public void GetSummary(Cards.CardP.SummaryFieldTypeEnum fieldType, ref string text)
		{
			string localText = "";

			if ((fieldType == Cards.CardP.SummaryFieldTypeEnum.FunctionalDificiencies && isResultPositive)
				|| ((fieldType == Cards.CardP.SummaryFieldTypeEnum.IncorrectRegionsWithCorrectBehaviors && isResultNegative)
				|| (fieldType == Cards.CardP.SummaryFieldTypeEnum.IncorrectRegions && isResultNegative)))
			{
				foreach (var item in Behaviors)
					item.GetSummary(fieldType, ref localText);

				if (localText != "")
				{
					text += "\n" + Title + localText;
				}
			}


			if (Regions != null && Regions.Count > 0)
			{
				localText = "";
				foreach (var item in Regions)
					item.GetSummary(fieldType, ref localText);

				if (localText != "")
				{
					text += "\n" + Title + localText;
				}
			}
		}

		/// <summary>
		/// True when the region has items but neither flag is set, meaning some normal leaf is
		/// unanswered. A negative region is also true when an abnormal leaf is unanswered. Abnormal
		/// leaves of a positive region are not checked, and sub-regions are checked last.
		/// </summary>
		public bool NeedCompleteSphere()
        {
            if (isResultNegative == false && isResultPositive == false && Behaviors != null && Behaviors.Count > 0)
                return true;//tu chodzi bardziej o esence sfery, gdzie cechy są najniższym poziomem

            if (isResultNegative)
            {
                foreach (var item in Behaviors)
                {
                    if (item.NeedCompleteSphere())
                        return true;
                }
            }

            if (Regions != null && Regions.Count > 0)
            {
                foreach (var item in Regions)
                {
                    if (item.NeedCompleteSphere())
                        return true;
                }
            }

            return false;
        }

        #endregion Methods
    }
}
