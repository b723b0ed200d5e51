/*
 * Declares a marker attribute that can be applied only to classes and carries no data.
 */
namespace TelvoFen.Utils.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class InjectAsScoped : Attribute
    {
        public InjectAsScoped()
        {

        }
    }
}
