/*
 * Maps each type to one registered instance for IServiceProvider lookups.
 */
using System;
using System.Collections.Generic;

namespace dc3d {
    public class ServiceContainer : IServiceProvider {
        Dictionary<Type, Object> services = new Dictionary<Type, Object>();

        public void AddService<T>(T service) {
            // Services are keyed by the compile-time T, so registering the same T twice makes
            // Dictionary.Add throw.
            services.Add(typeof(T), service);
        }

        public Object GetService(Type serviceType) {
            Object service;
            // For an unregistered type, service stays null and null is returned.
            services.TryGetValue(serviceType, out service);
            return service;
        }
    }
}
