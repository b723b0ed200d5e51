using TelvoFen.Components.Models.Category;  
using TelvoFen.Components.Models.Product;  
using TelvoFen.Components.ViewModels;  
  
namespace TelvoFen.Components.PartialViews.Carousel;

/// <summary>  
/// Carousel to show the most seller products.  
/// </summary>  
public partial class CarouselMostSellerProductComponent : CarouselProductComponentBase, IDisposable  
{  
    /// <summary>  
    /// Executed when all parameters are set.  
    /// </summary>  
    protected override void OnParametersSet()  
    {  
        base.OnParametersSet();  
  
        MessagingCenter.Send(this, "RequestMostSellerProducts", new RequestCategoyParameter
        { 
            CategoryCode = this.CategoryCode,
            ComponentId = this.Component?.Id
        });  
  
        this.InvokeAsync(this.StateHasChanged);
    }  

    /// <summary>  
    /// Unregister the listener to prevent memory leak.  
    /// </summary>  
    void IDisposable.Dispose()  
    {  
        MessagingCenter.Unsubscribe<CarouselMostSellerProductComponent>(this);  
    }  
}  
