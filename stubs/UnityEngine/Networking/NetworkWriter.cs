// Stand-in for UNET's NetworkWriter/NetworkReader (engine not available here): packed unsigned ints as 7-bit varints over a byte buffer.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        List<byte> buffer = new List<byte>();

        /// <summary>
        /// Unlike UNET's range-prefix encoding, this writes 7-bit groups, low first, with 0x80
        /// marking more.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                buffer.Add((byte)(value | 0x80));
                value >>= 7;
            }
            buffer.Add((byte)value);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }
    }

    public class NetworkReader
    {
        byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = buffer[position++];
                value |= (uint)(b & 0x7F) << shift;
                if (b < 0x80)
                {
                    return value;
                }
            }
        }
    }
}
