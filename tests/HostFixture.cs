/*
 * Hosts the example and test pages from a throwaway copy of the site so page tests can make real
 * HTTP requests. The constructor finds the repository root, copies the pages and the built
 * assembly into a temporary folder, starts example/run under bash with two free loopback ports,
 * and polls until the first page answers. Get and PostBack share the base URL, and everything the
 * host prints is gathered into a log that a startup failure reports. Dispose stops the host and
 * deletes the copy.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ASPNetFlash.Tests
{
	/// <summary>
	/// Starts example/run (fastcgi-mono-server4 behind nginx) on free loopback ports over a site
	/// holding the example, the test pages and the built ASPNetFlash.dll, and stops it at the end.
	/// </summary>
	public class HostFixture : IDisposable
	{
		public const string FirefoxAgent = "Mozilla/5.0 (X11; Linux x86_64; rv:100.0) Gecko/20100101 Firefox/100.0";
		public const string InternetExplorerAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)";

		private readonly Process m_host;
		private readonly string mstr_site;
		private readonly StringBuilder m_log = new StringBuilder();
		private readonly string mstr_baseURL;

		public HostFixture()
		{
			string str_root = AppDomain.CurrentDomain.BaseDirectory;
			// Climbs one folder per pass; TrimEnd drops a trailing slash so GetDirectoryName
			// removes the last folder and not just the slash.
			while (!File.Exists(Path.Combine(str_root, "example", "run"))) {
				str_root = Path.GetDirectoryName(str_root.TrimEnd('/'));
			}
			mstr_site = Path.Combine(Path.GetTempPath(), "aspnetflash-site-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(mstr_site, "bin"));
			// Only the top-level files of each folder are copied, flat into the site root; a name
			// found in both folders makes File.Copy throw, since it does not overwrite.
			foreach (string str_folder in new[] { "example", Path.Combine("tests", "Site") }) {
				foreach (string str_file in Directory.GetFiles(Path.Combine(str_root, str_folder))) {
					File.Copy(str_file, Path.Combine(mstr_site, Path.GetFileName(str_file)));
				}
			}
			File.Copy(typeof(Flash).Assembly.Location, Path.Combine(mstr_site, "bin", "ASPNetFlash.dll"));

			// The port is released before the host binds it, so another process could take it in
			// between.
			int int_port = FreePort();
			ProcessStartInfo start = new ProcessStartInfo("/bin/bash", "\"" + Path.Combine(str_root, "example", "run") + "\" \"" + mstr_site + "\"") {
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			start.EnvironmentVariables["PORT"] = int_port.ToString();
			// The HTTP port and the FastCGI port are separate free ports.
			start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			m_host = Process.Start(start);
			// The handlers run on other threads, hence the lock around the shared log.
			m_host.OutputDataReceived += (sender, e) => { lock (m_log) { m_log.AppendLine(e.Data); } };
			m_host.ErrorDataReceived += (sender, e) => { lock (m_log) { m_log.AppendLine(e.Data); } };
			m_host.BeginOutputReadLine();
			m_host.BeginErrorReadLine();
			mstr_baseURL = "http://127.0.0.1:" + int_port + "/";

			// The first request compiles the page: wait for the host to answer.
			for (DateTime end = DateTime.Now.AddSeconds(90); ; Thread.Sleep(500)) {
				try {
					Get("Default.aspx");
					return;
				} catch (WebException) when (DateTime.Now < end && !m_host.HasExited) {
				} catch (Exception ex) {
					throw new Exception("The host did not serve the site: " + m_log, ex);
				}
			}
		}

		private static int FreePort()
		{
			// Port 0 lets the system pick an unused loopback port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int int_port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return int_port;
		}

		/// <summary>
		/// Requests a page; the markup inside the render script is unescaped for reading.
		/// </summary>
		public string Get(string str_path, string str_userAgent = FirefoxAgent)
		{
			using (WebClient client = new WebClient()) {
				client.Headers[HttpRequestHeader.UserAgent] = str_userAgent;
				return Unescape(client.DownloadString(mstr_baseURL + str_path));
			}
		}

		/// <summary>
		/// Requests a page, then posts its form back with its hidden fields and the given values.
		/// </summary>
		public string PostBack(string str_path, NameValueCollection values)
		{
			using (WebClient client = new WebClient()) {
				string str_page = client.DownloadString(mstr_baseURL + str_path);
				// Copies hidden fields whose names are two underscores and capitals, HTML-decoded,
				// into the caller's collection unless the caller set them; a later call with the
				// same collection therefore keeps the first page's values.
				foreach (Match field in Regex.Matches(str_page, "name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")) {
					if (values[field.Groups[1].Value] == null) {
						values[field.Groups[1].Value] = WebUtility.HtmlDecode(field.Groups[2].Value);
					}
				}
				return Unescape(Encoding.UTF8.GetString(client.UploadValues(mstr_baseURL + str_path, values)));
			}
		}

		private static string Unescape(string str_page)
		{
			// Undoes the \' and <\/ escapes that EscapeJavaScriptString puts into the object code,
			// so tests can match plain markup; other escapes stay.
			return str_page.Replace("\\'", "'").Replace("<\\/", "</");
		}

		public void Dispose()
		{
			// Sends TERM to the bash process that runs the host script, then waits up to 20
			// seconds for it to exit.
			Process.Start("kill", "-TERM " + m_host.Id).WaitForExit();
			m_host.WaitForExit(20000);
			Directory.Delete(mstr_site, true);
		}
	}
}
