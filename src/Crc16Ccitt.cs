namespace Jaltelio.Common.Utils.Crc16Ccitt
{
    /// <summary>
    /// Calculates CRC-16 checksums with the CCITT polynomial 0x1021.
    /// </summary>
    public static class Crc16Ccitt
    {
        private const ushort Polynomial = 0x1021;

        /// <summary>
        /// Calculates the CRC-16 with polynomial 0x1021, most significant bit first, with no reflection and no
        /// final XOR. Started from 0 it is CRC-16/XMODEM.
        /// </summary>
        /// <param name="data">The bytes to check.</param>
        /// <param name="offset">The index of the first byte; the checksum runs to the end of the data.</param>
        /// <param name="initialValue">The value the register starts from.</param>
        /// <returns>The checksum.</returns>
        public static ushort CalculateMsb1021(byte[] data, int offset, ushort initialValue)
        {
            var crc = initialValue;

            for (var i = offset; i < data.Length; i++)
            {
                crc ^= (ushort)(data[i] << 8);

                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0
                        ? (ushort)((crc << 1) ^ Polynomial)
                        : (ushort)(crc << 1);
                }
            }

            return crc;
        }
    }
}
