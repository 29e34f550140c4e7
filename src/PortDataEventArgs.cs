namespace Jaltelio.Common.Hardware.Interfaces.Ports.PortCore.EventArguments
{
    using System;

    /// <summary>
    /// What a port hands on for each telegram it receives.
    /// </summary>
    public class PortDataEventArgs : EventArgs, IPortDataEventArgs
    {
        private readonly object _data;
        private readonly long _syncMarkRecord;
        private readonly DateTimeOffset _receivedTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortDataEventArgs"/> class.
        /// </summary>
        /// <param name="data">The received data, the telegram text.</param>
        /// <param name="syncMarkRecord">The port's sync mark of the data.</param>
        /// <param name="receivedTime">The time the data was received.</param>
        public PortDataEventArgs(object data, long syncMarkRecord, DateTimeOffset receivedTime)
        {
            _data = data;
            _syncMarkRecord = syncMarkRecord;
            _receivedTime = receivedTime;
        }

        /// <inheritdoc />
        public object GetData()
        {
            return _data;
        }

        /// <inheritdoc />
        public long GetSyncMarkRecord()
        {
            return _syncMarkRecord;
        }

        /// <inheritdoc />
        public DateTimeOffset GetReceivedTime()
        {
            return _receivedTime;
        }
    }
}
