/*
 * Fetches regulations from the injected S3 feed once, after the first render, drops the first
 * entry and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.DTO.S3;
using TelvoFen.Shared.Feed;

namespace SharedUI.Pages.Reglamento;

public class ReglamentoBase : ComponentBase
{
    public string hello = "Hello World";
    [Inject]
    public IS3Feed s3Feed { get; set; }

    public List<RegulationDTO> regulations = new List<RegulationDTO>();


    protected override async void OnAfterRender(bool firstRender)
    {
       if (!firstRender)
       {
           return;
       }

       try
       {
           regulations = await s3Feed.GetRegulations();
       }
       catch (Exception)
       {
           // A failed fetch leaves the list empty and requests no re-render.
           return;
       }
       if (regulations.Count > 0)
       {
           regulations.RemoveAt(0);
       }
       // The first render already showed the empty list, so a re-render is needed to show the
       // fetched data.
       StateHasChanged();
    }
}
