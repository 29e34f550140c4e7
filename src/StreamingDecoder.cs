namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.Protocols.StreamingProtocol
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.MeasurementRecords;
    using Jaltelio.Common.Utils.Crc16Ccitt;

    public class StreamingDecoder
    {
        private readonly MagFluxRecord _dataMagFluxDefault;
        private readonly bool _ignoreCorruptedData;

        private MagFluxRecord _dataMagFluxRec;

        private string _sensorIdMask;

        // ---------------------------
        // Fields
        // ---------------------------
        private string _uniqueIdMask;
        private const double MilliLitersToCmFactor = 0.000001;
        private const double CpuTimeToSecondsFactor = 0.0000152587890625;
        private const double CpuTimeOverflowS = 65536L;
        private const double LitersPerSecondToCmPerHourFactor = 3.6;
        private const double DefaultVolumeScaleRawPerMl = 1024L;
        private const double DefaultVolumeFactorRawToCm = 0.0000000009765625;
        private const double MaxGenesisAccuVolumeRaw = 4294967295L;
        private const double DefaultAccuDutOverflowVolumeCm = 4.194303999023437;
        private const double DisplayMlSetupDutOverflowVolumeCm = 1000L;
        private const double TofToSecondsFactor38Bit = 0.000000000003637978807091713;
        private const double AmplitudeToVoltFactor = 0.0000000002384185791015625;
        private const double PulseWidthToRelFactor = 0.00390625;
        private const double MaxMagFluxVolumeRaw = 18446744073709551615UL;
        private const double DefaultMagFluxOverflowVolumeCm = 1.8446744073709552E+13;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamingDecoder"/> class.
        /// </summary>
        /// <param name="ignoreCorruptedData">
        /// if set to <c>true</c> the MagFlux does ignore corrupted data otherwise if set to <c>false</c> the
        /// device will decode the telegrams with the wrong crc.
        /// </param>
        public StreamingDecoder(bool ignoreCorruptedData = true)
        {
            _ignoreCorruptedData = ignoreCorruptedData;

            _dataMagFluxDefault = new MagFluxRecord
            {
                VolumeCm = 0.0,
                ForwardVolumeCm = 0.0,
                NegativeReverseVolumeCm = 0.0,
                TimeS = 0.0,
                FlowRateCmPh = 0.0,
                StatusBits = 0x00000000,
                UniqueId = "?",
                SensorId = "?",
                Crc = 0xFFFF,
                OverflowVolumeCm = DefaultMagFluxOverflowVolumeCm,
                OverflowTimeS = CpuTimeOverflowS,
                IsValid = false
            };
           
            _dataMagFluxRec = _dataMagFluxDefault;
        }

        /// <summary>
        /// Gets the MagFlux_Data.
        /// </summary>
        /// <value>
        /// The MagFlux_Data.
        /// </value>
        public MagFluxRecord DataMagFlux
        {
            get; private set;
        }


        public void SetDecodingMask(string sensorIdMask, string uniqueIdMask)
        {
            _sensorIdMask = sensorIdMask;
            _uniqueIdMask = uniqueIdMask;
        }


        // ---------------------------
        // Decoding
        // ---------------------------

        /// <summary>
        /// Decodes the incoming messages.
        /// </summary>
        /// <param name="rawMsg">The raw MSG.</param>
        /// <returns>
        /// Returns true if telegram is not corrupted, otherwise returns false.
        /// </returns>
        public bool DecodeMsg(string rawMsg)
        {
            var crcIsValid = false;
           

            try
            {
                // Replace line feed with spaces.
                rawMsg = rawMsg.Replace('\n', ' ');

                // Split receives data string into its fields.
                var fields = rawMsg.Split(' ');

                var crcData = string.Empty;

                // Build telegram substring which is required
                // to calculate the CRC16 checksum on this message.
                for (var i = 0; i < fields.Length - 1; i++)
                {
                    crcData += fields[i];
                    crcData += " ";
                }

                var crcDataLength = crcData.Length;

                // Write message substring into a byte array,
                // because CRC16 calculator works with bytes.
                var crcBytes = new byte[crcDataLength];
                // Each char is cut to its low 8 bits, so the checksum assumes single-byte text;
                // wider chars would give a different CRC.
                for (var cnt = 0; cnt < crcDataLength; cnt += 1)
                {
                    crcBytes[cnt] = (byte)crcData[cnt];
                }

                // Calculate the CRC16 checksum for our message substring.
                var crcCalculated = Crc16Ccitt.CalculateMsb1021(crcBytes, 0, 0);

                var crcField = fields[fields.Length - 1];
                const NumberStyles numberStyleHex = NumberStyles.HexNumber;

                // This is the CRC reported in the telegram.
                var crcReceived = ushort.Parse(crcField, numberStyleHex);

                // Verify the received CRC is valid.
                crcIsValid = crcCalculated == crcReceived;

                // Check if decoded telegram is valid 
                // and check it was a streaming telegram (first field is either "@l" or "@n")
                if (!crcIsValid && _ignoreCorruptedData)
                {
                    return crcIsValid;
                }

                switch (fields[(int)ProtLsubString.ProtType])
                {
                    case "@l":
                    case "@n":
                        // Decode into a copy of the defaults, so the record handed out before stays as it was.
                        _dataMagFluxRec = _dataMagFluxDefault.Clone();
                        DecodeProtocolL(ref _dataMagFluxRec, fields);
                        break;
                    default:
                        return crcIsValid;
                }

                // A decoded UniqueId always starts with "0x" and a SensorId is always decimal, so
                // masks must use those forms. A null mask never matches, and then DataMagFlux
                // stays null.
                if (string.Equals(_uniqueIdMask, _dataMagFluxRec.UniqueId) &&
                    string.Equals(_sensorIdMask, _dataMagFluxRec.SensorId))
                {
                    // DataMagFlux refers to the same record object, so setting IsValid on the next
                    // line is still seen through it.
                    DataMagFlux = _dataMagFluxRec;
                    _dataMagFluxRec.IsValid = crcIsValid;
                }
            }
            catch (Exception)
            {
                // A field that does not parse leaves no record, so the telegram is reported as not valid.
                crcIsValid = false;
            }

        return crcIsValid;
        }

    
        // ---------------------------
        // Decode
        // ---------------------------

        /// <summary>
        /// Decodes the protocol asynchronous protocol type L.
        /// </summary>
        /// <param name="dataMagFluxRec">Magmet data.</param>
        /// <param name="fields">The fields.</param>
        private static void DecodeProtocolL(ref MagFluxRecord dataMagFluxRec, IList<string> fields)
        {

            // The timestamp is set before parsing.
            dataMagFluxRec.DecodedTime = DateTimeOffset.UtcNow;
            const NumberStyles numberStyleHex = NumberStyles.HexNumber;
            const NumberStyles numberHexSpec = NumberStyles.AllowHexSpecifier;

            // Record crc.
            dataMagFluxRec.Crc = ushort.Parse(fields[fields.Count - 1], numberStyleHex);
            // Raw volume is in millilitres, and 1 mL is 1e-6 cubic metres. A raw value of 2500
            // gives 0.0025.
            dataMagFluxRec.ForwardVolumeCm = ulong.Parse(fields[(int)ProtLsubString.FwdVolume], numberHexSpec) * MilliLitersToCmFactor;
            // Reverse volume is stored as a negative number, so the sum below is forward minus
            // reverse.
            dataMagFluxRec.NegativeReverseVolumeCm = ulong.Parse(fields[(int)ProtLsubString.RevVolume], numberHexSpec) * MilliLitersToCmFactor * -1;
            // CPU time counts 1/65536 s ticks. A raw value of 0x18000 (98304) gives 1.5 s, and it
            // wraps after 65536 s.
            dataMagFluxRec.TimeS = uint.Parse(fields[(int)ProtLsubString.CpuTime], numberHexSpec) * CpuTimeToSecondsFactor;

           

            dataMagFluxRec.VolumeCm = dataMagFluxRec.ForwardVolumeCm + dataMagFluxRec.NegativeReverseVolumeCm;

            // Unsigned to signed conversion.
            var rawFlowRate = uint.Parse(fields[(int)ProtLsubString.FlowRate], numberHexSpec);
            // GetBytes and ToSingle use the same byte order, so the bit pattern is kept. For
            // example, 0x3F800000 is 1.0 L/s, which gives 3.6 m³/h.
            dataMagFluxRec.FlowRateCmPh = BitConverter.ToSingle(BitConverter.GetBytes(rawFlowRate), 0) * LitersPerSecondToCmPerHourFactor;

            

            dataMagFluxRec.StatusBits = uint.Parse(fields[(int)ProtLsubString.StatusBits], numberHexSpec);
            dataMagFluxRec.UniqueId = "0x" + fields[(int)ProtLsubString.UniqueId];

            // The sensor ID arrives as hex but is stored in decimal, so the field "1F" becomes
            // "31".
            var numSensId = uint.Parse(fields[(int)ProtLsubString.SensorId], numberHexSpec);
            dataMagFluxRec.SensorId = numSensId.ToString();

        }

        /// <summary>
        /// These are the field positions after splitting on spaces. The CRC is always taken from
        /// the last field, not from a fixed index.
        /// </summary>
        private enum ProtLsubString
        {
            ProtType = 0,
            FwdVolume = 1,
            RevVolume = 2,
            CpuTime = 3,
            FlowRate = 4,
            StatusBits = 5,
            UniqueId = 6,
            SensorId = 7
        }
    }
}
