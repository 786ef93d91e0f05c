/*
 * Checks the shared VendorDatabase. Lookups run against the shipped oui.csv; updating downloads
 * from a local HTTP server and stores the list; a failing server or an unreadable body raises
 * VendorDatabaseException. The constructor points XDG_DATA_HOME at a temporary folder, so a
 * downloaded list is written there. Dispose restores that variable and the address setting, then
 * deletes the folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WiFiExplorer;
using WiFiExplorer.Properties;
using Xunit;

/// <summary>
/// The tests change the process's XDG_DATA_HOME (where LocalApplicationData lies on Linux) and
/// the vendor database address setting, so they run alone.
/// </summary>
[CollectionDefinition(nameof(VendorDatabaseTests), DisableParallelization = true)]
[Collection(nameof(VendorDatabaseTests))]
public class VendorDatabaseTests : IDisposable
{
    /// <summary>
    /// The shipped list, read once from the test output. The update test serves it with one row
    /// added, so the entries already known must still resolve after updating.
    /// </summary>
    private static readonly string Shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", "oui.csv"));
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// The original value, which Dispose restores even when it was unset.
    /// </summary>
    private readonly string? dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private readonly string address = Settings.Default.VendorDatabaseAddress;

    public VendorDatabaseTests()
    {
        // LocalApplicationData resolves under this folder, so the database's copy of the list
        // lands here.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        Settings.Default.VendorDatabaseAddress = address;
        Directory.Delete(folder, true);
    }

    private static VendorDatabase Database => VendorDatabase.SharedDatabase;

    [Fact]
    public void LookupsNameVendorsByAddressAndElementOUI()
    {
        // Addresses may use colons or dashes and either letter case, and the element list may be
        // empty or left out.
        Assert.Equal("Cisco Systems, Inc", Database.VendorForBSSID("00:40:96:12:34:56", []));
        Assert.Equal("Aruba, a Hewlett Packard Enterprise Company", Database.VendorForBSSID("00-0b-86-aa-bb-cc"));
        // Three octets, as an information element passes them; quoted name with a leading space.
        Assert.Equal("Mojo Networks, Inc.", Database.VendorForBSSID("00:11:74", null));
        // A prefix absent from the list gives null.
        Assert.Null(Database.VendorForBSSID("00:11:22:33:44:55"));

        // A locally administered BSSID is named by a vendor element of a device maker only.
        Assert.Equal("Ruckus Wireless", Database.VendorForBSSID("02:40:96:12:34:56", ["00:50:F2", "00:13:92"]));
        Assert.Null(Database.VendorForBSSID("02:40:96:12:34:56", ["00:50:F2", "50:6F:9A"]));

        Assert.Equal("Fortinet, Inc.", Database.VendorForOUI("00:0C:E6"));
        // VendorForOUI also gives null for this OUI.
        Assert.Null(Database.VendorForOUI("00:50:F2"));

        Assert.Equal("Cisco", Database.NicknameForVendor("Cisco Systems, Inc"));
        Assert.Equal("Arista", Database.NicknameForVendor("Mojo Networks, Inc."));
        Assert.Equal("Huawei", Database.NicknameForVendor("HUAWEI TECHNOLOGIES CO.,LTD"));
        Assert.Null(Database.NicknameForVendor("Example Corp."));
        // A null vendor gives a null nickname rather than an exception.
        Assert.Null(Database.NicknameForVendor(null));
        Assert.Equal(new Uri("https://mikrotik.com/"), Database.UriForVendor("Routerboard.com"));
        Assert.Null(Database.UriForVendor("Example Corp."));
    }

    [Fact]
    public async Task UpdateBringsTheServersNewerList()
    {
        // One MA-L row whose quoted name and address contain commas, ending in CRLF.
        var list = Shipped + "MA-L,ACDE48,\"Example Networks, Inc.\",\"1 Example Road, Springfield US 12345\"\r\n";
        using var server = new Server(200, list, new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc));
        Settings.Default.VendorDatabaseAddress = server.Address;
        VendorDatabase? updated = null;
        VendorDatabase.UpdatedEventDelegate handler = database => updated = database;
        // The handler is removed in finally, so it never stays on the shared database for later
        // tests.
        Database.Updated += handler;

        try
        {
            // The server's list is reported as newer before updating and, once the update is
            // stored, no longer newer.
            Assert.True(await Database.CheckForUpdatesAsync());
            await Database.UpdateAsync();
            // Updated is raised with the shared instance itself.
            Assert.Same(Database, updated);
            Assert.Equal("Example Networks, Inc.", Database.VendorForBSSID("AC:DE:48:00:00:01"));
            Assert.Equal("Cisco Systems, Inc", Database.VendorForBSSID("00:40:96:12:34:56"));
            // The downloaded list is saved as WiFiExplorer/oui.csv under the redirected data
            // folder.
            Assert.True(File.Exists(Path.Combine(folder, "WiFiExplorer", "oui.csv")));
            Assert.False(await Database.CheckForUpdatesAsync());
        }
        finally
        {
            Database.Updated -= handler;
        }
    }

    [Fact]
    public async Task FailingServerOrUnreadableListRaisesVendorDatabaseException()
    {
        using (var server = new Server(404, "Not Found", null))
        {
            Settings.Default.VendorDatabaseAddress = server.Address;
            // The 404 status appears in the exception message, and checking and updating both
            // fail.
            var ex = await Assert.ThrowsAsync<VendorDatabaseException>(Database.CheckForUpdatesAsync);
            Assert.Contains("404", ex.Message);
            await Assert.ThrowsAsync<VendorDatabaseException>(Database.UpdateAsync);
        }

        using (var server = new Server(200, "<html><body>Sign in to this network</body></html>", null))
        {
            Settings.Default.VendorDatabaseAddress = server.Address;
            // A body that is not a vendor list is refused, and the entries already loaded stay in
            // use.
            await Assert.ThrowsAsync<VendorDatabaseException>(Database.UpdateAsync);
            Assert.Equal("Cisco Systems, Inc", Database.VendorForBSSID("00:40:96:12:34:56"));
        }

        // Nothing listens on the port any more.
        using (var server = new Server(200, "", null))
        {
            Settings.Default.VendorDatabaseAddress = server.Address;
        }
        // The server was disposed before this call, so the connection fails and this is reported
        // as VendorDatabaseException as well.
        await Assert.ThrowsAsync<VendorDatabaseException>(Database.CheckForUpdatesAsync);
    }

    /// <summary>
    /// Answers every request on 127.0.0.1 with the given status, body and Last-Modified date;
    /// the body is left out for HEAD.
    /// </summary>
    private sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new();

        public string Address { get; }

        public Server(int status, string body, DateTime? lastModified)
        {
            // A TcpListener on port 0 finds a free port, and it is stopped so HttpListener can
            // take that port with a concrete prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The prefix covers the whole root, so this path, or any other on that port, is
            // answered.
            Address = $"http://127.0.0.1:{port}/oui/oui.csv";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();

            _ = Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContextAsync throws once Dispose closes the listener, which ends the
                        // loop.
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    if (lastModified != null)
                        context.Response.Headers["Last-Modified"] = lastModified.Value.ToString("R");
                    // The length is set for HEAD too, so a HEAD request reports the body's size
                    // without the body.
                    context.Response.ContentLength64 = bytes.Length;
                    if (context.Request.HttpMethod != "HEAD")
                        context.Response.OutputStream.Write(bytes);
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => listener.Close();
    }
}
