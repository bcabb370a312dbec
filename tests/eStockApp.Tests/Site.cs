using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace eStockApp.Tests
{
    /// <summary>
    /// Reaches the running site over HTTP as the clients do, and MariaDB for rows no route writes.
    /// </summary>
    public static class Site
    {
        public const string Url = "http://127.0.0.1:8080/";
        public static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>POSTs body as JSON; returns the status and the answer's text.</summary>
        public static (HttpStatusCode Status, string Body) Send(string route, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            HttpResponseMessage response = Http.PostAsync(route, content).Result;
            return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>POSTs body as JSON, expects 200 and returns the answer parsed.</summary>
        public static JToken Post(string route, object body)
        {
            var (status, text) = Send(route, body);
            if (status != HttpStatusCode.OK)
            {
                throw new Exception(route + " answered " + (int)status + ": " + text);
            }
            return JToken.Parse(text);
        }

        /// <summary>POSTs body as JSON, expects 417 and returns the error message.</summary>
        public static string Refused(string route, object body)
        {
            var (status, text) = Send(route, body);
            if (status != HttpStatusCode.ExpectationFailed)
            {
                throw new Exception(route + " answered " + (int)status + ", not 417: " + text);
            }
            return (string)JObject.Parse(text)["Message"];
        }

        /// <summary>A value unique to this run, for names and codes.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>The run-time folder (.run) of the checkout.</summary>
        public static string RunFolder
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, ".run")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                }
                return Path.Combine(dir, ".run");
            }
        }

        private const string Connection = "Server=127.0.0.1;Port=13306;User ID=estock;Password=estock;Database=StockDb";

        /// <summary>Runs SQL with parameters (@name, value pairs) in StockDb; returns rows affected.</summary>
        public static int Sql(string sql, params object[] nameValues)
        {
            return Run(sql, nameValues, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>Runs a SELECT COUNT(*) with parameters in StockDb.</summary>
        public static long Count(string sql, params object[] nameValues)
        {
            return Run(sql, nameValues, cmd => Convert.ToInt64(cmd.ExecuteScalar()));
        }

        private static T Run<T>(string sql, object[] nameValues, Func<MySqlCommand, T> execute)
        {
            using (var con = new MySqlConnection(Connection))
            {
                con.Open();
                var cmd = new MySqlCommand(sql, con);
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                }
                return execute(cmd);
            }
        }
    }
}
