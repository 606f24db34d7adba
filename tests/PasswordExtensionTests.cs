/*
 * Exercises WinMessageProcessor against a PwdExtService started on the client's fixed address.
 * Sent replies go into _sent and FatalError exceptions go into _fatal, and each test waits on them
 * with a 30-second timeout. Reply also checks that every reply echoes the request's Browser and
 * TabID.
 */
using PasswordExtension.Native.Messages;
using PasswordExtension.Win;
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Xunit;

// The host's jobs, through WinMessageProcessor as Program joins it. One class: the service has one port.
public class PasswordExtensionTests
{
    const string Request = "{\"MsgType\":\"GetLogins\",\"Browser\":\"chrome\",\"TabID\":7,\"Url\":\"https://example.com/login\"}";

    /// <summary>
    /// BlockingCollection lets a test wait until a reply arrives from whichever thread sends it.
    /// </summary>
    readonly BlockingCollection<string> _sent = new BlockingCollection<string>();
    readonly BlockingCollection<Exception> _fatal = new BlockingCollection<Exception>();
    readonly WinMessageProcessor _processor;

    public PasswordExtensionTests()
    {
        _processor = new WinMessageProcessor(_sent.Add);
        _processor.FatalError += (s, e) => _fatal.Add(e.Exception);
    }

    JObject Reply()
    {
        Assert.True(_sent.TryTake(out var json, 30000));
        var reply = JObject.Parse(json);
        Assert.Equal("chrome", (string)reply["Browser"]);
        Assert.Equal(7, (int)reply["TabID"]);
        return reply;
    }

    [Fact]
    public void GetLoginsIsAnsweredWithTheSitesLogins()
    {
        using (PwdExtService.Start("example.com", "alice", "pw1", "other.org", "bob", "pw2"))
        {
            _processor.ProcessMessage(Request);
            var reply = Reply();
            Assert.Equal("GetLogins", (string)reply["MsgType"]);
            // Only the example.com triple matches, because the request URL's host is example.com;
            // other.org's login is left out.
            Assert.Equal("{\"alice\":\"pw1\"}", reply["Logins"].ToString(Newtonsoft.Json.Formatting.None));
        }
    }

    [Fact]
    public void FailedCallGivesCriticalErrorThenFatalError()
    {
        // No logins are needed, because the work throws before it uses the service.
        using (PwdExtService.Start())
        {
            _processor.HandleReceivedMessage<GetLoginsMessage, GetLoginsMessageResponse>(Request,
                (service, message) => throw new Exception("A", new Exception("B")));
            var reply = Reply();
            Assert.Equal("CriticalError", (string)reply["MsgType"]);
            // The test expects the outer and inner exception messages joined with HTML line
            // breaks.
            Assert.Equal("A<br><br>Inner Exception:<br>B", (string)reply["Error"]);
            Assert.True(_fatal.TryTake(out _, 30000));
        }
    }

    [Fact]
    public void UnreachableServiceGivesCriticalErrorAndFatalError()
    {
        // Runs first (xunit's order is by a hash of the names), while no channel is open.
        _processor.ProcessMessage(Request);
        // No service is listening on the port, so opening the channel fails.
        Assert.Equal("CriticalError", (string)Reply()["MsgType"]);
        // Once from FailedToStart, once from the failed call.
        Assert.True(_fatal.TryTake(out _, 30000) && _fatal.TryTake(out _, 30000));
    }

    [Fact]
    public void CallerNotSignedByAllowedPublisherIsRefused()
    {
        // The test expects the runner's own process tree to be refused.
        Assert.False(_processor.IsAuthenticatedCaller());
    }
}
