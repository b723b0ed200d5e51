/*
 * Prints either a page element or a raw HTML string by calling named JavaScript functions.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace SharedUI.Utils.Print;

public class JsPrintService : IPrintService
{
    private const string JsInteropFunctionPrintRawHtml = "JsPrintService.printRawHtml";
    private const string JsInteropFunctionPrintHtmlElement = "JsPrintService.printHtmlElement";
    private readonly IJSRuntime _runtime;

    public JsPrintService(IJSRuntime runtime)
    {
        _runtime = runtime;
    }

    public async Task PrintHtmlElement(string querySelector)
    {
        // The querySelector string is handed to the script unchanged, and the returned value is
        // discarded.
        await _runtime.InvokeAsync<object>(JsInteropFunctionPrintHtmlElement, querySelector);
    }

    public async Task PrintRawHtml(string html, bool includeBasicHtml)
    {
        // includeBasicHtml is passed straight to the script along with the markup.
        await _runtime.InvokeAsync<object>(JsInteropFunctionPrintRawHtml, html, includeBasicHtml);
    }
}
