using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Reads a multipart form into memory: the plain fields into FormData, the file parts into
    /// Files, and FileStreams pairs each file's name (as sent, quoted) with its content.
    /// </summary>
    public class InMemoryMultipartFormDataStreamProvider : MultipartStreamProvider
    {
        private readonly List<bool> isFormData = new List<bool>();

        public NameValueCollection FormData { get; } = new NameValueCollection();

        public List<HttpContent> Files { get; } = new List<HttpContent>();

        public IEnumerable<KeyValuePair<string, Task<Stream>>> FileStreams
        {
            get { return Files.Select(f => new KeyValuePair<string, Task<Stream>>(f.Headers.ContentDisposition.FileName, f.ReadAsStreamAsync())); }
        }

        public override Stream GetStream(HttpContent parent, HttpContentHeaders headers)
        {
            ContentDispositionHeaderValue disposition = headers.ContentDisposition;
            isFormData.Add(disposition == null || string.IsNullOrEmpty(disposition.FileName));
            return new MemoryStream();
        }

        public override async Task ExecutePostProcessingAsync()
        {
            for (int i = 0; i < Contents.Count; i++)
            {
                HttpContent content = Contents[i];
                if (isFormData[i])
                {
                    string name = content.Headers.ContentDisposition.Name.Trim('"');
                    FormData.Add(name, await content.ReadAsStringAsync());
                }
                else
                {
                    Files.Add(content);
                }
            }
        }
    }
}
