/*
 * Creates an HttpMessageHandler configured by an optional timeout, a caching switch and a cookie
 * switch.
 */
using System;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface Httpmessagehandler factory
    /// </summary>
    public interface IHttpMessageHandlerFactory
    {
        HttpMessageHandler CreateHttpMessageHandler(TimeSpan? timeout, bool disableCaching, bool useCookies);
    }
}
