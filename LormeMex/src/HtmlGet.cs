/*
 * Sends simple HTTP requests with a fixed User-Agent string. GetHTML downloads a page and decodes
 * it with an encoding the caller names. SendRequest and SendRequestIs POST a form-encoded body:
 * the first returns the response text, the second returns only a success flag. Both POST methods
 * set the User-Agent through SetHeaderValue, which writes into the header collection's hidden
 * store by reflection.
 */
using System;
using System.Net;
using System.IO;
using System.Reflection;
using System.Collections.Specialized;
using System.Text;

namespace LormeMex
{
    public class HtmlGet
    {
        /// <summary>
        /// Sends the current user's default credentials. The encoding name is passed to
        /// Encoding.GetEncoding only after the download has finished, so an unknown name throws at
        /// that point.
        /// </summary>
        public static string GetHTML(string url, string encoding)
        {
            WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;
            wc.Headers.Set("User-Agent", "Microsoft Internet Explorer");
            byte[] data = wc.DownloadData(url);
            String page = Encoding.GetEncoding(encoding).GetString(data);
            return page;
        }
        /// <summary>
        /// Encodes param as UTF-8 and sets ContentLength to that byte count. Any status other than
        /// OK returns an empty string, and exceptions from the request are not caught, so they
        /// reach the caller.
        /// </summary>
        public static string SendRequest(string param, string url)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] bytes = encoding.GetBytes(param);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bytes.Length;
            SetHeaderValue(request.Headers, "User-Agent", "Microsoft Internet Explorer");
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            if (response.StatusCode.ToString() != "OK")
            {
                response.Close();
                return "";
            }
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string responseText = reader.ReadToEnd();
            response.Close();
            return responseText;
        }

        /// <summary>
        /// Does the same POST as SendRequest, but the body is ASCII-encoded, so characters outside
        /// ASCII are replaced. Every exception becomes false, and true means only that the status
        /// was OK, since the body is never read.
        /// </summary>
        public static bool SendRequestIs(string param, string url)
        {
            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                Byte[] bytes = encoding.GetBytes(param);
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = bytes.Length;
                SetHeaderValue(request.Headers, "User-Agent", "Microsoft Internet Explorer");
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                if (response.StatusCode.ToString() != "OK")
                {
                    response.Close();
                    return false;
                }
                response.Close();
                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// User-Agent is a restricted header that a request's WebHeaderCollection refuses through
        /// its public setters. This method therefore reads the non-public InnerCollection property
        /// and assigns into its NameValueCollection directly. If that property is not found,
        /// nothing is set and no error is raised.
        /// </summary>
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection", BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null)
            {
                var collection = property.GetValue(header, null) as NameValueCollection;
                collection[name] = value;
            }
        }
    }
}
