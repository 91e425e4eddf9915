/*
 * Exposes the test-domain switch, stored as the ws_usetestdomain attribute and false when that
 * attribute is absent.
 */
using BridaZa.Stuff.Services.Configs;
using System.Configuration;

namespace BridaZa.Properties.Config.Elements
{
    public class WebserviceConfigElement : ConfigurationElement, IWebserviceConfigElement
    {
        [ConfigurationProperty("ws_usetestdomain", DefaultValue = false, IsRequired = false)]
        public bool WSUseTestDomain 
        { 
            get => (bool)base["ws_usetestdomain"];
            // Writes only when the value differs, so assigning the current value leaves the
            // element untouched.
            set
            {
                if( WSUseTestDomain != value )
                    base["ws_usetestdomain"] = value;
            }
        }
    }
}
