/*
 * Lets derived services write a typed value into a component's Properties dictionary, either
 * updating an existing entry or adding a new one.
 */
using TelvoFen.Components.Models.Component;
using System;

namespace SharedUI.Services;
public class BaseService
{
    protected void SetProperty<T>(string propertyName, T value, PropertyComponentModel component)
    {
        try
        {
            // An existing entry must have been created with the same T. Otherwise the cast throws,
            // the exception is caught, and the entry keeps its old value.
            if (component.Properties.ContainsKey(propertyName))
                ((TelvoFen.Components.Models.Component.PropertyViewModel<T>)component.Properties[propertyName]).Value = value;
            else
                component.Properties.Add(propertyName, new TelvoFen.Components.Models.Component.PropertyViewModel<T>(propertyName, value));

        }
        catch (Exception)
        {


        }
    }


}
