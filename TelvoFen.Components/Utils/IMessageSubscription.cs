/*
 * Internal interface, since no access modifier is given, that exposes a subscription's subscriber
 * typed only as object.
 */
namespace TelvoFen.Components.Utils;

interface IMessageSubscription
{
    object Subscriber { get; }
}
