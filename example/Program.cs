namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.Example
{
    using System;
    using System.Globalization;
    using Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments;
    using Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.EventArguments;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.EventArguments;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.Protocols.StreamingProtocol;

    /// <summary>
    /// Does the meter port's part: reads telegram lines from standard input, hands each on to a
    /// <see cref="StreamingProtocol"/> and prints the records it raises.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example.
        /// </summary>
        /// <param name="args">The sensor id mask, the unique id mask and optionally "keep-corrupted".</param>
        /// <returns>0, or 1 when the masks are missing.</returns>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: <sensor id mask, decimal> <unique id mask, 0x and hex> [keep-corrupted]");
                return 1;
            }

            var protocol = new StreamingProtocol("MagFlux", !(args.Length > 2 && args[2] == "keep-corrupted"));
            protocol.SetDecodingMask(args[0], args[1]);
            protocol.OnRecordIsDecoded += PrintRecord;

            string line;
            long lineNumber = 0;
            while ((line = Console.ReadLine()) != null)
            {
                protocol.OnPortDataReceived(null, new PortDataEventArgs(line, ++lineNumber, DateTimeOffset.Now));
            }

            return 0;
        }

        private static void PrintRecord(object sender, BaseDataEventArgs e)
        {
            var record = ((MagFluxFlowDataEventArgs)e).NewData;
            Console.WriteLine(string.Format(
                CultureInfo.InvariantCulture,
                "{0} sync={1} received={2:O} sensor={3} unique={4} valid={5} volume={6} forward={7} reverse={8} time={9} flow={10} status=0x{11:X8} crc=0x{12:X4}",
                ((StreamingProtocol)sender).Ident,
                record.SyncMarkRecord,
                record.ReceivedTime,
                record.SensorId,
                record.UniqueId,
                record.IsValid,
                record.VolumeCm,
                record.ForwardVolumeCm,
                record.NegativeReverseVolumeCm,
                record.TimeS,
                record.FlowRateCmPh,
                record.StatusBits,
                record.Crc));
        }
    }
}
