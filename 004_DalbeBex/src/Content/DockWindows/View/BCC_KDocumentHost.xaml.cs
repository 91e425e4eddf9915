/*
 * Hosts a view inside kDocumentHostContentControl and chooses what it shows from the control's
 * DataContext, applying every change later at Render priority. An IContent wrapping a KDocument
 * shows the document's view control together with its style resources. Any other IContent shows
 * its inner content, and every other value is shown as it is. Two private dependency properties,
 * bound to the IContent's CurrentStyleType and Content, listen for changes: a new style type is
 * passed on to the KDocument, and new content redraws the host. When the DataContext is cleared
 * after being null, a please-wait page or a message box, the last content shown before that is
 * restored.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Pages;
using DalbeBex.Content.Documents;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace DalbeBex.Content.DockWindows.View
{
    /// <summary>
    ///     Interaktionslogik für BCC_KDocumentHost.xaml
    /// </summary>
    public partial class BCC_KDocumentHost : UserControl
    {
        /// <summary>
        /// Holds what the control displayed, such as a KDocument view or an inner content, not the
        /// DataContext itself, so a restore shows it directly through UpdateView.
        /// </summary>
        object oldElement;

        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        public BCC_KDocumentHost()
        {
            InitializeComponent();

            DataContextChanged += BCC_KDocumentHost_DataContextChanged;
        }

        /// <summary>
        /// Handle of DocumentHost has changed.
        /// The element has also been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BCC_KDocumentHost_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Overlay view-models are never recorded, so clearing the DataContext after an overlay
            // brings back the content that was shown beneath it.
            if(!(kDocumentHostContentControl.Content is PagePleaseWaitMV) && !(kDocumentHostContentControl.Content is MessageBoxVM))
            {
                oldElement = kDocumentHostContentControl.Content;
            }

            // For example, going from a please-wait page to null restores the recorded content
            // instead of showing nothing.
            if ((e.OldValue == null || e.OldValue is PagePleaseWaitMV || e.OldValue is MessageBoxVM) && e.NewValue == null)
            {
                // The lambda reads oldElement when it runs, not when it is queued.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                    new System.Action(() => { UpdateView(oldElement); }));
                return;
            }

            // Updates queued at the same priority run in order, so after several quick changes the
            // last DataContext is the one that stays displayed.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                new System.Action(() => { UpdateView(e.NewValue); }));
        }

        /// <summary>
        /// Update view of current element, defined in DocumentHost.
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateView(object obj)
        {
            // The IContent path sets both listeners itself, the style listener through
            // UpdateViewForIContent.
            var iContent = obj as IContent;
            if (iContent != null)
            {
                UpdateViewForIContent(iContent);
                AddRemoveListenerForChangingContent(iContent);

                return;
            }

            // A value that is not an IContent clears both listeners, because the calls below only
            // bind for an IContent.
            kDocumentHostContentControl.Content = obj;
            AddRemoveListenerForChangingCurrentStyleType(obj);
            AddRemoveListenerForChangingContent(obj);
        }

        /// <summary>
        /// Some elements are wrapped in IContent, and only their content is displayed in the DocumentHost.
        /// </summary>
        /// <param name="iContent"></param>
        private void UpdateViewForIContent(IContent iContent)
        {
            if (iContent.Content is KDocument kDocument)
            {
                FrameworkElement fe = kDocument.GetViewControl();

                // Comparing with the view already shown makes a repeated call for the same
                // KDocument do nothing, so its style type and resources are not applied again.
                if (kDocumentHostContentControl.Content != fe)
                {
                    fe.RemoveStyleInChildren();

                    // The style type is copied before the resources are fetched, because
                    // GetResource is passed the document's updated CurrentStyleType.
                    kDocument.CurrentStyleType = iContent.CurrentStyleType;
                    kDocumentHostContentControl.Resources = kDocument.StyleDefinition.GetResource(kDocument.CurrentStyleType);

                    kDocumentHostContentControl.Content = fe;
                    AddRemoveListenerForChangingCurrentStyleType(iContent);
                }

                return;
            }

            // The style listener is cleared here, since this content is not a KDocument.
            kDocumentHostContentControl.Content = iContent.Content;
            AddRemoveListenerForChangingCurrentStyleType(iContent);
        }

        #endregion //Constructor


        #region Dependency Properties

        /// <summary>
        /// CurrentStyleType of IContent has been changed and is forwarded to KDocument
        /// </summary>
        static readonly DependencyProperty ContentCurrentStyleTypeListenerProperty =
            DependencyProperty.Register(
                "ContentCurrentStyleTypeListener",
                typeof(StyleResourcesType),
                typeof(BCC_KDocumentHost),
                new PropertyMetadata(StyleResourcesType.Preview, ContentCurrentStyleTypeListenerChanged)
                );

        /// <summary>
        /// Clearing the binding resets the value to Preview and raises this callback, but the
        /// binding lookup then returns null, so nothing is forwarded.
        /// </summary>
        private static void ContentCurrentStyleTypeListenerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newObject = e.NewValue;
            if (!(newObject is StyleResourcesType)) return;

            var strType = (StyleResourcesType)newObject;
            // The static callback reaches the IContent only through the binding's Source.
            var value = BindingOperations.GetBinding(d, ContentCurrentStyleTypeListenerProperty)?.Source;
            if (value is IContent iContent)
            {
                if (iContent.Content is KDocument kDocument)
                {
                    if (kDocument.CurrentStyleType != strType)
                    {
                        kDocument.CurrentStyleType = strType;
                    }
                }
            }
        }

        /// <summary>
        /// Setting a new binding replaces the previous one, so the listener follows only the latest
        /// IContent.
        /// </summary>
        private void AddRemoveListenerForChangingCurrentStyleType(object obj)
        {
            if (obj is IContent iContent)
            {
                if (iContent.Content is KDocument)
                {
                    BindingOperations.SetBinding(this, ContentCurrentStyleTypeListenerProperty, 
                        new Binding(nameof(iContent.CurrentStyleType)) { Source = iContent });
                    return;
                }
            }
            ClearValue(ContentCurrentStyleTypeListenerProperty);
        }

        /// <summary>
        /// ContentListener of IContent is changed
        /// </summary>
        static readonly DependencyProperty ContentOfIContentListenerProperty =
            DependencyProperty.Register(
                "ContentOfIContentListener",
                typeof(object),
                typeof(BCC_KDocumentHost),
                new PropertyMetadata(null, ContentOfIContentListenerChanged));

        /// <summary>
        /// Redraws the host whenever the bound IContent's Content property changes.
        /// </summary>
        private static void ContentOfIContentListenerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (BCC_KDocumentHost)d;

            // After ClearValue there is no binding expression, and the null source is ignored.
            var value = host.GetBindingExpression(ContentOfIContentListenerProperty)?.ResolvedSource;
            if (value is IContent iContent)
            {
                host.UpdateViewForIContent(iContent);
            }
        }

        private void AddRemoveListenerForChangingContent(object obj)
        {
            if (obj is IContent iContent)
            {
                BindingOperations.SetBinding(this, ContentOfIContentListenerProperty, new Binding(nameof(iContent.Content)) { Source = iContent });
                return;
            }
            ClearValue(ContentOfIContentListenerProperty);
        }

        #endregion //Dependency Properties

        /// <summary>
        /// Null clears both listeners, so an unloaded host stops reacting to IContent changes until
        /// UpdateView binds them again on a later DataContext change.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            AddRemoveListenerForChangingCurrentStyleType(null);
            AddRemoveListenerForChangingContent(null);
        }
    }
}
