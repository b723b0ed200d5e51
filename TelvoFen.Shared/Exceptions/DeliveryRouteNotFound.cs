/*
 * Exception raised when an address has no delivery zone assigned; it carries only an optional
 * message and no address data.
 */
using System;

namespace TelvoFen.Shared.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a specific address has no zone assigned.
    /// </summary>
    public class DeliveryRouteNotFound : Exception
    {
        public DeliveryRouteNotFound() { }
        public DeliveryRouteNotFound(string message) : base(message) { }
    }
}
