/*
 * Bridges browser-extension messages on Windows to the IPC password service and sends JSON replies
 * back through a caller-supplied callback. Incoming JSON is deserialized, handed to the service
 * asynchronously, and any failure is reported to the originating browser tab as a critical-error
 * message before being escalated through OnFatalError. Callers can be checked by walking their
 * parent-process chain for an allowed code-signing publisher.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using PasswordExtension.IPC;
using PasswordExtension.Native;
using PasswordExtension.Native.Messages;
using PasswordExtension.Win.Ipc;
using Utilizr;
using Utilizr.Windows;
using Utilizr.Logging;
using Utilizr.Win32;
using Utilizr.Util;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.ServiceModel;

namespace PasswordExtension.Win
{
    class WinMessageProcessor : AbstractMessageProcessor
    {
        public static string LogCat { get { return "WinMessageProcessor"; } }

        Action<string> _sendMessage;

        public WinMessageProcessor(Action<string> sendMessage)
        {
            _sendMessage = sendMessage;
            // An IPC client that fails to start is escalated as fatal, the same as a failed
            // service call.
            Ipc.PwdExtClient.FailedToStart += (s, e) =>
            {
                OnFatalError(e.Exception);
            };
        }

        public override bool IsAuthenticatedCaller()
        {
            var isAuthenticatedCaller = false;
            try
            {
                // Walks upward one ancestor at a time, stopping when no parent is found or its Id
                // is zero or negative.
                for (var parentProcess = ProcessHelper.GetRunningParentProcess();
                     !(parentProcess == null || parentProcess.Process.Id <= 0);
                     parentProcess = ProcessHelper.GetRunningParentProcess(parentProcess.Process.Id))
                {
                    var cert = CertificateUtil.GetCertifacte(parentProcess.ExecutablePath);
                    var publisher = (cert == null ? null : CertificateUtil.GetPublisher(cert));
                    // Publisher names match case-insensitively; an unsigned ancestor is skipped
                    // rather than rejecting the caller.
                    if (publisher != null && _allowedPublishers.Any(p => p.Equals(publisher, StringComparison.OrdinalIgnoreCase)))
                    {
                        isAuthenticatedCaller = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception during the walk leaves the result false, so errors deny access.
                Log.Exception("AUTH_ERROR", e);
            }
            return isAuthenticatedCaller;
        }

        public override void SendJson(BaseMessageResponse responseObj)
        {
            try
            {
                var json = JsonConvert.SerializeObject(responseObj);

                Log.Info(LogCat, string.Format("Sending JSON for '{0}' to '{1}' and tabID '{2}'",
                    responseObj.MsgType, responseObj.Browser, responseObj.TabID));

                _sendMessage(json);
            }
            catch (Exception ex)
            {
                // Send failures are only logged, so callers never see an exception from this
                // method.
                Log.Exception(LogCat, ex, "Failed to send message back to extension, message ID = " + responseObj.MsgType);
            }
        }

        public override void HandleReceivedMessage<TMessage, TMessageReponse>(string rawJson, Action<IPwdExtService, TMessage> serviceWork)
        {
            var message = JsonConvert.DeserializeObject<TMessage>(rawJson);
            PwdExtClient.Invoke(service =>
            {
                serviceWork(service, message);
            }, ar =>
            {
                //IAsyncResult param is the Asynchronous operation result.
                try
                {
                    // EndInvoke rethrows any exception from the service call so it can be reported
                    // here.
                    PwdExtClient.EndInvoke(ar);
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e);

                    //Let's add Inner exceptions too
                    var sb = new StringBuilder();
                    sb.Append(e.Message);
                    // Appends each nested message, so outer "A" with inner "B" gives
                    // "A<br><br>Inner Exception:<br>B".
                    for (Exception ex = e.InnerException; ex != null; ex = ex.InnerException)
                        sb.Append("<br><br>Inner Exception:<br>" + ex.Message);

                    var failMessage = new CriticalErrorMessageResponse
                    {
                        MsgType = MessageIDs.CriticalError,
                        Error = sb.ToString(),
                        Browser = message.Browser,
                        TabID = message.TabID 
                    };
                    SendJson(failMessage);

                    // Runs after the error reply is sent, so the tab is told before fatal handling
                    // starts.
                    OnFatalError(e);
                }
            }, true);
        }
    }
}
