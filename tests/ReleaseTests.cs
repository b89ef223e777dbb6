/*
 * Checks that the release check reports the feed's release only when it is newer than the running
 * version. An external ReleaseFeed.exe serves a temporary copy of Releases.xml, and the default
 * web proxy is pointed at it. The proxy is restored, the server killed and the copy deleted in
 * finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Cyvidex.Text;
using Xunit;

public class ReleaseTests
{
    /// <summary>
    /// The release feed stand-in answers on a free loopback port, reached through the proxy
    /// setting as the program reaches it with http_proxy.
    /// </summary>
    [Fact]
    public void CheckForUpdateGivesTheFeedsReleaseOnlyWhenNewer()
    {
        // Binding port 0 lets the system pick a free port, which is freed again at once for the
        // server to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string folder = AppDomain.CurrentDomain.BaseDirectory;
        string feed = Path.GetTempFileName();
        // The feed is copied so the test can rewrite it without touching the original.
        File.Copy(Path.Combine(folder, "Releases.xml"), feed, true);
        Process server = Process.Start(new ProcessStartInfo(Path.Combine(folder, "ReleaseFeed.exe"), port + " \"" + feed + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        try
        {
            // The server's first line of output is awaited before any request, so requests are not
            // sent before it is listening.
            server.StandardOutput.ReadLine();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);

            UserInterface.Release release = UserInterface.Release.CheckForUpdate();
            Assert.Equal("Cyvidex Text 2.1", release.Name);
            Assert.Equal(new Version(2, 1), release.Version);
            Assert.Equal(new Uri("http://releases.example/notes/2.1"), release.NotesLink);

            // Changing the feed's version to the running one makes it no longer newer, so the
            // check returns null.
            File.WriteAllText(feed, File.ReadAllText(feed).Replace("2.1", UserInterface.Version.ToString()));
            Assert.Null(UserInterface.Release.CheckForUpdate());
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
            server.Kill();
            File.Delete(feed);
        }
    }
}
