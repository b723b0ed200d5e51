/*
 * Async callback that takes an InfiniteScrollingItemsProviderRequest and returns a list of T.
 */
namespace TelvoFen.Components.Models.Controls;

public delegate Task <List<T>> ItemsProviderRequestDelegate<T>(InfiniteScrollingItemsProviderRequest data);
