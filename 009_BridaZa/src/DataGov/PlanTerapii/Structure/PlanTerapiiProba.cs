/*
 * Models one attempt under a PlanTerapiiCelSzczegolowy. Its attempt fields are XML attributes, and
 * its skills are Umiejetnosc child elements. A CollectionChanged handler keeps each skill's Parent
 * in step with list membership and marks this attempt and its parent as changed. Setting Parent
 * runs Refresh, which refreshes every skill. Clone makes a detached deep copy with IsChanged
 * cleared. Merge folds another attempt's skills into this one by Id and moves the unmatched ones
 * in before the last original skill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using BridaZa.DataGov.PlanTerapii.Structure.XmlStructDict;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
	public class PlanTerapiiProba : PlanTerapiiPrimitive
	{
		#region Properties

		#region Attempt
		private string attempt;

		[System.Xml.Serialization.XmlAttribute("Attempt")]
		public string Attempt
		{
			get
			{
				return attempt;
			}
			set
			{
				if (string.Equals(attempt, value))
				{
					return;
				}

				attempt = value;
				IsChanged = true;

				OnPropertyChanged("Attempt");
			}
		}
		#endregion

		#region AttemptType
		private string attemptType;

		[System.Xml.Serialization.XmlAttribute("AttemptType")]
		public string AttemptType
		{
			get
			{
				return attemptType;
			}
			set
			{
				if (string.Equals(attemptType, value))
				{
					return;
				}

				attemptType = value;
				IsChanged = true;

				OnPropertyChanged("AttemptType");
			}
		}
		#endregion

		#region Description
		private string description;

		[System.Xml.Serialization.XmlAttribute("Description")]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				if (string.Equals(description, value))
				{
					return;
				}

				description = value;
				IsChanged = true;

				OnPropertyChanged("Description");
			}
		}
		#endregion

		#region IsDisabled
		private bool isDisabled;

		[System.Xml.Serialization.XmlIgnore]
		public bool IsDisabled
		{
			get
			{
				return isDisabled;
			}
			set
			{
				if (isDisabled == value)
				{
					return;
				}

				isDisabled = value;
				IsChanged = true;

				OnPropertyChanged("IsDisabled");
			}
		}
		#endregion

        #region Id
		private int id;

		[System.Xml.Serialization.XmlAttribute("Id")]
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				if (id == value)
				{
					return;
				}

				id = value;
				IsChanged = true;

				OnPropertyChanged("Id");
			}
		}
		#endregion

		#region Comment
		private string comment;

		[System.Xml.Serialization.XmlAttribute("Comment")]
		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				if (string.Equals(comment, value))
				{
					return;
				}

				comment = value;
				IsChanged = true;

				OnPropertyChanged("Comment");
			}
		}
		#endregion

		#region Umiejetnosci
		/// <summary>
		/// Has a public setter, but the handler is attached only to the collection created in the
		/// constructor.
		/// </summary>
		[System.Xml.Serialization.XmlElement("Umiejetnosc")]
		public ObservableCollection<PlanTerapiiUmiejetnosc> Umiejetnosci
		{
			get; set;
		}
		#endregion
		#endregion

		#region Constructor
		public PlanTerapiiProba()
		{
			Umiejetnosci = new ObservableCollection<PlanTerapiiUmiejetnosc>();

			Umiejetnosci.CollectionChanged += Umiejetnosci_CollectionChanged;
		}
		#endregion

		#region Events
		/// <summary>
		/// Added skills get this attempt as Parent and removed ones get null. The parent goal is
		/// marked directly, because propagation stops when this attempt was already marked.
		/// </summary>
		private void Umiejetnosci_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			#region new
			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems)
				{
					((PlanTerapiiUmiejetnosc)item).Parent = this;
				}
			}

			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems)
				{
					((PlanTerapiiUmiejetnosc)item).Parent = null;
				}
			}

			IsChanged = true;

			if (Parent != null)
			{
				Parent.IsChanged = true;
			}
			#endregion
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Skills are cloned and parented to the clone, and the clone itself has no Parent. Unlike
		/// the goal's Clone, this one copies Dictionary.
		/// </summary>
		public PlanTerapiiProba Clone()
		{
			var clone = new PlanTerapiiProba
			{
				Attempt = Attempt,
				AttemptType = AttemptType,
				Comment = Comment,
				Description = Description,
				Dictionary = Dictionary,
				Id = Id,
				IsDisabled = IsDisabled,
				CurrentModyfied = CurrentModyfied,
				IsModified = IsModified
			};

			foreach (var umiejetnosc in Umiejetnosci)
			{
				var cloneUmiejetnosc = umiejetnosc.Clone();
				cloneUmiejetnosc.Parent = clone;

				clone.Umiejetnosci.Add(cloneUmiejetnosc);
			}
            // The setters and skill adds above leave IsChanged true, so it is cleared last.
            clone.IsChanged = false;
            return clone;
		}

		/// <summary>
		/// Compares Id, Attempt and AttemptType only. Comment, Description and the skills are not
		/// compared, and a null argument gives false.
		/// </summary>
		public bool Compare(PlanTerapiiProba obj)
		{
			return obj != null && Id == obj.Id && Attempt == obj.Attempt && AttemptType == obj.AttemptType;
		}

		/// <summary>
		/// Returns true when a matched skill's Merge reports a change, or when canUpdate overwrites
		/// its Description. Moved skills do not count. The outer loop runs backwards, so removing a
		/// skill from merProba, when that is its parent, leaves the indexes still to visit valid.
		/// </summary>
		public bool Merge(PlanTerapiiProba merProba, bool canUpdate = false)
		{
			bool ch = false;

			// Captured once. Every moved skill goes before the item that was last at the start of
			// the merge. With 3 skills at the start, each insert goes at index 2. With an empty
			// list, each insert goes at index 0.
			var umierCnt = Umiejetnosci.Count;

			for (var i = merProba.Umiejetnosci.Count - 1; i >= 0; i--)
			{
				var umier = merProba.Umiejetnosci[i];
				var isFounded = false;

				for (var j = Umiejetnosci.Count - 1; j >= 0; j--)
				{
					var currUmier = Umiejetnosci[j];
					// There is no break, so every current skill with the same Id is merged.
					if (currUmier.Id == umier.Id)
					{
						// Skills whose Ids are both null match only when their Descriptions are
						// equal.
						if (currUmier.Id == null && currUmier.Description != umier.Description)
						{
						    continue;
						}

                        ch = currUmier.Merge(umier) || ch;

                        if (canUpdate)
                        {
                            if (currUmier.Description != umier.Description)
                            {
                                currUmier.Description = umier.Description;
                                ch = true;
                            }
                        }

                        isFounded = true;
					}
				}

				if (!isFounded)
				{
					if (umier.Parent != null)
					{
						// The old list's handler clears the skill's Parent before the insert
						// below.
						umier.Parent.Umiejetnosci.Remove(umier);
					}

					// The index is fixed and the incoming list is walked backwards, so moved
					// skills keep their incoming order. With [X, Y, Z] here and unmatched [A, B],
					// the result is [X, Y, A, B, Z].
					Umiejetnosci.Insert(Math.Max(umierCnt - 1, 0), umier);
				}
			}

			return ch;
		}
		#endregion

		#region IsChanged (primitive)
		private bool isChanged;

		[System.Xml.Serialization.XmlIgnore]
		public bool IsChanged
		{
			get
			{
				return isChanged;
			}
			set
			{
				if (isChanged == value)
				{
					return;
				}

				isChanged = value;
				OnIsChangedChanged();

				OnPropertyChanged("IsChanged");
			}
		}

		public void OnIsChangedChanged()
		{
			if (Parent == null)
			{
				return;
			}

			if (!IsChanged)
			{
				return;
			}

			if (Parent.IsChanged)
			{
				return;
			}

			Parent.IsChanged = IsChanged;
		}
		#endregion

		#region Dictionary
		private XmlStructDictionary dictionary;

		[System.Xml.Serialization.XmlIgnore]
		public XmlStructDictionary Dictionary
		{
			get
			{
				return dictionary;
			}
			internal set
			{
				if (object.Equals(dictionary, value))
				{
					return;
				}

				dictionary = value;
				IsChanged = true;
				OnPropertyChanged("Dictionary");
			}
		}
		#endregion

		#region Parent
		[NonSerialized]
		private PlanTerapiiCelSzczegolowy _parent;

		[System.Xml.Serialization.XmlIgnore]
		public PlanTerapiiCelSzczegolowy Parent
		{
			get
			{
				return _parent;
			}

			internal set
			{
				if (_parent == value)
				{
					return;
				}

				// A null value also falls through to the common steps below, so Refresh runs on
				// detach too.
				if (value == null)
				{
					_parent = null;
					IsChanged = true;
					OnPropertyChanged("Parent");
				}
				else if (_parent != null)
				{
					// An attempt that already has a parent must be detached first. This is why the
					// goal's Merge removes an attempt from its old list before adding it.
					throw new Exception("Nie można przypisać obiektu do nowej kolejki");
				}

				_parent = value;
				IsChanged = true;
				OnPropertyChanged("Parent");
				Refresh();
			}
		}

		#region Refresh
		/// <summary>
		/// Refreshes the skills only and looks nothing up, unlike the goal's Refresh.
		/// </summary>
		public void Refresh()
		{
			foreach (var umier in Umiejetnosci)
			{
				umier.Refresh();
			}

		}
		#endregion
		#endregion
	}
}
