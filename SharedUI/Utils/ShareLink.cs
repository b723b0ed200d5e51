/*
 * Lets any component request showing or hiding the share-link panel.
 */
using System;
using TelvoFen.Shared.Services;

namespace SharedUI.Utils;

public class ShareLink : IShareLink
{
    public event EventHandler<bool> OnToggle;

    public void Toggle(bool show)
    {
        // Does nothing when there are no subscribers.
        OnToggle?.Invoke(this, show);
    }
}
