using System;
using System.Linq;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.Primitives;

namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    /// <summary>
    /// Node of a therapy programme: its edit level (IsModified), the edit right handed down from
    /// above and the programme-wide current edit level, both passed on to the children.
    /// </summary>
    [Serializable]
    public abstract class TherapyProgramPrimitive : SchemaElementChanged
    {
        private int isModified;
        private bool canEdit;
        private TherapyModyfiedType currentModyfied;

        protected TherapyProgramPrimitive()
        {
        }

        /// <summary>
        /// Cloning constructor: takes the edit level and rights of the source; without a parent
        /// given, the clone points at the source's parent.
        /// </summary>
        protected TherapyProgramPrimitive(TherapyProgramPrimitive source, SchemaElementChanged parent)
        {
            isModified = source.isModified;
            canEdit = source.canEdit;
            currentModyfied = source.currentModyfied;
            Parent = parent ?? source.Parent;
        }

        [XmlAttribute("IsModified")]
        public int IsModified
        {
            get => isModified;
            set
            {
                if (!SetProperty(ref isModified, value))
                    return;
                RaisePropertyChanged(nameof(CanEdit));
                RaisePropertyChanged(nameof(CanAdd));
            }
        }

        /// <summary>
        /// Editing needs the right handed down and a level not below the current one.
        /// </summary>
        [XmlIgnore]
        public bool CanEdit
        {
            get => canEdit && !(IsModified < (int)CurrentModyfied);
            set
            {
                if (canEdit == value)
                    return;
                canEdit = value;
                foreach (var child in GetChildren() ?? Enumerable.Empty<SchemaElementChanged>())
                    if (child is TherapyProgramPrimitive primitive)
                        primitive.CanEdit = value;
                RaisePropertyChanged(nameof(CanAdd));
                RaisePropertyChanged(nameof(CanEdit));
            }
        }

        /// <summary>
        /// Adding ignores the edit level.
        /// </summary>
        [XmlIgnore]
        public bool CanAdd => canEdit;

        [XmlIgnore]
        public TherapyModyfiedType CurrentModyfied
        {
            get => currentModyfied;
            set
            {
                currentModyfied = value;
                foreach (var child in GetChildren() ?? Enumerable.Empty<SchemaElementChanged>())
                    if (child is TherapyProgramPrimitive primitive)
                        primitive.CurrentModyfied = value;
                RaisePropertyChanged(nameof(CanEdit));
                RaisePropertyChanged(nameof(CanAdd));
                RaisePropertyChanged(nameof(CurrentModyfied));
            }
        }
    }
}
