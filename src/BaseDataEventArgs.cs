namespace Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.EventArguments
{
    using System;

    /// <summary>
    /// The base of the event arguments that a protocol raises for a decoded record.
    /// </summary>
    public class BaseDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the raw data the record was decoded from.
        /// </summary>
        public string RawData { get; set; }
    }
}
