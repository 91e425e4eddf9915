/*
 * Four ConfigurationSection subclasses, nested in a static holder, each wrap a single child
 * element declared by a ConfigurationProperty attribute whose name comes from ElementNames. Each
 * property reads and writes through the base indexer with that same constant. The attribute name
 * and the indexer key must therefore stay identical, or the indexer will not find the element the
 * attribute declared. The getter casts the stored object to the element type of that section.
 */
using System.Configuration;
using BridaZa.Properties.Config.Elements;

namespace BridaZa.Properties
{
    /// <summary>
    /// The sections of the machine configuration file, each holding one element.
    /// </summary>
    public static class BridaZaConfiguration
    {
        public class ConnectionSection : ConfigurationSection
        {
            [ConfigurationProperty(ElementNames.CONNECTION_ELEMENT)]
            public ConnectionConfigElement ConnectionConfigElement
            {
                // The cast matches the type that System.Configuration gives this property from its
                // declared type. A changed property type must keep both in step.
                get => (ConnectionConfigElement)base[ElementNames.CONNECTION_ELEMENT];
                // Assigning replaces the element object held by the section. The change reaches
                // the file only when the owning configuration is saved.
                set => base[ElementNames.CONNECTION_ELEMENT] = value;
            }
        }

        public class ProtectedSection : ConfigurationSection
        {
            [ConfigurationProperty(ElementNames.PROTECTED_ELEMENT)]
            public ProtectedConfigElement ProtectedConfigElement
            {
                get => (ProtectedConfigElement)base[ElementNames.PROTECTED_ELEMENT];
                set => base[ElementNames.PROTECTED_ELEMENT] = value;
            }
        }

        public class InstallationSection : ConfigurationSection
        {
            [ConfigurationProperty(ElementNames.INSTALLATION_ELEMENT)]
            public InstallationConfigElement InstallationConfigElement
            {
                // Reads under INSTALLATION_ELEMENT, the same key the attribute above declares.
                get => (InstallationConfigElement)base[ElementNames.INSTALLATION_ELEMENT];
                set => base[ElementNames.INSTALLATION_ELEMENT] = value;
            }
        }

        public class WebserviceSection : ConfigurationSection
        {
            [ConfigurationProperty(ElementNames.WEBSERVICE_ELEMENT)]
            public WebserviceConfigElement WebserviceConfigElement
            {
                // Reads under WEBSERVICE_ELEMENT, the same key the attribute above declares.
                get => (WebserviceConfigElement)base[ElementNames.WEBSERVICE_ELEMENT];
                set => base[ElementNames.WEBSERVICE_ELEMENT] = value;
            }
        }
    }
}
