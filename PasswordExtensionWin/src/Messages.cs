/*
 * Defines the JSON shapes sent both ways. Every message and response carries MsgType, Browser and
 * TabID, and each kind adds its own payload.
 */
using System.Collections.Generic;

namespace PasswordExtension.Native.Messages
{
    public static class MessageIDs
    {
        /// <summary>
        /// ProcessMessage compares MsgType with these values using ==, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public const string GetLogins = "GetLogins";
        public const string CriticalError = "CriticalError";
    }

    public class BaseMessage
    {
        public string MsgType { get; set; }
        public string Browser { get; set; }
        public int TabID { get; set; }
    }

    public class BaseMessageResponse : BaseMessage
    {
    }

    public class CriticalErrorMessageResponse : BaseMessageResponse
    {
        public string Error { get; set; }
    }

    public class GetLoginsMessage : BaseMessage
    {
        public string Url { get; set; }
    }

    public class GetLoginsMessageResponse : BaseMessageResponse
    {
        // Username to password.
        public Dictionary<string, string> Logins { get; set; }
    }
}
