/*
 * Renders the component whose type name is in Component.Type, passing Component on as that
 * component's Component parameter. The name is resolved first with Type.GetType and then against
 * an assembly loaded from AssemblyName, and only types assignable to BaseComponent are kept.
 * Resolved types go into a static, case-insensitive cache that all instances share under one
 * static lock, so a name is resolved once and reused.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Shared;

public class ComponentRenderer : BaseComponent
{
    private static readonly object lockObject = new object();
    private bool IsLoadedAssembly { get; set; }
    private static Assembly? externalAssembly { get; set; }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        Type cachedType;
        lock (lockObject)
        {
            if (!CachedComponents.ContainsKey(Component.Type ?? string.Empty))
            {
                if (string.IsNullOrEmpty(Component.Type))
                {
                    return;
                }
                
                if (!IsLoadedAssembly && !string.IsNullOrEmpty(AssemblyName))
                {
                    externalAssembly = Assembly.Load(AssemblyName);
                    IsLoadedAssembly = true;
                }

                var componentType = Type.GetType(Component.Type) ?? externalAssembly?.GetType(Component.Type);
                
                if(componentType == null || !componentType.IsAssignableTo(typeof(BaseComponent)))
                {
                    return;
                }

                CachedComponents[Component.Type] = componentType;
            }
            // Rendering below happens outside the lock; a name that fails to resolve is never
            // cached, so it is retried on every render.
            cachedType = CachedComponents[Component.Type];
        }

        builder.OpenComponent(0, cachedType);
        builder.AddAttribute(1, "Component", Component);
        builder.CloseComponent();
    }
    
    public void Refresh()
    {
        Refresh(null);
    }
    private static readonly Dictionary<string, Type> CachedComponents = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
}
