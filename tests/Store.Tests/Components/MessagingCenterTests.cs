/*
 * Exercises MessagingCenter directly. Delivery is keyed by both message name and payload type. The
 * last payload sent under a name is replayed to a later subscriber unless it opts out. Unsubscribe
 * removes only that subscriber's handlers. xUnit builds a new class instance per test, so every
 * test starts with an empty center.
 */
using TelvoFen.Components.Utils;

namespace Store.Tests.Components;

public class MessagingCenterTests
{
    private readonly MessagingCenter _center = new();

    [Fact]
    public void Send_reaches_subscribers_of_the_same_message_and_types_only()
    {
        var received = new List<int>();
        _center.Subscribe<int>(this, "SizeWindowChanged", (_, width) => received.Add(width));
        // Same message name but a string payload: the int send must skip this handler, or -1 would
        // appear in the list.
        _center.Subscribe<string>(this, "SizeWindowChanged", (_, _) => received.Add(-1));

        _center.Send<object, int>(this, "SizeWindowChanged", 1024);
        _center.Send<object, int>(this, "Other", 800);

        Assert.Equal(new[] { 1024 }, received);
    }

    [Fact]
    public void A_late_subscriber_gets_the_latest_cached_message_unless_it_asks_not_to()
    {
        _center.Send<object, int>(this, "SizeWindowChanged", 800);
        // Both sends happen before anyone subscribes; only the later payload, 1024, is kept for
        // replay.
        _center.Send<object, int>(this, "SizeWindowChanged", 1024);

        var cached = new List<int>();
        _center.Subscribe<int>(this, "SizeWindowChanged", (_, width) => cached.Add(width));
        var notCached = new List<int>();
        // A separate subscriber with cachedMessage false gets nothing until the next send.
        _center.Subscribe<int>(new object(), "SizeWindowChanged", (_, width) => notCached.Add(width), cachedMessage: false);

        Assert.Equal(new[] { 1024 }, cached);
        Assert.Empty(notCached);
    }

    [Fact]
    public void Unsubscribing_a_subscriber_stops_its_callbacks_and_leaves_the_others()
    {
        var subscriber = new object();
        var other = new object();
        var received = new List<string>();
        _center.Subscribe<string>(subscriber, "Title", (_, title) => received.Add("mine " + title));
        _center.Subscribe<string>(other, "Title", (_, title) => received.Add("other " + title));

        // Takes the subscriber object itself and drops every handler it registered, while other's
        // handler for "Title" stays.
        _center.Unsubscribe(subscriber);
        _center.Send<object, string>(this, "Title", "Home");

        Assert.Equal(new[] { "other Home" }, received);
    }
}
