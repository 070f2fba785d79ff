/*
 * Runs FileSender end to end against a local FTP server and a mail client that writes each message
 * into a folder. Each test builds a fresh temp tree and a server on a free port, writes the DCU
 * registry settings, and sends. A forms timer closes and records every message box, so the test
 * can check what was reported. Dispose stops the server and removes the registry key and the temp
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Talnonex.RegistryKit;
using Talnonex.Utils;
using Xunit;

namespace Talnonex.Tests
{
    // The only tests that use the registry and TALNONEX_OUTBOX (the outbox of the stand-in stubs/mapi32);
    // each runs a local FTP server (python3-pyftpdlib) with user "u", password "p" and a folder "up".
    public class FileSenderTests : IDisposable
    {
        /// <summary>
        /// Every test instance gets its own random temp folder, so runs never share files.
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string outbox, up;
        /// <summary>
        /// Binding port 0 lets the system pick an unused port, which is released for the server to
        /// take.
        /// </summary>
        int port = FreePort();
        Process ftp;
        List<string> boxes = new List<string>();

        public FileSenderTests()
        {
            outbox = Directory.CreateDirectory(Path.Combine(dir, "outbox")).FullName;
            // The server's root is the parent of "up", so the FTPDir setting "up" names this
            // folder.
            up = Directory.CreateDirectory(Path.Combine(dir, "root", "up")).FullName;
            Environment.SetEnvironmentVariable("TALNONEX_OUTBOX", outbox);
            ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -u u -P p -d \"" + Path.GetDirectoryName(up) + "\"")
                { UseShellExecute = false, RedirectStandardError = true });
            // Reading stderr in the background keeps the server from blocking on a full pipe.
            ftp.BeginErrorReadLine();
            // Polls for the server every 100 ms. After 100 failed tries the filter stops matching
            // and the socket error fails the test.
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            ftp.Kill();
            ftp.WaitForExit();
            // The false argument keeps this from throwing when the key was never written.
            Registry.CurrentUser.DeleteSubKeyTree(DCURegistryItems.KeyName, false);
            Directory.Delete(dir, true);
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        string Put(string name)
        {
            File.WriteAllText(Path.Combine(dir, name), "text of " + name);
            return Path.Combine(dir, name);
        }

        // Sends with these settings, closing each message box of this thread and noting "caption: text".
        void Send(int mail, int toFtp, int ftpPort, string files)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DCURegistryItems.KeyName))
            {
                // Integers are stored as DWORDs, which DCURegistryItems turns into booleans.
                key.SetValue("SendToMailRecipient", mail);
                key.SetValue("SendToFTPServer", toFtp);
                key.SetValue("FTPHostName", "127.0.0.1:" + ftpPort);
                key.SetValue("FTPUserName", "u");
                key.SetValue("FTPPassword", "p");
                key.SetValue("FTPDir", "up");
            }
            // A forms timer ticks on this thread even while a message box runs its own modal loop,
            // so each box is found and closed.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired
                        && f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        // msgbox_text is the private text field of Mono's message box form.
                        boxes.Add(f.Text + ": " + f.GetType().GetField("msgbox_text",
                            BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                };
                timer.Start();
                new FileSender("subject").SendFiles(files);
            }
        }

        [Fact]
        public void SendsFilesByMailAndFtpThenSaysSo()
        {
            // Both ";" and "," separate the file paths passed in.
            Send(1, 1, port, Put("a.txt") + ";" + Put("b.txt") + "," + Put("c.txt"));

            // The mail client writes one folder per message, so exactly one folder means one mail.
            string mail = Assert.Single(Directory.GetDirectories(outbox));
            Assert.StartsWith("Subject: subject\n", File.ReadAllText(Path.Combine(mail, "message.txt")));
            using (ZipArchive zip = new ZipArchive(File.OpenRead(Directory.GetFiles(mail, "*.zip").Single())))
            {
                // Entries must come back in the order the files were given, each holding its own
                // text.
                Assert.Equal("a.txt=text of a.txt b.txt=text of b.txt c.txt=text of c.txt", string.Join(" ",
                    zip.Entries.Select(e => e.Name + "=" + new StreamReader(e.Open()).ReadToEnd())));
            }
            Assert.Equal("text of a.txt text of b.txt text of c.txt",
                string.Join(" ", "abc".Select(n => File.ReadAllText(Path.Combine(up, n + ".txt")))));
            Assert.Equal(new[] { "Info: FTP Finished successfully" }, boxes);
        }

        [Fact]
        public void ErrorsAreShownNotThrown()
        {
            // No outbox folder: the mail client fails; nothing listens on a fresh port.
            Environment.SetEnvironmentVariable("TALNONEX_OUTBOX", Path.Combine(dir, "none"));
            // A port just found free has no listener, so the FTP upload cannot connect.
            Send(1, 1, FreePort(), Put("a.txt"));

            // The mail error comes first and does not stop the FTP attempt, so both are shown in
            // that order.
            Assert.Equal(new[] { "Error: MAPISendMail failed with error 2.",
                "Error: Unable to connect to the remote server" }, boxes);
        }

        [Fact]
        public void SettingsChooseTheWays()
        {
            // With both settings at 0, nothing is sent and no box appears.
            Send(0, 0, port, Put("a.txt"));
            Assert.Empty(Directory.GetDirectories(outbox));
            Assert.Empty(Directory.GetFiles(up));
            Assert.Empty(boxes);

            // Mail alone writes one message and leaves the FTP folder empty, again without any
            // message box.
            Send(1, 0, port, Put("a.txt"));
            Assert.Single(Directory.GetDirectories(outbox));
            Assert.Empty(Directory.GetFiles(up));
            Assert.Empty(boxes);
        }
    }
}
