/*
 * Empty subclass that gives the tree component its CategoryTreeModel properties.
 */
using TelvoFen.Components.Models.Category;

namespace TelvoFen.Components.PartialViews.Categories;

public class CategoryTreeBase : CategoryTreeModel
{
 
}
