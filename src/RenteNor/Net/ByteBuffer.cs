/*
 * Copies bytes into and out of one fixed array at a single cursor that each Put and Get advances;
 * SetPosition moves the cursor back to reread.
 */
using System;

namespace RenteNor.Net
{
    /// <summary>
    /// Fixed-capacity buffer with one read/write position; shorts are big-endian. Bytes never
    /// written stay zero.
    /// </summary>
    public class ByteBuffer
    {
        private readonly byte[] buffer;
        private int position;

        public ByteBuffer(int capacity)
        {
            buffer = new byte[capacity];
        }

        public void PutShort(short value)
        {
            // High byte first: 0x1234 is stored as 0x12, then 0x34.
            Put(new byte[] { (byte)(value >> 8), (byte)value });
        }

        public void Put(byte[] src)
        {
            // Past capacity, Array.Copy throws and position stays as it was.
            Array.Copy(src, 0, buffer, position, src.Length);
            position += src.Length;
        }

        public void SetPosition(int newPosition)
        {
            position = newPosition;
        }

        public void Get(byte[] dst)
        {
            Array.Copy(buffer, position, dst, 0, dst.Length);
            position += dst.Length;
        }
    }
}
