using System.ComponentModel.DataAnnotations;  
  
namespace TelvoFen.Components.Models.Subscription;  

/// <summary>
/// The user subscription class.
/// </summary>
public class UserSubscriptionModel
{  
    /// <summary>
    /// Required field error message.
    /// </summary>
    public string RequiredFieldErrorMessageFormat { get; set; }

    /// <summary>  
    /// Gets or sets the e-mail address the person is subscribing.  
    /// </summary>  
    [Required(ErrorMessage = "Campo requerido"), RegularExpression(@".+@.+\..+", ErrorMessage = "Correo inválido")]  
    public string Email { get; set; }  

    /// <summary>  
    /// Gets or sets the person name.  
    /// </summary>  
    [Required(ErrorMessage = "Campo requerido")]  
    public string UserFullName { get; set; }  
}  
