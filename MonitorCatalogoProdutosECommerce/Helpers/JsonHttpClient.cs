/*
 * Builds a POST with a JSON body, or a GET with Accept, Authorization and extra headers, and hands
 * either one to a private sender on a static HttpClient shared by every call. The sender reads the
 * whole body as text and copies it into the caller's JsonRetorno before checking the status, then
 * either throws or deserializes the text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// Asynchronous JSON calls that throw on failure: 401 as UnauthorizedAccessException, 429 as
    /// TooManyRequestsException, 400 as BadRequestException and any other failure as
    /// HttpRequestException, each with the body received as its message.
    /// </summary>
    public static class JsonHttpClient
    {
        /// <summary>
        /// Reused across calls and never disposed, so connections are pooled instead of opened for
        /// each request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        public static async Task<TOut> PostAsync<TIn, TOut>(Uri requestUri, TIn data)
        {
            // Sent with no Accept or Authorization header, using default serializer settings, so
            // null properties go out as null, unlike ComunicacaoHttp.
            using var requisicao = new HttpRequestMessage(HttpMethod.Post, requestUri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")
            };

            // Awaited inside the using, so the request is disposed only after the send ends.
            return await Enviar<TOut>(requisicao, null);
        }

        /// <summary>
        /// jsonRetorno, when given, receives the body; cabecalhos are sent as extra headers.
        /// </summary>
        public static async Task<T> GetAsync<T>(Uri requestUri, string mediaType, AuthenticationHeaderValue authenticationHeader, JsonRetorno jsonRetorno = null, IDictionary<string, string> cabecalhos = null)
        {
            using var requisicao = new HttpRequestMessage(HttpMethod.Get, requestUri);
            requisicao.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));
            requisicao.Headers.Authorization = authenticationHeader;

            // A null cabecalhos adds nothing; Headers.Add throws for a content header name such as
            // Content-Type.
            foreach (var cabecalho in cabecalhos ?? new Dictionary<string, string>())
                requisicao.Headers.Add(cabecalho.Key, cabecalho.Value);

            return await Enviar<T>(requisicao, jsonRetorno);
        }

        private static async Task<T> Enviar<T>(HttpRequestMessage requisicao, JsonRetorno jsonRetorno)
        {
            using var resposta = await _httpClient.SendAsync(requisicao);
            var texto = await resposta.Content.ReadAsStringAsync();

            // Set before the status check, so a caller that catches the exception still has the
            // body.
            if (jsonRetorno != null)
                jsonRetorno.Json = texto;

            switch (resposta.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedAccessException(texto);
                case HttpStatusCode.TooManyRequests:
                    throw new TooManyRequestsException(texto);
                case HttpStatusCode.BadRequest:
                    throw new BadRequestException(texto);
            }

            // Example: a 404 Not Found with body x throws with the message "404 Not Found: x" and
            // carries the status.
            if (!resposta.IsSuccessStatusCode)
                throw new HttpRequestException($"{(int)resposta.StatusCode} {resposta.ReasonPhrase}: {texto}", null, resposta.StatusCode);

            // For a class type, an empty success body gives null.
            return JsonConvert.DeserializeObject<T>(texto);
        }
    }
}
