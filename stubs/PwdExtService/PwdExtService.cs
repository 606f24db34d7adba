// Stand-in for the password manager application, which isn't here: serves IPwdExtService at
// PwdExtClient.Address with the logins given on its command line.
using PasswordExtension.IPC;
using PasswordExtension.Win.Ipc;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
public class PwdExtService : IPwdExtService
{
    string[] _logins;

    // Serves the logins, given as SITE USERNAME PASSWORD triples, until the host is closed.
    public static ServiceHost Start(params string[] logins)
    {
        var host = new ServiceHost(new PwdExtService { _logins = logins });
        host.AddServiceEndpoint(typeof(IPwdExtService), PwdExtClient.Binding, PwdExtClient.Address);
        host.Open();
        return host;
    }

    static void Main(string[] args)
    {
        Start(args);
        Console.WriteLine("Serving at " + PwdExtClient.Address + " until stopped");
        Thread.Sleep(Timeout.Infinite);
    }

    // The logins whose site is the URL's host.
    public Dictionary<string, string> GetLogins(string url)
    {
        var site = new Uri(url).Host;
        var logins = new Dictionary<string, string>();
        for (var i = 0; i + 2 < _logins.Length; i += 3)
        {
            if (_logins[i] == site)
            {
                logins[_logins[i + 1]] = _logins[i + 2];
            }
        }
        return logins;
    }
}
