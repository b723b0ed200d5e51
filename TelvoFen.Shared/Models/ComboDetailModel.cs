/*
 * Describes one product inside a combo: the ProductFC-prefixed members carry that product's code,
 * price, tax flag, stock state, image link, brand, dimensions with their units and audit fields,
 * while ComboCode and ComboDetailQuantity tie it to a combo and a quantity.
 */
using System;

namespace TelvoFen.Shared.Models
{
    public class ComboDetailModel
    {
        public string ProductFCCode { get; set; }
        public string ProductFCBusinessId { get; set; }
        /// <summary>
        /// Price and Tax are decimal, so money values keep exact base-10 fractions rather than
        /// binary rounding.
        /// </summary>
        public decimal ProductFCPrice { get; set; }
        public bool ProductFCCollectTax { get; set; }
        public string ProductFCAlternativeText { get; set; }
        public bool ProductFCInStock { get; set; }
        public string ProductFCResourceLink { get; set; }
        public string ProductFCBrand { get; set; }
        public string ProductFCColor { get; set; }
        public string ProductFCModel { get; set; }
        /// <summary>
        /// Length, width and height hold bare numbers; their unit text lives in
        /// ProductFCUniteMeasureSize.
        /// </summary>
        public decimal ProductFCLength { get; set; }
        public decimal ProductFCWidth { get; set; }
        public decimal ProductFCHeight { get; set; }
        public string ProductFCUniteMeasureSize { get; set; }
        public string ProductFCUniteMeasureWeight { get; set; }
        public string ProductFCCreationUser { get; set; }
        public DateTime ProductFCCreationDate { get; set; }
        public string ProductFCUserLastModified { get; set; }
        public DateTime ProductFCDateLastModified { get; set; }
        public int AllowedAmountForCombo { get; set; }
        public string productFCName { get; set; }
        public string productFCDescription { get; set; }

        public string ComboCode { get; set; }
        public int ComboDetailQuantity { get; set; }

        public decimal Tax { get; set; }


        public bool AddExtra { get; set; }
    }
}
