using PasswordExtension.IPC;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

namespace PasswordExtension.Win.Ipc
{
    // The WCF client of the password manager application's IPwdExtService.
    public static class PwdExtClient
    {
        public const string Address = "net.tcp://localhost:8765/PwdExtService";
        public static readonly Binding Binding = new NetTcpBinding(SecurityMode.None);

        // Raised with the exception when the channel to the service can't be opened.
        public static event EventHandler<ThreadExceptionEventArgs> FailedToStart;

        static readonly object _lock = new object();
        static IPwdExtService _channel;

        // Runs the work on the thread pool with the open channel, opening it first when
        // startIfNeeded and none is open. The callback gets the result for EndInvoke.
        public static IAsyncResult Invoke(Action<IPwdExtService> work, AsyncCallback callback, bool startIfNeeded)
        {
            Action run = () =>
            {
                var channel = GetChannel(startIfNeeded);
                try
                {
                    work(channel);
                }
                catch
                {
                    // A failed call may leave the channel broken: the next Invoke opens a new one.
                    (channel as ICommunicationObject)?.Abort();
                    throw;
                }
            };
            return run.BeginInvoke(callback, run);
        }

        // Ends an Invoke, rethrowing what its work threw.
        public static void EndInvoke(IAsyncResult ar)
        {
            ((Action)ar.AsyncState).EndInvoke(ar);
        }

        static IPwdExtService GetChannel(bool startIfNeeded)
        {
            lock (_lock)
            {
                if (startIfNeeded && (_channel == null || ((ICommunicationObject)_channel).State != CommunicationState.Opened))
                {
                    try
                    {
                        _channel = new ChannelFactory<IPwdExtService>(Binding, Address).CreateChannel();
                        ((ICommunicationObject)_channel).Open();
                    }
                    catch (Exception e)
                    {
                        FailedToStart?.Invoke(null, new ThreadExceptionEventArgs(e));
                        throw;
                    }
                }
                return _channel;
            }
        }
    }
}
