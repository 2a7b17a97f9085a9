// Stand-in for the Unity engine (namespace UnityEngine): WWW downloads. A file:// address is read
// from disk at once (error set when the file is missing); any other address is fetched over HTTP
// with System.Net.Http in the background (GET, or POST of a WWWForm), and isDone turns true when the
// answer or the failure is in. A coroutine that yields the WWW waits for that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly Task request = null;
        private byte[] data = new byte[0];
        private string errorText = null;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            threadPriority = ThreadPriority.Normal;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                try
                {
                    data = File.ReadAllBytes(path);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    errorText = "Couldn't open file " + path;
                }
            }
            else
                request = Task.Run(() => Fetch(url, form));
        }

        private async Task Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response;
                if (form == null)
                    response = await httpClient.GetAsync(url, cancellation.Token);
                else
                    response = await httpClient.PostAsync(url, new FormUrlEncodedContent(form.Fields), cancellation.Token);
                using (response)
                {
                    data = await response.Content.ReadAsByteArrayAsync(cancellation.Token);
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
        }

        public bool isDone { get { return request == null || request.IsCompleted; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        public ThreadPriority threadPriority { get; set; }

        /// <summary>
        /// Null when the download succeeded. Like the other results, it waits for the download.
        /// </summary>
        public string error
        {
            get
            {
                WaitUntilDone();
                return errorText;
            }
        }

        public byte[] bytes
        {
            get
            {
                WaitUntilDone();
                return data;
            }
        }

        /// <summary>
        /// The downloaded bytes as UTF-8 text (a byte order mark is dropped).
        /// </summary>
        public string text
        {
            get
            {
                WaitUntilDone();
                using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// A new texture from the downloaded image each time it is read.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                WaitUntilDone();
                Texture2D result = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                result.LoadImage(data);
                return result;
            }
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            return GetAudioClip(threeD, false);
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            WaitUntilDone();
            return new AudioClip(AudioClip.LengthOfSoundFile(data));
        }

        private void WaitUntilDone()
        {
            if (request != null)
                request.Wait();
        }

        /// <summary>
        /// Stops a download still running and lets go of the data.
        /// </summary>
        public void Dispose()
        {
            cancellation.Cancel();
            data = new byte[0];
        }
    }
}
