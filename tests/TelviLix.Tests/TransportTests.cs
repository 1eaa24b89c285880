/*
 * Tests the serial and USB transports. PtyPair starts socat to link two pseudo-terminals under a
 * fresh temp directory, and xUnit shares one pair across all CcomTests. CCOM opens end A, while
 * the test reads and writes end B as an ordinary file. AssertRoundTrip checks one send, one
 * receive through RcvDataEvent, the wrap of RxCount and the close. UsbTests send a seven-byte
 * frame and check whether it turns up in ReceiveDataBuff.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TelviLix.Tests
{
    /// <summary>A pair of linked pseudo-terminals made by socat: what one end writes, the other reads.</summary>
    public sealed class PtyPair : IDisposable
    {
        private readonly Process _socat;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "telvilix-pty-" + Guid.NewGuid().ToString("N"));
        public string PortA => Path.Combine(_dir, "a");
        public string PortB => Path.Combine(_dir, "b");

        public PtyPair()
        {
            Directory.CreateDirectory(_dir);
            _socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={PortA} pty,raw,echo=0,link={PortB}") { UseShellExecute = false });
            // Polls for both links for up to 100 × 50 ms = 5 s before giving up.
            for (int i = 0; i < 100 && !(File.Exists(PortA) && File.Exists(PortB)); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(File.Exists(PortA) && File.Exists(PortB), "socat made no pty pair");
        }

        public void Dispose()
        {
            // Killing and waiting for socat first removes the pty links before their directory is
            // deleted.
            _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }

    public class CcomTests : IClassFixture<PtyPair>
    {
        private readonly PtyPair _pty;

        public CcomTests(PtyPair pty) => _pty = pty;

        /// <summary>
        /// FileStream.Read may return fewer bytes than asked for, so it loops until count bytes
        /// have arrived.
        /// </summary>
        private static byte[] ReadExactly(FileStream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                done += stream.Read(buffer, done, count - done);
            }
            return buffer;
        }

        private void AssertRoundTrip(CCOM com)
        {
            using var other = new FileStream(_pty.PortB, FileMode.Open, FileAccess.ReadWrite);
            var received = new System.Collections.Concurrent.BlockingCollection<byte[]>();
            // The event fires off the test thread, so the BlockingCollection lets the test wait
            // for a chunk with a timeout.
            com.RcvDataEvent += received.Add;

            com.SendData(new byte[] { 0x55, 0x01, 0x02 });
            Assert.Equal(new byte[] { 0x55, 0x01, 0x02 }, ReadExactly(other, 3));

            // Starting near the top shows the wrap: 65530 + 10 bytes = 65540, and the expected 4
            // is 65540 − 65536.
            com.RxCount = 65530;
            var reply = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            other.Write(reply, 0, reply.Length);
            other.Flush();
            // The ten bytes must come through as one chunk within 5 s.
            Assert.True(received.TryTake(out var chunk, 5000), "nothing arrived through RcvDataEvent");
            Assert.Equal(reply, chunk);
            Assert.Equal(4, com.RxCount);

            // The receive loop pauses 100 ms after each chunk and then asks the port again, so
            // it must have ended before the port closes.
            Thread.Sleep(300);
            com.Disconnect();
            Assert.False(com.serialPort.IsOpen);
        }

        [Fact]
        public void ConnectExOpensTheNamedPortAndCarriesDataBothWays()
        {
            var com = new CCOM();
            Assert.True(com.ConnectEx(_pty.PortA, 115200));
            AssertRoundTrip(com);
        }

        [Fact]
        public void ConnectOpensTheNamedPortOnlyWhenTheMachineReportsSerialPorts()
        {
            var com = new CCOM();
            // Connect must succeed and leave the port open exactly when GetPortNames lists any
            // port; the round trip runs only in that case.
            bool portsReported = System.IO.Ports.SerialPort.GetPortNames().Length > 0;
            Assert.Equal(portsReported, com.Connect(_pty.PortA, 115200));
            Assert.Equal(portsReported, com.serialPort.IsOpen);
            if (portsReported)
            {
                AssertRoundTrip(com);
            }
        }
    }

    /// <summary>USB transport over the loopback stand-in of MSPDLL.dll (stubs/mspdll.c).</summary>
    public class UsbTests
    {
        [Fact]
        public void AFrameWhoseCheckByteMatchesIsInTheReceiveBufferWhenSendDataReturns()
        {
            var usb = new USB();
            // This frame and the first reply of the next test differ only in the last byte, the
            // check byte: here 0x06 is kept, there 0x07 is dropped.
            var frame = new byte[] { 0x55, 0x01, 0x02, 0x00, 0x03, 0x00, 0x06 };
            usb.SendData(frame);
            // No wait is needed, because the frame must already be in the buffer when SendData
            // returns.
            Assert.Equal(frame, usb.ReceiveDataBuff[..7]);
        }

        [Theory]
        [InlineData(new byte[] { 0x55, 0x01, 0x02, 0x00, 0x03, 0x00, 0x07 })] // check byte differs
        [InlineData(new byte[] { 0xFF, 0x55, 0x00, 0x00, 0x00, 0x00, 0x00 })] // 0xFF ends the scan first
        public void AFrameThatFailsTheScanIsDropped(byte[] reply)
        {
            var usb = new USB();
            usb.SendData(reply);
            // Waits 300 ms so that a frame arriving late would show before the buffer is checked
            // for all zeros.
            Thread.Sleep(300);
            Assert.All(usb.ReceiveDataBuff, b => Assert.Equal(0, b));
        }
    }
}
