namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.EventArguments
{
    using Jaltelio.Common.Hardware.Interfaces.Protocols.ProtocolCore.EventArguments;
    using Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.MeasurementRecords;

    /// <summary>
    /// The event arguments raised for a decoded MagFlux record.
    /// </summary>
    public class MagFluxFlowDataEventArgs : BaseDataEventArgs
    {
        /// <summary>
        /// Gets or sets the decoded record.
        /// </summary>
        public MagFluxRecord NewData { get; set; }
    }
}
