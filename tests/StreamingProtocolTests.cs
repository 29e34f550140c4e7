/*
 * Checks that StreamingProtocol raises OnRecordIsDecoded only for the masked meter's telegrams.
 * Each event carries the raw line, and the record gets the port's sync mark and received time.
 * Corrupted telegrams are dropped or passed on as invalid, depending on the ignore flag. Feed
 * builds the protocol with fixed masks, collects every event, and feeds line i with sync mark i +
 * 1 and received time Received plus i + 1 seconds.
 */
namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.Protocols.StreamingProtocol.Tests
{
    using System;
    using System.Collections.Generic;
    using Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.EventArguments;
    using Xunit;

    /// <summary>
    /// Tests of streaming port data into record events with <see cref="StreamingProtocol"/>.
    /// </summary>
    public class StreamingProtocolTests
    {
        /// <summary>
        /// A fixed base time makes the received-time assertions exact.
        /// </summary>
        private static readonly DateTimeOffset Received = new DateTimeOffset(2026, 12, 13, 12, 0, 0, TimeSpan.Zero);

        [Fact]
        public void OnPortDataReceived_Telegrams_RaisesStampedRecordsOfTheMaskedMeter()
        {
            string[] lines =
            {
                "@l 9C4 1F4 18000 3F800000 0 A1B2C3D4 1F 8A67",
                "@l 64 0 10000 3F800000 0 00C0FFEE 2 E1EA",
                "@n 2710 0 30000 40000000 5 A1B2C3D4 1F F036"
            };
            var raised = Feed(true, lines);

            // The middle line belongs to another meter, so only two events arrive. The second one
            // keeps sync mark 3 from the port's numbering instead of the event count.
            Assert.Equal(2, raised.Count);
            Assert.Equal(lines[0], raised[0].RawData);
            Assert.Equal(1, raised[0].NewData.SyncMarkRecord);
            Assert.Equal(Received.AddSeconds(1), raised[0].NewData.ReceivedTime);
            Assert.Equal(0.002, raised[0].NewData.VolumeCm, 12);
            Assert.Equal(lines[2], raised[1].RawData);
            Assert.Equal(3, raised[1].NewData.SyncMarkRecord);
            Assert.Equal(Received.AddSeconds(3), raised[1].NewData.ReceivedTime);
            Assert.Equal(0.01, raised[1].NewData.VolumeCm, 12);
        }

        [Fact]
        public void OnPortDataReceived_CorruptedTelegram_DroppedOrPassedOnAsInvalid()
        {
            const string corrupted = "@l 9C4 1F4 18000 3F800000 0 A1B2C3D4 1F 8A68";

            Assert.Empty(Feed(true, corrupted));
            // Assert.Single also fails if the corrupted line raised more than one event.
            Assert.False(Assert.Single(Feed(false, corrupted)).NewData.IsValid);
        }

        private static List<MagFluxFlowDataEventArgs> Feed(bool ignoreCorruptedData, params string[] lines)
        {
            var protocol = new StreamingProtocol("MagFlux", ignoreCorruptedData);
            protocol.SetDecodingMask("31", "0xA1B2C3D4");
            var raised = new List<MagFluxFlowDataEventArgs>();
            // Assert.IsType both checks the event type and casts it for the list.
            protocol.OnRecordIsDecoded += (sender, e) => raised.Add(Assert.IsType<MagFluxFlowDataEventArgs>(e));

            for (var i = 0; i < lines.Length; i++)
            {
                protocol.OnPortDataReceived(null, new PortDataEventArgs(lines[i], i + 1, Received.AddSeconds(i + 1)));
            }

            return raised;
        }
    }
}
