/*
 * Models one exercise form under a PlanTerapiiUmiejetnosc. Its id and text fields are XML
 * attributes, while the result character Wynik and its date Data are left out of the XML. Setters
 * mark IsChanged, and a true value is passed up to the parent unless the parent is already marked.
 * A form can belong to only one parent at a time, and the BtDelete command removes it from its
 * parent's FormyCwiczen list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BridaZa.Documents;
using DalbeBex.MVVM;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
	[Serializable]
	public class PlanTerapiiFormaCwiczenia : PlanTerapiiPrimitive
	{
		#region Properties

		#region IdIncResult
		private int idIncResult;

		[System.Xml.Serialization.XmlAttribute("IdIncResult")]
		public int IdIncResult
		{
			get
			{
				return idIncResult;
			}
			set
			{
				if (idIncResult == value)
				{
					return;
				}

				idIncResult = value;
				IsChanged = true;

				OnPropertyChanged("IdIncResult");
			}
		}
		#endregion

		#region Id
		private string id;

		[System.Xml.Serialization.XmlAttribute("Id")]
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				if (string.Equals(id, value))
				{
					return;
				}

				id = value;
				IsChanged = true;

				OnPropertyChanged("Id");
			}
		}
		#endregion

		#region Cwiczenie
		private string cwiczenie;

		[System.Xml.Serialization.XmlAttribute("Cwiczenie")]
		public string Cwiczenie
		{
			get
			{
				return cwiczenie;
			}
			set
			{
				if (string.Equals(cwiczenie, value))
				{
					return;
				}

				cwiczenie = value;
				IsChanged = true;

				OnPropertyChanged("Cwiczenie");
			}
		}
		#endregion

		#region Pomoce
		private string pomoce;

		[System.Xml.Serialization.XmlAttribute("Pomoce")]
		public string Pomoce
		{
			get
			{
				return pomoce;
			}
			set
			{
				if (string.Equals(pomoce, value))
				{
					return;
				}

				pomoce = value;
				IsChanged = true;

				OnPropertyChanged("Pomoce");
			}
		}
		#endregion
        
		#region Opis
		private string opis;

		[System.Xml.Serialization.XmlAttribute("Opis")]
		public string Opis
		{
			get
			{
				return opis;
			}
			set
			{
				if (string.Equals(opis, value))
				{
					return;
				}

                opis = value;
				IsChanged = true;

				OnPropertyChanged("Opis");
			}
		}
		#endregion

		#region IsUsed
		private bool isUsed;

		[System.Xml.Serialization.XmlAttribute("IsUsed")]
		public bool IsUsed
		{
			get
			{
				return isUsed;
			}
			set
			{
				if (isUsed == value)
				{
					return;
				}

				// Unlike the other serialized properties, a change here does not set IsChanged.
				isUsed = value;

				OnPropertyChanged("IsUsed");
			}
		}
		#endregion

		#region Wynik
		private char wynik;

		[System.Xml.Serialization.XmlIgnore]
		public char Wynik
		{
			get
			{
				return wynik;
			}
			set
			{
				if (wynik == value)
				{
					return;
				}

				wynik = value;
				IsChanged = true;
				OnWynikChanged();

				OnPropertyChanged("Wynik");
			}
		}

		/// <summary>
		/// Records when the first result was entered. Data gets the current time only while it is
		/// null, so later changes to Wynik keep the first date.
		/// </summary>
		public void OnWynikChanged()
		{
			if (!Data.HasValue)
			{
				Data = DateTime.Now;
			}
		}
		#endregion

		#region Data
		private DateTime? data;

		[System.Xml.Serialization.XmlIgnore]
		public DateTime? Data
		{
			get
			{
				return data;
			}
			set
			{
				if (Nullable.Equals(data, value))
				{
					return;
				}

				data = value;
				IsChanged = true;

				OnPropertyChanged("Data");
			}
		}
		#endregion

		#region DataResultRow
		/// <summary>
		/// Not serialized and not copied by Clone.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public badanieDataSet.karta_plan_terapiiRow DataResultRow;
		#endregion
		#endregion

		#region Public Methods
		/// <summary>
		/// A null argument or a different Id gives IsDifferent. The same Id with equal Cwiczenie,
		/// Pomoce and Opis gives IsSame, and anything else gives HasModyfy. IdIncResult, Wynik and
		/// Data are not compared.
		/// </summary>
		public ComapreResult Compare(PlanTerapiiFormaCwiczenia obj)
		{
			if (obj == null || Id != obj.Id)
			{
				return ComapreResult.IsDifferent;
			}

			if (Cwiczenie == obj.Cwiczenie &&
				Pomoce == obj.Pomoce && 
				Opis == obj.Opis)
			{
				return ComapreResult.IsSame;
			}

			return ComapreResult.HasModyfy;
		}

		/// <summary>
		/// The order of the initializer matters. Wynik is set after Data, so a source with a null
		/// Data and a set Wynik gives a clone stamped with the current time. IsChanged = false
		/// comes last to undo the true left by the earlier setters. Parent, DataResultRow and
		/// CanDelete are not copied.
		/// </summary>
		public PlanTerapiiFormaCwiczenia Clone()
		{
			var clone = new PlanTerapiiFormaCwiczenia
			{
				Cwiczenie = Cwiczenie,
				Pomoce = Pomoce,
				Id = Id,
				IsModified = IsModified,
				Data = Data,
				Wynik = Wynik,
				IdIncResult = IdIncResult,
				IsUsed = IsUsed,
				CurrentModyfied = CurrentModyfied,
                Opis = Opis,
				IsChanged = false
			};

			return clone;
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

		#region Parent
		private PlanTerapiiUmiejetnosc _parent;

		[System.Xml.Serialization.XmlIgnore]
		public PlanTerapiiUmiejetnosc Parent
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

				// _parent is cleared before the removal, so any nested assignment of null during
				// that removal returns at the equality check above. This setter neither sets the
				// form's own IsChanged nor raises PropertyChanged.
				if (value == null && _parent != null)
				{
					var parent = _parent.FormyCwiczen;
					_parent = null;
					parent.Remove(this);
				}
				else
				{
					// Reached only with a non-null value. It throws while another parent is set.
					if (_parent != null)
					{
						throw new Exception("Nie można przypisać obiektu do nowej kolejki");
					}

					_parent = value;
					// Passes a pending change to the new parent. A false IsChanged leaves the
					// parent's flag as it is.
					_parent.IsChanged |= IsChanged;
				}
			}
		}

		#region Refresh
		public void Refresh()
		{
		}
		#endregion
		#endregion

		#region BtDelete
		public ICommand BtDelete
		{
			get
			{
				// Each read builds a new RelayCommand over the two handlers below.
				return new RelayCommand(btDeleteExecute, canBtDeleteExecute);
			}
		}

		private void btDeleteExecute()
		{
			if (Parent == null)
			{
				return;
			}

			Parent.FormyCwiczen.Remove(this);
		}

		#region CanDelete
		private bool canDelete;

		[System.Xml.Serialization.XmlIgnore]
		public bool CanDelete
		{
			get
			{
				return canDelete;
			}
			set
			{
				if (canDelete == value)
				{
					return;
				}

				canDelete = value;

				OnPropertyChanged("CanDelete");
			}
		}
		#endregion

		/// <summary>
		/// Needs a parent and an IsModified of at least the integer value of CurrentModyfied. The
		/// CanDelete property is not read here.
		/// </summary>
		private bool canBtDeleteExecute()
		{
			return Parent != null && (IsModified >= (int) CurrentModyfied);
		}
		#endregion

		#region Constructor

		public PlanTerapiiFormaCwiczenia()
		{
		}
		#endregion
	}
}
