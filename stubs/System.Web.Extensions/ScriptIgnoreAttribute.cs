// Stand-in for System.Web.Script.Serialization.ScriptIgnoreAttribute (System.Web.Extensions, .NET Framework only):
// marks a field or property that JavaScriptSerializer leaves out.
using System;

namespace System.Web.Script.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ScriptIgnoreAttribute : Attribute
    {
    }
}
