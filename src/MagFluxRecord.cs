namespace Jaltelio.Common.Hardware.WaterMeter.MagFlux.DataPackages.MeasurementRecords
{
    using System;

    /// <summary>
    /// A measurement record decoded from a MagFlux telegram.
    /// </summary>
    public class MagFluxRecord
    {
        /// <summary>
        /// Gets or sets the volume, forward plus negative reverse, in m³.
        /// </summary>
        public double VolumeCm { get; set; }

        /// <summary>
        /// Gets or sets the forward volume in m³.
        /// </summary>
        public double ForwardVolumeCm { get; set; }

        /// <summary>
        /// Gets or sets the reverse volume as a negative number, in m³.
        /// </summary>
        public double NegativeReverseVolumeCm { get; set; }

        /// <summary>
        /// Gets or sets the meter's CPU time in seconds.
        /// </summary>
        public double TimeS { get; set; }

        /// <summary>
        /// Gets or sets the flow rate in m³/h.
        /// </summary>
        public double FlowRateCmPh { get; set; }

        /// <summary>
        /// Gets or sets the volume at which the meter's volume wraps, in m³.
        /// </summary>
        public double OverflowVolumeCm { get; set; }

        /// <summary>
        /// Gets or sets the time at which the meter's CPU time wraps, in seconds.
        /// </summary>
        public double OverflowTimeS { get; set; }

        /// <summary>
        /// Gets or sets the status bits.
        /// </summary>
        public uint StatusBits { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier, starting with "0x".
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the sensor identifier, in decimal.
        /// </summary>
        public string SensorId { get; set; }

        /// <summary>
        /// Gets or sets the CRC reported in the telegram.
        /// </summary>
        public ushort Crc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the telegram's CRC is valid.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the time the record was decoded.
        /// </summary>
        public DateTimeOffset DecodedTime { get; set; }

        /// <summary>
        /// Gets or sets the time the port received the telegram.
        /// </summary>
        public DateTimeOffset ReceivedTime { get; set; }

        /// <summary>
        /// Gets or sets the port's sync mark of the telegram.
        /// </summary>
        public long SyncMarkRecord { get; set; }

        /// <summary>
        /// Creates a copy of the record.
        /// </summary>
        /// <returns>The copy.</returns>
        public MagFluxRecord Clone()
        {
            return (MagFluxRecord)MemberwiseClone();
        }
    }
}
