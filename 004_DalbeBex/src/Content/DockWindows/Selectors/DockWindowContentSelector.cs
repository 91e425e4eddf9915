/*
 * Picks the view template for a view-model item by trying several sources in order and returning
 * the first hit. The order is: templates registered through AddDataTemplate (exact type, then base
 * types), a resource keyed by the item's type found from the container, a BCC_KDocumentHost for
 * IControlCommand items, and finally a view type whose full name is derived from the item's full
 * name, looked up first in the item's assembly and then in loaded assemblies whose name contains
 * "BridaZa". Only AddDataTemplate fills the dictionary; templates built during selection are
 * returned without being stored, so they are rebuilt on every call.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.Selectors
{
    /// <summary>
    ///     Selects the DataTemplate.
    /// </summary>
    public class DockWindowContentSelector : DataTemplateSelector
    {
        #region Fields

        /// <summary>
        ///     Contains the combine of viewmodel and view.
        /// </summary>
        private readonly Dictionary<DataTemplateKey, DataTemplate> dataTemplates = new Dictionary<DataTemplateKey, DataTemplate>();

        #endregion //Fields


        #region Properties

        /// <summary>
        /// Name of ViewModel in Namespace
        /// </summary>
        public string NameViewModel { get; set; } = "ViewModel";

        /// <summary>
        /// Name of View in Namespace
        /// </summary>
        public string NameView { get; set; } = "View";
        #endregion //Properties


        #region Methods

        /// <summary>
        ///     SelectTemplate
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            WPFCommonFunctions.FindVisualParent<Control>(container);

            // A null item gets no template.
            if (item is null) return null;

            // Registered templates are checked before any resource, so a registration overrides a
            // resource keyed for the same type.
            var dataTemplate = GetDataTemplate(item.GetType());
            if (dataTemplate != null) return dataTemplate;


            if (container is FrameworkElement fe)
            {
                // TryFindResource searches the element's resource chain and the application
                // resources, returning null instead of throwing when nothing matches.
                DataTemplate dt = fe.TryFindResource(new DataTemplateKey(item.GetType())) as DataTemplate;
                if (dt != null) return dt;
            }


            if(item is IControlCommand)
            {
                // The item becomes the DataContext of the new BCC_KDocumentHost, which then
                // decides what to display from it.
                FrameworkElementFactory fef = new(typeof(BCC_KDocumentHost));

                return new DataTemplate
                {
                    DataType = item.GetType(),
                    VisualTree = fef
                };
            }


            // Replace changes every occurrence, in the namespace and in the class name alike; with
            // the defaults "App.ViewModels.FooViewModel" becomes "App.Views.FooView".
            string newNamespace = item.GetType().FullName.Replace(NameViewModel, NameView);
            // Assembly.GetType returns null when no type has that full name, which lets the search
            // continue in other assemblies.
            Type type = item.GetType().Assembly.GetType(newNamespace);

            // GetInterface matches the interface by simple name; only types implementing
            // IAddChild, such as ContentControl-derived views, are instantiated.
            if (type is not null && type.GetInterface("IAddChild") != null)
            {
                FrameworkElementFactory fef = new FrameworkElementFactory(type);
                return new DataTemplate
                {
                    DataType = item.GetType(),
                    VisualTree = fef
                };
            }


            //Search in other Assemblies
            type = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.Contains("BridaZa")).SelectMany(x => x.GetTypes()).FirstOrDefault(x=>x.FullName == newNamespace);

            // Same check as above, for a type found by exact full name in one of the other
            // assemblies.
            if (type is not null && type.GetInterface("IAddChild") != null)
            {
                FrameworkElementFactory fef = new FrameworkElementFactory(type);
                return new DataTemplate
                {
                    DataType = item.GetType(),
                    VisualTree = fef
                };
            }

            // Null means no source produced a template.
            return null;
        }


        /// <summary>
        /// Add Datatemplate into DataTemplateCollection.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="view"></param>
        public void AddDataTemplate(Type data, Type view)
        {
            // The factory creates a new instance of the view type each time the template is
            // applied.
            var frame = new FrameworkElementFactory(view);

            DataTemplate dataTemplate = new DataTemplate
            {
                DataType = data,
                VisualTree = frame
            };

            //Adding the datatemplate to Dictionary
            DataTemplateKey dataTemplateKey = new DataTemplateKey(data);
            // Registering the same data type again replaces its view, so the last registration
            // wins.
            if(dataTemplates.ContainsKey(dataTemplateKey))
            {
                dataTemplates[dataTemplateKey] = dataTemplate;
            }
            else
            {
                dataTemplates.Add(dataTemplateKey, dataTemplate);
            }
        }

        /// <summary>
        /// Retrieves the Datatemplate of the key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private DataTemplate GetDataTemplate(DataTemplateKey key)
        {
            // A missing key yields null rather than an exception.
            if (dataTemplates.ContainsKey(key))
            {
                return dataTemplates[key];
            }
            return null;
        }

        /// <summary>
        /// Retrieves the Datatemplate of the type or of one of its base types
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataTemplate GetDataTemplate(Type type)
        {
            // An exact match on the item's own type is tried first.
            DataTemplateKey key = new DataTemplateKey(type);
            DataTemplate ret = GetDataTemplate(key);

            if (ret == null)
            {
                // The fallback walks the BaseType chain of the type against each registered
                // template and returns the first match in enumeration order, which need not be the
                // nearest base; interfaces are not on that chain, so templates registered for an
                // interface never match here.
                foreach (var dataTemplate in dataTemplates.Values)
                {
                    Type t = type;
                    while (t != null)
                    {
                        // DataType is typed as object, hence the cast before comparing.
                        if (t == (Type)dataTemplate.DataType)
                        {
                            return dataTemplate;
                        }
                        t = t.BaseType;
                    }
                }
            }
            return ret;
        }


        #endregion //Methods

    }
}
