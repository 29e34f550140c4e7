namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.Protocols.StreamingProtocol
{
    using System;
    using Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments;
    using Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore;
    using Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.EventArguments;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.EventArguments;

    /// <summary>
    /// This class implements the <see cref="BaseProtocol"/> api interface for the water meter MagFlux streaming protocol.
    /// </summary>
    /// <seealso cref="Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.BaseProtocol" />
    public class StreamingProtocol : BaseProtocol
    {
        private StreamingDecoder _streamingDecode;

        private readonly bool _ignoreCorruptedData;
        private string _sensorIdMask;
        private string _uniqueIdMask;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamingProtocol"/> class.
        /// </summary>
        /// <param name="ident">The system-wide unique identifier.</param>
        /// <param name="ignoreCorruptedData">if set to <c>true</c> [ignore corrupted data].</param>
        public StreamingProtocol(string ident, bool ignoreCorruptedData = true)
            : base(ident)
        {
            _ignoreCorruptedData = ignoreCorruptedData;
        }

        // ---------------------------
        // Events
        // ---------------------------

        /// <summary>
        /// Occurs when record is decoded
        /// </summary>
        public override event EventHandler<BaseDataEventArgs> OnRecordIsDecoded;

        /// <summary>
        /// Sets the decoding mask for both sensorId and uniqueId.
        /// </summary>
        /// <param name="sensorIdMask">The sensor identifier mask, in decimal.</param>
        /// <param name="uniqueIdMask">The unique identifier mask, "0x" and HEX.</param>
        public void SetDecodingMask(string sensorIdMask, string uniqueIdMask)
        {
            _sensorIdMask = sensorIdMask;
            _uniqueIdMask = uniqueIdMask;
        }

        protected override void DecodeRecord(IPortDataEventArgs dataArgs)
        {
            string data = (string)dataArgs.GetData();

            // Protocol Decoder
            // ---------------------------
            _streamingDecode = new StreamingDecoder(_ignoreCorruptedData);
            // The masks must be set before decoding. Without them nothing matches and no event is
            // raised.
            _streamingDecode.SetDecodingMask(_sensorIdMask, _uniqueIdMask);

            _streamingDecode.DecodeMsg(data);
            if (_streamingDecode.DataMagFlux != null)
            {
                // The sync mark and received time come from the port data and are stamped onto the
                // record before any subscriber sees it.
                _streamingDecode.DataMagFlux.SyncMarkRecord = dataArgs.GetSyncMarkRecord();
                _streamingDecode.DataMagFlux.ReceivedTime = dataArgs.GetReceivedTime();
                // A record with a valid CRC is always raised. A record with a bad CRC is raised
                // only when corrupted data is not ignored. Otherwise the decoder discards it
                // before matching.
                if (_streamingDecode.DataMagFlux.IsValid)
                {
                    // Sync Decoding OutOput
                    // ---------------------------
                    OnRecordIsDecoded?.Invoke(this, new MagFluxFlowDataEventArgs()
                    {
                        NewData = _streamingDecode.DataMagFlux,
                        RawData = data
                    });
                }
                else if (!_ignoreCorruptedData)
                {
                    OnRecordIsDecoded?.Invoke(this, new MagFluxFlowDataEventArgs()
                    {
                        NewData = _streamingDecode.DataMagFlux,
                        RawData = data
                    });
                }
            }
        }
    }
}
