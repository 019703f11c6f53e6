using System.Timers;
using LCM.LCM;

namespace LCM
{
    /// <summary>
    /// One channel of one message type on the bus chosen by index (port 7666 + index). Sending
    /// publishes data every period ms; receiving decodes each message of this fingerprint into data.
    /// </summary>
    public class LcmTransfer<T> : LCMSubscriber where T : LCMEncodable, new()
    {
        public T data;
        public int recvCount = 0;
        public bool Recieved = false;

        protected ulong fingerprint;
        protected string channel;
        protected bool recieving = false;

        private LCM.LCM lcm;
        private Timer sendTimer;

        public LcmTransfer(ulong fingerprint, string channel, int index, int period)
        {
            this.fingerprint = fingerprint;
            this.channel = channel;
            this.data = new T();

            this.lcm = new LCM.LCM("udpm://239.255.76.67:" + (7666 + index) + "?ttl=0");
            this.lcm.Subscribe(channel, this);

            this.sendTimer = new Timer(period);
            this.sendTimer.Elapsed += (sender, e) => lcm.Publish(this.channel, data);
            this.sendTimer.AutoReset = true;
        }

        public void StartSend()
        {
            sendTimer.Start();
        }

        public void StopSend()
        {
            sendTimer.Stop();
        }

        public void StartRecieve()
        {
            recieving = true;
        }

        public void StopRecieve()
        {
            recieving = false;
        }

        public void ClearRecv()
        {
            Recieved = false;
        }

        public void MessageReceived(LCM.LCM lcm, string channel, LCMDataInputStream ins)
        {
            // A message of another type on this channel is dropped.
            if (!recieving || (ulong)ins.ReadInt64() != fingerprint)
                return;
            data._decodeRecursive(ins);
            recvCount++;
            Recieved = true;
        }

        public void Close()
        {
            StopSend();
            StopRecieve();
            sendTimer.Dispose();
            lcm.Close();
        }
    }
}
