/*
 * Declares an empty model class with no members or behaviour.
 */
namespace SharedUI.Models
{
    public class PageBuilderModel
    {
    }
}
