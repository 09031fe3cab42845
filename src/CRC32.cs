using System.Text;

/// <summary>
/// CRC-32 (IEEE 802.3, reflected 0xEDB88320) of a packet's json text, put in the packet header.
/// </summary>
public class CRC32
{
    static uint[] mTable;

    public static uint getCRC(string str)
    {
        if (mTable == null)
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            mTable = table;
        }

        byte[] bytes = Encoding.UTF8.GetBytes(str);
        uint crc = 0xFFFFFFFF;
        for (int i = 0; i < bytes.Length; i++)
            crc = mTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
        return crc ^ 0xFFFFFFFF;
    }
}
