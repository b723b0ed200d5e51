/*
 * Loads script files through JavaScript interop, once per source for the life of this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace SharedUI.Utils;

public class ScriptsLoader : IScriptsLoader
{
    private const string LoadScriptInteropFunction = "ScriptLoaderInterop.loadScript";

    private readonly IJSRuntime _runtime;
    private readonly HashSet<string> _loadedScripts = new();

    public ScriptsLoader(IJSRuntime runtime)
    {
        _runtime = runtime;
    }

    public async Task LoadScript(params string[] sources)
    {
        // Where is deferred, so each source is checked against the set just before loading. A
        // duplicate inside one call, as in ("a.js", "a.js"), therefore loads only once.
        var toAdd = sources.Where(s => !_loadedScripts.Contains(s));

        foreach (var source in toAdd)
        {
            await _runtime.InvokeVoidAsync(LoadScriptInteropFunction, new List<string> { source });
            // A source is recorded only after its load call returns, so a call that throws is
            // attempted again next time.
            _loadedScripts.Add(source);
        }
    }
}
