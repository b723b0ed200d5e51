/*
 * Describes a modal dialog: where it appears, which users it targets, its size, priority and
 * active flag, audit fields for creation and last change, and the HTML it shows. It is a plain
 * data holder with no behavior.
 */
namespace TelvoFen.Shared.Models
{
    public class CustomModalModel
    {
        public string CustomModalId { get; set; }
        public string CustomModalBusinessId { get; set; }
        public string CustomModalIn { get; set; }
        public string CustomModalDescription { get; set; }
        public string CustomModalSpecificObjectList { get; set; }
        public string CustomModalSize { get; set; }
        public string CustomModalShowTo { get; set; }
        public string CustomModalBy { get; set; }
        public string CustomModalSpecificUsers { get; set; }
        public int CustomModalPriority { get; set; }
        public bool CustomModalIsActive { get; set; }
        public string CustomModalUserLastModified { get; set; }
        public string CustomModalCreationUser { get; set; }
        public DateTime CustomModalCreationDate { get; set; }
        public DateTime CustomModalLastModifiedDate { get; set; }
        public string CustomModalHtml { get; set; }
    }
}
