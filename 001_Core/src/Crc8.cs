/// <summary>
/// https://en.wikipedia.org/wiki/Cyclic_redundancy_check
/// C# implementation of the CRC8 algorithm
/// </summary>
public static class Crc8
{
    // Polynomial 'x^8 + x^2 + x^1 + 1
    private const byte POLY = 7;

    /*
     * Function [u8CRC] = Cal_CRC8_Byte(u8Data, u8CRC)
     * argument:
     * u8Data   - input data.
     * u8CRC    - A variable, the initial value is 0.
     * return:
     * u8CRC    - CRC value.
     */
    public static byte Cal_CRC8_Byte(byte u8Data, byte u8CRC)
    {
        // CRC-8,x^8+x^2+x+1, 9bit Poly = 100000111
        for (byte i = 0; i < 8; i++)
        {
            // Tests the top bit of the data XOR CRC, which decides whether the polynomial is
            // applied after the shift.
            bool bFlag = ((u8CRC ^ u8Data) & 0x80) != 0;
            u8CRC <<= 1;
            if (bFlag)
                u8CRC ^= POLY;
            // Shifting inside a byte drops the high bit, so eight shifts consume the whole input
            // byte.
            u8Data <<= 1;
        }
        return u8CRC;
    }

    /*
     * Function [u8CRC] = CRC8_Cal(pu8Packet)
     * argument:
     * pu8Packet- input data
     * return:
     * u8CRC    - CRC value
     */
    public static byte CRC8_Cal(byte[] pu8Packet)
    {
        // Starts from 0xFF and walks the array from its last byte to its first; an empty array
        // returns 0xFF.
        byte u8CRC = 0xFF;
        //case: data order is inverted, use loop
        for (var u32Cnt = pu8Packet.Length - 1; u32Cnt >= 0; u32Cnt--)
        {
            u8CRC = Cal_CRC8_Byte(pu8Packet[u32Cnt], u8CRC);
        }
        return u8CRC;
    }

    /*
     * Function CRC8_Chk(pu8Packet, u8Crc)
     *
     * argument:
     * pu8Packet- input data
     * u8Crc    - crc value
     * return:
     * u8CRC    - CRC value
     */
    public static byte CRC8_Chk(byte[] pu8Packet, byte u8Crc)
    {
        byte u8CRC = 0xFF;
        //case: data order is inverted, use loop
        for (var u32Cnt = pu8Packet.Length - 1; u32Cnt >= 0; u32Cnt--)
        {
            u8CRC = Cal_CRC8_Byte(pu8Packet[u32Cnt], u8CRC);
        }

        // Feeds the supplied CRC byte through the same step after the data, so the result can be
        // compared against an expected remainder.
        u8CRC = Cal_CRC8_Byte(u8Crc, u8CRC);
        return u8CRC;
    }
}
