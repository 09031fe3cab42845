/*
 * Packs and unpacks a fixed 16-byte packet header. GetByte writes six fields in a fixed order and
 * SetByte reads them back in that same order, so the two methods must change together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PacketHeader
{
    public uint magic;
    public ushort id;
    public ushort size;
    public uint crc;
    public ushort seq;
    public ushort resend;
    public bool bComplete;
    /// <summary>
    /// Sum of the serialized field widths, 4+2+2+4+2+2 = 16; bComplete is not serialized.
    /// </summary>
    public static readonly ushort headerSize = 16;

    public PacketHeader()
    {
        Reset();
    }

    public void Reset()
    {
        magic = 0x3204F14A;
        id = 0;
        size = 0;
        crc = 0;
        seq = 0;
        resend = 0;
        // Marks the header as not yet filled from bytes; SetByte sets it true.
        bComplete = false;
    }

    /// <summary>
    /// Reads from index 0, so the array needs at least headerSize bytes; BitConverter uses the
    /// machine's byte order, the same order GetByte writes.
    /// </summary>
    public void SetByte(byte[] bytes)
    {
        int offset = 0;

        this.magic = BitConverter.ToUInt32(bytes, offset);
        offset += sizeof(uint);
        this.id = BitConverter.ToUInt16(bytes, offset);
        offset += sizeof(ushort);
        this.size = BitConverter.ToUInt16(bytes, offset);
        offset += sizeof(ushort);
        this.crc = BitConverter.ToUInt32(bytes, offset);
        offset += sizeof(uint);                 
        this.seq = BitConverter.ToUInt16(bytes, offset);
        offset += sizeof(ushort);
        this.resend = BitConverter.ToUInt16(bytes, offset);

        // Reached only after all six reads succeed; a too-short array throws before this line.
        this.bComplete = true;
    }

    public byte[] GetByte()
    {
        List<byte> buffer = new List<byte>();

        byte[] tmp = BitConverter.GetBytes(this.magic);
        buffer.AddRange(tmp);
        tmp = BitConverter.GetBytes(this.id);
        buffer.AddRange(tmp);
        tmp = BitConverter.GetBytes(this.size);
        buffer.AddRange(tmp);
        tmp = BitConverter.GetBytes(this.crc);
        buffer.AddRange(tmp);       
        tmp = BitConverter.GetBytes(this.seq);
        buffer.AddRange(tmp);
        tmp = BitConverter.GetBytes(this.resend);
        buffer.AddRange(tmp);

        // Always headerSize bytes long.
        return buffer.ToArray();
    }
}
