/*
 * Drives the running site over HTTP from xUnit tests. Site wraps one HttpClient with its own
 * cookies, and each Get or Post blocks on the response, records the final path and status, and
 * returns the decoded body. Its static helpers read stored mail files, run one scalar SQL query
 * and pull numbers out of pages. SiteTests makes a fresh Site for each test and checks the page
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

namespace priviNo.Tests
{
    // A visitor of the running site: one cookie jar, so one ASP.NET session and one login.
    public class Site
    {
        /// <summary>
        /// Goes four levels up from the test output directory; the default mail directory lies
        /// under it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        /// <summary>
        /// Each setting takes its environment variable when that is set, and otherwise the local
        /// default.
        /// </summary>
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("PRIVINO_URL") ?? "http://127.0.0.1:8080";
        public static readonly string MailDir = Environment.GetEnvironmentVariable("PRIVINO_MAIL") ?? Path.Combine(Root, ".run/mail/new");
        public static readonly string Database = Environment.GetEnvironmentVariable("PRIVINO_DB") ?? "Host=127.0.0.1;Username=privino;Password=privino;Database=privino";

        readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(BaseUrl) };

        public string Url { get; private set; }
        public HttpStatusCode Status { get; private set; }

        public string Get(string path) => Read(client.GetAsync(path).Result);

        /// <summary>
        /// Values are formatted with the invariant culture, so 1.5 is posted as "1.5" whatever the
        /// machine's locale.
        /// </summary>
        public string Post(string path, params (string Name, object Value)[] fields) =>
            Read(client.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, Convert.ToString(f.Value, System.Globalization.CultureInfo.InvariantCulture))))).Result);

        string Read(HttpResponseMessage response)
        {
            // RequestMessage is the last request sent, so after a redirect Url holds the target's
            // path and query, not the one asked for.
            Url = response.RequestMessage.RequestUri.PathAndQuery;
            Status = response.StatusCode;
            return WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Appends the first 8 hex digits of a new GUID, so repeated runs get names that are
        /// unlikely to clash.
        /// </summary>
        public static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 8);

        // The mails that the mail stand-in holds for one address, oldest first.
        public static List<string> Mails(string to) =>
            (Directory.Exists(MailDir) ? Directory.GetFiles(MailDir) : new string[0]).OrderBy(File.GetLastWriteTimeUtc)
                .Select(File.ReadAllText).Where(m => m.Contains("To: " + to)).ToList();

        /// <summary>
        /// Last throws when the address has no mail, and a newest mail without the phrase yields an
        /// empty string.
        /// </summary>
        public static string LastOtp(string to) => Regex.Match(Mails(to).Last(), @"Your OTP code is: (\d{6})").Groups[1].Value;

        public static object Sql(string sql, params object[] values)
        {
            using var con = new NpgsqlConnection(Database);
            con.Open();
            using var cmd = new NpgsqlCommand(sql, con);
            // The parameters are unnamed, so they fill the positional placeholders $1, $2 and so
            // on in the order given.
            foreach (var value in values)
                cmd.Parameters.Add(new NpgsqlParameter { Value = value });
            // Returns the first column of the first row, or null when there are no rows.
            return cmd.ExecuteScalar();
        }

        // The number in a message such as "Your Loan ID is 12".
        public static int IdIn(string html, string message) => int.Parse(Regex.Match(html, Regex.Escape(message) + @" (\d+)").Groups[1].Value);
    }

    public class SiteTests
    {
        [Fact]
        public void HomePageIsServed()
        {
            var html = new Site().Get("/");
            Assert.Contains("priviNo Bank", html);
            Assert.Contains("/Home/Signup", html);
        }

        [Fact]
        public void UnknownApplicationShowsTheErrorView()
        {
            var site = new Site();
            // This large ID is expected to have no application, so the error view is served.
            var html = site.Get("/HomeLoan/ViewStatus?applicationId=987654321");
            Assert.Contains("<h2>Error</h2>", html);
            Assert.Contains("Application ID not found.", html);
        }
    }
}
