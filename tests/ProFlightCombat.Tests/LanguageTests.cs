/*
 * Checks the culture switch and its broadcast, the localized string table, and the threading
 * helper that runs calls through a captured synchronization context.
 */
using System.Globalization;
using System.Threading;
using Framework;
using Pr0fileEditorForms;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.Helpers;
using Zalvazo.Localization;

public class LanguageTests
{
    [Fact]
    public void ChosenLanguageIsCurrentWhenTheChangeIsBroadcast()
    {
        CultureInfo seen = null;
        CultureInfo seenByNewThread = null;
        EventsInstance.Events.LanguageChanged.Register(args => seen = CultureInfo.CurrentUICulture);
        try
        {
            // The true flag has to make the culture the default for new threads too, as the
            // freshly started thread shows; the handler registered above must see it already set
            // when the broadcast runs it.
            Language.SetCulture(new CultureInfo("fr-FR"), true);
            EventsInstance.Events.LanguageChanged.Broadcast(new NoArgs());
            Thread thread = new Thread(() => seenByNewThread = CultureInfo.CurrentUICulture);
            thread.Start();
            thread.Join();

            Assert.Equal("fr-FR", seen.Name);
            Assert.Equal("fr-FR", CultureInfo.CurrentCulture.Name);
            Assert.Equal("fr-FR", seenByNewThread.Name);
        }
        finally
        {
            // Restores the invariant culture and clears the thread defaults so later tests do not
            // start in French.
            Language.SetCulture(CultureInfo.InvariantCulture, false);
            CultureInfo.DefaultThreadCurrentCulture = null;
            CultureInfo.DefaultThreadCurrentUICulture = null;
        }
    }

    [Fact]
    public void LocalizeReadsTheStringTable()
    {
        Assert.Equal("Calibrate axes", Localize.CalibrateAxes);
        Assert.Equal("Reconfiguring the X-Axis data.", string.Format(Localize.ReconfiguringAxis, "X-Axis"));
    }

    private class RecordingContext : SynchronizationContext
    {
        public int Sent;

        public override void Send(SendOrPostCallback d, object state)
        {
            Sent++;
            d(state);
        }
    }

    [Fact]
    public void ThreadingRunsThroughTheCreatingThreadsContext()
    {
        // The helper takes the context current at its creation, so the recording one is installed
        // only around the constructor; both calls must then pass through its Send, which runs them
        // inline.
        RecordingContext context = new RecordingContext();
        SynchronizationContext.SetSynchronizationContext(context);
        Threading helper = new Threading();
        SynchronizationContext.SetSynchronizationContext(null);
        object received = null;

        helper.MakeThreadSafe(args => received = args[0], "value");
        helper.MakeThreadSafe(() => received = "no args");

        Assert.Equal("no args", received);
        Assert.Equal(2, context.Sent);
    }
}
