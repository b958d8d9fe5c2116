/*
 * Tests the UDP messaging layer over loopback: delivery through an event handler or an internal
 * queue, disposal right after traffic, broadcasting, key agreement between two security objects,
 * and a server that exchanges keys and then answers encrypted requests. Every endpoint binds a
 * port that was free a moment earlier. Every wait for network input is capped at 5 seconds, so a
 * lost datagram fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GallaVia.Net;
using Microsoft.CSharp;
using Xunit;

namespace GallaVia.Tests
{
    public class NetTests
    {
        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused port. The probe is closed
        /// before returning, so the port is only likely to still be free when the caller binds it.
        /// </summary>
        private static int FreePort()
        {
            using (var probe = new UdpClient(0))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        /// <summary>
        /// Messages are handed over through a blocking collection, and the 5-second limit turns
        /// silence into a TimeoutException.
        /// </summary>
        private static T Take<T>(BlockingCollection<T> received) =>
            received.TryTake(out var item, 5000) ? item : throw new TimeoutException("Nothing arrived within 5 seconds");

        [Fact]
        public void MessagesArriveThroughTheEventOrTheQueue()
        {
            int port = FreePort(), queuedPort = FreePort();
            using (var sender = new InternetManager(FreePort()))
            using (var listener = new InternetManager(port))
            using (var queued = new InternetManager(queuedPort))
            {
                var received = new BlockingCollection<InternetMessage>();
                // This manager has a subscriber, so its message goes to the handler. The manager
                // on queuedPort has none, and its message is expected to wait in the queue.
                listener.OnMessageReceived += received.Add;

                sender.SendMessage("127.0.0.1", port, new byte[] { 1, 2, 3 });
                var message = Take(received);
                Assert.Equal(new byte[] { 1, 2, 3 }, message.data);
                Assert.Equal(IPAddress.Loopback, message.remoteIP.Address);
                // ToString ends with the payload written as dash-separated hexadecimal pairs.
                Assert.EndsWith("Data: 01-02-03", message.ToString());

                sender.SendMessage(IPAddress.Loopback, queuedPort, new byte[] { 4 });
                // Arrival is asynchronous, so the fact polls for up to 5 seconds before reading.
                // After the one message is taken, the queue must report nothing more.
                Assert.True(SpinWait.SpinUntil(() => queued.HasMessages, 5000));
                Assert.Equal(1, queued.MessagesCount);
                Assert.True(queued.TryGetNextMessage(out var queuedMessage));
                Assert.Equal(new byte[] { 4 }, queuedMessage.data);
                Assert.False(queued.TryGetNextMessage(out _));
            }
        }

        [Fact]
        public void ManagersDisposedRightAfterAMessageLeaveTheProcessRunning()
        {
            // The test host lives on past an unhandled exception on a pool thread, so the managers run in a process of their own.
            var program = Path.Combine(Path.GetDirectoryName(typeof(InternetManager).Assembly.Location), "DisposeManagers.exe");
            // The child program runs 20 rounds. Each round opens a listener on a fresh port, waits
            // for one message and disposes the listener at once, and the program returns 1 if a
            // message never arrives. The closing 200 ms sleep gives a late failure time to end the
            // process with a nonzero code before 0 is returned.
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll", typeof(InternetManager).Assembly.Location }, program) { GenerateExecutable = true }, @"
                using System.Net; using System.Net.Sockets; using System.Threading; using GallaVia.Net;
                static class Program
                {
                    static int Main()
                    {
                        using (var sender = new InternetManager(0))
                            for (int i = 0; i < 20; i++)
                            {
                                int port;
                                using (var probe = new UdpClient(0)) port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                                var received = new ManualResetEventSlim();
                                using (var listener = new InternetManager(port))
                                {
                                    listener.OnMessageReceived += message => received.Set();
                                    sender.SendMessage(IPAddress.Loopback, port, new byte[] { 1 });
                                    if (!received.Wait(5000)) return 1;
                                }
                            }
                        Thread.Sleep(200);
                        return 0;
                    }
                }");
            Assert.Empty(compiled.Errors);
            // Standard error becomes the assertion message, so a crash shows its exception text.
            using (var process = Process.Start(new ProcessStartInfo("mono", program) { UseShellExecute = false, RedirectStandardError = true }))
            {
                Assert.True(process.WaitForExit(30000));
                Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
            }
        }

        [Fact]
        public void BroadcastSendsToTheConfiguredAddresses()
        {
            // BroadcastAddresses is static and shared by every manager, so the old list is saved
            // here and restored in the finally block even if an assertion fails.
            var defaults = InternetManager.BroadcastAddresses;
            int port = FreePort();
            try
            {
                // Aiming broadcasts at loopback lets the local listener receive them.
                InternetManager.BroadcastAddresses = new List<IPAddress> { IPAddress.Loopback };
                using (var sender = new InternetManager(FreePort()))
                using (var listener = new InternetManager(port))
                {
                    var received = new BlockingCollection<InternetMessage>();
                    listener.OnMessageReceived += received.Add;

                    sender.Broadcast(port, new byte[] { 9 });
                    Assert.Equal(new byte[] { 9 }, Take(received).data);
                }
            }
            finally { InternetManager.BroadcastAddresses = defaults; }
        }

        [Fact]
        public void NetSecuritySidesAgreeOnAKey()
        {
            using (var alice = new NetSecurity())
            using (var bob = new NetSecurity())
            {
                // Each side must be given the other's public key before it is initialized.
                Assert.False(alice.Initialized);
                alice.Initialize(bob.GetPublicKeyCopy());
                bob.Initialize(alice.GetPublicKeyCopy());

                // Encryption on one side is decrypted on the other, in both directions, which
                // shows the two sides agree once their public keys are swapped.
                var cipher = alice.Encrypt(ByteConverter.GetBytes("over the wire"));
                Assert.True(alice.Initialized);
                Assert.NotEqual(ByteConverter.GetBytes("over the wire"), cipher);
                Assert.Equal("over the wire", ByteConverter.GetString(bob.Decrypt(cipher)));
                Assert.Equal("and back", ByteConverter.GetString(alice.Decrypt(bob.Encrypt(ByteConverter.GetBytes("and back")))));
            }
        }

        [Fact]
        public void ScmExchangesKeysThenAnswersEncryptedMessages()
        {
            int serverPort = FreePort();
            var server = new IPEndPoint(IPAddress.Loopback, serverPort);
            using (var scm = new SCM(serverPort))
            using (var first = new InternetManager(FreePort()))
            using (var second = new InternetManager(FreePort()))
            using (var firstSecurity = new NetSecurity())
            using (var secondSecurity = new NetSecurity())
            {
                var requests = new BlockingCollection<string>();
                // The handler for section 1 gets the request as plain text and a reply buffer. It
                // records the text, writes back the uppercase form and returns true.
                scm.Listeners[1] = (request, reply) =>
                {
                    var text = ByteConverter.GetString(request.GetBytes(request.Length));
                    requests.Add(text);
                    reply.Append(ByteConverter.GetBytes(text.ToUpper()));
                    return true;
                };

                // A client opens with the protocol header, the int 7, the reserved section byte
                // and its public key. The answer must echo the header, the int and the section,
                // and the remaining bytes are the server's public key. The handler stays
                // subscribed, so later replies to this client arrive in the returned collection.
                BlockingCollection<byte[]> ExchangeKeys(InternetManager client, NetSecurity security)
                {
                    var replies = new BlockingCollection<byte[]>();
                    client.OnMessageReceived += message => replies.Add(message.data);
                    client.SendMessage(server, new ByteList(CM.Protocol).Append(7).Append(new[] { CM.RESERVED_SECTION }).Append(security.GetPublicKeyCopy()).ToArray());
                    var answer = (ByteArray)Take(replies);
                    Assert.Equal(CM.Protocol, answer.GetBytes(CM.Protocol.Length));
                    Assert.Equal(7, answer.GetInt());
                    Assert.Equal(CM.RESERVED_SECTION, answer.GetByte());
                    security.Initialize(answer.GetByteArray(answer.Length - answer.Index));
                    return replies;
                }
                var firstReplies = ExchangeKeys(first, firstSecurity);
                var secondReplies = ExchangeKeys(second, secondSecurity);

                string Ask(InternetManager client, NetSecurity security, BlockingCollection<byte[]> replies, string text)
                {
                    var encrypted = security.Encrypt(ByteConverter.GetBytes(text));
                    // The message with a foreign header goes first; the final emptiness checks
                    // show it caused neither a request nor a reply.
                    client.SendMessage(server, new ByteList(ByteConverter.GetBytes("Elsewhere")).Append(7).Append(new byte[] { 1 }).Append(encrypted).ToArray());
                    // The real request targets section 1 with a payload encrypted under this
                    // client's key. The reply carries the same header, int and section, and the
                    // rest decrypts with the same client's security object.
                    client.SendMessage(server, new ByteList(CM.Protocol).Append(7).Append(new byte[] { 1 }).Append(encrypted).ToArray());
                    Assert.Equal(text, Take(requests));

                    var reply = (ByteArray)Take(replies);
                    Assert.Equal(CM.Protocol, reply.GetBytes(CM.Protocol.Length));
                    Assert.Equal((7, (byte)1), (reply.GetInt(), reply.GetByte()));
                    return ByteConverter.GetString(security.Decrypt(reply.GetBytes(reply.Length - reply.Index)));
                }
                // Alternating between two clients shows each reply decrypting with its own
                // client's key, so the server keeps a key for each client.
                Assert.Equal("HELLO", Ask(first, firstSecurity, firstReplies, "hello"));
                Assert.Equal("AGAIN", Ask(second, secondSecurity, secondReplies, "again"));
                Assert.Equal("ONCE MORE", Ask(first, firstSecurity, firstReplies, "once more"));
                // Nothing left over means each request caused exactly one listener call and one
                // reply.
                Assert.Empty(requests);
                Assert.Empty(firstReplies);
                Assert.Empty(secondReplies);
            }
        }
    }
}
