/*
 * Base for a UDP message layer built on an InternetManager bound to a local port. Each received
 * datagram must start with the Protocol bytes, followed by a 4-byte identifier and a one-byte
 * section. The reserved section is passed on unencrypted. Any other section is passed on only when
 * the sender's NetSecurity has a key, after its body has been decrypted. Outgoing encrypted
 * messages keep the same header plain and encrypt the body. Per-peer keys live in peerSecurity,
 * and netSecurity serves every other endpoint.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text;

namespace GallaVia.Net
{
    /// <summary> Abstract Communication Manager </summary>
    public abstract class CM : IDisposable
    {
        public static byte[] Protocol = Encoding.ASCII.GetBytes("Lorvitor");

        public const byte RESERVED_SECTION = 0xFF;
        /// <summary>
        /// The header is Protocol.Length + 4 + 1 bytes. With the 8-byte protocol marker that is 13
        /// bytes, and the section byte sits at index 12.
        /// </summary>
        public const int IDENTIFIER_LENGTH = 4;
        protected InternetManager internetManager;

        /// <summary> Called when the Reserved Section has been received </summary>
        protected abstract void OnReservedSectionReceived(IPEndPoint remoteIP, int identifier, ByteArray data);

        /// <summary> Called when a Message has been received </summary>
        protected abstract void OnMessageReceived(IPEndPoint remoteIP, int identifier, byte section, ByteArray data);

        protected NetSecurity netSecurity = new NetSecurity();

        /// <summary> The security of each peer that exchanged keys with this side; <see cref="netSecurity"/> serves the others </summary>
        protected readonly ConcurrentDictionary<IPEndPoint, NetSecurity> peerSecurity = new ConcurrentDictionary<IPEndPoint, NetSecurity>();

        /// <summary>
        /// Falls back to the shared netSecurity when the endpoint has no entry, so its Initialized
        /// state decides for unknown senders.
        /// </summary>
        protected NetSecurity GetNetSecurity(IPEndPoint ip) => peerSecurity.TryGetValue(ip, out NetSecurity security) ? security : netSecurity;

        protected CM (int myPort)
        {
            internetManager = new InternetManager(myPort);
            internetManager.OnMessageReceived += InternetManager_OnMessageReceived;
        }
        
        protected virtual void InternetManager_OnMessageReceived(InternetMessage msg)
        {
            Debug.InternalLog.Instance?.WriteLine($"SCM Received: {msg}");
            var ba = (ByteArray)msg.data;
            // FollowsProtocol reads the marker through ba, so the identifier and section reads
            // that follow start right after it.
            if (FollowsProtocol(ba))
            {
                var identifier = ba.GetInt();
                byte section = ba.GetByte();
                // Non-reserved messages from a sender without a key fall through both branches and
                // are dropped without notice.
                if (section == RESERVED_SECTION)
                    OnReservedSectionReceived(msg.remoteIP, identifier, ba);
                else if (GetNetSecurity(msg.remoteIP).Initialized)
                {
                    // dcrypt data
                    ba = (ByteArray)GetNetSecurity(msg.remoteIP).Decrypt(ba.GetByteArray(ba.Length - ba.Index));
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
            // protocol, identifier and section stay plain, as the receiver reads them before it decrypts
            int headerLength = Protocol.Length + IDENTIFIER_LENGTH + 1;
            var security = GetNetSecurity(ip);
            // When the endpoint has no key, the whole message, header included, goes out
            // unencrypted.
            internetManager.SendMessage(ip, security.Initialized
                ? ByteConverter.Merge(data.Take(headerLength).ToArray(), security.Encrypt(data.Skip(headerLength).ToArray()))
                : data);
        }
        
        protected static bool FollowsProtocol (ByteArray ba)
        {
            // The data must be longer than the marker, since at least the identifier and section
            // must follow. The loop stops at the first byte that differs.
            if (ba.Length <= Protocol.Length) return false;
            int i = 0;
            while (i < Protocol.Length && ba.GetByte() == Protocol[i]) i++;
            return i == Protocol.Length;
        }
        protected virtual byte? GetSection(ByteList bl)
        {
            int sectionPos = Protocol.Length + IDENTIFIER_LENGTH;
            // With the 8-byte marker, sectionPos is 12. A null list makes bl?.Count null, the
            // comparison false, and the result null, as it is for any list of 12 bytes or fewer.
            return sectionPos < bl?.Count ? bl[sectionPos] : (byte?)null;
        }

        public virtual void Dispose()
        {
            internetManager?.Dispose();
            netSecurity?.Dispose();
            // Peer entries are disposed along with the shared instance.
            foreach (var security in peerSecurity.Values) security.Dispose();
        }
    }
}
