/*
 * Builds a GPULists of three hand-filled cards, prints how many it counts as available and writes
 * its DataSet to the console as XML. When a first argument is given, it becomes the WanIPUrl of a
 * PC, whose DataSet is written the same way. Card 1 has only temperature and load sensors and card
 * 2 is flagged Unknown, so the output shows what the report gives for absent readings.
 */
using System;
using Rallelix.COIN.Monitor;
using Rallelix.Framework.Device.Hardware;

namespace Example
{
    /// <summary>
    /// Prints the GPU report of three cards and, given the address service's URL as the first
    /// argument, the computer's report.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GPULists gpus = new GPULists { UserID = "user", Worker = "rig1" };
            gpus.Add(new GPU { GPUNo = 0, Gpu = new Device { Name = "GeForce GTX 1070" }, IsAvailable = true, Hash = 30.5, Share = 12,
                Volt = new Sensor { Value = 1.25f }, ClockC = new Sensor { Value = 1800 }, ClockM = new Sensor { Value = 4000 },
                Temp = new Sensor { Value = 61 }, Load = new Sensor { Value = 99 }, FanRPM = new Sensor { Value = 1900 }, FanPercent = new Sensor { Value = 55 } });
            gpus.Add(new GPU { GPUNo = 1, Gpu = new Device { Name = "Radeon RX 580" }, IsAvailable = true, Hash = 28.1, Share = 9,
                Temp = new Sensor { Value = 58 }, Load = new Sensor { Value = 97 } });
            gpus.Add(new GPU { GPUNo = 2, Gpu = new Device { Name = "Unknown card" }, Unknown = true });

            // Cards 0 and 1 set IsAvailable and card 2 leaves it false, so by the count test this
            // prints 2.
            Console.WriteLine("Available cards: " + gpus.GetAvailableCount());
            gpus.GetDataSet().WriteXml(Console.Out);
            Console.WriteLine();

            if (args.Length > 0)
            {
                PC pc = new PC("user", "rig1") { WanIPUrl = args[0] };
                pc.GetDataSet().WriteXml(Console.Out);
                Console.WriteLine();
            }
        }
    }
}
