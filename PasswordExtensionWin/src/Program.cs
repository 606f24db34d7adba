/*
 * Starts the host and wires a WinMessageProcessor to write framed replies to stdout. It exits with
 * 1 when the caller check fails or FatalError is raised. Otherwise it handles framed messages from
 * stdin one at a time until the stream ends, then returns 0.
 */
using Utilizr.Logging;
using System;
using System.IO;
using System.Text;

namespace PasswordExtension.Win
{
    // The native messaging host that the browser starts: each message, both ways, is a 32-bit
    // little-endian length followed by that many bytes of UTF-8 JSON.
    static class Program
    {
        static int Main()
        {
            var stdout = new BinaryWriter(Console.OpenStandardOutput());
            var processor = new WinMessageProcessor(json =>
            {
                var body = Encoding.UTF8.GetBytes(json);
                // If two replies are written at once, the lock keeps each length prefix next to
                // its own body.
                lock (stdout)
                {
                    stdout.Write(body.Length);
                    stdout.Write(body);
                    stdout.Flush();
                }
            });
            processor.FatalError += (s, e) => Environment.Exit(1);

            if (!processor.IsAuthenticatedCaller())
            {
                Log.Info(WinMessageProcessor.LogCat, "Refused: no ancestor process is signed by an allowed publisher");
                return 1;
            }

            var stdin = new BinaryReader(Console.OpenStandardInput());
            try
            {
                while (true)
                {
                    // ReadInt32 throws EndOfStreamException when fewer than four bytes remain,
                    // which ends the loop. If the stream ends partway through a body, ReadBytes
                    // returns only the bytes it got.
                    processor.ProcessMessage(Encoding.UTF8.GetString(stdin.ReadBytes(stdin.ReadInt32())));
                }
            }
            catch (EndOfStreamException)
            {
                return 0;
            }
        }
    }
}
