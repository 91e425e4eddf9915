/*
 * Holds an HTTP status code and a JSON body, and deserializes the body on demand. It initializes
 * transfer objects and returns the type's default on any exception.
 */
using DalbeBex.Diagnostic;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Stuff.Providers.Database;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Net;

namespace BridaZa.Database.Requests
{
    public sealed record RequestAnswer : IRequestAnswer
    {
        public T GetAnswerObject<T>()
        {
            try
            {
                // A null or empty body throws here, and the catch turns that into a logged error
                // and a default result.
                if (this.PlainAnswerInJSON != "null" &&
                    this.PlainAnswerInJSON[0] != '{' &&
                    this.PlainAnswerInJSON[0] != '[')
                {
                    this.ToString();
                }

                T responseObject = JsonConvert.DeserializeObject<T>(this.PlainAnswerInJSON, RequestQuery.JsonSerializerSettings);

                // Deserialized transfer objects get their internal Initialize call before the
                // caller sees them.
                if (responseObject is ITransferData transfer)
                {
                    transfer.Initialize();
                }

                return responseObject;
            }
            catch (Exception e)
            {
                LogFile.Report(TraceEventType.Error, e);
                return default;
            }
        }

        public HttpStatusCode Code { get; init; }
        /// <summary>
        /// The enum name of the status, e.g. HttpStatusCode.NotFound gives "NotFound".
        /// </summary>
        public string Message => this.Code.ToString();
        public string PlainAnswerInJSON { get; init; }

        internal RequestAnswer(HttpStatusCode code, string json)
        {
            this.PlainAnswerInJSON = json;
            this.Code = code;
        }
    }
}
