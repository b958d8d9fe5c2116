using System;
using System.Net;
using System.Text;

namespace GallaVia.Net
{
    /// <summary> Abstract Communication Manager </summary>
    public abstract class CM : IDisposable
    {
        public static byte[] Protocol = Encoding.ASCII.GetBytes("Lorvitor");

        public const byte RESERVED_SECTION = 0xFF;
        public const int IDENTIFIER_LENGTH = 4;
        protected InternetManager internetManager;

        /// <summary> Called when the Reserved Section has been received </summary>
        protected abstract void OnReservedSectionReceived(IPEndPoint remoteIP, int identifier, ByteArray data);

        /// <summary> Called when a Message has been received </summary>
        protected abstract void OnMessageReceived(IPEndPoint remoteIP, int identifier, byte section, ByteArray data);

        protected NetSecurity netSecurity = new NetSecurity();

        protected CM (int myPort)
        {
            internetManager = new InternetManager(myPort);
            internetManager.OnMessageReceived += InternetManager_OnMessageReceived;
        }
        
        protected virtual void InternetManager_OnMessageReceived(InternetMessage msg)
        {
            Debug.InternalLog.Instance?.WriteLine($"SCM Received: {msg}");
            var ba = (ByteArray)msg.data;
            if (FollowsProtocol(ba))
            {
                var identifier = ba.GetInt();
                byte section = ba.GetByte();
                if (section == RESERVED_SECTION)
                    OnReservedSectionReceived(msg.remoteIP, identifier, ba);
                else if (netSecurity.Initialized)
                {
                    // dcrypt data
                    ba = (ByteArray)netSecurity.Decrypt(ba.GetByteArray(ba.Length - ba.Index));
                    OnMessageReceived(msg.remoteIP, identifier, section, ba);
                }
            }
        }

        /// <summary> Send A Plain Message </summary>
        protected virtual void SendMessage_Plain(IPEndPoint ip, byte[] data)
        {
            internetManager.SendMessage(ip, data);
        }
        /// <summary> Send An Encrypted Message </summary>
        protected virtual void SendMessage(IPEndPoint ip, byte[] data)
        {
            internetManager.SendMessage(ip, netSecurity.Initialized ? netSecurity.Encrypt(data) : data);
        }
        
        protected static bool FollowsProtocol (ByteArray ba)
        {
            if (ba.Length <= Protocol.Length) return false;
            int i = 0;
            while (i < Protocol.Length && ba.GetByte() == Protocol[i]) i++;
            return i == Protocol.Length;
        }
        protected virtual byte? GetSection(ByteList bl)
        {
            int sectionPos = Protocol.Length + IDENTIFIER_LENGTH;
            return sectionPos < bl?.Count ? bl[sectionPos] : (byte?)null;
        }

        public virtual void Dispose()
        {
            internetManager?.Dispose();
            netSecurity?.Dispose();
        }
    }
}
