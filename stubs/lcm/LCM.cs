// Stand-in for LCM's C# binding (namespace LCM.LCM), which no package registry serves. It holds
// only the members this project calls. Its transport is not LCM's UDP multicast, which needs
// multicast on the loopback: each Publish sends one UDP datagram (channel name, a 0 byte, the
// encoded message) to the loopback broadcast address on the URL's port, and every instance on the
// machine listens on that port, so nothing leaves the machine. A message must fit in one datagram.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LCM.LCM
{
    /// <summary>
    /// A message type that writes itself with its fingerprint and reads its fields back.
    /// </summary>
    public interface LCMEncodable
    {
        void Encode(LCMDataOutputStream outs);
        void _decodeRecursive(LCMDataInputStream ins);
    }

    public interface LCMSubscriber
    {
        void MessageReceived(LCM lcm, string channel, LCMDataInputStream ins);
    }

    /// <summary>
    /// Big-endian writer, as LCM's wire format is.
    /// </summary>
    public class LCMDataOutputStream
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly byte[] scratch = new byte[8];

        public void Write(long value)
        {
            BinaryPrimitives.WriteInt64BigEndian(scratch, value);
            buffer.Write(scratch, 0, 8);
        }

        public void Write(int value)
        {
            BinaryPrimitives.WriteInt32BigEndian(scratch, value);
            buffer.Write(scratch, 0, 4);
        }

        public void Write(double value)
        {
            BinaryPrimitives.WriteDoubleBigEndian(scratch, value);
            buffer.Write(scratch, 0, 8);
        }

        public void Write(byte value)
        {
            buffer.WriteByte(value);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }
    }

    /// <summary>
    /// Big-endian reader over one message; reading past its end throws EndOfStreamException.
    /// </summary>
    public class LCMDataInputStream
    {
        private readonly byte[] data;
        private int position;

        public LCMDataInputStream(byte[] data)
        {
            this.data = data;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (position + count > data.Length)
                throw new EndOfStreamException("LCM Decode error: message too short");
            position += count;
            return new ReadOnlySpan<byte>(data, position - count, count);
        }

        public long ReadInt64()
        {
            return BinaryPrimitives.ReadInt64BigEndian(Take(8));
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32BigEndian(Take(4));
        }

        public double ReadDouble()
        {
            return BinaryPrimitives.ReadDoubleBigEndian(Take(8));
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }
    }

    /// <summary>
    /// One bus endpoint on the port of a URL such as "udpm://239.255.76.67:7667".
    /// </summary>
    public class LCM
    {
        private readonly Socket socket;
        private readonly IPEndPoint target;
        private readonly Dictionary<string, List<LCMSubscriber>> subscribers = new Dictionary<string, List<LCMSubscriber>>();

        public LCM(string url)
        {
            int port = new Uri(url).Port;
            target = new IPEndPoint(IPAddress.Parse("127.255.255.255"), port);

            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            socket.Bind(new IPEndPoint(IPAddress.Any, port));

            Thread receiver = new Thread(ReceiveLoop);
            receiver.IsBackground = true;
            receiver.Start();
        }

        public void Publish(string channel, LCMEncodable msg)
        {
            LCMDataOutputStream outs = new LCMDataOutputStream();
            foreach (byte b in Encoding.UTF8.GetBytes(channel))
                outs.Write(b);
            outs.Write((byte)0);
            msg.Encode(outs);
            socket.SendTo(outs.ToArray(), target);
        }

        public void Subscribe(string channel, LCMSubscriber subscriber)
        {
            lock (subscribers)
            {
                if (!subscribers.ContainsKey(channel))
                    subscribers[channel] = new List<LCMSubscriber>();
                subscribers[channel].Add(subscriber);
            }
        }

        public void Close()
        {
            socket.Close();
        }

        private void ReceiveLoop()
        {
            byte[] datagram = new byte[65536];
            while (true)
            {
                int length;
                try
                {
                    length = socket.Receive(datagram);
                }
                catch (Exception)
                {
                    // Close() ends the loop.
                    return;
                }

                int end = Array.IndexOf(datagram, (byte)0, 0, length);
                if (end < 0)
                    continue;
                string channel = Encoding.UTF8.GetString(datagram, 0, end);
                byte[] body = new byte[length - end - 1];
                Array.Copy(datagram, end + 1, body, 0, body.Length);

                LCMSubscriber[] handlers;
                lock (subscribers)
                {
                    if (!subscribers.ContainsKey(channel))
                        continue;
                    handlers = subscribers[channel].ToArray();
                }
                foreach (LCMSubscriber handler in handlers)
                {
                    handler.MessageReceived(this, channel, new LCMDataInputStream(body));
                }
            }
        }
    }
}
