/*
 * Builds the page wrapper placed in each page, pairing a content control with an optional footer,
 * and works out how much height the footer leaves for content. Changing the page properties or the
 * footer creator marks the footer height as needing to be measured again.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents.Primitive;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents.KDocumentMan
{
    public class KWrapperCreator
    {
        private Func<FrameworkElement> _footerCreator;
        private KPageProperties _pageProperties;
        /// <summary>
        /// Setting this or FooterCreator resets _footerHeight to NaN.
        /// </summary>
        public KPageProperties PageProperties
        {
            get => _pageProperties;
            set
            {
                _pageProperties = value;
                _footerHeight = double.NaN;
            }
        }
        public Func<FrameworkElement> FooterCreator
        {
            get => _footerCreator;
            set
            {
                _footerCreator = value;
                _footerHeight = double.NaN;
            }
        }
        public string BottomMessage { get; set; }
        public string DocumentFullId { get; set; }
        private double _footerHeight = double.NaN;

        public KWrapperCreator(KPageProperties pageProperties, Func<FrameworkElement> footerCreator = null)
        {
            _pageProperties = pageProperties;
            _footerCreator = footerCreator;
        }

        public double GetContentMaxHeight()
        {
            // E.g. a wrapper height of 1000 with a 60-high footer leaves 940 for sections.
            return PageProperties.WrapperHeight - GetFooterHeight();
        }

        public Grid GetFooter()
        {
            // The creator runs on every call and its element is wrapped in a new Grid; the result
            // is null when there is no creator or it returns null.
            if (FooterCreator != null)
            {
                var elFooter = FooterCreator();
                if (elFooter != null)
                {
                    return new Grid { Children = { elFooter } };
                }
            }
            return null;
        }

        public double GetFooterHeight()
        {
            // The footer is measured at wrapper width and half the page height, and the larger of
            // actual and desired height is used; without a footer the height is 0.
            if (double.IsNaN(_footerHeight) && FooterCreator != null)
            {
                var divFooter = GetFooter();
                if (divFooter != null)
                {
                    divFooter.Measure(new Size(PageProperties.WrapperWidth, PageProperties.Size.Height / 2));
                    return Math.Max(divFooter.ActualHeight, divFooter.DesiredSize.Height);
                }
            }

            return 0;
        }

        public KPageWrapper CreateWrapper()
        {
            var contentControl = new KDokumentContentControl
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            var footer = GetFooter();
            return new KPageWrapper
            {
                PageContent = contentControl,
                PageFooter = footer,
                BottomMessage = BottomMessage,
                DocumentFullId = DocumentFullId,
                VerticalAlignment = VerticalAlignment.Stretch,
                Width = PageProperties.WrapperWidth
            };
        }

        public KDokumentContentControl GetContent(FrameworkElement wrapper)
        {
            // The wrapper must be a KPageWrapper made by CreateWrapper.
            var contentControl = ((KPageWrapper)wrapper).PageContent;
            Debug.Assert(contentControl is KDokumentContentControl);
            return (KDokumentContentControl)contentControl;
        }

        /// <summary>
        /// Both values are stored as strings, e.g. page 2 of 5 becomes "2" and "5".
        /// </summary>
        public void SetPageNumber(FrameworkElement wrapper, int pageNumber, int pagesCount)
        {
            ((KPageWrapper)wrapper).PageNumber = pageNumber.ToString();
            ((KPageWrapper)wrapper).PagesCount = pagesCount.ToString();
        }
    }
}
