/*
 * Sends Title, HideSearch and HideShare through the messaging center under the keys "HeaderTitle",
 * "HeaderHideSearch" and "HeaderHideShare", for whatever header listens. The values are sent on
 * every parameter update and after every render. A callback is also installed on
 * Views.Header.OnLoad to send them again when that fires.
 */
using System;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Feed;

namespace SharedUI.Shared.Controls
{
    public class TitleHeader : ComponentBase, IDisposable
    {
        [Inject]
        private IMessagingCenter _messageCenter { get; set; }
        [Inject]
        private IPagesFeed _pagesFeed { get; set; }

        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public bool HideSearch { get; set; }

        [Parameter]
        public bool HideShare { get; set; }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            SetTitle();

            // Plain assignment replaces any earlier callback. The instance that rendered most
            // recently is the one whose values are resent.
            Views.Header.OnLoad = () =>
            {
                SetTitle();
            };
        }
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            SetTitle();
        }

        public void Dispose()
        {
            Views.Header.OnLoad = null;
        }

        private void SetTitle()
        {
            _messageCenter.Send<object, string>(this, "HeaderTitle", Title);
            _messageCenter.Send<object, bool>(this, "HeaderHideSearch", HideSearch);
            _messageCenter.Send<object, bool>(this, "HeaderHideShare", HideShare);
        }
    }
}
