// Stand-in for Utilizr, an outside library that no registry serves: what WinMessageProcessor calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Utilizr.Win32;

namespace Utilizr.Logging
{
    // Logs to stderr, since stdout carries the messages.
    public static class Log
    {
        public static void Info(string cat, string msg)
        {
            Console.Error.WriteLine("[" + cat + "] " + msg);
        }

        public static void Exception(string cat, Exception ex, string msg = null)
        {
            Info(cat, (msg == null ? "" : msg + ": ") + ex);
        }
    }
}

namespace Utilizr.Win32
{
    public class RunningProcess
    {
        public Process Process { get; set; }
        public string ExecutablePath { get; set; }
    }
}

namespace Utilizr.Windows
{
    public static class ProcessHelper
    {
        public static RunningProcess GetRunningParentProcess()
        {
            return GetRunningParentProcess(Process.GetCurrentProcess().Id);
        }

        // The parent of the process with this id, or null when it has none.
        public static RunningProcess GetRunningParentProcess(int pid)
        {
            var stat = File.ReadAllText("/proc/" + pid + "/stat");
            // "pid (name) state ppid ...", where the name may hold spaces and parentheses.
            var parentId = int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
            if (parentId <= 0)
            {
                return null;
            }
            var parent = Process.GetProcessById(parentId);
            return new RunningProcess { Process = parent, ExecutablePath = parent.MainModule.FileName };
        }
    }
}

namespace Utilizr.Util
{
    public static class CertificateUtil
    {
        // The Authenticode signer's certificate, or null when the file is unsigned.
        public static X509Certificate GetCertifacte(string path)
        {
            try
            {
                return X509Certificate.CreateFromSignedFile(path);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        // The common name of the certificate's subject.
        public static string GetPublisher(X509Certificate cert)
        {
            return new X509Certificate2(cert).GetNameInfo(X509NameType.SimpleName, false);
        }
    }
}
