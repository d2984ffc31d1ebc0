// Stand-in for Microsoft.Owin.Hosting.WebApp (Microsoft.Owin.Hosting self-host): an HttpListener on the given address feeding the OWIN pipeline.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>
        /// Runs TStartup.Configuration(IAppBuilder), then listens on url (for example "http://+:13521/").
        /// Disposing the result stops the listener.
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));
            var configuration = typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                ?? throw new MissingMethodException(typeof(TStartup).FullName, "Configuration");
            var builder = new AppBuilder();
            configuration.Invoke(configuration.IsStatic ? null : Activator.CreateInstance(typeof(TStartup)), new object[] { builder });
            return new SelfHost(url.EndsWith("/") ? url : url + "/", builder.Handler);
        }

        private sealed class SelfHost : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly HttpMessageInvoker invoker;

            internal SelfHost(string prefix, HttpMessageHandler handler)
            {
                invoker = handler == null ? null : new HttpMessageInvoker(handler, true);
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task.Run(Listen);
            }

            private async Task Listen()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { break; }
                    _ = Task.Run(() => Handle(context));
                }
            }

            private async Task Handle(HttpListenerContext context)
            {
                HttpListenerResponse response = context.Response;
                try
                {
                    if (invoker == null)
                    {
                        response.StatusCode = 404;
                        return;
                    }
                    HttpListenerRequest incoming = context.Request;
                    var request = new HttpRequestMessage(new HttpMethod(incoming.HttpMethod), incoming.Url);
                    if (incoming.HasEntityBody)
                    {
                        var body = new MemoryStream();
                        await incoming.InputStream.CopyToAsync(body).ConfigureAwait(false);
                        request.Content = new ByteArrayContent(body.ToArray());
                    }
                    foreach (string name in incoming.Headers.AllKeys)
                    {
                        string[] values = incoming.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values))
                            request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }
                    using (HttpResponseMessage result = await invoker.SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                    {
                        response.StatusCode = (int)result.StatusCode;
                        foreach (var header in result.Headers)
                            response.Headers[header.Key] = string.Join(",", header.Value);
                        if (result.Content != null)
                        {
                            byte[] bytes = await result.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            // Content-Type is the only content header copied here, whereas the Web
                            // API OWIN adapter passes every content header, such as
                            // Content-Disposition, on to the response.
                            if (result.Content.Headers.ContentType != null) response.ContentType = result.Content.Headers.ContentType.ToString();
                            response.ContentLength64 = bytes.Length;
                            await response.OutputStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception e)
                {
                    response.StatusCode = 500;
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(e.Message);
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
                invoker?.Dispose();
            }
        }
    }
}
