// Stand-in for the navigation package's built-in IoC container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FreshMvvmExtended
{
    /// <summary>
    /// A small IoC container. Registrations are keyed by service type and name (unnamed = "");
    /// registering the same key again replaces the earlier registration. A type registered
    /// against an implementation is a singleton unless <see cref="IRegisterOptions.AsMultiInstance"/>
    /// is chosen; an unregistered concrete class is built anew on every resolve. Classes are built
    /// through the public constructor with the most parameters that can all be resolved.
    /// </summary>
    public class FreshTinyIOCBuiltIn
    {
        private static readonly FreshTinyIOCBuiltIn _current = new FreshTinyIOCBuiltIn();

        private readonly object _gate = new object();

        private readonly Dictionary<(Type, string), Registration> _registrations =
            new Dictionary<(Type, string), Registration>();

        [ThreadStatic]
        private static HashSet<Type> _building;

        /// <summary>
        /// The application's container.
        /// </summary>
        public static FreshTinyIOCBuiltIn Current => _current;

        /// <summary>
        /// Registers <typeparamref name="TImplementation"/> as <typeparamref name="TService"/>,
        /// a singleton by default.
        /// </summary>
        public IRegisterOptions Register<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService
        {
            return Add(typeof(TService), string.Empty, new Registration(typeof(TImplementation)));
        }

        /// <summary>
        /// Registers <paramref name="instance"/> as the unnamed <typeparamref name="T"/>.
        /// </summary>
        public IRegisterOptions Register<T>(T instance)
            where T : class
        {
            return Register(instance, string.Empty);
        }

        /// <summary>
        /// Registers <paramref name="instance"/> as <typeparamref name="T"/> under <paramref name="name"/>.
        /// </summary>
        public IRegisterOptions Register<T>(T instance, string name)
            where T : class
        {
            return Add(typeof(T), name ?? string.Empty, new Registration(instance));
        }

        /// <summary>
        /// Removes the registration of <typeparamref name="T"/> under <paramref name="name"/>;
        /// returns whether there was one.
        /// </summary>
        public bool Unregister<T>(string name)
            where T : class
        {
            lock (_gate)
            {
                return _registrations.Remove((typeof(T), name ?? string.Empty));
            }
        }

        /// <summary>
        /// Resolves the unnamed <typeparamref name="T"/>.
        /// </summary>
        public T Resolve<T>()
            where T : class
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// Resolves <typeparamref name="T"/> registered under <paramref name="name"/>.
        /// </summary>
        public T Resolve<T>(string name)
            where T : class
        {
            var registration = Find(typeof(T), name ?? string.Empty);
            if (registration == null)
            {
                throw new InvalidOperationException($"Nothing is registered as {typeof(T).FullName} under the name \"{name}\".");
            }

            return (T)registration.GetInstance(this);
        }

        /// <summary>
        /// Resolves the unnamed <paramref name="type"/>: its registration, or else a new instance
        /// when it is a concrete class.
        /// </summary>
        public object Resolve(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var registration = Find(type, string.Empty);
            if (registration != null)
            {
                return registration.GetInstance(this);
            }

            if (!IsConstructible(type))
            {
                throw new InvalidOperationException($"{type.FullName} is not registered and cannot be built.");
            }

            return Build(type);
        }

        /// <summary>
        /// Resolves the unnamed <typeparamref name="T"/> when it is registered or can be built;
        /// otherwise leaves <paramref name="resolvedType"/> null and returns false.
        /// </summary>
        public bool TryResolve<T>(out T resolvedType)
            where T : class
        {
            if (!CanResolve(typeof(T)))
            {
                resolvedType = null;
                return false;
            }

            resolvedType = Resolve<T>();
            return true;
        }

        private IRegisterOptions Add(Type serviceType, string name, Registration registration)
        {
            lock (_gate)
            {
                _registrations[(serviceType, name)] = registration;
            }

            return registration;
        }

        private Registration Find(Type serviceType, string name)
        {
            lock (_gate)
            {
                return _registrations.TryGetValue((serviceType, name), out var registration) ? registration : null;
            }
        }

        private bool CanResolve(Type type)
        {
            return Find(type, string.Empty) != null || IsConstructible(type);
        }

        private static bool IsConcreteClass(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !type.IsArray
                && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private bool IsConstructible(Type type)
        {
            return IsConcreteClass(type) && ChooseConstructor(type) != null;
        }

        /// <summary>
        /// The public constructor with the most parameters that can all be resolved; types being
        /// built further up the current chain do not count as resolvable (no cycles).
        /// </summary>
        private ConstructorInfo ChooseConstructor(Type type)
        {
            var building = _building ??= new HashSet<Type>();
            if (!building.Add(type))
            {
                return null;
            }

            try
            {
                return type.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            }
            finally
            {
                building.Remove(type);
            }
        }

        private object Build(Type type)
        {
            var constructor = ChooseConstructor(type);
            if (constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} has no public constructor whose parameters can all be resolved.");
            }

            var building = _building ??= new HashSet<Type>();
            if (!building.Add(type))
            {
                throw new InvalidOperationException($"{type.FullName} depends on itself.");
            }

            try
            {
                var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            finally
            {
                building.Remove(type);
            }
        }

        /// <summary>
        /// One registration: a given instance, or an implementation type built on demand.
        /// </summary>
        private sealed class Registration : IRegisterOptions
        {
            private readonly Type _implementationType;

            private readonly object _instanceGate = new object();

            private object _instance;

            private bool _hasInstance;

            private bool _singleton;

            public Registration(Type implementationType)
            {
                _implementationType = implementationType;
                _singleton = true;
            }

            public Registration(object instance)
            {
                _instance = instance;
                _hasInstance = true;
                _singleton = true;
            }

            public IRegisterOptions AsSingleton()
            {
                _singleton = true;
                return this;
            }

            public IRegisterOptions AsMultiInstance()
            {
                if (_implementationType == null)
                {
                    throw new InvalidOperationException("An instance registration cannot be multi-instance.");
                }

                _singleton = false;
                return this;
            }

            public object GetInstance(FreshTinyIOCBuiltIn container)
            {
                if (_implementationType == null)
                {
                    return _instance;
                }

                if (!_singleton)
                {
                    return container.Build(_implementationType);
                }

                lock (_instanceGate)
                {
                    if (!_hasInstance)
                    {
                        _instance = container.Build(_implementationType);
                        _hasInstance = true;
                    }

                    return _instance;
                }
            }
        }
    }
}
