using System;
using System.Net.Sockets;

/// <summary>
/// Receive state of the game server socket: the stream, the chunk buffer, where the chunk goes in
/// the whole body (Offset) and how much of the chunk has arrived.
/// </summary>
public class ClientState
{
    NetworkStream mNetStream;
    byte[] mByteBuffer;
    int mOffset;
    int mTotalRecvBytes;
    int mAccumRecvBytes;

    public NetworkStream NetStream { get { return mNetStream; } }
    public byte[] ByteBuffer { get { return mByteBuffer; } }
    public int Offset { get { return mOffset; } }
    public int TotalRecvBytes { get { return mTotalRecvBytes; } set { mTotalRecvBytes = value; } }
    public int AccumRecvBytes { get { return mAccumRecvBytes; } }

    public void SetNetStream(NetworkStream netStream)
    {
        mNetStream = netStream;
    }

    public void SetBuffer(byte[] buffer)
    {
        mByteBuffer = buffer;
    }

    public void SetOffset(int offset)
    {
        mOffset = offset;
    }

    public void AddRecvBytes(int recvBytes)
    {
        mAccumRecvBytes += recvBytes;
    }

    public void Reset()
    {
        mOffset = 0;
        mTotalRecvBytes = 0;
        mAccumRecvBytes = 0;
    }

    /// <summary>
    /// Reads up to size bytes into the buffer at offset; the callback gets this state. A read that
    /// ends after its stream was replaced is dropped, and an exception leaving the callback is
    /// logged and goes no further, as a socket callback's does in the player.
    /// </summary>
    public IAsyncResult BeginRead(int offset, int size, AsyncCallback callback)
    {
        NetworkStream stream = mNetStream;
        return stream.BeginRead(mByteBuffer, offset, size, (IAsyncResult asyncResult) => {
            if (stream != mNetStream)
                return;
            try
            {
                callback(asyncResult);
            }
            catch (Exception e)
            {
                LogManager.Log(LogType.NetWork, "[ClientState] {0}", e.Message);
            }
        }, this);
    }
}
