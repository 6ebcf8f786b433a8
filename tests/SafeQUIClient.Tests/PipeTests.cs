/*
 * Tests the pipe server from two sides. An external Python script sends commands to a server
 * thread started from MainForm. A raw Unix sequenced-packet socket talks directly to a
 * NamedPipeServerStream. The lazy server field starts that thread the first time a test reads it,
 * and every later read gets the same thread. PipeEndPoint builds the socket address for a pipe
 * name under TMPDIR, or /tmp when that variable is unset.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SafeQUIClient.NamedPipes.Server;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class PipeTests
    {
        /// <summary>
        /// Lazy, so the server thread starts only once, on the first read of Value, and both tests
        /// in this class share it.
        /// </summary>
        static readonly Lazy<Thread> server = new Lazy<Thread>(() =>
        {
            Thread thread = new Thread(new MainForm().ServerThread);
            thread.Start();
            return thread;
        });

        /// <summary>
        /// The print service's side: stubs/printservice.py sends one command and prints the reply.
        /// </summary>
        static string PrintService(params string[] arguments)
        {
            // Each argument is wrapped in double quotes, so a value such as pa;ss=w#rd% reaches
            // the script as one argument; Ui.Checkout finds the script by walking up from the
            // test's base directory.
            var start = new ProcessStartInfo("python3", "\"" + Ui.Checkout("stubs/printservice.py") + "\" \"" + string.Join("\" \"", arguments) + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process client = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, since waiting first could block
                // once the script fills the redirected output pipe.
                string output = client.StandardOutput.ReadToEnd();
                client.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void SavePropertyThenGetPropertyThroughThePipe()
        {
            Assert.True(server.Value.IsAlive);

            // The value holds ; = # and %, so it survives only if escaping works both ways;
            // GetProperty relies on this SaveProperty having run first.
            Assert.Equal("RESPONSE SaveProperty\nresult=1\n", PrintService("SaveProperty", "name=password", "value=pa;ss=w#rd%"));
            Assert.Equal("RESPONSE GetProperty\npassword=pa;ss=w#rd%\nresult=1\n", PrintService("GetProperty", "name=password"));
        }

        /// <summary>
        /// A client of the Windows stand-in's pipes, which are Unix sequenced-packet sockets.
        /// </summary>
        class PipeEndPoint : EndPoint
        {
            readonly string path;

            public PipeEndPoint(string name)
            {
                path = Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", name);
            }

            public override AddressFamily AddressFamily
            {
                get { return AddressFamily.Unix; }
            }

            public override SocketAddress Serialize()
            {
                byte[] bytes = Encoding.UTF8.GetBytes(path);
                // The address is two bytes of family, then the path, then one zero byte left as
                // terminator; for /tmp/SafeQTestPipe (18 bytes) the size is 2 + 18 + 1 = 21.
                SocketAddress address = new SocketAddress(AddressFamily.Unix, 2 + bytes.Length + 1);
                for (int i = 0; i < bytes.Length; i++)
                    address[2 + i] = bytes[i];
                return address;
            }

            public override EndPoint Create(SocketAddress address)
            {
                return this;
            }
        }

        [Fact]
        public void ServerStreamReadsLongMessagesWholeAndNoticesTheClientLeaving()
        {
            // The pipe is opened in message mode, so a read returns one whole packet as sent.
            using (var pipe = new NamedPipeServerStream(@"\\.\pipe\SafeQTestPipe", PipeDirection.Duplex, PipeMode.MessageType | PipeMode.MessageRead, 1, null))
            {
                // The wait begins before the client connects, so the Connect call has a listener,
                // and EndWaitForConnection completes once it has.
                IAsyncResult connection = pipe.BeginWaitForConnection();
                // The 3000 bytes come from a seeded Random, so each run sends the same message.
                byte[] request = new byte[3000];
                new Random(1).NextBytes(request);
                using (var client = new Socket(AddressFamily.Unix, SocketType.Seqpacket, ProtocolType.Unspecified))
                {
                    client.Connect(new PipeEndPoint("SafeQTestPipe"));
                    pipe.EndWaitForConnection(connection);
                    Assert.True(pipe.IsConnected);

                    client.Send(request);
                    Assert.Equal(request, pipe.ReadMessage());
                }
                // Once the client socket is disposed, a read on the server side must throw
                // IOException; this is how the test checks that the server notices the client
                // leaving.
                Assert.Throws<IOException>(() => pipe.Read(new byte[16], 0, 16));
            }
        }
    }
}
