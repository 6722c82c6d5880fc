/*
 * Exercises NotificationCenter inside the test process: observers registered by name, posted to
 * with PostNotification, and removed by name and delegate. The cases pin down case-insensitive
 * names, single-shot observers, and removal of every registration of a delegate, including from
 * inside a running post.
 */
using System.Collections.Generic;
using Xunit;

public class NotificationTests
{
    [Fact]
    public void OnceObserverRunsOnlyOnce()
    {
        NotificationCenter center = new NotificationCenter();
        List<string> calls = new List<string>();
        center.RegisterObserverOnce("Once", n => calls.Add("once"));
        center.RegisterObserver("Once", n => calls.Add("always"));

        center.PostNotification(this, "once");
        // Posting "ONCE" still reaches the observer registered as "Once", but the single-shot one
        // has gone after the first post.
        center.PostNotification(this, "ONCE");

        Assert.Equal(new[] { "once", "always", "always" }, calls);
    }

    [Fact]
    public void RemovedObserverIsNotCalled()
    {
        NotificationCenter center = new NotificationCenter();
        int count = 0;
        RegisteredNotification.notificationDelegate callback = n => count++;
        center.RegisterObserver("Gold", callback);
        center.RegisterObserver("Gold", callback);

        // One call removes both registrations of the same delegate and returns true; the second
        // finds none and returns false.
        Assert.True(center.RemoveObserver("gold", callback));
        center.PostNotification(this, "Gold");

        Assert.Equal(0, count);
        Assert.False(center.RemoveObserver("Gold", callback));
    }

    [Fact]
    public void ObserverRemovedDuringAPostLetsTheOthersRun()
    {
        NotificationCenter center = new NotificationCenter();
        List<string> calls = new List<string>();
        RegisteredNotification.notificationDelegate first = null;
        first = n => { calls.Add("first"); center.RemoveObserver("Stage", first); };
        center.RegisterObserver("Stage", first);
        // The first observer removes itself mid-post; the second still runs in that post and alone
        // in the next.
        center.RegisterObserver("Stage", n => calls.Add("second"));

        center.PostNotification(this, "Stage");
        center.PostNotification(this, "Stage");

        Assert.Equal(new[] { "first", "second", "second" }, calls);
    }
}
