/*
 * Reads only the MsgType of each JSON message from the browser to choose a handler. A GetLogins
 * message goes to the subclass's HandleReceivedMessage, with work that asks the service for the
 * URL's logins and sends a GetLoginsMessageResponse; any other type is only logged. Subclasses
 * supply the caller check, the sending and the handling, and report failures they can't recover
 * from through OnFatalError.
 */
using Newtonsoft.Json;
using PasswordExtension.IPC;
using PasswordExtension.Native.Messages;
using Utilizr.Logging;
using System;
using System.Threading;

namespace PasswordExtension.Native
{
    // Checks the caller and turns each message from the browser into a call to the password manager.
    public abstract class AbstractMessageProcessor
    {
        // The browsers' publishers, as their code-signing certificates name them.
        protected readonly string[] _allowedPublishers = { "Google LLC", "Mozilla Corporation", "Microsoft Corporation" };

        // Raised when the host can't go on.
        public event EventHandler<ThreadExceptionEventArgs> FatalError;

        public abstract bool IsAuthenticatedCaller();

        public abstract void SendJson(BaseMessageResponse responseObj);

        public abstract void HandleReceivedMessage<TMessage, TMessageReponse>(string rawJson, Action<IPwdExtService, TMessage> serviceWork)
            where TMessage : BaseMessage
            where TMessageReponse : BaseMessageResponse;

        protected void OnFatalError(Exception e)
        {
            // With no subscriber, nothing is raised.
            FatalError?.Invoke(this, new ThreadExceptionEventArgs(e));
        }

        public void ProcessMessage(string rawJson)
        {
            // Deserializing as BaseMessage keeps MsgType, Browser and TabID and skips the other
            // fields, so one light parse picks the message type.
            var msgType = JsonConvert.DeserializeObject<BaseMessage>(rawJson).MsgType;
            if (msgType == MessageIDs.GetLogins)
            {
                // The response copies the request's Browser and TabID, so the reply names the tab
                // that asked.
                HandleReceivedMessage<GetLoginsMessage, GetLoginsMessageResponse>(rawJson, (service, message) =>
                    SendJson(new GetLoginsMessageResponse
                    {
                        MsgType = MessageIDs.GetLogins,
                        Browser = message.Browser,
                        TabID = message.TabID,
                        Logins = service.GetLogins(message.Url)
                    }));
            }
            else
            {
                // Unknown types get no reply, so the sender gets nothing back for them.
                Log.Info("AbstractMessageProcessor", "Ignoring message of type '" + msgType + "'");
            }
        }
    }
}
