namespace TelvoFen.Components.Models;  

/// <summary>  
/// Constructor for the search parameters.  
/// </summary>  
/// <param name="keywords">The search parameters.</param>  
/// <param name="categoryCode">The category code.</param>  
public class ParamsSearch(string keywords, string categoryCode)  
{  
    /// <summary>  
    /// Gets or sets the keywords.  
    /// </summary>  
    public string Keywords { get; set; } = keywords;  

    /// <summary>  
    /// Gets or sets the category code.  
    /// </summary>  
    public string CategoryCode { get; set; } = categoryCode;  
}
