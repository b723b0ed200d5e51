using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelvoFen.Components.ViewModels
{
    /// <summary>
    /// This represents all the basic main functions 
    /// </summary>
    public interface IComponentViewModel : IViewModel, INotifyPropertyChanged, IDisposable, ICloneable
    {
        /// <summary>
        /// Gets or sets the identification
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the identification of the parent
        /// </summary>
        string ParentId { get; set; }

        /// <summary>
        /// Gets the CSS Class
        /// </summary>
        string CssClass { get; }

        /// <summary>
        /// Gets or sets the animation
        /// </summary>
        string Animation { get; set; }

        /// <summary>
        /// Gets or sets the component name
        /// </summary>
        string Type { get; set; }
        
        /// <summary>
        /// Gets or sets the CSS Code
        /// </summary>
        string CssCode { get; set; }

        /// <summary>
        /// Gets or sets whether the viewmodel is visible or not
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets the CSS properties of the component 
        /// </summary>
        Dictionary<string, string> CssProperties { get; }

        /// <summary>
        /// Gets the CSS style sheet even if this is empty the the component contains a CSS code that will be added to the page
        /// </summary>
        string CssStyleSheet { get; }

        /// <summary>
        /// Gets or sets the parent
        /// </summary>
        IComponentViewModel Parent { get; set; }

        /// <summary>
        /// Gets or sets the children
        /// </summary>
        List<IComponentViewModel> Children { get; set; }
        /// <summary>
        /// Show the node according to the filter
        /// </summary>
        public bool ShowNode { get; set; }

        /// <summary>
        /// Returns the filter status
        /// </summary>
        public bool Filtered
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the dictionary containing the key.
        /// </summary>
        /// <returns>The dictionary.</returns>
        Dictionary<string, IPropertyValueViewModel> GetProperties();

        /// <summary>
        /// Sets the value as.
        /// </summary>
        /// <typeparam name="T">The generic type.</typeparam>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value to be set.</param>
        /// <param name="preventSave">Indicates whether the parameter should be saved or not.</param>
        void SetValueAs<T>(string propertyName, T value, bool preventSave = false);

        /// <summary>
        /// Gets the value as.
        /// </summary>
        /// <typeparam name="T">The generic type.</typeparam>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The value of the property.</returns>
        T GetValueAs<T>(string propertyName);

        /// <summary>
        /// Gets the value as.
        /// </summary>
        /// <typeparam name="T">The generic type.</typeparam>
        /// <param name="propertyName">The property name.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value of the property.</returns>
        T GetValueAs<T>(string propertyName, T defaultValue);

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        #region Component Clone

        /// <summary>
        /// Clone component.
        /// </summary>
        IComponentViewModel CloneComponent();

        #endregion

    }
}
