/*
 * Immutable request handed to an infinite-scroll item provider: a start index, an optional page
 * index and a cancellation token, all fixed at construction.
 */
namespace TelvoFen.Components.Models.Controls;

/// <summary>
/// Represents a request for providing infinite scrolling items.
/// </summary>
public class InfiniteScrollingItemsProviderRequest
{
    public InfiniteScrollingItemsProviderRequest(int startIndex, CancellationToken cancellationToken)
    {
        StartIndex = startIndex;
        CancellationToken = cancellationToken;
    }

    /// <summary>
    /// Chains to the first constructor for StartIndex and the token; only this overload sets
    /// PageIndex, which otherwise stays 0.
    /// </summary>
    public InfiniteScrollingItemsProviderRequest(int startIndex, int pageIndex, CancellationToken cancellationToken) : this(startIndex, cancellationToken)
    {
        PageIndex = pageIndex;
    }
    
    public int PageIndex { get; }
    public int StartIndex { get; }
    public CancellationToken CancellationToken { get; }
}
