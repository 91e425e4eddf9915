/*
 * Holds the contact and billing details of a license order for data binding, in three linked
 * groups: the implementing institution, the license owner and the invoice recipient. Owner values
 * fall back to the institution values while ownerSameInstitution is true, which is the default.
 * Invoice values fall back to the owner values while invoiceSameOwner is true, which is false by
 * default. Each setter stores its own backing field and raises PropertyChanged for itself and for
 * every property whose getter can read through it. Contact fields and the short institution name
 * stand alone.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace BridaZa.ElementySystemu.License.Order
{
    public class LicenseOrderDetails : INotifyPropertyChanged
    {
        #region properties
        string _institutionNIP;

        /// <summary>
        /// ownerNIP and invoiceNIP are raised as well, since either may currently read this value.
        /// When the flags are off, the extra events only make listeners reread an unchanged value.
        /// The guard is ordinal, so a change in letter case alone still counts as a change.
        /// </summary>
        public string institutionNIP
        {
            get { return _institutionNIP; }
            set
            {
                if (string.Equals(_institutionNIP, value, StringComparison.Ordinal))
                    return;

                _institutionNIP = value;

                OnPropertyChanged("ownerNIP");
                OnPropertyChanged("invoiceNIP");
                OnPropertyChanged("institutionNIP");
            }
        }
        string _institutionName;

        /// <summary>
        /// Feeds ownerName and invoiceName through the same fallback chain as institutionNIP.
        /// </summary>
        public string institutionName
        {
            get { return _institutionName; }
            set
            {
                if (string.Equals(_institutionName, value, StringComparison.Ordinal))
                    return;

                _institutionName = value;

                OnPropertyChanged("ownerName");
                OnPropertyChanged("invoiceName");
                OnPropertyChanged("institutionName");
            }
        }
        string _institutionShortName;

        /// <summary>
        /// No owner or invoice getter reads this value, so only its own name is raised.
        /// </summary>
        public string institutionShortName
        {
            get { return _institutionShortName; }
            set
            {
                if (string.Equals(_institutionShortName, value, StringComparison.Ordinal))
                    return;

                _institutionShortName = value;

                OnPropertyChanged("institutionShortName");
            }
        }
        string _institutionAddress;

        public string institutionAddress
        {
            get { return _institutionAddress; }
            set
            {
                if (string.Equals(_institutionAddress, value, StringComparison.Ordinal))
                    return;

                _institutionAddress = value;

                OnPropertyChanged("ownerAddress");
                OnPropertyChanged("invoiceAddress");
                OnPropertyChanged("institutionAddress");
            }
        }
        string _institutionPostalCode;

        public string institutionPostalCode
        {
            get { return _institutionPostalCode; }
            set
            {
                if (string.Equals(_institutionPostalCode, value, StringComparison.Ordinal))
                    return;

                _institutionPostalCode = value;

                OnPropertyChanged("ownerPostalCode");
                OnPropertyChanged("invoicePostalCode");
                OnPropertyChanged("institutionPostalCode");
            }
        }
        string _institutionCity;

        public string institutionCity
        {
            get { return _institutionCity; }
            set
            {
                if (string.Equals(_institutionCity, value, StringComparison.Ordinal))
                    return;

                _institutionCity = value;

                OnPropertyChanged("ownerCity");
                OnPropertyChanged("invoiceCity");
                OnPropertyChanged("institutionCity");
            }
        }
        string _institutionCountry;

        public string institutionCountry
        {
            get { return _institutionCountry; }
            set
            {
                if (string.Equals(_institutionCountry, value, StringComparison.Ordinal))
                    return;

                _institutionCountry = value;

                OnPropertyChanged("ownerCountry");
                OnPropertyChanged("invoiceCountry");
                OnPropertyChanged("institutionCountry");
            }
        }
        string _institutionTelephone;

        public string institutionTelephone
        {
            get { return _institutionTelephone; }
            set
            {
                if (string.Equals(_institutionTelephone, value, StringComparison.Ordinal))
                    return;

                _institutionTelephone = value;

                OnPropertyChanged("ownerTelephone");
                OnPropertyChanged("invoiceTelephone");
                OnPropertyChanged("institutionTelephone");
            }
        }
        string _institutionEmail;

        public string institutionEmail
        {
            get { return _institutionEmail; }
            set
            {
                if (string.Equals(_institutionEmail, value, StringComparison.Ordinal))
                    return;

                _institutionEmail = value;

                OnPropertyChanged("ownerEmail");
                OnPropertyChanged("invoiceEmail");
                OnPropertyChanged("institutionEmail");
            }
        }

        /// <summary>
        /// Czy właściciel licencji jest taki sam jak podmiot wdrażający?
        /// </summary>
        bool _ownerSameInstitution = true;

        /// <summary>
        /// Toggling this flag changes what every owner getter returns, and through invoiceSameOwner
        /// possibly every invoice getter. For that reason all sixteen dependent names are raised
        /// before the flag's own.
        /// </summary>
        public bool ownerSameInstitution
        {
            get { return _ownerSameInstitution; }
            set
            {
                if (_ownerSameInstitution == value)
                    return;

                // The field is updated before any event is raised, so each handler, whichever name
                // it receives, already reads the new resolution.
                _ownerSameInstitution = value;

                OnPropertyChanged("ownerNIP");
                OnPropertyChanged("invoiceNIP");
                OnPropertyChanged("ownerName");
                OnPropertyChanged("invoiceName");
                OnPropertyChanged("ownerAddress");
                OnPropertyChanged("invoiceAddress");
                OnPropertyChanged("ownerPostalCode");
                OnPropertyChanged("invoicePostalCode");
                OnPropertyChanged("ownerCity");
                OnPropertyChanged("invoiceCity");
                OnPropertyChanged("ownerCountry");
                OnPropertyChanged("invoiceCountry");
                OnPropertyChanged("ownerTelephone");
                OnPropertyChanged("invoiceTelephone");
                OnPropertyChanged("ownerEmail");
                OnPropertyChanged("invoiceEmail");

                OnPropertyChanged("ownerSameInstitution");
            }
        }
        /// <summary>
        /// _ownerNIP keeps the owner's own entry even while linked; only the getter decides which
        /// value is visible. Serializers that read the public ownerNIP get the resolved value,
        /// which is the institution's when linked.
        /// </summary>
        string _ownerNIP;

        /// <summary>
        /// While ownerSameInstitution is true, the getter ignores _ownerNIP, yet the setter still
        /// stores the value and raises events. For example, with institutionNIP "A" and the flag
        /// true, setting ownerNIP to "B" still reads "A". After the flag is set to false, it reads
        /// "B".
        /// </summary>
        public string ownerNIP
        {
            get { return ownerSameInstitution ? institutionNIP : _ownerNIP; }
            set
            {
                // The guard compares the backing field, not the getter's result. Assigning the
                // institution's current value while linked is therefore still stored.
                if (string.Equals(_ownerNIP, value, StringComparison.Ordinal))
                    return;

                _ownerNIP = value;

                // invoiceNIP is raised because its getter reads ownerNIP when invoiceSameOwner is
                // true.
                OnPropertyChanged("invoiceNIP");

                OnPropertyChanged("ownerNIP");
            }
        }
        string _ownerName;

        public string ownerName
        {
            get { return ownerSameInstitution ? institutionName : _ownerName; }
            set
            {
                if (string.Equals(_ownerName, value, StringComparison.Ordinal))
                    return;

                _ownerName = value;

                OnPropertyChanged("invoiceName");

                OnPropertyChanged("ownerName");
            }
        }
        string _ownerAddress;

        public string ownerAddress
        {
            get { return ownerSameInstitution ? institutionAddress : _ownerAddress; }
            // Same pattern as ownerNIP. Values stored while linked stay hidden until
            // ownerSameInstitution is cleared.
            set
            {
                if (string.Equals(_ownerAddress, value, StringComparison.Ordinal))
                    return;

                _ownerAddress = value;

                OnPropertyChanged("invoiceAddress");

                OnPropertyChanged("ownerAddress");
            }
        }
        string _ownerPostalCode;

        public string ownerPostalCode
        {
            get { return ownerSameInstitution ? institutionPostalCode : _ownerPostalCode; }
            set
            {
                if (string.Equals(_ownerPostalCode, value, StringComparison.Ordinal))
                    return;

                _ownerPostalCode = value;

                OnPropertyChanged("invoicePostalCode");

                OnPropertyChanged("ownerPostalCode");
            }
        }
        string _ownerCity;

        public string ownerCity
        {
            get { return ownerSameInstitution ? institutionCity : _ownerCity; }
            set
            {
                if (string.Equals(_ownerCity, value, StringComparison.Ordinal))
                    return;

                _ownerCity = value;

                OnPropertyChanged("invoiceCity");

                OnPropertyChanged("ownerCity");
            }
        }
        string _ownerCountry;

        public string ownerCountry
        {
            get { return ownerSameInstitution ? institutionCountry : _ownerCountry; }
            set
            {
                if (string.Equals(_ownerCountry, value, StringComparison.Ordinal))
                    return;

                _ownerCountry = value;

                OnPropertyChanged("invoiceCountry");

                OnPropertyChanged("ownerCountry");
            }
        }
        string _ownerTelephone;

        public string ownerTelephone
        {
            get { return ownerSameInstitution ? institutionTelephone : _ownerTelephone; }
            set
            {
                if (string.Equals(_ownerTelephone, value, StringComparison.Ordinal))
                    return;

                _ownerTelephone = value;

                OnPropertyChanged("invoiceTelephone");

                OnPropertyChanged("ownerTelephone");
            }
        }
        string _ownerEmail;

        public string ownerEmail
        {
            get { return ownerSameInstitution ? institutionEmail : _ownerEmail; }
            set
            {
                if (string.Equals(_ownerEmail, value, StringComparison.Ordinal))
                    return;

                _ownerEmail = value;

                OnPropertyChanged("invoiceEmail");

                OnPropertyChanged("ownerEmail");
            }
        }

        string _contactName;

        /// <summary>
        /// Contact fields have no linked counterpart and nothing reads through them, so each setter
        /// raises only its own name.
        /// </summary>
        public string contactName
        {
            get { return _contactName; }
            set
            {
                if (string.Equals(_contactName, value, StringComparison.Ordinal))
                    return;

                _contactName = value;

                OnPropertyChanged("contactName");
            }
        }
        string _contactPosition;

        public string contactPosition
        {
            get { return _contactPosition; }
            set
            {
                if (string.Equals(_contactPosition, value, StringComparison.Ordinal))
                    return;

                _contactPosition = value;

                OnPropertyChanged("contactPosition");
            }
        }
        string _contactAddress;

        public string contactAddress
        {
            get { return _contactAddress; }
            set
            {
                if (string.Equals(_contactAddress, value, StringComparison.Ordinal))
                    return;

                _contactAddress = value;

                OnPropertyChanged("contactAddress");
            }
        }
        string _contactTelephone;

        public string contactTelephone
        {
            get { return _contactTelephone; }
            set
            {
                if (string.Equals(_contactTelephone, value, StringComparison.Ordinal))
                    return;

                _contactTelephone = value;

                OnPropertyChanged("contactTelephone");
            }
        }
        string _contactEmail;

        public string contactEmail
        {
            get { return _contactEmail; }
            set
            {
                if (string.Equals(_contactEmail, value, StringComparison.Ordinal))
                    return;

                _contactEmail = value;

                OnPropertyChanged("contactEmail");
            }
        }

        /// <summary>
        /// Czy właściciel licencji jest taki sam jak właściciel faktury?
        /// </summary>
        bool _invoiceSameOwner = false;

        /// <summary>
        /// Only the eight invoice names and the flag itself are raised. Owner and institution
        /// values do not depend on this flag.
        /// </summary>
        public bool invoiceSameOwner
        {
            get { return _invoiceSameOwner; }
            set
            {
                if (_invoiceSameOwner == value)
                    return;

                _invoiceSameOwner = value;

                OnPropertyChanged("invoiceNIP");
                OnPropertyChanged("invoiceName");
                OnPropertyChanged("invoiceAddress");
                OnPropertyChanged("invoicePostalCode");
                OnPropertyChanged("invoiceCity");
                OnPropertyChanged("invoiceCountry");
                OnPropertyChanged("invoiceTelephone");
                OnPropertyChanged("invoiceEmail");

                OnPropertyChanged("invoiceSameOwner");
            }
        }
        string _invoiceNIP;

        /// <summary>
        /// When linked, the getter reads ownerNIP rather than institutionNIP, so with both flags
        /// true the value comes from the institution in two steps. Example: institutionNIP "A" with
        /// both flags true gives "A". Clearing ownerSameInstitution with _ownerNIP "B" gives "B".
        /// Then clearing invoiceSameOwner gives _invoiceNIP.
        /// </summary>
        public string invoiceNIP
        {
            get { return invoiceSameOwner ? ownerNIP : _invoiceNIP; }
            set
            {
                // No other getter reads the invoice values, so this setter raises only its own
                // name.
                if (string.Equals(_invoiceNIP, value, StringComparison.Ordinal))
                    return;

                _invoiceNIP = value;

                OnPropertyChanged("invoiceNIP");
            }
        }
        string _invoiceName;

        public string invoiceName
        {
            get { return invoiceSameOwner ? ownerName : _invoiceName; }
            set
            {
                if (string.Equals(_invoiceName, value, StringComparison.Ordinal))
                    return;

                _invoiceName = value;

                OnPropertyChanged("invoiceName");
            }
        }
        string _invoiceAddress;

        public string invoiceAddress
        {
            // Like invoiceNIP, this resolves through ownerAddress, which may itself resolve to
            // institutionAddress.
            get { return invoiceSameOwner ? ownerAddress : _invoiceAddress; }
            set
            {
                if (string.Equals(_invoiceAddress, value, StringComparison.Ordinal))
                    return;

                _invoiceAddress = value;

                OnPropertyChanged("invoiceAddress");
            }
        }
        string _invoicePostalCode;

        public string invoicePostalCode
        {
            get { return invoiceSameOwner ? ownerPostalCode : _invoicePostalCode; }
            set
            {
                if (string.Equals(_invoicePostalCode, value, StringComparison.Ordinal))
                    return;

                _invoicePostalCode = value;

                OnPropertyChanged("invoicePostalCode");
            }
        }
        string _invoiceCity;

        public string invoiceCity
        {
            get { return invoiceSameOwner ? ownerCity : _invoiceCity; }
            set
            {
                if (string.Equals(_invoiceCity, value, StringComparison.Ordinal))
                    return;

                _invoiceCity = value;

                OnPropertyChanged("invoiceCity");
            }
        }
        string _invoiceCountry;

        public string invoiceCountry
        {
            get { return invoiceSameOwner ? ownerCountry : _invoiceCountry; }
            set
            {
                if (string.Equals(_invoiceCountry, value, StringComparison.Ordinal))
                    return;

                _invoiceCountry = value;

                OnPropertyChanged("invoiceCountry");
            }
        }
        string _invoiceTelephone;

        public string invoiceTelephone
        {
            get { return invoiceSameOwner ? ownerTelephone : _invoiceTelephone; }
            set
            {
                if (string.Equals(_invoiceTelephone, value, StringComparison.Ordinal))
                    return;

                _invoiceTelephone = value;

                OnPropertyChanged("invoiceTelephone");
            }
        }
        string _invoiceEmail;

        public string invoiceEmail
        {
            get { return invoiceSameOwner ? ownerEmail : _invoiceEmail; }
            set
            {
                if (string.Equals(_invoiceEmail, value, StringComparison.Ordinal))
                    return;

                _invoiceEmail = value;

                OnPropertyChanged("invoiceEmail");
            }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone copies every backing field, including both flags, so the copy resolves
        /// linked values the same way. Strings are immutable, so later edits to either object do
        /// not affect the other. The PropertyChanged delegate is copied too. Handlers attached to
        /// the original at clone time therefore also receive the copy's notifications, with the
        /// copy as sender.
        /// </summary>
        public LicenseOrderDetails Clone()
        {
            return (LicenseOrderDetails)MemberwiseClone();
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// NonSerialized is applied to the event's backing field, which keeps subscribed handlers
        /// out of serializers that work on fields.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is read into a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave it null.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
