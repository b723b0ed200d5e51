using TelvoFen.Components.Enum;  
using TelvoFen.Components.Models.Category;  
using TelvoFen.Components.Models.Product;  
using TelvoFen.Components.ViewModels;  
  
namespace TelvoFen.Components.PartialViews.Carousel;

/// <summary>  
/// Carousel to show dinamic products.  
/// </summary>  
public partial class CarouselDynamicComponent : CarouselProductComponentBase, IDisposable  
{  
    /// <summary>  
    /// Executed when all parameters are set.  
    /// </summary>  
    protected override void OnParametersSet()  
    {  
        base.OnParametersSet();  
  
        MessagingCenter.Send(this, "RequestDynamicProducts", new RequestCategoyParameter 
        { 
            ComponentId = this.Component?.Id
        });  
  
        this.InvokeAsync(this.StateHasChanged);
    }  
  
    /// <summary>  
    /// Subscribes to MessagingCenter.  
    /// </summary>  
    /// <param name="cache">Gets or sets if the listener are cachable.</param>  
    public override void Subscribe(bool cache)  
    {  
        if (this.CarouselType == "Wishlist")  
        {  
            MessagingCenter.Subscribe<List<ProductModel>>(this, "WishList", SetProducts, cachedMessage: cache);  
        }  
    }  

    /// <summary>  
    /// Unregister the listener to prevent memory leak.  
    /// </summary>  
    void IDisposable.Dispose()  
    {  
        MessagingCenter.Unsubscribe<CarouselDynamicComponent>(this);  
    }  
}  
