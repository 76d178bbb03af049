// Stand-in for the maker's Rallelix.Framework.Device.Hardware, which can't be had. The real one
// reads devices and sensors from drivers; these are plain values that a caller sets.
namespace Rallelix.Framework.Device.Hardware
{
    public enum HardwareType
    {
        Mainboard,
        GpuNvidia,
        GpuAti
    }

    public interface IHardware
    {
        string Name { get; }
        string Identifier { get; }
        HardwareType HardwareType { get; }
        IHardware Parent { get; }
    }

    /// <summary>
    /// A device with settable values, in place of one read from a driver.
    /// </summary>
    public class Device : IHardware
    {
        public string Name { get; set; }
        public string Identifier { get; set; }
        public HardwareType HardwareType { get; set; }
        public IHardware Parent { get; set; }
    }

    /// <summary>
    /// One sensor reading; Value is null when the sensor gives none.
    /// </summary>
    public class Sensor
    {
        public float? Value { get; set; }
    }

    /// <summary>
    /// One graphics card of the rig, as GPULists reports it.
    /// </summary>
    public class GPU
    {
        public int GPUNo { get; set; }
        public IHardware Gpu { get; set; }
        public string UDID { get; set; }
        public string VenderID { get; set; }
        public string SubVenderID { get; set; }
        public string DeviceID { get; set; }
        public string CardID { get; set; }

        public double Hash { get; set; }
        public double Dual { get; set; }
        public int Share { get; set; }
        public int ShareDual { get; set; }
        public int ICShareBefore { get; set; }
        public int ICShare { get; set; }

        public bool Unknown { get; set; }
        public bool IsAvailable { get; set; }

        public Sensor Volt { get; set; }
        public Sensor ClockC { get; set; }
        public Sensor ClockM { get; set; }
        public Sensor Temp { get; set; }
        public Sensor Load { get; set; }
        public Sensor FanRPM { get; set; }
        public Sensor FanPercent { get; set; }
        public int CoreVolt { get; set; }
        public int MemoryVolt { get; set; }
    }
}
