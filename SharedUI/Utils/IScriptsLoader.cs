/*
 * Declares one asynchronous operation that loads one or more script sources.
 */
using System.Threading.Tasks;

namespace SharedUI.Utils
{
    public interface IScriptsLoader
    {
        Task LoadScript(params string[] sources);
    }
}
