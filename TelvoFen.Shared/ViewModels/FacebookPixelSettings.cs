/*
 * Pixel id plus the event names to track; the HashSet keeps each name at most once.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.ViewModels
{
    public class FacebookPixelSettings
    {
        public string FacebookPixelId { get; set; }

        public HashSet<string> TrackedEvents { get; set; }
    }
}
