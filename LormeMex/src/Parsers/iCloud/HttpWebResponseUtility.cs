/*
 * Builds an HTTP or HTTPS request from a host and path, sends it as a GET or a form-encoded POST,
 * and returns the HttpWebResponse. Both methods choose the scheme from the ssl flag, add each
 * caller header, attach a fresh cookie container when cookies are given, and then call
 * GetResponse. The POST method also installs a process-wide certificate callback for SSL and
 * writes the body before asking for the response. The caller owns the returned response and must
 * dispose it.
 */
using System;

using System.Collections.Generic;

using System.IO;

using System.Net;

using System.Net.Security;

using System.Security.Cryptography.X509Certificates;

namespace LormeMex.Parsers.iCloud
{
    // LormeMex.Parsers.iCloud.HttpWebResponseUtility
    public class HttpWebResponseUtility
    {
        /// <summary>
        /// Accepts a server certificate only when the handshake reported no policy errors, so any
        /// name mismatch or chain problem makes it return false.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            bool result = errors == SslPolicyErrors.None;
            return result;
        }

        // Methods
        public static HttpWebResponse CreateGetHttpResponse(string host, string path, List<HeaderEntity> headers, bool ssl, CookieCollection cookies)
        {
            string str1;
            HttpWebResponse response1;
            if (!ssl)
            {
                str1 = "http://";
            }
            else
            {
                str1 = "https://";
            }
            string text1 = str1;
            // Host and path are joined with no separator, so the path must start with its own
            // slash or it runs into the host name.
            HttpWebRequest request1 = WebRequest.Create(String.Format("{0}{1}{2}", text1, host, path)) as HttpWebRequest;
            request1.Method = "GET";
            if ((headers != null) && (headers.Count > 0))
            {
                List<HeaderEntity>.Enumerator enumerator1 = headers.GetEnumerator();

                try
                {
                    while (enumerator1.MoveNext())
                    {
                        HeaderEntity entity1 = enumerator1.Current;
                        request1.Headers.Add(entity1.Header, entity1.Value);
                    }
                }
                finally
                {
                    enumerator1.Dispose();
                }
            }
            // A new container is made for each call, so cookies carry over between requests only
            // if the caller passes them again.
            if (cookies != null)
            {
                request1.CookieContainer = new CookieContainer();
                request1.CookieContainer.Add(cookies);
            }
            // GetResponse throws WebException for error status codes instead of returning a
            // response.
            response1 = request1.GetResponse() as HttpWebResponse;
            return response1;
        }

        public static HttpWebResponse CreatePostHttpResponse(byte[] body, string host, string path, List<HeaderEntity> headers, bool ssl, CookieCollection cookies)
        {
            string str1;
            if (!ssl)
            {
                str1 = "http://";
            }
            else
            {
                str1 = "https://";
            }
            string text1 = str1;
            string text2 = String.Format("{0}{1}{2}", text1, host, path);
            HttpWebRequest request1 = null;
            if (ssl)
            {
                // This assignment replaces the callback for every later request in the process,
                // not only this one.
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                request1 = WebRequest.Create(text2) as HttpWebRequest;
                request1.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                request1 = WebRequest.Create(text2) as HttpWebRequest;
            }
            request1.Method = "POST";
            if ((headers != null) && (headers.Count > 0))
            {
                List<HeaderEntity>.Enumerator enumerator1 = headers.GetEnumerator();

                try
                {
                    while (enumerator1.MoveNext())
                    {
                        HeaderEntity entity1 = enumerator1.Current;
                        request1.Headers.Add(entity1.Header, entity1.Value);
                    }
                }
                finally
                {
                    enumerator1.Dispose();
                }
            }
            // The form content type is set even when no body is written.
            request1.ContentType = "application/x-www-form-urlencoded";
            if (cookies != null)
            {
                request1.CookieContainer = new CookieContainer();
                request1.CookieContainer.Add(cookies);
            }
            if ((body != null) && (body.Length > 0))
            {
                // The request stream is disposed before GetResponse, so the body is complete when
                // the response is requested.
                Stream wrapped1 = request1.GetRequestStream();
                try
                {
                    wrapped1.Write(body, 0, body.Length);
                }
                finally
                {
                    if (wrapped1 != null)
                        ((IDisposable)wrapped1).Dispose();
                }
            }
            return request1.GetResponse() as HttpWebResponse;

        }

    }

}
