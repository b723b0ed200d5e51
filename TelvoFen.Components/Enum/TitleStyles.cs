/*
 * Default is 0, so an unset value reads as Default.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum TitleStyles
    {

       Default,   
       Backgroundless,
       Bottom, 
         
    }
}
