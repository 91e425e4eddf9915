/*
 * Builds a request to send to the database as a record holding a command, a request type, an
 * optional answer handler and three collections: a queue of path segments, named arguments, and
 * data objects keyed by type name. Arguments and data are stored as JSON strings under shared
 * serializer settings and deserialized again when read back. The Add methods return the same
 * instance, so calls can be chained. Callers read the collections through read-only views that
 * wrap the live private ones.
 */
using BridaZa.Database;
using BridaZa.Database.Answers;
using BridaZa.Stuff.Providers.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BridaZa.Database.Requests
{
    public record RequestQuery : IRequestQuery
    {
        /// <summary>
        /// Type names are embedded in the JSON, so reading a value back restores its runtime type
        /// rather than only the declared one.
        /// </summary>
        internal static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings()
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.All,
            NullValueHandling = NullValueHandling.Ignore,
        };

        /// <summary>
        /// A new value is assigned on each construction. A record copy made with a with-expression
        /// keeps the same value and shares the same underlying collections.
        /// </summary>
        private Guid guid;
        private readonly IList<string> readOnlyPaths;
        private readonly IReadOnlyDictionary<string, string> readOnlyArgs;
        private readonly IReadOnlyDictionary<string, string> readOnlyData;
        private readonly string command;
        private RequestAnswerHandler requestAnswerHandler;
        private readonly RequestQueryType requestType;

        public Guid Guid
        {
            get 
            { 
                return this.guid; 
            }
            private set 
            { 
                this.guid = value; 
            }
        }
        
        /// <summary>
        /// This is a ReadOnlyCollection over the live list, so AddPath changes show up here, but
        /// mutating calls made through this IList throw NotSupportedException.
        /// </summary>
        public IList<string> Paths => this.readOnlyPaths;
        
        public IReadOnlyDictionary<string, string> Args => this.readOnlyArgs;
        
        public IReadOnlyDictionary<string, string> Data => this.readOnlyData;
        
        public string Command => this.command;
        
        public RequestAnswerHandler RequestAnswerHandler
        {
            get 
            { 
                return this.requestAnswerHandler; 
            }
            init 
            { 
                this.requestAnswerHandler = value; 
            }
        }
        
        public RequestQueryType RequestType => this.requestType;
        
        public int CountArgument => this.Args?.Count ?? 0;

        public RequestQuery(RequestQueryType rqt, RequestAnswerHandler? answerHandler = null)
        {
            this.RequestAnswerHandler = answerHandler;
            this.Guid = Guid.NewGuid();
            // Field initializers run before the constructor body, so paths, args and data already
            // exist when they are wrapped here.
            this.readOnlyPaths = this.paths.AsReadOnly();
            this.readOnlyArgs = new ReadOnlyDictionary<string, string>(this.args);
            this.readOnlyData = new ReadOnlyDictionary<string, string>(this.data);
            this.requestType = rqt;
        }

        public RequestQuery(RequestQueryType rqt, string command, RequestAnswerHandler? answerHandler = null)
            : this(rqt, answerHandler)
        {
            this.command = command;
        }

        #region Path

        private List<string> paths = new List<string>();

        public IRequestQuery AddPath(params string[] paths)
        {
            this.paths.AddRange(paths);
            return this;
        }

        #endregion

        #region Arguments

        private Dictionary<string, string> args = new Dictionary<string, string>();

        /// <summary>
        /// The value is stored as JSON, and an existing key is overwritten. For example,
        /// AddArgument("n", 5) stores "5", and GetArgument&lt;int&gt;("n") returns 5.
        /// </summary>
        public IRequestQuery AddArgument(string key, object value)
        {
            string newValue = JsonConvert.SerializeObject(value, JsonSerializerSettings);
            if (this.args.ContainsKey(key))
            {
                this.args[key] = newValue;
            }
            else
            {
                this.args.Add(key, newValue);
            }

            return this;
        }

        public T GetArgument<T>(string key)
        {
            // When the key is missing this returns default(T), for example 0 for int or null for a
            // class.
            return this.GetArgument<T>(key, default);
        }

        public T GetArgument<T>(string key, T defaultValue)
        {
            if (this.args.ContainsKey(key))
            {
                return JsonConvert.DeserializeObject<T>(this.args[key], JsonSerializerSettings);
            }

            return defaultValue;
        }

        public bool HasArgument(string key)
        {
            return this.args.ContainsKey(key);
        }

        #endregion

        #region Data

        private Dictionary<string, string> data = new Dictionary<string, string>();

        public IRequestQuery AddData<T>(T data) where T : class
        {
            if (data == null) throw new Exception("Parametr data w AddData nie może być null.");
            // The key is the runtime type name, not T. Types that share a simple name share one
            // slot, and the later call replaces the earlier one.
            string key = data.GetType().Name;
            string newValue = JsonConvert.SerializeObject(data, JsonSerializerSettings);
            if (this.Data.ContainsKey(key))
            {
                this.data[key] = newValue;
            }
            else
            {
                this.data.Add(key, newValue);
            }
            return this;
        }

        public T GetData<T>() where T : class
        {
            // GetData looks up the key by the name of T. It therefore finds what AddData stored
            // only when T has the same simple name as the stored object's runtime type, and
            // otherwise it returns null.
            string key = typeof(T).Name;
            if (this.data.ContainsKey(key))
            {
                return JsonConvert.DeserializeObject<T>(this.data[key], JsonSerializerSettings);
            }

            return null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Paths are consumed from the front. With paths [a, b], this returns a and leaves [b].
        /// When the list is empty it returns null.
        /// </summary>
        public string GetAndRemoveFirstElementPath()
        {
            if (this.paths.Count > 0)
            {
                string resultPath = this.paths[0];

                this.paths.RemoveAt(0);

                return resultPath;
            }

            return null;
        }

        public async Task<IRequestAnswer> Execute()
        {
            await Task.Run(() => {
            });

            return null;
        }
        #endregion
    }
}
