// Stand-in for XLabs: its IoC container and resolver, with the device and geolocator services registered in it.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public class SimpleContainer : IResolver
    {
        private readonly Dictionary<Type, Func<IResolver, object>> _services = new Dictionary<Type, Func<IResolver, object>>();

        public SimpleContainer Register<T, TImpl>() where T : class where TImpl : class, T, new()
        {
            _services[typeof(T)] = r => new TImpl();
            return this;
        }

        public SimpleContainer Register<T>(Func<IResolver, T> create) where T : class
        {
            _services[typeof(T)] = create;
            return this;
        }

        public IResolver GetResolver() => this;

        public T Resolve<T>() where T : class => _services.TryGetValue(typeof(T), out var create) ? (T)create(this) : null;
    }

    public static class Resolver
    {
        private static IResolver _resolver;

        public static void ResetResolver() => _resolver = null;

        public static void SetResolver(IResolver resolver) => _resolver = resolver;

        public static T Resolve<T>() where T : class => _resolver?.Resolve<T>();
    }
}

namespace XLabs.Platform.Device
{
    public interface IDevice
    {
        string Name { get; }
    }

    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        public string Name => Environment.MachineName;
    }
}

namespace XLabs.Platform.Services.Geolocation
{
    /// <summary>
    /// This interface has no members in this stub, while the library's declares position reading
    /// and related events.
    /// </summary>
    public interface IGeolocator
    {
    }

    public class Geolocator : IGeolocator
    {
    }
}
