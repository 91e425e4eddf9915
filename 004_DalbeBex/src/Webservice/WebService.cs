/*
 * Sends HTTP requests for derived web service classes and returns either the final response or its
 * body as text. Redirects are followed by hand up to a fixed limit. All requests from one instance
 * share a single cookie container. A WebException on an https address can be retried over plain
 * http when the caller allows it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice.Exceptions;

namespace DalbeBex.Webservice
{
    public abstract class WebService
    {
        /// <summary>
        /// Shared by every request from this instance, so cookies set by one response, including a
        /// redirect response, are sent with the next request.
        /// </summary>
        private readonly CookieContainer cookieContainer = new CookieContainer();

        private readonly int maxRedirectCount = 4;

        /// <summary>
        /// Given for a customer name that the order leaves empty.
        /// </summary>
        public const string NO_DATA = "Uzupełnij";

        protected readonly ILogFile logFile;

        protected WebService(ILogFile logFile)
        {
            this.logFile = logFile;
        }

        protected string StringSend(Uri uri, string method, string contentType, byte[] postData, bool onlySecure)
        {
            // Reads the whole body of the final response. Disposing the reader also closes its
            // underlying stream.
            using (var reader = new StreamReader(WebResponseSend(uri, method, contentType, postData, onlySecure).GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        protected HttpWebResponse WebResponseSend(Uri uri, string method, string contentType, byte[] postData, bool onlySecurity)
        {
            HttpWebRequest request;
            HttpWebResponse response = null;

            var protocolRedirectUri = uri;
            // The loop checks count-- > 0 after each pass, so with 4 the body runs at most five
            // times before the redirect-limit error below.
            var count = maxRedirectCount;
            do
            {
                try
                {
                    request = null;
                    response = null;

                    request = (HttpWebRequest) WebRequest.Create(protocolRedirectUri);
                    request.CookieContainer = cookieContainer;
                    // Redirects are followed by the switch below rather than by the framework, so
                    // each hop counts toward the limit and gets the same fallback handling.
                    request.AllowAutoRedirect = false;
                    request.Method = method;
                    request.ContentType = contentType;

                    if (postData != null)
                    {
                        request.ContentLength = postData.Length;
                        using (var dataStream = request.GetRequestStream())
                        {
                            dataStream.Write(postData, 0, postData.Length);
                        }
                    }

                    // Timeout is in milliseconds, so each attempt waits up to ten seconds.
                    request.Timeout = 10000;

                    response = (HttpWebResponse)request.GetResponse();
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            return response;

                        case HttpStatusCode.Moved:
                        case HttpStatusCode.Redirect:
                        case HttpStatusCode.RedirectMethod:
                        case HttpStatusCode.TemporaryRedirect:
                            var location = response.Headers["Location"];
                            if (location == null)
                            {
                                // A redirect status without a Location header is returned to the
                                // caller unchanged.
                                return response;
                            }
                            if (location.IndexOf("://", StringComparison.Ordinal) == -1)
                            {
                                protocolRedirectUri = new Uri(uri, location);
                            }
                            else
                            {
                                protocolRedirectUri = new Uri(location);
                            }
                            response.Close();
                            break;

                        default:
                            LogFile.Report(TraceEventType.Error, 0, 
                                $"WebService.WebResponseSend(): Nierozpoznany webResponse.StatusCode: {response.StatusCode}");
                            throw new WebException($"Błąd połączenia z serwisem Solveno (nierozpoznany StatusCode: {response.StatusCode})");
                    }
                }
                catch (WebException)
                {
                    // Also catches the WebException thrown by the default branch. When fallback is
                    // allowed, an https address is rewritten to http and retried within the same
                    // count; otherwise the exception propagates.
                    if (!onlySecurity && protocolRedirectUri.AbsoluteUri.StartsWith("https://"))
                    {
                        protocolRedirectUri = new Uri(protocolRedirectUri.AbsoluteUri.Replace("https://", "http://"));
                    }
                    else
                    {
                        throw;
                    }
                }
            } while (count-- > 0);

            LogFile.Report(TraceEventType.Error, 0, 
                "WebService.WebResponseSend(): Nie udało się nawiązać połączenia z serwisem Solveno(przekroczono redirect count)");
            throw new WebException("Nie udało się nawiązać połączenia z serwisem Solveno (przekroczono redirect count)");
        }
    }
}
