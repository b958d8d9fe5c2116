/*
 * Wraps a UdpClient bound to a port and runs a continuous asynchronous receive loop. Each callback
 * ends the pending receive and wraps the sender and payload in an InternetMessage. It then either
 * raises OnMessageReceived or, when nobody is subscribed, queues the message for polling through
 * TryGetNextMessage. The callback's finally block starts the next receive while udpClient is
 * non-null, which is why Close nulls that field before closing the socket. Sends are synchronous,
 * and Broadcast repeats one send per entry in BroadcastAddresses. Static helpers resolve host
 * names and filter addresses by family.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GallaVia.Net
{
    public class InternetManager : IDisposable
    {
        private UdpClient udpClient;
        /// <summary>
        /// Filled only while no handler is subscribed. It is volatile so that the null written by
        /// Close is seen by the receive callback thread.
        /// </summary>
        private volatile ConcurrentQueue<InternetMessage> receivedMessages;

        public event Action<InternetMessage> OnMessageReceived;

        public InternetManager(int port)
        {
            receivedMessages = new ConcurrentQueue<InternetMessage>();
            udpClient = new UdpClient(port);
            udpClient.BeginReceive(UdpListenerCallback, null);
        }

        public void Abort() { Close(); }
        public void Close()
        {
            // udpClient is nulled before Close, so a callback finishing now sees null in its
            // finally block and does not start another receive on a closed socket.
            var closing = udpClient;
            udpClient = null;
            closing?.Close();
            receivedMessages = null;
            // Dropping subscribers means a late callback would try to queue instead of invoking a
            // handler.
            OnMessageReceived = null;
        }
        public void Dispose() { Close(); }

        /// <returns> Whether the <seealso cref="InternetManager"/> has messages </returns>
        public bool HasMessages { get { return receivedMessages.Count > 0; } }
        public int MessagesCount { get { return receivedMessages.Count; } }

        /// <returns> Whether the <seealso cref="InternetManager"/> has messages </returns>
        public bool TryGetNextMessage(out InternetMessage internetMessage)
        {
            // Locking the queue serializes this dequeue with the enqueue done in the receive
            // callback.
            lock (receivedMessages) { return receivedMessages.TryDequeue(out internetMessage); }
        }

        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary> The addresses that <see cref="Broadcast"/> sends to </summary>
        public static List<IPAddress> BroadcastAddresses = new List<IPAddress>
        {
            IPAddress.Broadcast,
            IPAddress.Parse("172.17.31.255"),
            IPAddress.Parse("172.17.255.255"),
            IPAddress.Parse("172.255.255.255"),
            IPAddress.Parse("25.255.255.255"),
            IPAddress.Parse("5.255.255.255")
        };

        public void Broadcast(int port, byte[] data)
        {
            // Sends one datagram per listed address, all to the same port. The returned bools are
            // not checked.
            foreach (var address in BroadcastAddresses)
                SendMessage(address, port, data);
        }

        public static IPAddress[] ResolveHostname(string hostname)
        {
            return Dns.GetHostEntry(hostname).AddressList;
        }

        public bool SendMessage(string ip, int port, byte[] data) { return SendMessage(IPAddress.Parse(ip), port, data); }
        public bool SendMessage(IPAddress ip, int port, byte[] data) { return SendMessage(new IPEndPoint(ip, port), data); }
        public bool SendMessage(IPEndPoint ip, byte[] data)
        {
            Debug.InternalLog.Instance?.WriteLine("InternetManager.SendMessage(" + ByteConverter.ToString(data, false) + ")");
            // Send errors surface as exceptions from UdpClient.Send; when the send finishes
            // without one, the method returns true.
            udpClient.Send(data, data.Length, ip);
            return true;
        }

        public static IEnumerable<IPAddress> GetMyIPs(IPType ipType = IPType.Any)
        {
            switch (ipType)
            {
                case IPType.Any: return Dns.GetHostAddresses(Dns.GetHostName());
                case IPType.IPV4: return GetIPV4s(Dns.GetHostAddresses(Dns.GetHostName()));
                case IPType.IPV6: return GetIPV6s(Dns.GetHostAddresses(Dns.GetHostName()));
                // Only the three listed IPType values are handled; any other value throws.
                default: throw new ArgumentException();
            }
        }
        public static IEnumerable<IPAddress> GetIPV4s(IEnumerable<IPAddress> ipAddresses)
        {
            return ipAddresses.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork);
        }
        public static IEnumerable<IPAddress> GetIPV6s(IEnumerable<IPAddress> ipAddresses)
        {
            return ipAddresses.Where(ip => ip.AddressFamily == AddressFamily.InterNetworkV6);
        }

        /// <summary> Handles Received Messages </summary>
        private void UdpListenerCallback(IAsyncResult asyncResult)
        {
            try
            {
                Debug.InternalLog.Instance?.WriteLine("InternetManager.UdpListenerCallback()");
                // If Close has already nulled udpClient, lock throws, the catch logs it, and the
                // finally does not re-arm, which ends the loop.
                lock (udpClient)
                {
                    if (TryReceive(asyncResult, out IPEndPoint remoteIP, out InternetMessage message))
                    {
                        Debug.InternalLog.Instance?.WriteLine($"InternetManager received: {message}");
                        // The handler runs on the receive callback thread inside the lock, before
                        // the next BeginReceive is issued, so a slow handler delays all further
                        // receipts.
                        if (OnMessageReceived != null) OnMessageReceived.Invoke(message);
                        else lock (receivedMessages) { receivedMessages.Enqueue(message); }
                    }
                    else Debug.InternalLog.Instance?.WriteLine($"InternetManager failed to receive: {message}");
                }
            }
            catch (Exception e) { Debug.InternalLog.Instance?.WriteLine($"InternetManager.UdpListenerCallback.Exception({e.GetType()}): {e.Message}"); }
            finally { udpClient?.BeginReceive(UdpListenerCallback, null); }
        }
        
        private bool TryReceive(IAsyncResult asyncResult, out IPEndPoint remoteIP, out InternetMessage message)
        {
            // pass 'IPEndPoint.Any'
            remoteIP = new IPEndPoint(IPAddress.Any, 0);
            // EndReceive overwrites remoteIP by ref with the sender's endpoint.
            var data = udpClient.EndReceive(asyncResult, ref remoteIP);
            message = new InternetMessage(remoteIP, data);
            return remoteIP != null && data != null && message.data != null && message.remoteIP != null;
        }
    }
    
    /// <summary>
    /// One received datagram: the sender endpoint and the raw payload bytes.
    /// </summary>
    public struct InternetMessage
    {
        public IPEndPoint remoteIP;
        public byte[] data;

        public InternetMessage(IPEndPoint remoteIP, byte[] data)
        {
            this.remoteIP = remoteIP;
            this.data = data;
        }

        public override string ToString()
        {
            return $"IP: {remoteIP} Data: {ByteConverter.ToString(data, false)}";
        }
    }
}
