/*
 * Five icon weights, declared from Thin through Regular and Bold to Fill.
 */
namespace TelvoFen.Components.Models.Controls;

public enum IconWeight
{
    Thin,
    Light,
    Regular,
    Bold,
    Fill
}
