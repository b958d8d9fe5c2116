/*
 * Server side of CM. It answers key-exchange requests on the reserved section and routes every
 * other section to the Listeners entry for that section byte. A listener receives the decrypted
 * body and a reply ByteList already holding the protocol, identifier and section. When the
 * listener returns true, that list is sent back encrypted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GallaVia.Net
{
    /// <summary> Server Communication Manager </summary>
    public class SCM : CM
    {
        public readonly Dictionary<byte, Func<ByteArray, ByteList, bool>> Listeners = new Dictionary<byte, Func<ByteArray, ByteList, bool>>();

        public SCM (int myPort) : base(myPort)
        { }

        protected override void OnReservedSectionReceived(IPEndPoint remoteIP, int identifier, ByteArray ba)
        {
            var bl = new ByteList(Protocol).Append(identifier).Append(new byte[] { RESERVED_SECTION });

            // if client is attempting to initialize encryption
            if (!ba.EndReached)
            {
                // The first request from an endpoint creates its NetSecurity. Later requests reuse
                // it, keep the existing key and only resend the public key.
                var security = peerSecurity.GetOrAdd(remoteIP, ip => new NetSecurity());
                var myPK = security.GetPublicKeyCopy();

                // initialize encryption
                if (!security.Initialized)
                    security.Initialize(ba.GetByteArray(myPK.Length));

                // send own PK
                SendMessage_Plain(remoteIP, bl.Append(myPK).ToArray());
            }
            // if client determined encryption has been established
            else
            {
                // A reserved message with no body is answered with the bare header.
                SendMessage_Plain(remoteIP, bl.ToArray());
            }
        }
        protected override void OnMessageReceived(IPEndPoint remoteIP, int identifier, byte section, ByteArray ba)
        {
            var bl = new ByteList(Protocol).Append(identifier).Append(new byte[] { section });
            if (Listeners != null && Listeners.TryGetValue(section, out Func<ByteArray, ByteList, bool> listener)
                && listener?.Invoke(ba, bl) == true)
                SendMessage(remoteIP, bl.ToArray());
        }
    }
}
