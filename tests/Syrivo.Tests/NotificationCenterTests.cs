/*
 * Checks that posting reaches the observers of one name in the order they were added, skips a
 * removed observer, carries on past an observer that throws, and keeps every observer added from
 * four threads at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Syrivo.NotificationCenter;
using Xunit;

public class NotificationCenterTests
{
    [Fact]
    public async Task PostReachesObserversInOrderPastAThrowingOneAndNotRemovedOnes()
    {
        // DefaultCenter is shared by every test, so the second test uses a GUID name to see only
        // its own observers.
        var center = NotificationCenter.DefaultCenter;
        var calls = new List<string>();
        // The test waits on this instead of assuming delivery ends before PostNotification
        // returns.
        var done = new TaskCompletionSource();
        System.Action<Notification> removed = n => calls.Add("removed");
        center.AddObserver("test.post", n => calls.Add("first:" + n.UserInfo!["key"]));
        center.AddObserver("test.post", n => throw new System.InvalidOperationException());
        center.AddObserver("test.post", removed);
        center.AddObserver("test.post", n => { calls.Add("last"); done.SetResult(); });
        center.AddObserver("test.other", n => calls.Add("other"));
        // Removal matches the delegate instance, so the same variable that was passed to
        // AddObserver is passed here.
        center.RemoveObserver("test.post", removed);

        center.PostNotification("test.post", this, new Dictionary<string, object> { ["key"] = 42 });
        await done.Task.WaitAsync(System.TimeSpan.FromSeconds(10));

        Assert.Equal(new[] { "first:42", "last" }, calls);
    }

    [Fact]
    public async Task ObserversAddedFromSeveralThreadsAtOnceAreAllKept()
    {
        var center = NotificationCenter.DefaultCenter;
        var name = "test.concurrent." + System.Guid.NewGuid();
        int count = 0;
        var done = new TaskCompletionSource();
        // The barrier releases all four workers together so their AddObserver calls overlap; 4 ×
        // 50000 gives the 200000 expected.
        var start = new System.Threading.Barrier(4);
        Parallel.For(0, 4, new ParallelOptions { MaxDegreeOfParallelism = 4 }, t =>
        {
            start.SignalAndWait();
            for (int i = 0; i < 50000; i++)
            {
                center.AddObserver(name, n => System.Threading.Interlocked.Increment(ref count));
            }
        });
        // Added last, so with in-order delivery it runs after every counting observer.
        center.AddObserver(name, n => done.SetResult());

        center.PostNotification(name, this);
        await done.Task.WaitAsync(System.TimeSpan.FromSeconds(60));

        Assert.Equal(200000, count);
    }
}
