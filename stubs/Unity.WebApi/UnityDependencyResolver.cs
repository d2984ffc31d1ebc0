// Stand-in for Unity.WebApi.UnityDependencyResolver (Unity.WebApi package): resolves Web API services from a Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;

namespace Unity.WebApi
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer container;

        public UnityDependencyResolver(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        /// <summary>Null when the container cannot build the type, so Web API falls back to its default.</summary>
        public object GetService(Type serviceType)
        {
            try { return container.Resolve(serviceType); }
            catch (ResolutionFailedException) { return null; }
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            try { return container.ResolveAll(serviceType).ToList(); }
            catch (ResolutionFailedException) { return new List<object>(); }
        }

        /// <summary>Each request scope gets a child container, so hierarchical registrations are per request.</summary>
        public IDependencyScope BeginScope() => new UnityDependencyResolver(container.CreateChildContainer());

        public void Dispose() => container.Dispose();
    }
}
