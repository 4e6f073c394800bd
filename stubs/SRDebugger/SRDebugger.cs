// Stand-in for SRDebugger and SRF (Stompy Robot): the service locator and the options registry that the project's own
// SROptions (src/Assets/srDebugger/SROptions.cs) registers with, and the option attributes it derives from. No panel UI.
using System;
using System.Collections.Generic;

namespace SRF
{
    // SRF is imported by several scripts that use none of its types.
    internal static class SRFNamespace { }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new();
        static SRServiceManager() { UnityEngine.EngineLoop.OnReset += services.Clear; }
        public static T GetService<T>() where T : class
        {
            if (!services.TryGetValue(typeof(T), out var s)) services[typeof(T)] = s = Activator.CreateInstance(typeof(T), true);
            return (T)s;
        }
        public static bool HasService<T>() where T : class => services.ContainsKey(typeof(T));
        public static void RegisterService<T>(object service) where T : class => services[typeof(T)] = service;
    }
}

namespace SRDebugger
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IncrementAttribute : Attribute { public readonly double Increment; public IncrementAttribute(double increment) { Increment = increment; } }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public readonly double Min, Max;
        public NumberRangeAttribute(double min, double max) { Min = min; Max = max; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SortAttribute : Attribute { public readonly int SortPriority; public SortAttribute(int priority) { SortPriority = priority; } }
}

namespace SRDebugger.Internal
{
    // Keeps the option containers; each public property and parameterless method of a container is an option.
    public class InternalOptionsRegistry
    {
        readonly List<object> containers = new();
        public IList<object> Containers => containers;
        public void AddOptionContainer(object container)
        {
            if (container == null || containers.Contains(container)) return;
            containers.Add(container);
            UnityEngine.Debug.Log($"[SRDebugger] options container added: {container.GetType().Name}");
        }
        public void RemoveOptionContainer(object container) => containers.Remove(container);
    }
}

namespace SRDebugger.UI.Controls.Data { internal static class DataControlsNamespace { } }
namespace SRDebugger.UI.Other { internal static class OtherNamespace { } }
