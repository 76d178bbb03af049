/*
 * Tests PC.GetDataSet against a local HTTP service started by IPService, which answers with the
 * caller's own address, so the WanIP column can be checked against the loopback address. A second
 * test points WanIPUrl at a port where nothing listens and expects a WebException.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using Rallelix.COIN.Monitor;
using Rallelix.COIN.Monitor.Stubs;
using Rallelix.Framework.Device;
using Xunit;

public class PCTests
{
    /// <summary>
    /// Binding port 0 lets the system pick an unused port, and stopping the probe frees that port
    /// for the service to bind.
    /// </summary>
    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void GetDataSet_reports_this_machine_with_the_address_the_service_sends()
    {
        int port = FreePort();
        HttpListener service = IPService.Start("127.0.0.1", port);
        try
        {
            PC pc = new PC("user", "rig1") { WanIPUrl = "http://127.0.0.1:" + port + "/ip.php" };

            DataTable dt = pc.GetDataSet().Tables[0];

            Assert.Equal(1, dt.Rows.Count);
            DataRow row = dt.Rows[0];
            Assert.Equal("user", row["UserID"]);
            Assert.Equal("rig1", row["Worker"]);
            Assert.Equal(Dns.GetHostName(), row["HostName"]);
            // The first LAN IPv4 address and the first MAC address from Network are expected, so
            // this test needs the machine to have at least one of each.
            Assert.Equal(Network.GetIPAddress()[0], row["LanIP"]);
            Assert.Equal(Network.GetMacAddress()[0], row["Mac"]);
            Assert.Equal("127.0.0.1", row["WanIP"]);
            Assert.Equal(Environment.UserName, row["WinUserName"]);
            // With these settings, the hardware columns are expected to hold empty strings.
            foreach (string column in new[] { "Mainboard", "CPU", "RAM", "SSD" })
                Assert.Equal("", row[column]);
        }
        finally
        {
            service.Stop();
        }
    }

    [Fact]
    public void GetDataSet_throws_when_the_address_service_does_not_answer()
    {
        PC pc = new PC("user", "rig1") { WanIPUrl = "http://127.0.0.1:" + FreePort() + "/ip.php" };

        Assert.Throws<WebException>(() => pc.GetDataSet());
    }
}
