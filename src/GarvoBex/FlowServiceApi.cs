/*
 * Sends survey results to a remote HTTP service as URL-encoded form posts and logs the response
 * body. Each call is synchronous: it writes the body, then blocks on GetResponse and reads the
 * reply to the end on the calling thread. PostFlow catches any exception and logs it. PostNps lets
 * failures propagate to its caller.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using System.Text;

namespace GarvoBex
{
    internal static class FlowServiceApi
    {
        public static void PostFlow(int appId, int userId, int categoryId, int challenge, int skill)
        {
            try
            {
                var r = (HttpWebRequest)WebRequest.Create("http://api.survey-service.example/api.php/flow");

                string text = "app_id=" + appId.ToString();
                text += "&user_id=" + userId.ToString();
                text += "&category_id=" + categoryId.ToString();
                text += "&challenge=" + challenge.ToString();
                text += "&skill=" + skill.ToString();
                // Only numbers go into the flow body, so ASCII covers every character in it.
                byte[] bytes = Encoding.ASCII.GetBytes(text);

                r.Method = "POST";
                r.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must match the byte count and be set before GetRequestStream is
                // called.
                r.ContentLength = bytes.Length;

                using (Stream requestStream = r.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }

                // Disposing the response and the reader releases the connection once the body has
                // been read.
                using (var response = (HttpWebResponse)r.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var responseString = reader.ReadToEnd();
                    Debug.Log(responseString);
                }

            }
            catch(Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        public static void PostNps(int appId, int userId, int categoryId, int score, string answer)
        {
            var r = (HttpWebRequest)WebRequest.Create("http://api.survey-service.example/api.php/nps");

            string text = "app_id=" + appId.ToString();
            text += "&user_id=" + userId.ToString();
            text += "&category_id=" + categoryId.ToString();
            text += "&score=" + score.ToString();
            // The free-text answer is percent-escaped so that characters like & or = cannot split
            // fields. For example, "a&b" is sent as "a%26b". A null answer sends an empty value.
            text += "&answer=" + (answer == null ? string.Empty : Uri.EscapeDataString(answer));
            byte[] bytes = Encoding.ASCII.GetBytes(text);

            r.Method = "POST";
            r.ContentType = "application/x-www-form-urlencoded";
            r.ContentLength = bytes.Length;

            using (Stream requestStream = r.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
            }

            using (var response = (HttpWebResponse)r.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var responseString = reader.ReadToEnd();
                Debug.Log(responseString);
            }
        }
    }
}
