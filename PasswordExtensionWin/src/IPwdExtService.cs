using System.Collections.Generic;
using System.ServiceModel;

namespace PasswordExtension.IPC
{
    // What the password manager application serves to this host.
    [ServiceContract]
    public interface IPwdExtService
    {
        // The logins saved for the URL's site, username to password.
        [OperationContract]
        Dictionary<string, string> GetLogins(string url);
    }
}
