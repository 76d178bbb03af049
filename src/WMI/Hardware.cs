/*
 * Wraps an IHardware as a WMI instance, copying its name, identifier, type and parent identifier
 * into strings when it is constructed. Update is empty, so these values keep their constructor
 * snapshot.
 */
using System.Management;
using System.Management.Instrumentation;
using Rallelix.Framework.Device.Hardware;

namespace Rallelix.COIN.Monitor.WMI
{
    [InstrumentationClass(InstrumentationType.Instance)]
    public class Hardware : IWmiObject
    {
        public string HardwareType { get; private set; }
        public string Identifier { get; private set; }
        public string Name { get; private set; }
        public string Parent { get; private set; }

        public Hardware(IHardware hardware)
        {
            this.Name = hardware.Name;
            this.Identifier = hardware.Identifier.ToString();
            this.HardwareType = hardware.HardwareType.ToString();
            // Hardware with no parent gets an empty string rather than null.
            this.Parent = hardware.Parent == null ? "" : hardware.Parent.Identifier.ToString();
        }

        public void Update()
        { }
    }
}
