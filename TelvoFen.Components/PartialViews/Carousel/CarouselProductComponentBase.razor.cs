using TelvoFen.Components.Models.Product;  
using Microsoft.AspNetCore.Components;  
using System;  
using System.Collections.Generic;  
using System.Linq;  
using TelvoFen.Components.ViewModels;  
using TelvoFen.Components.Enum;  
  
namespace TelvoFen.Components.PartialViews.Carousel  
{  
    /// <summary>  
    /// Base to create specific carousels using the carousel base model.
    /// </summary>  
    public class CarouselProductComponentBase : Models.Carousel.CarouselProductModel, IDisposable  
    {  
        /// <summary>  
        /// Gets or sets if the products are empty.  
        /// </summary>  
        protected bool IsEmpty { get; set; }  
  
        /// <summary>  
        /// Gets or sets the carousel component.
        /// </summary>  
        protected Shared.Controls.Carousel<ProductModel> Carousel { get; set; }  
  
        /// <summary>  
        /// Executed when the base initializes.  
        /// </summary>  
        protected override void OnInitialized()  
        {  
            base.OnInitialized();  
  
            this.Product = ProductModel.GetPlaceholders(12);  
  
            MessagingCenter.Subscribe<List<ProductModel>>(this, this.Component.Id, SetProducts, cachedMessage: true);  
  
            MessagingCenter.Subscribe<string>(this, "ReSubscribe", ReSubscribe);  
            MessagingCenter.Subscribe<string>(this, $"{this.Component.Id}-UnSubscribe", UnSubscribe);  
  
            this.Subscribe(cache: true);  
        }  
  
        /// <summary>  
        /// Subscribes to MessagingCenter.  
        /// </summary>  
        /// <param name="cache">Gets or sets if the listener are cachable.</param>  
        public virtual void Subscribe(bool cache)  
        {  
            MessagingCenter.Subscribe<List<ProductModel>>(this, this.CarouselType, SetProducts, cachedMessage: cache);  
        }  
  
        /// <summary>  
        /// Unsubscribes to MessagingCenter.  
        /// </summary>  
        public virtual void UnSubscribe(object? s, string e)  
        {  
        }  
  
        /// <summary>  
        /// Resubscribes to MessagingCenter.  
        /// </summary>  
        public virtual void ReSubscribe(object? s, string e)  
        {  
        }  
  
        /// <summary>  
        /// Prepare and obtain the data to render.  
        /// </summary>  
        protected IComponentViewModel GetRender(ProductModel product)  
        {  
            var component = this.Component.CloneComponent();  
  
            component.Type = this.CardStyle;  
  
            component.SetValueAs("InitProduct", product);  
            component.SetValueAs<bool>("HideTitle", true);  
  
            return component;  
        }  
  
        /// <summary>  
        /// Sets the products received from the listener.  
        /// </summary>  
        protected void SetProducts(object? sender, List<ProductModel> products)  
        {  
            this.IsEmpty = !products?.Any() ?? true;  
  
            this.Product = [];  
            Refresh();  
  
            var isEmptyProduct = (products?.Count ?? 0) == 0;  
            this.Product = !isEmptyProduct  
                ? products  
                : ((this.Configuration?.ShowPlaceholders) ?? false  
                    ? ProductModel.GetPlaceholdersWithImage(this.ChildCount)  
                    : null);  
  
            Refresh();  
        }  
  
        /// <summary>  
        /// Unregister the listener to prevent memory leak.  
        /// </summary>  
        void IDisposable.Dispose()  
        {  
            MessagingCenter.Unsubscribe<CarouselProductComponentBase>(this);  
        }  
    }  
}  
