/*
 * Names the two ways checkout details can be shown: as a list or in a modal.
 */
namespace TelvoFen.Shared.Contanst
{
	public class CheckoutDetailModes
	{
		public const string ListDetail = "ListDetail";
		public const string InModal = "InModal";
	}
}
