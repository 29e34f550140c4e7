namespace Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore
{
    using System;
    using Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments;
    using Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.EventArguments;

    /// <summary>
    /// The base of a protocol that decodes the data of a port into records.
    /// </summary>
    public abstract class BaseProtocol
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseProtocol"/> class.
        /// </summary>
        /// <param name="ident">The system-wide unique identifier.</param>
        protected BaseProtocol(string ident)
        {
            Ident = ident;
        }

        /// <summary>
        /// Occurs when record is decoded
        /// </summary>
        public abstract event EventHandler<BaseDataEventArgs> OnRecordIsDecoded;

        /// <summary>
        /// Gets the system-wide unique identifier.
        /// </summary>
        public string Ident { get; }

        /// <summary>
        /// Hands the data that a port received on to the protocol's decoding; a port's data event can be hooked to it.
        /// </summary>
        /// <param name="sender">The port that received the data.</param>
        /// <param name="dataArgs">The port data.</param>
        public void OnPortDataReceived(object sender, IPortDataEventArgs dataArgs)
        {
            DecodeRecord(dataArgs);
        }

        /// <summary>
        /// Decodes the data that a port received.
        /// </summary>
        /// <param name="dataArgs">The port data.</param>
        protected abstract void DecodeRecord(IPortDataEventArgs dataArgs);
    }
}
