/*
 * Builds the Android-native HTTP handler, using the one timeout for both connecting and reading
 * and passing the cookie setting through.
 */
using Xamarin.Android.Net;
using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Net.Http;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class HttpMessageHandlerFactory : IHttpMessageHandlerFactory
    {
        public HttpMessageHandler CreateHttpMessageHandler(TimeSpan? timeout, bool disableCaching, bool useCookies)
        {
            // Callers must pass a timeout, since reading Value of a null TimeSpan? throws
            // InvalidOperationException.
            var handler = new AndroidClientHandler()
            {
                ConnectTimeout = timeout.Value,
                ReadTimeout = timeout.Value,
                UseCookies = useCookies,
            };

            return handler;
        }
    }
}
