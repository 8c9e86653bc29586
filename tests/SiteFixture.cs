/*
 * Builds a throwaway copy of the test site in a temp folder and serves it with
 * fastcgi-mono-server4 and nginx on free loopback ports. It then waits until a page answers before
 * any test runs. Tests read and post pages with Get, Post and PostFile, which share one HttpClient
 * with cookies and replay a page's hidden inputs, and they pick values out of the markup with Text
 * and Attribute. Browser tests use a Chromium that is started on first use. Dispose quits the
 * browser, kills the server processes and deletes the temp folder, so everything the site wrote is
 * removed with it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>
    /// Every test class marked [Collection("Site")] receives this single SiteFixture instance, and
    /// xUnit runs those classes one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// Serves tests/Site, with example/Default.aspx as Example.aspx and the built DLLs in bin/,
    /// from a temporary folder through fastcgi-mono-server4 behind nginx on free loopback ports;
    /// reads and posts pages over HTTP and drives headless Chromium.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        /// <summary>
        /// The started server processes, which Dispose kills.
        /// </summary>
        private readonly List<Process> servers = new List<Process>();
        /// <summary>
        /// One client serves all requests, and its cookie container carries cookies from one
        /// request to the next.
        /// </summary>
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        /// <summary>
        /// The temp folder that holds the site, the nginx config and logs, and the browser profile.
        /// </summary>
        private readonly string run;
        /// <summary>
        /// Null until Browser is first read.
        /// </summary>
        private ChromeDriver browser;

        public string Root { get; }

        public string BaseUrl { get; }

        public SiteFixture()
        {
            string output = AppContext.BaseDirectory;
            string repo = output;
            // Walks up from the build output to the folder that holds DalvaRix.Controls.Web.
            while (!Directory.Exists(Path.Combine(repo, "DalvaRix.Controls.Web")))
            {
                // BaseDirectory ends with a slash; without the trim, GetDirectoryName would return
                // the same folder instead of its parent.
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            }
            // The name of the output folder's parent is taken as the build configuration and
            // formatted into the library paths below.
            string configuration = new DirectoryInfo(output).Parent.Name;
            // A new GUID for each run keeps runs from writing into the same folder.
            this.run = Path.Combine(Path.GetTempPath(), "dalvarix-" + Guid.NewGuid().ToString("N"));
            this.Root = Path.Combine(this.run, "site");
            Directory.CreateDirectory(Path.Combine(this.Root, "bin"));
            // Only the files directly in tests/Site are copied, not its subfolders.
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "tests", "Site")))
            {
                File.Copy(file, Path.Combine(this.Root, Path.GetFileName(file)));
            }
            File.Copy(Path.Combine(repo, "example", "Default.aspx"), Path.Combine(this.Root, "Example.aspx"));
            foreach (string library in new[] { "DalvaRix.Common/bin/{0}/net48/DalvaRix.Common.dll", "DalvaRix.Controls.Web/bin/{0}/net48/DalvaRix.Controls.Web.dll" })
            {
                string file = Path.Combine(repo, string.Format(library, configuration));
                File.Copy(file, Path.Combine(this.Root, "bin", Path.GetFileName(file)));
            }

            int httpPort = FreePort();
            int fastCgiPort = FreePort();
            // daemon off keeps nginx in the foreground, so the started process is the one that
            // Kill stops. Its pid file, error log and request-body temp files stay in the run
            // folder, and every request is passed to the FastCGI port with SCRIPT_FILENAME built
            // from the site root.
            File.WriteAllText(Path.Combine(this.run, "nginx.conf"),
                "daemon off; pid " + this.run + "/nginx.pid; error_log " + this.run + "/nginx-error.log;\n"
                + "events {}\nhttp {\n access_log off; charset utf-8; client_body_temp_path " + this.run + "/body;\n"
                + " server {\n  listen 127.0.0.1:" + httpPort + "; root " + this.Root + "; index Default.aspx;\n"
                + "  location / {\n   fastcgi_pass 127.0.0.1:" + fastCgiPort + "; include /etc/nginx/fastcgi_params;\n"
                + "   fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name; fastcgi_param PATH_INFO \"\";\n"
                + "   fastcgi_index Default.aspx;\n  }\n }\n}\n");
            // Serves the site root as application "/" over TCP on the FastCGI port.
            this.Start("fastcgi-mono-server4", "/applications=/:" + this.Root + "/ /socket=tcp:127.0.0.1:" + fastCgiPort);
            this.Start("nginx", "-c " + this.run + "/nginx.conf");
            this.BaseUrl = "http://127.0.0.1:" + httpPort + "/";
            this.http.Timeout = TimeSpan.FromMinutes(2);

            // Polls a cheap helper page once a second. Up to 60 failures are retried; the next one
            // disposes the fixture, stopping the servers and deleting the folder, then rethrows,
            // because a constructor that throws leaves no object for xUnit to dispose. Get also
            // throws on a non-200 answer, so an error page counts as not ready.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    this.Get("Helpers.aspx?fn=Left&s=ready&n=5");
                    break;
                }
                catch (Exception) when (attempt < 60)
                {
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {
                    this.Dispose();
                    throw;
                }
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read and then released for a
            // server to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void Start(string program, string arguments)
        {
            // Output and error are redirected and read asynchronously, so a full pipe does not
            // stall the child. The working directory is the run folder.
            ProcessStartInfo start = new ProcessStartInfo(program, arguments) { WorkingDirectory = this.run, RedirectStandardOutput = true, RedirectStandardError = true };
            Process process = Process.Start(start);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            this.servers.Add(process);
        }

        /// <summary>Reads a page; fails unless it answers 200.</summary>
        public string Get(string path, params (string Name, string Value)[] headers)
        {
            // The path, query included, is appended to BaseUrl as given.
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, this.BaseUrl + path);
            foreach (var header in headers)
            {
                request.Headers.Add(header.Name, header.Value);
            }
            return this.Send(request);
        }

        /// <summary>Fetches a URL that a page links and gives its content type.</summary>
        public string ContentType(string url)
        {
            // The URL comes from attribute text, so it is HTML-decoded (e.g. &amp; becomes &) and
            // resolved relative to the site root.
            HttpResponseMessage response = this.http.GetAsync(new Uri(new Uri(this.BaseUrl), WebUtility.HtmlDecode(url))).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // An empty body fails the check, just as a non-200 status does.
            Assert.NotEmpty(response.Content.ReadAsByteArrayAsync().Result);
            return response.Content.Headers.ContentType.MediaType;
        }

        /// <summary>
        /// Posts the form of a page as a browser does: every hidden input of the page, then the
        /// given fields in their place.
        /// </summary>
        public string Post(string path, string page, params (string Name, string Value)[] fields)
        {
            // Fields builds the name-value pairs, which are sent URL-encoded.
            return this.Send(new HttpRequestMessage(HttpMethod.Post, this.BaseUrl + path) { Content = new FormUrlEncodedContent(Fields(page, fields)) });
        }

        /// <summary>Posts the form of a page as multipart/form-data with one file.</summary>
        public string PostFile(string path, string page, string fileField, string fileName, byte[] content, params (string Name, string Value)[] fields)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            foreach (var field in Fields(page, fields))
            {
                // Each field becomes its own string part, and the file part comes after them.
                form.Add(new StringContent(field.Value), field.Key);
            }
            form.Add(new ByteArrayContent(content), fileField, fileName);
            return this.Send(new HttpRequestMessage(HttpMethod.Post, this.BaseUrl + path) { Content = form });
        }

        private static Dictionary<string, string> Fields(string page, (string Name, string Value)[] fields)
        {
            // Each hidden input that has a name is posted with its value, or with an empty string
            // if it has no value; inputs without a name are skipped.
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(page, "<input[^>]*type=[\"']hidden[\"'][^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                if (name != null)
                {
                    form[name] = Attribute(input.Value, "value") ?? string.Empty;
                }
            }
            // The given fields are applied last, so they overwrite a hidden input of the same
            // name, e.g. __EVENTTARGET, and a repeated name keeps its last value.
            foreach (var field in fields)
            {
                form[field.Name] = field.Value;
            }
            return form;
        }

        /// <summary>An attribute of a tag, decoded, or null.</summary>
        public static string Attribute(string tag, string name)
        {
            // Requiring whitespace before the name keeps "name" from matching inside "data-name=".
            // The value stops at the first quote of either kind.
            Match match = Regex.Match(tag, "\\s" + name + "=[\"']([^\"']*)[\"']");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        /// <summary>The inner text of the element with this id, decoded.</summary>
        public static string Text(string page, string id)
        {
            // The lazy match stops at the first closing tag, so for an element with children the
            // text ends where the first child closes: <span id="x"><b>y</b></span> gives "<b>y". A
            // missing id fails the test, naming the id.
            Match match = Regex.Match(page, "id=\"" + id + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            Assert.True(match.Success, "no element " + id);
            return WebUtility.HtmlDecode(match.Groups[1].Value);
        }

        private string Send(HttpRequestMessage request)
        {
            // Blocks on the async calls. The body is read before the status check so that a
            // failing status shows the page as the assert message.
            HttpResponseMessage response = this.http.SendAsync(request).Result;
            string body = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, body);
            return body;
        }

        /// <summary>Headless Chromium through Debian's chromedriver, started on first use.</summary>
        public IWebDriver Browser
        {
            get
            {
                if (this.browser == null)
                {
                    // chromedriver and chromium are looked up on PATH. The profile folder sits
                    // inside the run folder and is deleted along with it.
                    ChromeDriverService service = ChromeDriverService.CreateDefaultService(Path.GetDirectoryName(Which("chromedriver")), "chromedriver");
                    ChromeOptions options = new ChromeOptions { BinaryLocation = Which("chromium") };
                    options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking", "--disable-component-update",
                        "--disable-sync", "--no-first-run", "--window-size=1200,900", "--user-data-dir=" + Path.Combine(this.run, "chromium"));
                    this.browser = new ChromeDriver(service, options);
                }
                return this.browser;
            }
        }

        /// <summary>Opens a page in the browser.</summary>
        public IWebDriver Open(string path)
        {
            this.Browser.Navigate().GoToUrl(this.BaseUrl + path);
            // Reading Browser above has already set the field.
            return this.browser;
        }

        /// <summary>Waits until the condition holds in the browser (through a page load, or a javascript: link).</summary>
        public void Until(Func<IWebDriver, bool> condition)
        {
            WebDriverWait wait = new WebDriverWait(this.Browser, TimeSpan.FromSeconds(30));
            // A page load replaces the elements, so a stale reference is retried until the
            // 30-second wait runs out.
            wait.IgnoreExceptionTypes(typeof(StaleElementReferenceException));
            wait.Until(condition);
        }

        private static string Which(string program)
        {
            // Splits PATH on colons and takes the first folder that holds the program; First
            // throws if no folder does.
            return Environment.GetEnvironmentVariable("PATH").Split(':').Select(d => Path.Combine(d, program)).First(File.Exists);
        }

        public void Dispose()
        {
            // The browser exists only if a test used it, hence the null check.
            this.browser?.Quit();
            foreach (Process server in this.servers)
            {
                // Kill(true) stops the process along with its child processes, and the wait makes
                // sure it has exited before its folder is deleted.
                server.Kill(true);
                server.WaitForExit();
            }
            // Removes the site copy, uploaded files, logs and browser profile in one step.
            Directory.Delete(this.run, true);
        }
    }
}
