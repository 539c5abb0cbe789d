/*
 * Tests the About dialog inside the program's own message loop. WhileProgramRuns starts the
 * program through its entry point, runs the test steps on the first idle event, then exits.
 * ClickLink points the default web proxy at a loopback listener, so the link's request reaches
 * Serve on a background task. Serve answers with a chosen status and page and returns the request
 * line, which the checks read. A failure inside the loop is caught there and rethrown once the
 * program has ended.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace NtdSample.Tests
{
	public class AboutFrmTests
	{
		[Fact]
		public void AboutShowsTheProgramsInformationAndCloses()
		{
			WhileProgramRuns(() =>
			{
				AboutFrm about = new AboutFrm();
				about.Show();

				Assert.Equal(new Size(48, 48), Reach.Field<PictureBox>(about, "PictureBox1").Image.Size);
				Assert.Equal("縦書きHTML生成ツール", Reach.Field<Label>(about, "lblName").Text);
				Assert.Equal("縦書きのHTMLページを生成するツールです。", Reach.Field<Label>(about, "lblDescription").Text);
				Assert.Equal("Version : 1.0.0.0", Reach.Field<Label>(about, "lblVersion").Text);
				Assert.Equal("Copyright (C) サンプルサイト", Reach.Field<Label>(about, "lblCopyright").Text);
				Assert.Contains("【.NET Frameworkのバージョン】　" + Environment.Version, Reach.Field<TextBox>(about, "textBox1").Text);
				Assert.Contains(Reach.Field<ListView>(about, "listComponents").Items.Cast<ListViewItem>(),
					item => item.Text == "System.Windows.Forms" && item.SubItems[1].Text == "4.0.0.0");

				// The OK handler is called directly, as a click would call it, and must close and
				// dispose the dialog.
				Reach.Call(about, "butOK_Click", about, EventArgs.Empty);
				Assert.True(about.IsDisposed);
			});
		}

		[Fact]
		public void LinkShowsTheSitePageAsText()
		{
			// The page mixes a style block, a comment, tags, entities and line breaks. The
			// expected text has no style or comment content, decodes the entities and ends its
			// lines with CRLF.
			string page = "<html>\n<head><style type=\"text/css\">\ntd { color: red }\n</style></head>\n"
				+ "<body><!-- 注 -->見出し<br>\n<table><tr><td>a &lt; b</td><td>&nbsp;c</td></tr>\n<tr><td>d</td></tr></table></body></html>\n";
			ClickLink("200 OK", page, (about, served) =>
			{
				// Through a proxy, an HTTP client puts the absolute URI in the request line, so
				// the whole site address shows here.
				Assert.Equal("GET http://www.sample-site.example/dotnet/index.html HTTP/1.1", served.Result);
				WebPage wp = Application.OpenForms.OfType<WebPage>().Single();
				Assert.Equal("http://www.sample-site.example/dotnet/index.html", Reach.Field<TextBox>(wp, "textBoxUrl").Text);
				Assert.Equal("見出し\r\na < b c\r\nd\r\n", Reach.Field<TextBox>(wp, "textBoxPage").Text);
			});
		}

		[Fact]
		public void LinkWarnsAndRestoresTheCursorWhenTheSiteAnswersWithAnError()
		{
			bool warned = false;
			// On each idle event, this looks for a form titled 警告, records that it appeared and
			// closes it, so a blocking warning can't stall the test.
			EventHandler answer = (sender, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "警告");
				if (box != null)
				{
					warned = true;
					box.Close();
				}
			};
			Application.Idle += answer;
			try
			{
				ClickLink("503 Service Unavailable", "", (about, served) =>
				{
					Assert.True(warned);
					Assert.Equal(Cursors.Default, about.Cursor);
					Assert.Empty(Application.OpenForms.OfType<WebPage>());
				});
			}
			finally
			{
				// The handler is removed so it can't fire during later tests, which share the same
				// Application.
				Application.Idle -= answer;
			}
		}

		// Clicks the About dialog's link while the program runs, with a loopback proxy that answers
		// as the sample site, then does the given checks.
		private static void ClickLink(string status, string page, Action<AboutFrm, Task<string>> check)
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
			// build the proxy address.
			TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
			proxy.Start();
			// Serve runs on its own task because AcceptTcpClient blocks while the UI thread makes
			// the request.
			Task<string> served = Task.Run(() => Serve(proxy, status, page));
			// DefaultWebProxy applies to the whole process, so any WebRequest that doesn't set its
			// own proxy goes to this listener.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
			try
			{
				WhileProgramRuns(() =>
				{
					using (AboutFrm about = new AboutFrm())
					{
						about.Show();
						LinkLabel link = Reach.Field<LinkLabel>(about, "linkCompany");

						Reach.Call(about, "linkCompany_LinkClicked", link, new LinkLabelLinkClickedEventArgs(link.Links[0]));

						check(about, served);
					}
				});
			}
			finally
			{
				// Stopping the listener also ends an accept that is still waiting when the link
				// made no request.
				proxy.Stop();
			}
		}

		// Runs the program's own Main, which makes NtdSample the entry assembly whose attributes the
		// About dialog reads, does the given steps once its main window is up, then ends the program.
		private static void WhileProgramRuns(Action steps)
		{
			// Starts out as a failure, so that if the idle handler never runs, the test reports
			// that the main window never came up.
			Exception failure = new InvalidOperationException("The program ended before its main window was up.");
			EventHandler idle = null;
			idle = (sender, e) =>
			{
				// The handler unhooks itself first so the steps run once, even though showing
				// forms raises more idle events.
				Application.Idle -= idle;
				failure = null;
				try
				{
					steps();
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				// Exit ends the message loop whether the steps passed or not, which lets
				// ExecuteAssembly return.
				Application.Exit();
			};
			Application.Idle += idle;
			// Blocks until the program's message loop ends.
			AppDomain.CurrentDomain.ExecuteAssembly(typeof(MainForm).Assembly.Location);
			if (failure != null)
			{
				// Rethrows the failure and keeps its original stack trace.
				ExceptionDispatchInfo.Capture(failure).Throw();
			}
		}

		// Answers one request as the sample site behind a proxy would, and returns its request line.
		private static string Serve(TcpListener proxy, string status, string page)
		{
			using (TcpClient client = proxy.AcceptTcpClient())
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine();
				// Reads and discards the header lines, up to the blank line that ends them.
				while (reader.ReadLine().Length > 0)
				{
				}
				byte[] body = Encoding.UTF8.GetBytes(page);
				// An HTTP/1.0 reply with Content-Length lets the client read exactly the body
				// bytes.
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
				return requestLine;
			}
		}
	}
}
