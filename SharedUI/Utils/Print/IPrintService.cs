/*
 * Declares printing of either a page element chosen by a CSS selector or a raw HTML string.
 */
using System.Threading.Tasks;

namespace SharedUI.Utils.Print
{
    public interface IPrintService
    {
        Task PrintHtmlElement(string querySelector);
        Task PrintRawHtml(string html, bool includeBasicHtml = false);
    }
}
