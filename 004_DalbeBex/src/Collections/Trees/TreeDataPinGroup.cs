/*
 * Tree data item that can be flagged as pinned or as a group and can carry a DrawingBrush image;
 * each setter returns early on an unchanged value and otherwise notifies through SetProperty.
 */
using DalbeBex.Common.Interfaces;
using Prism.Mvvm;
using System.Windows.Media;

namespace DalbeBex.Collections.Trees
{
    public class TreeDataPinGroup : TreeDataBase, ITreeDataPinElement
    {
        private bool _isPin;
        private bool _isGroup;
        private DrawingBrush _image;

        public bool IsPin
        {
            get => _isPin;
            set
            {
                if (_isPin == value) { return; }
                SetProperty(ref _isPin, value);
            }
        }

        public bool IsGroup
        {
            get => _isGroup;
            set
            {
                if (_isGroup == value) { return; }
                SetProperty(ref _isGroup, value);
            }
        }

        public DrawingBrush Image
        {
            get => _image;
            set
            {
                if (Equals(_image, value)) { return; }
                SetProperty(ref _image, value);
            }
        }

        /// <summary>
        /// Constructors chain down to the title-only base constructor, so title, then description,
        /// then parent are assigned.
        /// </summary>
        public TreeDataPinGroup(ITreeDataBase parent, string title, string description = null) : base(parent, title, description)
        {
        }

        public TreeDataPinGroup(string title, string description) : base(title, description)
        {
        }

        public TreeDataPinGroup(string title) : base(title)
        {
        }

        /// <summary>
        /// Passes a null title; PrepareId then hashes just "&amp;", since null strings concatenate
        /// as empty.
        /// </summary>
        public TreeDataPinGroup() : this(null)
        {
        }
    }
}
