/*
 * Contact-form block that exposes the field titles, input placeholders, submit button title and a
 * reCAPTCHA public key, each read as a string through the inherited GetProperty call with an
 * empty-string argument.
 */
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Contact;

public class ContactModel : BaseComponent {
  public string FirstNameTitle => GetProperty(string.Empty);
  public string EmailTitle => GetProperty(string.Empty);
  public string SubjectTitle => GetProperty(string.Empty);
  public string MessageTitle => GetProperty(string.Empty);

  public string FirstNamePlaceholder => GetProperty(string.Empty);
  public string EmailPlaceholder => GetProperty(string.Empty);
  public string SubjectPlaceholder => GetProperty(string.Empty);
  public string MessagePlaceholder => GetProperty(string.Empty);

  public string ButtonContactTitle => GetProperty(string.Empty);
  
  public string ReCaptchaPublicKey => GetProperty(string.Empty);
}
