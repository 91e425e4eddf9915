/*
 * Models one detailed goal in a therapy plan tree. Its Id, IdCat and IdAge are XML attributes, and
 * its Proba items are child elements. Category and Age are looked up by those ids from the
 * parent's dictionary. Any setter that changes data sets IsChanged, and a true value is passed up
 * to the PlanTerapiiCelOgolny parent. Assigning a Parent runs Refresh, which resolves the lookups
 * and then refreshes every Proba. Merge folds another goal's Proba items into this one and moves
 * over the ones it cannot match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using BridaZa.DataGov.PlanTerapii.Structure.XmlStructDict;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
	[Serializable]
	public class PlanTerapiiCelSzczegolowy : PlanTerapiiPrimitive
	{
		#region Properties

		#region Category
        /// <summary>
        /// Set by Refresh from Parent.Dictionary.Categories by IdCat. It becomes null when no entry
        /// matches.
        /// </summary>
        private XmlStructDict.XmlDictCategory category;

		[System.Xml.Serialization.XmlIgnore]
		public XmlStructDict.XmlDictCategory Category
		{
			get
			{
				return category;
			}
			internal set
			{
				if (object.Equals(category, value))
				{
					return;
				}

				category = value;
				IsChanged = true;
				OnPropertyChanged("Category");
			}
		}
		#endregion

		#region Age
        private XmlStructDict.XmlDictAge age;

		[System.Xml.Serialization.XmlIgnore]
		public XmlStructDict.XmlDictAge Age
		{
			get
			{
				return age;
			}
			internal set
			{
				if (object.Equals(age, value))
				{
					return;
				}

				age = value;
				IsChanged = true;
				OnPropertyChanged("Age");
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

		#region IdCat
		private int idCat;

		[System.Xml.Serialization.XmlAttribute("IdCat")]
		public int IdCat
		{
			get
			{
				return idCat;
			}
			set
			{
				if (idCat == value)
				{
					return;
				}

				idCat = value;
				IsChanged = true;
				OnIdCatChanged();

				OnPropertyChanged("IdCat");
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

		#region IdAge
		private string idAge;

		[System.Xml.Serialization.XmlAttribute("IdAge")]
		public string IdAge
		{
			get
			{
				return idAge;
			}
			set
			{
				if (string.Equals(idAge, value))
				{
					return;
				}

				idAge = value;
				IsChanged = true;
				OnIdAgeChanged();

				OnPropertyChanged("IdAge");
			}
		}
		#endregion
		#endregion

		#region Collections

		#region Proba

		/// <summary>
		/// The constructor subscribes only to the collection it creates here. Items added to that
		/// collection get this goal as their Parent.
		/// </summary>
		[System.Xml.Serialization.XmlElement("Proba")]
		public ObservableCollection<PlanTerapiiProba> Proba;

		#endregion

		#endregion

		#region Constructor
		public PlanTerapiiCelSzczegolowy()
		{
			Proba = new ObservableCollection<PlanTerapiiProba>();

			Proba.CollectionChanged += Proba_CollectionChanged;
		}
		#endregion

		#region Events
		private void OnIdCatChanged()
		{
			Refresh();
		} 

		private void OnIdAgeChanged()
		{
			Refresh();
		}

		/// <summary>
		/// Added items get this goal as Parent and removed ones get null. Adding an item that still
		/// has another parent throws in the Proba Parent setter.
		/// </summary>
		private void Proba_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			#region new
			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems)
				{
					((PlanTerapiiProba)item).Parent = this;
				}
			}

			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems)
				{
					((PlanTerapiiProba)item).Parent = null;
				}
			}

			IsChanged = true;

			// The parent is marked directly. If IsChanged was already true, the assignment above
			// returned early and did not reach the parent.
			if (Parent != null)
			{
				Parent.IsChanged = true;
			}
			#endregion
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Compares the three key ids only, not the Proba contents. A null argument gives false.
		/// </summary>
		public bool Compare(PlanTerapiiCelSzczegolowy obj)
		{
			return obj != null && this.Id == obj.Id && this.IdAge == obj.IdAge && this.IdCat == obj.IdCat;
		}

		/// <summary>
		/// Parent, Dictionary, Category and Age are not copied; they come back only when the clone
		/// gets a parent. The copied IsChanged is overwritten to true if IdCat or IdAge is
		/// non-default or if any Proba is added after it.
		/// </summary>
		public PlanTerapiiCelSzczegolowy Clone()
		{
			var clone = new PlanTerapiiCelSzczegolowy
			{
				Id = Id,

				IsChanged = IsChanged,
				IdCat = IdCat,
				IdAge = IdAge,
				CurrentModyfied = CurrentModyfied
			};

			foreach (var pr in Proba)
			{
				clone.Proba.Add(pr.Clone());
			}


			return clone;
		}

		/// <summary>
		/// Returns true when a matched item's Merge reports a change, or when canUpdate overwrites
		/// its Comment or Description. Moving an unmatched item does not set the result. The outer
		/// loop runs backwards, so removing the item at i from merSzcz.Proba leaves the indexes
		/// still to visit valid.
		/// </summary>
		public bool Merge(PlanTerapiiCelSzczegolowy merSzcz, bool canUpdate = false)
		{
			bool ch = false;

			for (var i = merSzcz.Proba.Count - 1; i >= 0; i--)
			{
				var proba = merSzcz.Proba[i];
				var isFounded = false;

				// There is no break, so every entry here with the same four fields is merged.
				for (var j = Proba.Count - 1; j >= 0; j--)
				{
					var currproba = Proba[j];
					if (currproba.Id == proba.Id &&
						currproba.Attempt == proba.Attempt &&
						currproba.AttemptType == proba.AttemptType &&
						currproba.Comment == proba.Comment)
					{
						// Merge is called for every match, even once ch is already true.
						ch = currproba.Merge(proba) || ch;

						if (canUpdate)
						{
							if (currproba.Description != proba.Description ||
							    currproba.Comment != proba.Comment)
							{
								currproba.Comment = proba.Comment;
                                currproba.Description = proba.Description;
								ch = true;
							}
						}

						isFounded = true;
					}
				}

				// Unmatched items are appended in reverse order: with incoming [A, B], B is added
				// first and A after it.
				if (!isFounded)
				{
					// The old owner's handler clears the item's Parent, so the Add below can
					// assign this goal without a throw.
					proba.Parent.Proba.Remove(proba);

					Proba.Add(proba);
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

		/// <summary>
		/// Only a change to true is passed up, and only to a parent that is not yet marked. Setting
		/// false never clears the parent.
		/// </summary>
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
        private XmlStructDict.XmlStructDictionary dictionary;

		[System.Xml.Serialization.XmlIgnore]
		public XmlStructDict.XmlStructDictionary Dictionary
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
		private PlanTerapiiCelOgolny _parent;

		[System.Xml.Serialization.XmlIgnore]
		public PlanTerapiiCelOgolny Parent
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

				// Detaching always succeeds. A non-null value throws while another parent is set,
				// so a goal must be detached before it is moved.
				if (value == null)
				{
					_parent = value;
					IsChanged = true;
					OnPropertyChanged("Parent");
				}
				else
				{
					if (_parent != null)
					{
						if (value == null)
						{
							_parent.CeleSzczegolowe.Remove(this);
						}
						else
						{
							throw new Exception("Nie można przypisać obiektu do nowej kolejki");
						}
					}

					_parent = value;
					IsChanged = true;
					OnPropertyChanged("Parent");

					if (_parent != null)
					{
						// IsChanged may already have been true, and then the assignment above did
						// not reach the new parent.
						_parent.IsChanged |= IsChanged;
					}

					Refresh();
				}
			}
		}

		#region Refresh
		/// <summary>
		/// Uses FirstOrDefault, so an id missing from the dictionary sets Category or Age to null.
		/// Without a parent or dictionary, both are left as they are and only the Proba items
		/// refresh.
		/// </summary>
		public void Refresh()
		{
		    if (Parent != null && Parent.Dictionary != null)
		    {
                if (Parent.Dictionary.Categories != null)
                {
                    Category = Parent.Dictionary.Categories.FirstOrDefault(x => x.IdCat == IdCat);
                }

                if (Parent.Dictionary.Ages != null)
                {
                    Age = Parent.Dictionary.Ages.FirstOrDefault(x => x.IdAge == IdAge);
                } 
		    }

		    foreach (var proba in Proba)
			{
				proba.Refresh();
			}
		}

		#endregion
		#endregion


	}
}
