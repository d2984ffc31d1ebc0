// Stand-in for Owin.IAppBuilder (Owin) and UseWebApi (Microsoft.AspNet.WebApi.Owin): the pipeline a Startup class builds.
using System;
using System.Net.Http;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Adds a middleware; this host takes an HttpMessageHandler, which ends the pipeline.</summary>
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        /// <summary>Hands every request to the Web API pipeline of the given configuration.</summary>
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            return builder.Use(new HttpServer(configuration));
        }
    }

    internal class AppBuilder : IAppBuilder
    {
        internal HttpMessageHandler Handler { get; private set; }

        public IAppBuilder Use(object middleware, params object[] args)
        {
            if (!(middleware is HttpMessageHandler handler))
                throw new NotSupportedException("This host runs HttpMessageHandler middleware only, not " + middleware?.GetType().FullName);
            if (Handler != null) throw new InvalidOperationException("The pipeline already ends in " + Handler.GetType().FullName);
            Handler = handler;
            return this;
        }
    }
}
