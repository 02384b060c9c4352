/*
 * Every request runs the same way: CreateHttpClient checks connectivity and builds a fresh client
 * whose RequestUriHandler rewrites the URI. SendAsync then builds the message, sends it, and lets
 * HandleResponse throw on a failing status before the body is deserialized into TResult. Request
 * bodies and answers both use serializerSettings. The public methods differ only in HTTP method,
 * body type and which arguments they forward.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace FenraRo.Services.HttpClient
{
    /// <summary>
    /// JSON over HTTP. The user key rides as a query parameter; a non-success status throws
    /// RequestProviderException with the answer's body, and no network throws NotConnectedException.
    /// </summary>
    public class RequestProvider : IRequestProvider
    {
        /// <summary>
        /// Nulls keep the models' defaults, and dates come as local times because the models
        /// compare them with DateTime.Now.
        /// </summary>
        private readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Local
        };

        /// <summary>
        /// The token argument is the user key for the query, not an authorization header. GET sends
        /// no body and no extra header.
        /// </summary>
        public Task<TResult> GetAsync<TResult>(string uri, string token = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key")
        {
            return SendAsync<TResult>(HttpMethod.Get, uri, null, token, string.Empty, cancellationToken, userKeyParamName);
        }

        public Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "", string header = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key")
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, JsonContent(data), token, header, cancellationToken, userKeyParamName);
        }

        public Task<TResult> PostAsync<TResult, TData>(string uri, TData data, string token = "", string header = "", string userKeyParamName = "user_key")
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, JsonContent(data), token, header, null, userKeyParamName);
        }

        /// <summary>
        /// The user key's parameter name is fixed to "user_key" here, and no cancellation is
        /// possible.
        /// </summary>
        public Task<TResult> IDSPostUrlEncodedAsync<TResult>(string uri, Dictionary<string, string> data, string userKey = "", string header = "")
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, new FormUrlEncodedContent(data), userKey, header, null, "user_key");
        }

        public Task<TResult> PutAsync<TResult>(string uri, TResult data, string userKey = "", string header = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key")
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, JsonContent(data), userKey, header, cancellationToken, userKeyParamName);
        }

        /// <summary>
        /// The answer body is not read, so success returns nothing and failure throws
        /// RequestProviderException.
        /// </summary>
        public async Task DeleteAsync(string uri, string token = "", string userKeyParamName = "user_key")
        {
            var httpClient = CreateHttpClient(userKeyParamName, token);
            await HandleResponse(await httpClient.DeleteAsync(uri));
        }

        /// <summary>
        /// Throws NotConnectedException when offline. With Settings.ServerAddress set, every request
        /// of the client goes to that server, keeping its path and query.
        /// </summary>
        public System.Net.Http.HttpClient CreateHttpClient(string userKeyParamName, string userKey = "")
        {
            // Connectivity is checked before any request is built, so when offline nothing is
            // sent.
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new NotConnectedException();
            }

            // Every client gets its own handler holding the key and the current ServerAddress, so
            // a changed address applies from the next request.
            var httpClient = new System.Net.Http.HttpClient(new RequestUriHandler(userKeyParamName, userKey, Settings.ServerAddress));
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }

        /// <summary>
        /// A header name, when given, is sent with a new request id as its value.
        /// </summary>
        private async Task<TResult> SendAsync<TResult>(HttpMethod method, string uri, HttpContent content, string userKey, string header, CancellationToken? cancellationToken, string userKeyParamName)
        {
            var httpClient = CreateHttpClient(userKeyParamName, userKey);
            var request = new HttpRequestMessage(method, uri) { Content = content };
            if (!string.IsNullOrEmpty(header))
            {
                // The header's value is a new Guid for each request, so two requests never share
                // it.
                request.Headers.Add(header, Guid.NewGuid().ToString());
            }

            // A null cancellation token becomes CancellationToken.None, so the send cannot be
            // cancelled.
            var response = await httpClient.SendAsync(request, cancellationToken ?? CancellationToken.None);
            await HandleResponse(response);
            // An empty body deserializes to null for class types, which callers see through their
            // ?. chains.
            return JsonConvert.DeserializeObject<TResult>(await response.Content.ReadAsStringAsync(), serializerSettings);
        }

        private HttpContent JsonContent(object data)
        {
            return new StringContent(JsonConvert.SerializeObject(data, serializerSettings), System.Text.Encoding.UTF8, "application/json");
        }

        private static async Task HandleResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The error body is passed into the exception as text, with no attempt to parse it
                // as JSON.
                var content = await response.Content.ReadAsStringAsync();
                throw new RequestProviderException(response.StatusCode, content);
            }
        }

        /// <summary>
        /// Adds the user key to each request's query and sends it to the server address when one
        /// is set.
        /// </summary>
        private class RequestUriHandler : DelegatingHandler
        {
            private readonly string userKeyParamName;
            private readonly string userKey;
            private readonly string serverAddress;

            public RequestUriHandler(string userKeyParamName, string userKey, string serverAddress) : base(new HttpClientHandler())
            {
                this.userKeyParamName = userKeyParamName;
                this.userKey = userKey;
                this.serverAddress = serverAddress;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var uri = new UriBuilder(request.RequestUri);
                if (!string.IsNullOrEmpty(userKey))
                {
                    var parameter = Uri.EscapeDataString(userKeyParamName) + "=" + Uri.EscapeDataString(userKey);
                    // The leading "?" is trimmed because the query is set back as text. For
                    // example, "?a=1" with key K becomes "a=1&user_key=K", and an empty query
                    // becomes "user_key=K"; the name and the key are both escaped.
                    uri.Query = string.IsNullOrEmpty(uri.Query) || uri.Query == "?" ? parameter : uri.Query.TrimStart('?') + "&" + parameter;
                }

                if (!string.IsNullOrEmpty(serverAddress))
                {
                    // ServerAddress must be an absolute URI; if it is not, the Uri constructor
                    // throws while the request is being sent.
                    var server = new Uri(serverAddress);
                    uri.Scheme = server.Scheme;
                    uri.Host = server.Host;
                    uri.Port = server.Port;
                }

                request.RequestUri = uri.Uri;
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
