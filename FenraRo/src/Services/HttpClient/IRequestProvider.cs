/*
 * Declares the HTTP contract for services: generic GET, POST, PUT and DELETE calls that return a
 * typed result, plus a factory for HttpClient instances. Most calls take a token or user key
 * together with the name of the parameter it is sent under, which defaults to "user_key".
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace FenraRo.Services.HttpClient
{
    public interface IRequestProvider
    {
        Task<TResult> GetAsync<TResult>(string uri, string token = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key");

        /// <summary>
        /// In this overload the posted data and the result share the type TResult; the next
        /// overload uses separate types but takes no cancellation token.
        /// </summary>
        Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "", string header = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key");

        Task<TResult> PostAsync<TResult, TData>(string uri, TData data, string token = "", string header = "", string userKeyParamName = "user_key");

        /// <summary>
        /// Takes the body as string key-value pairs, and, unlike the other calls, takes no
        /// parameter-name argument.
        /// </summary>
        Task<TResult> IDSPostUrlEncodedAsync<TResult>(string uri, Dictionary<string,string> data, string userKey = "", string header = "");

        Task<TResult> PutAsync<TResult>(string uri, TResult data, string userKey = "", string header = "", CancellationToken? cancellationToken = null, string userKeyParamName = "user_key");

        Task DeleteAsync(string uri, string token = "", string userKeyParamName = "user_key");

        System.Net.Http.HttpClient CreateHttpClient(string userKeyParamName, string userKey = "");
    }
}
