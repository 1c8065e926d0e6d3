// Stand-in for FreshMvvm's IoC container: keeps one instance per registered type.
using System;
using System.Collections.Generic;

namespace FreshMvvm
{
    public class FreshTinyIOCBuiltIn
    {
        private readonly Dictionary<Type, object> _registered = new Dictionary<Type, object>();

        public void Register<T>(T instance) where T : class => _registered[typeof(T)] = instance;

        /// <summary>
        /// Unregistered types throw here; FreshMvvm's container would try constructing them.
        /// </summary>
        public T Resolve<T>() where T : class => (T)_registered[typeof(T)];
    }

    public static class FreshIOC
    {
        public static FreshTinyIOCBuiltIn Container { get; } = new FreshTinyIOCBuiltIn();

        public static void Register<T>(T instance) where T : class => Container.Register(instance);
    }
}
