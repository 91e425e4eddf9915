/*
 * A request carries a Guid, a type, a list of path segments, keyed arguments and typed data. The
 * add methods return an IRequestQuery, so calls can be chained, and typed getters read the values
 * back, with or without a default.
 */
using System;
using System.Collections.Generic;

namespace BridaZa.Database.Requests
{
    public interface IRequestQuery
    {
        Guid Guid { get; }
        IList<string> Paths { get; }
        int CountArgument { get; }
        IRequestQuery AddData<T>(T value)
            where T : class;
        IRequestQuery AddPath(params string[] paths);
        IRequestQuery AddArgument(string key, object value);
        T GetArgument<T>(string key);
        T GetArgument<T>(string key, T defaultValue);
        T GetData<T>()
            where T : class;
        bool HasArgument(string key);
        string GetAndRemoveFirstElementPath();
        RequestQueryType RequestType { get; }
    }
}
