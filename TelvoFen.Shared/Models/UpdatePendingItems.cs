/*
 * Records a pending cart item change: the item, the kind of update and when it happened.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Enums;
using System;

namespace TelvoFen.Shared.Models
{
    public class UpdatePendingItems
    {
        public ItemCartDTO ItemCart { get; set; }
        public EnumCart.UpdateTypes UpdateType { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
