/*
 * Returns the list's items in a random order, optionally cut down to the first take items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Shared.Extensions
{
    public static class List
    {
        public static List<T> Shuffle<T>(this List<T> list, int? take = null)
        {
            Random rng = new Random();

            // Each item gets a random key from 1 to 199, so ties happen and tied items keep their
            // original order; the source list is left unchanged.
            var items = list.OrderBy(data => rng.Next(1, 200)).ToList();

            if (!take.HasValue)
            {
                return items;
            }

            return items.Take(take.Value).ToList();
        }
    }
}
