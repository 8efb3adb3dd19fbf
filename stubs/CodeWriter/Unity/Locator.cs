// Stands in for the framework's service locator (CodeWriter.Unity.Locator): instances kept by type and optional name.
using System;
using System.Collections.Generic;

namespace CodeWriter.Unity
{
    public static class Locator
    {
        static readonly Dictionary<KeyValuePair<Type, string>, object> s_services = new Dictionary<KeyValuePair<Type, string>, object>();

        public static void Register<T>(T instance)
        {
            Register(typeof(T), instance);
        }

        public static void Register<T>(T instance, string name)
        {
            s_services[Key(typeof(T), name)] = instance;
        }

        public static void Register(Type type, object instance)
        {
            s_services[Key(type, null)] = instance;
        }

        public static T Resolve<T>()
        {
            return Resolve<T>(null);
        }

        public static T Resolve<T>(string name)
        {
            object instance;
            if (!s_services.TryGetValue(Key(typeof(T), name), out instance))
                throw new InvalidOperationException("Service not registered: " + typeof(T).FullName + (name != null ? " '" + name + "'" : ""));
            return (T)instance;
        }

        static KeyValuePair<Type, string> Key(Type type, string name)
        {
            return new KeyValuePair<Type, string>(type, name ?? string.Empty);
        }
    }
}
