using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// Synchronous JSON calls over one shared HttpClient. A call never throws: a failure comes back
    /// with Sucesso false, the status code and, as Erro, the body received, the reason phrase when
    /// the body is empty, or the exception's message when no answer came.
    /// </summary>
    public class ComunicacaoHttp
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Null properties are left out of the bodies sent, so an update changes only what it sets.
        /// </summary>
        private static readonly JsonSerializerSettings _configuracaoEnvio = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public RespostaComunicacaoHttp Get(Uri requestUri, string mediaType, AuthenticationHeaderValue authenticationHeader)
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Get, requestUri), mediaType, authenticationHeader);
        }

        public RespostaComunicacaoHttp Post<T>(Uri requestUri, T data, string mediaType, AuthenticationHeaderValue authenticationHeader = null)
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Post, requestUri) { Content = Conteudo(data, mediaType) }, mediaType, authenticationHeader);
        }

        public RespostaComunicacaoHttp Patch<T>(Uri requestUri, T data, string mediaType, AuthenticationHeaderValue authenticationHeader)
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Patch, requestUri) { Content = Conteudo(data, mediaType) }, mediaType, authenticationHeader);
        }

        public T Deserialize<T>(string texto)
        {
            return JsonConvert.DeserializeObject<T>(texto);
        }

        /// <summary>
        /// Throws when the download fails.
        /// </summary>
        public byte[] ObterImagemDoSiteEmByteArray(string urlImagem)
        {
            return _httpClient.GetByteArrayAsync(urlImagem).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Saves the file under diretorio with the last segment of the URL as its name, and returns
        /// that name.
        /// </summary>
        public string BaixarImagemDoSite(string urlImagem, string diretorio)
        {
            var nomeImagem = Path.GetFileName(new Uri(urlImagem).LocalPath);

            Directory.CreateDirectory(diretorio);
            File.WriteAllBytes(Path.Combine(diretorio, nomeImagem), ObterImagemDoSiteEmByteArray(urlImagem));

            return nomeImagem;
        }

        private static StringContent Conteudo<T>(T data, string mediaType)
        {
            var texto = data is string ? data.ToString() : JsonConvert.SerializeObject(data, _configuracaoEnvio);

            return new StringContent(texto, Encoding.UTF8, mediaType);
        }

        private static RespostaComunicacaoHttp Enviar(HttpRequestMessage requisicao, string mediaType, AuthenticationHeaderValue authenticationHeader)
        {
            var resposta = new RespostaComunicacaoHttp { RequisicaoRealizada = $"{requisicao.Method} {requisicao.RequestUri}" };

            requisicao.Headers.Authorization = authenticationHeader;
            requisicao.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));

            try
            {
                using (requisicao)
                using (var retorno = _httpClient.Send(requisicao))
                {
                    resposta.CodigoStatus = (int)retorno.StatusCode;
                    resposta.Sucesso = retorno.IsSuccessStatusCode;
                    resposta.TextoResposta = retorno.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    if (!resposta.Sucesso)
                        resposta.Erro = string.IsNullOrWhiteSpace(resposta.TextoResposta) ? retorno.ReasonPhrase : resposta.TextoResposta;
                }
            }
            catch (Exception ex)
            {
                resposta.Sucesso = false;
                resposta.Erro = ex.Message;
            }

            return resposta;
        }
    }
}
