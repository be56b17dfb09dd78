/*
 * Wraps the HTTP calls to an external API whose base address comes from the apiEnterprise app
 * setting. Most endpoint methods build a URL for products, variations, images, brands, categories
 * or logs and send it through one of three shared helpers: Get, Post or Patch. Those helpers read
 * the current token from the injected base repository and call ComunicacaoHttp. They fold the
 * outcome into a ResponseMuDto holding the data, the raw JSON, the request made and, on failure,
 * an Error carrying the status code. Get and Patch renew the token through ObterTokenApi and
 * resend on a 401 or 403; Post sends once. Image downloads call ComunicacaoHttp directly, outside
 * these helpers.
 */
using MonitorCatalogoProdutosECommerce.Helpers;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Configuration;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU
{
    public class MURepository : IMURepository
    {
        /// <summary>
        /// Read once when the type is first used. Paths such as ProdutosECommerce/listar are
        /// appended straight after it, so the setting needs its own trailing slash for the
        /// resulting URIs to be right.
        /// </summary>
        private readonly static string _urlBase = ConfigurationManager.AppSettings["apiEnterprise"];
        /// <summary>
        /// Holds the token: every call reads GetToken().Token from it, and ObterTokenApi asks it to
        /// fetch a new one, so a renewal made in one call is seen by later calls.
        /// </summary>
        private IMURepositoryBase _muRepositoryBase;
        /// <summary>
        /// Shared by all calls on this instance; it performs the requests, deserializes bodies and
        /// downloads images.
        /// </summary>
        private readonly ComunicacaoHttp comunicacaoHttp = new ComunicacaoHttp();

        public MURepository(IMURepositoryBase muRepositoryBase)
        {
            _muRepositoryBase = muRepositoryBase;
        }

        /// <summary>
        /// Renews the token held by the base repository; Get and Patch call it on a 401 or 403
        /// before resending.
        /// </summary>
        public void ObterTokenApi()
        {
            _muRepositoryBase.ObterTokenApi();
        }

        /// <summary>
        /// Sends data as JSON once, with no retry, so a 401 or 403 comes back as an error. On
        /// success Data is the deserialized body; otherwise Data keeps its default and Error
        /// carries the status as text, for example a 400 reply gives Code "400".
        /// </summary>
        public ResponseMuDto<R> Post<T, R>(Uri requestUri, T data)
        {
            // The token is read at call time, so a renewal made by an earlier Get or Patch is
            // picked up here.
            var resposta = comunicacaoHttp.Post(requestUri, data, "application/json", new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
            var response = new ResponseMuDto<R>();

            if (resposta.Sucesso)
                response.Data = comunicacaoHttp.Deserialize<R>(resposta.TextoResposta);
            else
            {
                response.HasError = true;
                response.Error = new Error()
                {
                    Code = resposta.CodigoStatus.ToString(),
                    UserMessage = resposta.Erro
                };
            }

            // Filled on success and failure alike, so callers can log the exchange or read a
            // message from Json when Data is empty.
            response.StringChamadaApi = resposta.RequisicaoRealizada;
            response.Json = resposta.TextoResposta;

            return response;
        }

        public ResponseMuDto<R> Patch<T, R>(Uri requestUri, T data)
        {
            ResponseMuDto<R> response = null;

            // The call is made at most twice. A 401 or 403 on the first try renews the token and
            // sends the same body again; a 401 or 403 on the second try is returned as an error.
            // The header is rebuilt on each pass so the second try carries the renewed token.
            for (int tentativa = 1; tentativa <= 2; tentativa++)
            {
                var authenticationHeader = new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token);
                RespostaComunicacaoHttp resposta = comunicacaoHttp.Patch(requestUri, data, "application/json", authenticationHeader);

                // A fresh response is built on each pass, so nothing from a rejected first try is
                // carried into the one returned.
                response = new ResponseMuDto<R>
                {
                    StringChamadaApi = resposta.RequisicaoRealizada,
                    Json = resposta.TextoResposta
                };

                if (resposta.Sucesso)
                {
                    response.Data = comunicacaoHttp.Deserialize<R>(resposta.TextoResposta);
                    break;
                }
                else if ((resposta.CodigoStatus == (int)System.Net.HttpStatusCode.Unauthorized || resposta.CodigoStatus == (int)System.Net.HttpStatusCode.Forbidden) && tentativa < 2)
                {
                    // Example: a first try answered 403 lands here, renews the token and loops. If
                    // the second try returns 200, its body becomes Data; if it returns 403 again,
                    // the else branch records Code "403".
                    ObterTokenApi();
                    continue;
                }
                else
                {
                    response.HasError = true;
                    response.Error = new Error()
                    {
                        Code = resposta.CodigoStatus.ToString(),
                        UserMessage = resposta.Erro
                    };
                    break;
                }
            }

            return response;
        }

        /// <summary>
        /// Callers build the header from the current token. Example: replies 401, 408, 200 give a
        /// renewal and resend, then a plain resend, then Data from the third body. Three 401
        /// replies renew twice and end with Code "401".
        /// </summary>
        public ResponseMuDto<R> Get<R>(Uri requestUri, AuthenticationHeaderValue authenticationHeader) where R : class
        {
            ResponseMuDto<R> response = null;

            // The call is made at most three times. Only 401/403 (after a token renewal) and 408
            // lead to another try; any other failure, or one of those on the last try, stops with
            // HasError set.
            for (int tentativa = 1; tentativa <= 3; tentativa++)
            {
                // The header passed in by the caller is used until a 401 or 403 renews the token.
                var resposta = comunicacaoHttp.Get(requestUri, "application/json", authenticationHeader);

                response = new ResponseMuDto<R>();

                response.StringChamadaApi = resposta.RequisicaoRealizada;
                response.Json = resposta.TextoResposta;

                if (resposta.Sucesso)
                {
                    response.Data = comunicacaoHttp.Deserialize<R>(resposta.TextoResposta);
                    break;
                }
                else if ((resposta.CodigoStatus == (int)System.Net.HttpStatusCode.Unauthorized || resposta.CodigoStatus == (int)System.Net.HttpStatusCode.Forbidden) && tentativa < 3)
                {
                    ObterTokenApi();
                    // The header is replaced here because the one passed in still holds the old
                    // token; later tries use this renewed one.
                    authenticationHeader = new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token);
                    continue;
                }
                else if (resposta.CodigoStatus == (int)System.Net.HttpStatusCode.RequestTimeout && tentativa < 3)
                {
                    // A timeout is retried without renewing the token.
                    continue;
                }
                else
                {
                    response.HasError = true;
                    response.Error = new Error()
                    {
                        Code = resposta.CodigoStatus.ToString(),
                        UserMessage = resposta.Erro
                    };
                    break;
                }
            }

            return response;
        }

        public ResponseMuDto<string> GravarDadosElmahErrorApiMU(ElmahErrorDto elmahError)
        {
            var response = new ResponseMuDto<string>();

            return response;
        }

        /// <summary>
        /// Builds the query string for the product and variation list endpoints. Each filter that
        /// is set adds a name=value pair joined by &amp;, and the paging pair is always added last,
        /// so the result is never empty and always starts with ?. Example: CodigoProdutoErp "A1",
        /// OidPlataforma 3, TamanhoPagina 50 and NumeroPagina 1 give
        /// ?codigoProdutoErp=A1&amp;oidPlataforma=3&amp;tamanhoPagina=50&amp;numeroPagina=1.
        /// Referencia is sent as codigoProdutoIntegrador, and Codigo as idProdutoIntegrador.
        /// </summary>
        string MontarFiltroProduto(FiltrosProdutoMuDto filtros)
        {
            string stringFiltros = "";
            if (!string.IsNullOrEmpty(filtros.CodigoProdutoErp))
                stringFiltros += (stringFiltros == "" ? "" : "&") + "codigoProdutoErp=" + filtros.CodigoProdutoErp;

            if (!string.IsNullOrEmpty(filtros.Referencia))
                stringFiltros += (stringFiltros == "" ? "" : "&") + "codigoProdutoIntegrador=" + filtros.Referencia;

            if (filtros.OidPlataforma > 0)
                stringFiltros += (stringFiltros == "" ? "" : "&") + "oidPlataforma=" + filtros.OidPlataforma;

            if (filtros.Codigo > 0)
                stringFiltros += (stringFiltros == "" ? "" : "&") + "idProdutoIntegrador=" + filtros.Codigo;

            if (filtros.OidStatusCatalogo > 7)
                stringFiltros += (stringFiltros == "" ? "" : "&") + "oidStatusCatalogo=" + filtros.OidStatusCatalogo;

            // MinValue stands for no date; a set date is sent as yyyy-MM-dd, so any time part is
            // dropped.
            if (filtros.DataAtualizacao != DateTime.MinValue)
                stringFiltros += (stringFiltros == "" ? "" : "&") + "dataAtualizacao=" + filtros.DataAtualizacao.ToString("yyyy-MM-dd");

            if (filtros.ConsiderarDesativados)
                stringFiltros += (stringFiltros == "" ? "" : "&") + "considerarDesativados=true";

            stringFiltros += (stringFiltros == "" ? "" : "&") + string.Format("tamanhoPagina={0}&numeroPagina={1}", filtros.TamanhoPagina, filtros.NumeroPagina);

            if (stringFiltros != "")
                stringFiltros = "?" + stringFiltros;

            return stringFiltros;
        }

        /// <summary>
        /// Lists products page by page; the query from MontarFiltroProduto goes right after the
        /// path.
        /// </summary>
        public ResponseMuDto<PagedResultDto<ProdutoECommerceDto>> ObterListaProdutosECommerce(FiltrosProdutoMuDto filtros)
        {
            var url = _urlBase + "ProdutosECommerce/listar";

            var filtrosMU = MontarFiltroProduto(filtros);

            return Get<PagedResultDto<ProdutoECommerceDto>>(
                new Uri(url + filtrosMU),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// Shares the filter builder with the product list, so the same filters and paging apply to
        /// variations.
        /// </summary>
        public ResponseMuDto<PagedResultDto<VariacaoProdutoECommerceParaListaDto>> ObterListaVariacoesProdutosECommerce(FiltrosProdutoMuDto filtros)
        {
            var url = _urlBase + "ProdutosECommerce/variacao/listar";

            var filtrosMU = MontarFiltroProduto(filtros);

            return Get<PagedResultDto<VariacaoProdutoECommerceParaListaDto>>(
                new Uri(url + filtrosMU),
                new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// Fetches one product by id. Like the other Get-based readers here, a failure comes back
        /// inside the response rather than as an exception.
        /// </summary>
        public ResponseMuDto<ProdutoECommerceDto> ObterProdutoECommerce(int id)
        {
            var url = _urlBase + "ProdutosECommerce/" + id.ToString();

            return Get<ProdutoECommerceDto>(
            new Uri(url),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }


        public ResponseMuDto<List<ImagemProdutoECommerceDto>> ObterImagensProdutoECommerce(int id)
        {
            var url = _urlBase + "ProdutosECommerce/" + id.ToString() + "/imagens";

            return Get<List<ImagemProdutoECommerceDto>>(
            new Uri(url),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// The product id comes first in the path and the variation id second, though the
        /// parameters are given in the opposite order.
        /// </summary>
        public ResponseMuDto<VariacaoProdutoECommerceDto> ObterVariacaoProdutoECommerce(int id, int idProduto)
        {
            var url = _urlBase + "ProdutosECommerce/" + idProduto.ToString() + "/variacao/" + id.ToString();

            return Get<VariacaoProdutoECommerceDto>(
            new Uri(url),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        public ResponseMuDto<List<ImagemProdutoECommerceDto>> ObterImagensVariacaoProdutoECommerce(int id, int idProduto)
        {
            var url = _urlBase + "ProdutosECommerce/" + idProduto.ToString() + "/variacao/" + id.ToString() + "/imagens";

            return Get<List<ImagemProdutoECommerceDto>>(
            new Uri(url),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// Sends the changes through Patch, which resends once with a renewed token on a 401 or
        /// 403.
        /// </summary>
        public ResponseMuDto<ProdutoECommerceDto> AtualizarProdutoECommerceApiEnterprise(int id, ProdutoECommerceAtualizacaoDto dados)
        {
            var url = "ProdutosECommerce/" + id.ToString();

            return Patch<ProdutoECommerceAtualizacaoDto, ProdutoECommerceDto>(
            new Uri(_urlBase + url), dados);
        }

        public ResponseMuDto<VariacaoProdutoECommerceDto> AtualizarVariacaoProdutoECommerceApiEnterprise(int id, int idProduto, VariacaoProdutoECommerceAtualizacaoDto dados)
        {
            var url = "ProdutosECommerce/" + idProduto.ToString() + "/variacao/" + id.ToString();

            return Patch<VariacaoProdutoECommerceAtualizacaoDto, VariacaoProdutoECommerceDto>(
            new Uri(_urlBase + url), dados);
        }

        /// <summary>
        /// Unlike the other wrappers, this throws when Data is null. That covers both a failed Post
        /// and a successful reply whose body deserializes to null. The message is read from a
        /// mensagem member of the raw JSON through dynamic binding.
        /// </summary>
        public ResponseMuDto<ImagemProdutoECommerceDto> CadastrarImagemProdutoECommerce(int id, ImagemAtualizacaoDto imagem)
        {
            var url = "ProdutosECommerce/" + id.ToString() + "/imagem";

            var response = Post<ImagemAtualizacaoDto, ImagemProdutoECommerceDto>(
                new Uri(_urlBase + url), imagem);

            if (response.Data is null)
            {
                dynamic con = comunicacaoHttp.Deserialize<object>(response.Json);
                string mensagem = con.mensagem;
                throw new Exception("Ocorreu um problema ao cadastrar imagem de produto na API Enterprise. " + mensagem);
            }

            return response;
        }

        /// <summary>
        /// Same handling as CadastrarImagemProdutoECommerce, with the variation path built from the
        /// product id and then the variation id.
        /// </summary>
        public ResponseMuDto<ImagemProdutoECommerceDto> CadastrarImagemVariacaoProdutoECommerce(int id, int idProduto, ImagemAtualizacaoDto imagem)
        {
            var url = "ProdutosECommerce/" + idProduto.ToString() + "/variacao/" + id.ToString() + "/imagem";

            var response = Post<ImagemAtualizacaoDto, ImagemProdutoECommerceDto>(
                new Uri(_urlBase + url), imagem);

            if (response.Data is null)
            {
                dynamic con = comunicacaoHttp.Deserialize<object>(response.Json);
                string mensagem = con.mensagem;

                throw new Exception("Ocorreu um problema ao cadastrar imagem de variação de produto na API Enterprise. " + mensagem);
            }

            return response;

        }

        /// <summary>
        /// Failures of the download do not propagate: any exception becomes a response with
        /// HasError set, Code fixed at "500" whatever the cause, and ErroComunicaoComIntegrador
        /// false. Json is left unset in both branches, and StringChamadaApi records the link either
        /// way.
        /// </summary>
        public ResponseMuDto<byte[]> ObterImagemDoSiteEmByteArray(string urlImagem)
        {
            var response = new ResponseMuDto<byte[]>();
            try
            {
                var image = comunicacaoHttp.ObterImagemDoSiteEmByteArray(
                urlImagem);

                response.HasError = false;
                response.Data = image;
                response.StringChamadaApi = "Download link: " + urlImagem;
                response.Error = null;
            }
            catch (Exception ex)
            {
                response.HasError = true;
                response.Data = null;
                response.StringChamadaApi = "Download link: " + urlImagem;

                response.Error = new Error()
                {
                    Code = "500",
                    UserMessage = ex.Message,
                    ErroComunicaoComIntegrador = false
                };

            }

            return response;
        }

        /// <summary>
        /// Returns the name that BaixarImagemDoSite gives for the file saved under diretorio. A
        /// null or empty name is treated as a failed download and raised as an exception.
        /// </summary>
        public string SalvarImagemDoSite(string urlImagem, string diretorio)
        {
            try
            {
                var nomeImagem = comunicacaoHttp.BaixarImagemDoSite(urlImagem, diretorio);

                if (string.IsNullOrEmpty(nomeImagem))
                    throw new Exception("Arquivo não foi baixado.");

                return nomeImagem;
            }
            catch (Exception ex)
            {
                // Any exception, including the one raised above, is rethrown as a new Exception
                // with the same message and the original as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }


        public PagedResultDto<MarcaECommerceDto> ObterMarcaECommerce(int idPlataforma, int idMarcaIntegrador)
        {
            var response = new PagedResultDto<MarcaECommerceDto>();

            return response;
        }


        public PagedResultDto<CategoriaECommerceDto> ObterCategoriaECommerce(int idPlataforma, int idCategoriaIntegrador)
        {
            var response = new PagedResultDto<CategoriaECommerceDto>();

            return response;
        }

        /// <summary>
        /// codigoProduto is placed into the path exactly as given.
        /// </summary>
        public ResponseMuDto<ProdutoDto> ObterProduto(string codigoProduto)
        {
            var url = "Produtos/" + codigoProduto;

            return Get<ProdutoDto>(new Uri(_urlBase + url),
            new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// Posts the log entry once, without token renewal, and expects the same DTO type back.
        /// </summary>
        public ResponseMuDto<CadastrarLogCatalogoPadraoDto> GravarLogCatalogo(CadastrarLogCatalogoPadraoDto dados)
        {
            var url = "LogsCatalogoPadrao";


            return Post<CadastrarLogCatalogoPadraoDto, CadastrarLogCatalogoPadraoDto>(new Uri(_urlBase + url), dados);
        }

        public ResponseMuDto<MarcaECommerceListaDto> ObterMarcasECommerce(FiltrosMarcaECommerceDto filtros)
        {
            var url = _urlBase + "MarcasECommerce/listar";

            // The platform filter always comes first, which puts the ? in place. Each optional
            // filter then appends &name=value only when it has a value. Example:
            // PlataformaECommerceOid 2, Codigo 15 and Nome "Casa & Cia" give
            // ?oidPlataforma=2&codigo=15&nome=Casa%20%26%20Cia.
            var filtrosMU = string.Format("?oidPlataforma={0}", filtros.PlataformaECommerceOid);
            filtrosMU = filtros.Id.HasValue ? string.Format("{0}&id={1}", filtrosMU, filtros.Id) : filtrosMU;
            filtrosMU = filtros.Codigo.HasValue ? string.Format("{0}&codigo={1}", filtrosMU, filtros.Codigo) : filtrosMU;
            filtrosMU = filtros.CodigoCatalogo.HasValue ? string.Format("{0}&codigoCatalogo={1}", filtrosMU, filtros.CodigoCatalogo) : filtrosMU;
            // The name is appended URL-encoded and only when it is not blank.
            filtrosMU = !string.IsNullOrWhiteSpace(filtros.Nome) ? filtrosMU + "&nome=" + Uri.EscapeDataString(filtros.Nome) : filtrosMU;

            return Get<MarcaECommerceListaDto>(
                new Uri(url + filtrosMU),
                new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        public ResponseMuDto<CategoriaECommerceListaDto> ObterCategoriasECommerce(FiltrosCategoriaECommerceDto filtros)
        {
            var url = _urlBase + "CategoriasECommerce/listar";

            var filtrosMU = string.Format("?oidPlataforma={0}", filtros.PlataformaECommerceOid);
            filtrosMU = filtros.Id.HasValue ? string.Format("{0}&id={1}", filtrosMU, filtros.Id) : filtrosMU;
            filtrosMU = filtros.Codigo.HasValue ? string.Format("{0}&codigo={1}", filtrosMU, filtros.Codigo) : filtrosMU;
            filtrosMU = filtros.CodigoCatalogo.HasValue ? string.Format("{0}&codigoCatalogo={1}", filtrosMU, filtros.CodigoCatalogo) : filtrosMU;
            // Adds the parent category filter, sent as idCategoriaPai; otherwise the query is
            // built as for brands.
            filtrosMU = filtros.CategoriaECommercePaiId.HasValue ? string.Format("{0}&idCategoriaPai={1}", filtrosMU, filtros.CategoriaECommercePaiId) : filtrosMU;
            filtrosMU = !string.IsNullOrWhiteSpace(filtros.Nome) ? filtrosMU + "&nome=" + Uri.EscapeDataString(filtros.Nome) : filtrosMU;

            return Get<CategoriaECommerceListaDto>(
                new Uri(url + filtrosMU),
                new AuthenticationHeaderValue(_muRepositoryBase.GetToken().Token));
        }

        /// <summary>
        /// Formats the base address and id into the path, then updates through Patch, so one 401 or
        /// 403 triggers a token renewal and a resend.
        /// </summary>
        public ResponseMuDto<MarcaECommerceDto> AtualizarMarcaECommerce(int id, MarcaECommerceAtualizarDto dados)
        {
            var url = string.Format("{0}MarcasECommerce/{1}", _urlBase, id);

            return this.Patch<MarcaECommerceAtualizarDto, MarcaECommerceDto>(new Uri(url), dados);
        }

        /// <summary>
        /// Same flow as AtualizarMarcaECommerce, aimed at the CategoriasECommerce path.
        /// </summary>
        public ResponseMuDto<CategoriaECommerceDto> AtualizarCategoriaECommerce(int id, CategoriaECommerceAtualizarDto dados)
        {
            var url = string.Format("{0}CategoriasECommerce/{1}", _urlBase, id);

            return this.Patch<CategoriaECommerceAtualizarDto, CategoriaECommerceDto>(new Uri(url), dados);
        }
    }
}
