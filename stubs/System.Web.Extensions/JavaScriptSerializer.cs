// Stand-in for System.Web.Script.Serialization.JavaScriptSerializer (System.Web.Extensions, .NET Framework only):
// only the members the program calls, handing on to Newtonsoft.Json. Like the original, it writes public fields
// and properties and leaves out those marked [ScriptIgnore].
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace System.Web.Script.Serialization
{
    public class JavaScriptSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new ScriptIgnoreResolver()
        };

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public T Deserialize<T>(string input)
        {
            return JsonConvert.DeserializeObject<T>(input, Settings);
        }

        private class ScriptIgnoreResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member.IsDefined(typeof(ScriptIgnoreAttribute), true))
                    property.Ignored = true;
                return property;
            }
        }
    }
}
