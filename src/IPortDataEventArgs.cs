namespace Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments
{
    using System;

    /// <summary>
    /// The data that a port hands on to a protocol for each telegram it receives.
    /// </summary>
    public interface IPortDataEventArgs
    {
        /// <summary>
        /// Gets the received data, the telegram text.
        /// </summary>
        /// <returns>The received data.</returns>
        object GetData();

        /// <summary>
        /// Gets the port's sync mark of the received data.
        /// </summary>
        /// <returns>The sync mark.</returns>
        long GetSyncMarkRecord();

        /// <summary>
        /// Gets the time the data was received.
        /// </summary>
        /// <returns>The received time.</returns>
        DateTimeOffset GetReceivedTime();
    }
}
