using TelvoFen.Components.Models.Carousel;  
using TelvoFen.Components.Models.Product;  
using TelvoFen.Components.Shared.Controls;  
using TelvoFen.Components.ViewModels;
  
namespace TelvoFen.Components.PartialViews.Carousel;

/// <summary>  
/// Carousel to show products.  
/// </summary>  
public partial class CarouselProductComponent : CarouselProductComponentBase, IDisposable  
{  
    /// <summary>  
    /// Resubscribes to the listener.  
    /// </summary>  
    public override void ReSubscribe(object? sende, string message) =>  
        this.Subscribe(cache: false);  
  
    /// <summary>  
    /// Unsubscribes to the listener.  
    /// </summary>  
    public override void UnSubscribe(object? sende, string message) => 
        MessagingCenter.Unsubscribe<object, List<ProductModel>>(this, this.CarouselType);  

    /// <summary>  
    /// Unregister the listener to prevent memory leak.  
    /// </summary>  
    void IDisposable.Dispose()  
    {  
        MessagingCenter.Unsubscribe<CarouselProductComponent>(this);  
    }  
}  
