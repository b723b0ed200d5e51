/*
 * Renders a list that grows as the user scrolls: each item fetched so far goes through
 * ItemTemplate, and a 1px div closes the list. After the first render, that div and a .NET
 * reference to the component are passed to the JS function initializeInfinityScroll. The JS object
 * it returns is kept for Clear and DisposeAsync. Each call to LoadMoreItems asks ItemsProvider for
 * the next page. An empty or null page stops further fetches until Clear resets the state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TelvoFen.Components.Shared.Controls
{
    public class InfiniteScrolling<T> : ComponentBase, IAsyncDisposable
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// All items received so far; its Count is sent as the offset of the next request.
        /// </summary>
        private List<T> _items = [];
        private ElementReference _lastItemIndicator;
        private int PageIndex { get; set; }
        private bool _loading;
        private bool StopSearch { get; set; }

        private DotNetObjectReference<InfiniteScrolling<T>> _currentComponentReference;
        private IJSObjectReference _instance;
        /// <summary>
        /// Created on the first fetch and reused by later ones; only DisposeAsync cancels it, which
        /// aborts a fetch still running.
        /// </summary>
        private CancellationTokenSource _loadItemsCts;

        [Parameter]
        public ItemsProviderRequestDelegate<T> ItemsProvider { get; set; }
        [Parameter]
        public RenderFragment<T> ItemTemplate { get; set; }
        [Parameter]
        public RenderFragment LoadingTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var item in _items)
                builder.AddContent(0, ItemTemplate(item));

            if (_loading && LoadingTemplate != null)
                builder.AddContent(1, LoadingTemplate);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "height:1px");
            // OnAfterRenderAsync hands this captured element to JS, so it must stay after the
            // items to mark the list's end.
            builder.AddElementReferenceCapture(4, value => _lastItemIndicator = value);
            builder.CloseElement();
        }

        [JSInvokable]
        public async Task LoadMoreItems()
        {
            if (StopSearch)
                return;
            // Drops calls made while a fetch is in flight, so a page is not requested twice or
            // appended out of order.
            if (_loading)
                return;
            _loading = true;
            try
            {
                
                _loadItemsCts ??= new CancellationTokenSource();
                var token = _loadItemsCts.Token;

                // Renders before awaiting so the loading template shows during the fetch.
                StateHasChanged();
                
                try
                {
                    // Example: with 20 items loaded and PageIndex 2, the request carries 20 and 2;
                    // a non-empty reply moves PageIndex to 3.
                    var items = await ItemsProvider(new InfiniteScrollingItemsProviderRequest(_items.Count, PageIndex, token));
                    if (items?.Count > 0)
                        PageIndex++;
                    else
                        StopSearch = true;

                    // A null reply has already set StopSearch and adds nothing. Cancellation
                    // through this component's own token is swallowed; other exceptions propagate.
                    if (items != null)
                        _items.AddRange(items);
                }
                catch (OperationCanceledException oce) when (oce.CancellationToken == token)
                {
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _loading = false;
            }
            // Reached only when no exception escaped; redraws with the new items and without the
            // loading template.
            StateHasChanged();
        }

        public async Task Clear()
        {
            try
            {
                StopSearch = false;
                PageIndex = 0;
                _items.Clear();

                // Local state is reset before the JS call. If that call throws, including when
                // _instance is still null before the first render, the exception is ignored and
                // the reset stands.
                await _instance.InvokeVoidAsync("clear");
            }
            catch (Exception)
            { }
           
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                PageIndex = 0;

                // Held in a field so DisposeAsync can release it; it lets script code reach the
                // JSInvokable LoadMoreItems.
                _currentComponentReference = DotNetObjectReference.Create(this);

                _instance = await JSRuntime.InvokeAsync<IJSObjectReference>("initializeInfinityScroll", _lastItemIndicator, _currentComponentReference);
            }
        }

        public async ValueTask DisposeAsync()
        {
            // Cancels any running fetch before the JS side is torn down.
            _loadItemsCts?.Cancel();
            _loadItemsCts?.Dispose();
            _loadItemsCts = null;

            try
            {
                if (_instance is not null)
                {
                    try
                    {
                        await _instance.InvokeVoidAsync("dispose");
                    }
                    finally
                    {
                        await _instance.DisposeAsync();
                        _instance = null;
                    }
                }
            }
            catch (JSDisconnectedException)
            {
            }
            finally
            {
                // A JSDisconnectedException is ignored. The .NET reference is disposed in every
                // case, so script code can no longer call into this instance.
                _currentComponentReference?.Dispose();
            }
        }       
    }
}
