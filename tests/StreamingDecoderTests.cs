/*
 * Checks that StreamingDecoder fills DataMagFlux only for telegrams that match the sensor id and
 * unique id set by SetDecodingMask, and that a CRC mismatch makes DecodeMsg return false. With a
 * mismatch, the ignore flag decides between leaving no record and keeping one marked invalid.
 * Telegram and CorruptedTelegram differ only in their last field, the CRC. MaskedDecoder sets the
 * masks to the ids these telegrams carry. A last test pins Crc16Ccitt to the XMODEM check value.
 */
namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.Protocols.StreamingProtocol.Tests
{
    using System.Text;
    using Jaltelio.Common.Utils.Crc16Ccitt;
    using Xunit;

    /// <summary>
    /// Tests of decoding one telegram with <see cref="StreamingDecoder"/>.
    /// </summary>
    public class StreamingDecoderTests
    {
        private const string Telegram = "@l 9C4 1F4 18000 3F800000 0 A1B2C3D4 1F 8A67";
        private const string CorruptedTelegram = "@l 9C4 1F4 18000 3F800000 0 A1B2C3D4 1F 8A68";

        [Fact]
        public void DecodeMsg_MaskedTelegram_FillsDataMagFluxInConvertedUnits()
        {
            var decoder = MaskedDecoder(true);

            Assert.True(decoder.DecodeMsg(Telegram));
            var record = decoder.DataMagFlux;
            Assert.Equal(0.0025, record.ForwardVolumeCm, 12);
            Assert.Equal(-0.0005, record.NegativeReverseVolumeCm, 12);
            Assert.Equal(0.002, record.VolumeCm, 12);
            Assert.Equal(1.5, record.TimeS, 12);
            Assert.Equal(3.6, record.FlowRateCmPh, 6);
            Assert.Equal(0u, record.StatusBits);
            Assert.Equal("0xA1B2C3D4", record.UniqueId);
            // The telegram's sensor field 1F is hex 31, so SensorId comes out in decimal and
            // matches the mask "31".
            Assert.Equal("31", record.SensorId);
            Assert.Equal(0x8A67, record.Crc);
            Assert.True(record.IsValid);
            Assert.Equal(1.8446744073709552E+13, record.OverflowVolumeCm);

            // Another meter's telegram leaves the masked meter's record as it was.
            Assert.True(decoder.DecodeMsg("@l 64 0 10000 3F800000 0 00C0FFEE 2 E1EA"));
            // A telegram from another meter still makes DecodeMsg return true, yet the decoder
            // keeps the very same record object with its old values.
            Assert.Same(record, decoder.DataMagFlux);
            Assert.Equal("0xA1B2C3D4", record.UniqueId);
            Assert.Equal(0.002, record.VolumeCm, 12);

            // The "@n" telegram for the masked meter updates the record, so DataMagFlux is read
            // again before checking its new values.
            Assert.True(decoder.DecodeMsg("@n 2710 0 30000 40000000 5 A1B2C3D4 1F F036"));
            record = decoder.DataMagFlux;
            Assert.Equal(0.01, record.VolumeCm, 12);
            Assert.Equal(3.0, record.TimeS, 12);
            Assert.Equal(7.2, record.FlowRateCmPh, 6);
            Assert.Equal(5u, record.StatusBits);
        }

        [Fact]
        public void DecodeMsg_UnmatchedCorruptedOrEmpty_LeavesNoRecordOrAnInvalidOne()
        {
            var otherMeter = new StreamingDecoder();
            otherMeter.SetDecodingMask("2", "0x00C0FFEE");
            // When the ids do not match the mask, or no mask was set at all, DecodeMsg returns
            // true and DataMagFlux stays null.
            Assert.True(otherMeter.DecodeMsg(Telegram));
            Assert.Null(otherMeter.DataMagFlux);

            var noMask = new StreamingDecoder();
            Assert.True(noMask.DecodeMsg(Telegram));
            Assert.Null(noMask.DataMagFlux);

            var ignoring = MaskedDecoder(true);
            // With ignoring on, a CRC mismatch returns false and stores nothing; with ignoring
            // off, the record is stored with IsValid false and the CRC the telegram reported.
            Assert.False(ignoring.DecodeMsg(CorruptedTelegram));
            Assert.Null(ignoring.DataMagFlux);

            var keeping = MaskedDecoder(false);
            Assert.False(keeping.DecodeMsg(CorruptedTelegram));
            Assert.False(keeping.DataMagFlux.IsValid);
            Assert.Equal(0x8A68, keeping.DataMagFlux.Crc);

            // An empty line is rejected with false rather than treated as a skipped telegram.
            Assert.False(new StreamingDecoder().DecodeMsg(string.Empty));

            // A right CRC over a field that is not hex reports false and changes no record.
            Assert.True(keeping.DecodeMsg(Telegram));
            Assert.False(keeping.DecodeMsg("@l 2710 0 30000 40000000 ZZ A1B2C3D4 1F AB5C"));
            Assert.Equal(0.002, keeping.DataMagFlux.VolumeCm, 12);
        }

        [Fact]
        public void CalculateMsb1021_CheckString_GivesXmodemCheckValue()
        {
            // "123456789" started from 0 is the standard check input, and 0x31C3 is the well-known
            // CRC-16/XMODEM result.
            Assert.Equal(0x31C3, Crc16Ccitt.CalculateMsb1021(Encoding.ASCII.GetBytes("123456789"), 0, 0));
        }

        private static StreamingDecoder MaskedDecoder(bool ignoreCorruptedData)
        {
            var decoder = new StreamingDecoder(ignoreCorruptedData);
            decoder.SetDecodingMask("31", "0xA1B2C3D4");
            return decoder;
        }
    }
}
