/*
 * Tests GPULists through GetDataSet, GetAvailableCount and Insert, and checks the Parent of the
 * WMI Hardware wrapper. Card builds a card with every sensor holding a value, and each test then
 * changes one card to check what the report writes for unknown cards, missing sensors and sensors
 * without a value.
 */
using System.Data;
using Rallelix.COIN.Monitor;
using Rallelix.COIN.Monitor.WMI;
using Rallelix.Framework.Device.Hardware;
using Xunit;

public class GPUListsTests
{
    private static GPU Card(int no, bool available)
    {
        return new GPU { GPUNo = no, Gpu = new Device { Name = "Card" + no }, IsAvailable = available,
            Volt = new Sensor { Value = 1.25f }, ClockC = new Sensor { Value = 1800 }, ClockM = new Sensor { Value = 4000 },
            Temp = new Sensor { Value = 60 }, Load = new Sensor { Value = 99 }, FanRPM = new Sensor { Value = 2000 },
            FanPercent = new Sensor { Value = 50 } };
    }

    [Fact]
    public void GetDataSet_reports_each_card_and_pads_to_thirteen_rows()
    {
        GPULists gpus = new GPULists { UserID = "user", Worker = "rig1" };
        gpus.Add(Card(0, true));
        GPU unknown = Card(1, true);
        // An Unknown card is expected to report 0 in all seven sensor columns, even though its
        // sensors hold values.
        unknown.Unknown = true;
        gpus.Add(unknown);
        GPU partial = Card(2, true);
        // Volt has no sensor at all, while Temp has a sensor with a null Value; both should report
        // 0, and Load should still report 99.
        partial.Volt = null;
        partial.Temp = new Sensor();
        gpus.Add(partial);

        DataTable dt = gpus.GetDataSet().Tables[0];

        // Three cards are added but the table has 13 rows; rows 3 to 12 are filler whose GPUNo
        // equals the row index and whose Name is "-".
        Assert.Equal(13, dt.Rows.Count);
        Assert.Equal("user", dt.Rows[0]["UserID"]);
        Assert.Equal("rig1", dt.Rows[0]["Worker"]);
        Assert.Equal("Card0", dt.Rows[0]["Name"]);
        Assert.Equal(1.25, dt.Rows[0]["Volt"]);
        Assert.Equal(1800, dt.Rows[0]["ClockC"]);
        foreach (string column in new[] { "Volt", "ClockC", "ClockM", "Temp", "Load", "FanRPM", "FanPercent" })
            Assert.Equal(0.0, System.Convert.ToDouble(dt.Rows[1][column]));
        // Boxed values compare equal only at the same type, so the Volt column holds a double
        // while Temp and Load hold an int.
        Assert.Equal(0.0, dt.Rows[2]["Volt"]);
        Assert.Equal(0, dt.Rows[2]["Temp"]);
        Assert.Equal(99, dt.Rows[2]["Load"]);
        for (int i = 3; i < 13; i++)
        {
            Assert.Equal(i, dt.Rows[i]["GPUNo"]);
            Assert.Equal("-", dt.Rows[i]["Name"]);
        }
    }

    [Fact]
    public void A_second_GetDataSet_shows_the_previous_ICShare()
    {
        GPULists gpus = new GPULists();
        GPU card = Card(0, true);
        card.ICShare = 5;
        gpus.Add(card);

        // The first report shows 0 and the second shows the card's ICShare of 5, so each
        // GetDataSet call carries ICShare over into ICShareBefore for the next call.
        Assert.Equal(0, gpus.GetDataSet().Tables[0].Rows[0]["ICShareBefore"]);
        Assert.Equal(5, gpus.GetDataSet().Tables[0].Rows[0]["ICShareBefore"]);
    }

    [Fact]
    public void GetAvailableCount_counts_only_available_cards_and_Insert_keeps_the_index()
    {
        GPULists gpus = new GPULists();
        Assert.Equal(0, gpus.GetAvailableCount());
        gpus.Add(Card(0, true));
        gpus.Add(Card(1, false));
        GPU inserted = Card(2, true);
        gpus.Insert(1, inserted);

        // The count is 2 because Card(1, false) is not available; Insert(1, …) puts the new card
        // between the two cards added earlier.
        Assert.Equal(2, gpus.GetAvailableCount());
        Assert.Equal(3, gpus.Count);
        Assert.Same(inserted, gpus.List[1]);
    }

    [Fact]
    public void Wmi_hardware_takes_the_parent_identifier_or_blank()
    {
        Device board = new Device { Name = "Board", Identifier = "/mainboard", HardwareType = HardwareType.Mainboard };
        Device card = new Device { Name = "GTX", Identifier = "/nvidiagpu/0", HardwareType = HardwareType.GpuNvidia, Parent = board };

        Hardware top = new Hardware(board);
        Hardware child = new Hardware(card);

        // A Hardware built from a device without a Parent gives an empty string, not null.
        Assert.Equal("", top.Parent);
        Assert.Equal("/mainboard", child.Parent);
    }
}
