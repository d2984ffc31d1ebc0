/*
 * Sets up Web API on an OWIN app: a new HttpConfiguration gets dependency registration from
 * UnityConfig and attribute routes, then is attached with UseWebApi. Any exception is logged and
 * swallowed, so Configuration still returns normally.
 */
using System;
using System.Collections.Generic;

using Owin;
using System.Web.Http;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Communication.APICommunication
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            try
            {
                HttpConfiguration httpConfiguration = new HttpConfiguration();
                UnityConfig.Register(httpConfiguration);
                httpConfiguration.MapHttpAttributeRoutes();
                appBuilder.UseWebApi(httpConfiguration);

            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Messagae: {e.Message}");
                LogError.logger.Error($"Exception Stack Tracke {e.StackTrace}");
            }
        }
    }
}
