/*
 * Wraps the catalog HTTP API of one e-commerce platform. It reads the base URL and credentials
 * from app settings and requests an access token while the object is constructed. It builds
 * endpoint URLs from the base, sends GET and POST calls through the shared ComunicacaoHttp
 * instance, and adds the token as an access_token query parameter. An AutoMapper instance built
 * from MappingProfileTrayVarejo converts the platform DTOs to and from the program's integrator
 * DTOs. Public reads and writes return a ResponseMuDto carrying either data or an Error, along
 * with the request string and JSON. Failures while getting the token and rethrows from _Get still
 * surface as exceptions.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Helpers;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo
{
    /// <summary>
    /// Token state is kept per instance, so each repository authenticates once in its constructor
    /// and renews only its own token after a 401 or 403.
    /// </summary>
    public class TrayVarejoRepository : ITrayVarejoRepository
    {
        /// <summary>
        /// Built once in the constructor and used by every conversion between platform DTOs and
        /// program DTOs.
        /// </summary>
        private AutoMapper.Mapper _mapper;

        /// <summary>
        /// Most URL builders add a '/' when this value lacks one, but ObterTokenApi appends "auth"
        /// directly, so the token call relies on the setting already ending in '/'.
        /// </summary>
        private readonly string _urlBaseCatalogo = System.Configuration.ConfigurationManager.AppSettings["CatalogoTrayVarejoUrlApi"];
        /// <summary>
        /// The consumer key, secret and code are read when the field initializers run and are sent
        /// only in the token request body; a missing key leaves the field null.
        /// </summary>
        private readonly string _consumerKeyCatalogo = System.Configuration.ConfigurationManager.AppSettings["CatalogoTrayVarejoConsumerKey"];
        private readonly string _consumerSecretCatalogo = System.Configuration.ConfigurationManager.AppSettings["CatalogoTrayVarejoConsumerSecret"];
        private readonly string _codeCatalogo = System.Configuration.ConfigurationManager.AppSettings["CatalogoTrayVarejoCode"];

        /// <summary>
        /// Created once and updated in place by ObterTokenApi, so GetToken returns this same object
        /// each time with its Token replaced after each renewal.
        /// </summary>
        private TokenDto _tokenCatalogo = new TokenDto();

        /// <summary>
        /// Shared by Get and Post; its responses are read through Sucesso, CodigoStatus,
        /// TextoResposta, RequisicaoRealizada and Erro.
        /// </summary>
        private ComunicacaoHttp comunicacaoHttp = new ComunicacaoHttp();
        public TrayVarejoRepository()
        {
            // Each repository instance builds its own mapping configuration.
            var configMap = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new MappingProfileTrayVarejo());
            });

            _mapper = new AutoMapper.Mapper(configMap);

            // The constructor blocks on the token request, so an authentication failure propagates
            // out of construction.
            ObterTokenApi();
        }

        /// <summary>
        /// Returns the shared token holder and requests a token only if the holder is null.
        /// </summary>
        public TokenDto GetToken()
        {
            if(_tokenCatalogo == null)
            {
                ObterTokenApi();
            }

            return _tokenCatalogo;
        }
        /// <summary>
        /// Posts the credentials to "&lt;base&gt;auth", blocks until the reply arrives, and stores
        /// only AccessToken in the shared holder, which later URLs read.
        /// </summary>
        public void ObterTokenApi()
        {
            // ExpandoObject lets the request body use the snake_case member names below without a
            // dedicated DTO.
            dynamic param = new System.Dynamic.ExpandoObject();
            param.consumer_key = _consumerKeyCatalogo;
            param.consumer_secret = _consumerSecretCatalogo;
            param.code = _codeCatalogo;

            try
            {
                // Because .Result blocks on the task, failures reach the catch wrapped in an
                // AggregateException.
                TrayVarejoTokenDto auth = JsonHttpClient.PostAsync<object, TrayVarejoTokenDto>(new Uri($"{_urlBaseCatalogo}auth"), param).Result;

                _tokenCatalogo.Token = auth.AccessToken;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int ObterOidPlataforma()
        {
            return (int)PlataformaIntegradorECommerce.TrayVarejo;
        }

        public string ObterNomePlataformaIntegracao()
        {
            return PlataformaIntegradorECommerce.TrayVarejo.ToString();
        }

        /// <summary>
        /// Exception-based GET through JsonHttpClient. On Unauthorized it renews the token and
        /// retries once. On TooManyRequests it retries once with the same token. A
        /// BadRequestException is rethrown with the verb and endpoint appended. Any other inner
        /// exception is left unhandled, so Handle rethrows it inside a new AggregateException.
        /// </summary>
        protected T _Get<T>(string endPoint, int numeroPagina = 1, JsonRetorno jsonRetorno = null)
        {
            T consulta = default(T);
            AuthenticationHeaderValue authHeader = null;
            var paramToken = "";

            // Supplies an empty JsonRetorno so that the first GetAsync call always receives an
            // object.
            if (jsonRetorno == null)
            {
                jsonRetorno = new JsonRetorno();
            }
            try
            {
                // The token is joined with '&', so endPoint must already contain '?' and at least
                // one parameter.
                paramToken = $"&access_token={GetToken().Token}";

                consulta = JsonHttpClient.GetAsync<T>(new Uri(endPoint + paramToken), "application/json", authHeader, jsonRetorno, null).Result;

            }
            catch (AggregateException aggregate)
            {
                // Handle runs the lambda on every inner exception. Those for which it returns
                // false are rethrown together in a new AggregateException after all of them have
                // been visited.
                aggregate.Handle(inner =>
                {
                    if (inner is UnauthorizedAccessException)
                    {
                        // Renews the shared token, so later calls from every method of this
                        // instance use the new value.
                        ObterTokenApi();
                        paramToken = $"&access_token={_tokenCatalogo.Token}";

                        try
                        {
                            consulta = JsonHttpClient.GetAsync<T>(new Uri(endPoint + paramToken), "application/json", authHeader).Result;
                            return true;
                        }
                        catch (AggregateException e)
                        {
                            e.Handle(ex =>
                            {
                                // Throwing inside this nested Handle escapes at once. A
                                // BadRequestException propagates on its own, and anything else
                                // rethrows the whole AggregateException e.
                                if (ex is BadRequestException) throw ex;

                                throw e;
                            });
                            return false;
                        }
                    }
                    else if (inner is TooManyRequestsException)
                    {
                        // Blocks the calling thread for 70 seconds, then retries once with the
                        // same token and URL.
                        Thread.Sleep(70000);
                        try
                        {
                            consulta = JsonHttpClient.GetAsync<T>(new Uri(endPoint + paramToken), "application/json", authHeader).Result;
                            return true;
                        }
                        catch (AggregateException e)
                        {
                            e.Handle(ex =>
                            {
                                if (ex is BadRequestException) throw ex;

                                throw e;
                            });
                            return false;
                        }
                    }

                    // Reached only for inner exceptions that are neither Unauthorized nor
                    // TooManyRequests, because both of those branches return.
                    if (inner is BadRequestException)
                    {
                        var exception = inner as BadRequestException;
                        throw new BadRequestException($"{exception.Message} | [API Tray Varejo] [GET] - {endPoint}");
                    }

                    return false;
                });
            }

            // Holds the first call's result, the successful retry's result, or default(T) if the
            // retry path ended without assigning it.
            return consulta;
        }

        public ResponseMuDto<List<RetornoListaProdutosIntegradorDto>>  ObterListaProdutos(string filtro, int numeroPagina = 1)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a single-page product list URL. For filtro "ean=789&amp;limit=40" and page 1 it
        /// gives "&lt;base&gt;/products?ean=789&amp;limit=40&amp;page=1&amp;attrs=...". Get
        /// receives true because the URL already has '?'.
        /// </summary>
        protected ResponseMuDto<TrayVarejoGetListaProdutosDto> _ObterListaProdutos(string filtro, int numeroPagina = 1)
        {
            var urlTotal = $"{_urlBaseCatalogo}{(_urlBaseCatalogo.EndsWith("/") ? "" : "/")}products?";
            if (!string.IsNullOrEmpty(filtro))
            {
                urlTotal = $"{urlTotal}{filtro}&";
            }

            urlTotal = $"{urlTotal}page={numeroPagina.ToString()}";

            // Requests only the id, name, reference, available and has_variation fields of
            // Product.
            urlTotal += "&attrs=Product.id,Product.name,Product.reference,Product.available,Product.has_variation";

            return this.Get<TrayVarejoGetListaProdutosDto>(urlTotal, null, true);
        }

        /// <summary>
        /// Same URL pattern as the product list, on products/variants, with no attrs restriction.
        /// </summary>
        protected ResponseMuDto<TrayVarejoGetListaVariacoesDto> _ObterListaVariacoes(string filtro, int numeroPagina = 1)
        {
            var urlTotal = $"{_urlBaseCatalogo}{(_urlBaseCatalogo.EndsWith("/") ? "" : "/")}products/variants?";
            if (!string.IsNullOrEmpty(filtro))
            {
                urlTotal = $"{urlTotal}{filtro}&";
            }

            urlTotal = $"{urlTotal}page={numeroPagina.ToString()}";

            return this.Get<TrayVarejoGetListaVariacoesDto>(urlTotal, null, true);
        }
        
        /// <summary>
        /// Reads one page of at most 40 products for the EAN. With filtroEan "789" the filter is
        /// "ean=789&amp;limit=40". Results beyond that page are not fetched.
        /// </summary>
        public ResponseMuDto<List<RetornoListaProdutosIntegradorDto>> ObterProdutosPorEan(string filtroEan)
        {
            var limite = 40;
            var filtro = $"ean={filtroEan}" + $"&limit={limite}";

            var produtosRetorno = _ObterListaProdutos(filtro);
            
            // Maps the inner Produto of each wrapper. A null list yields an empty list rather than
            // null.
            List<RetornoListaProdutosIntegradorDto> ConverterParaRetorno(List<TrayVarejoProdutosListaDto> listaInput)
            {
                List<RetornoListaProdutosIntegradorDto> listaOutput = new List<RetornoListaProdutosIntegradorDto>();
                listaInput?.ForEach(produto =>
                {
                    listaOutput.Add(_mapper.Map<TrayVarejoProdutosDto, RetornoListaProdutosIntegradorDto>(produto.Produto));
                });

                return listaOutput;
            }

            // Data is converted only when there is no error; otherwise it stays null and the
            // caller reads Error.
            var resposta = new ResponseMuDto<List<RetornoListaProdutosIntegradorDto>>
            {
                HasError = produtosRetorno.HasError,
                Data = !produtosRetorno.HasError ? ConverterParaRetorno(produtosRetorno.Data.Produtos) : null,
                Error = produtosRetorno.Error,
                StringChamadaApi = produtosRetorno.StringChamadaApi,
                Json = produtosRetorno.Json
            };

            return resposta;
        }
        /// <summary>
        /// Same flow as ObterProdutosPorEan against variants, with available=1 added so that only
        /// available variations are requested.
        /// </summary>
        public ResponseMuDto<List<RetornoListaVariacoesIntegradorDto>> ObterVariacoesPorEan(string filtroEan)
        { 
            var limite = 40;
            var filtro = $"ean={filtroEan}" + "&available=1" + $"&limit={limite}";

            var variacoesRetorno = _ObterListaVariacoes(filtro);
            
            List<RetornoListaVariacoesIntegradorDto> ConverterParaRetorno(List<TrayVarejoVariacoesListaDto> listaInput)
            {
                List<RetornoListaVariacoesIntegradorDto> listaOutput = new List<RetornoListaVariacoesIntegradorDto>();
                listaInput?.ForEach(variacao =>
                {
                    listaOutput.Add(_mapper.Map<TrayVarejoVariacaoDto, RetornoListaVariacoesIntegradorDto>(variacao.Variacao));
                });

                return listaOutput;
            }

            var resposta = new ResponseMuDto<List<RetornoListaVariacoesIntegradorDto>>
            {
                HasError = variacoesRetorno.HasError,
                Data = !variacoesRetorno.HasError ? ConverterParaRetorno(variacoesRetorno.Data.Variacoes) : null,
                Error = variacoesRetorno.Error,
                StringChamadaApi = variacoesRetorno.StringChamadaApi,
                Json = variacoesRetorno.Json
            };

            return resposta;
        }
        /// <summary>
        /// Copies the request and response strings and maps Data.Produto only when the GET
        /// succeeded.
        /// </summary>
        public ResponseMuDto<ProdutoIntegradorDto> ObterProduto(int idProduto)
        {
            var retornoAuxiliar = _ObterProduto(idProduto);

            return new ResponseMuDto<ProdutoIntegradorDto>
            {
                HasError = retornoAuxiliar.HasError,
                Error = retornoAuxiliar.Error,
                Json = retornoAuxiliar.Json,
                JsonRetorno = retornoAuxiliar.JsonRetorno,
                StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                Data = !retornoAuxiliar.HasError ? _mapper.Map<TrayVarejoProdutoDto, ProdutoIntegradorDto>(retornoAuxiliar.Data.Produto) : null
            };
        }

        /// <summary>
        /// The URL has no query string, so Get receives false and adds the token with '?'.
        /// </summary>
        protected ResponseMuDto<TrayVarejoProdutoGetDto> _ObterProduto(int idProduto)
        {
            var url = _urlBaseCatalogo;
            if (!url.EndsWith("/"))
            {
                url = $"{url}/";
            }

            url = $"{url}products/{idProduto}";

            return this.Get<TrayVarejoProdutoGetDto>(url, null, false);
        }

        /// <summary>
        /// Like _ObterProduto: the path ends with the id, so the token is added with '?'.
        /// </summary>
        protected ResponseMuDto<TrayVarejoVariacaoGetDto> _ObterVariacaoProduto(int idVariacao)
        {
            var url = _urlBaseCatalogo;
            if (!url.EndsWith("/"))
            {
                url = $"{url}/";
            }

            url = $"{url}products/variants/" + idVariacao;

            return this.Get<TrayVarejoVariacaoGetDto>(url, null, false);
        }
        public ResponseMuDto<VariacaoProdutoIntegradorDto> ObterVariacaoProduto(int idVariacao)
        {
            var retornoAuxiliar = _ObterVariacaoProduto(idVariacao);

            return new ResponseMuDto<VariacaoProdutoIntegradorDto>
            {
                HasError = retornoAuxiliar.HasError,
                Error = retornoAuxiliar.Error,
                Json = retornoAuxiliar.Json,
                JsonRetorno = retornoAuxiliar.JsonRetorno,
                StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                Data = !retornoAuxiliar.HasError ? _mapper.Map<TrayVarejoVariacaoDto, VariacaoProdutoIntegradorDto>(retornoAuxiliar.Data.Variacao) : null
            };
        }            
        /// <summary>
        /// Maps the product, adds the sale unit, brand and categories to the HTML description,
        /// clears the structured brand and category fields, and POSTs the result. Example:
        /// Descricao "Caneca", unit "UN", brand "X" and categories "Cozinha" and "Mesa" give
        /// "Caneca&lt;br&gt;&lt;br&gt;Unidade de venda = UN&lt;br&gt;&lt;br&gt;Marca =
        /// X&lt;br&gt;&lt;br&gt;Categoria(s) = Cozinha;Mesa;".
        /// </summary>
        public ResponseMuDto<int> CadastrarProdutoCatalogo(ProdutoECommerceDto produto, string unidadeMedida1)
        {
            var prodCapa = new TrayVarejoProdutoCadastrarCatalogoCapaDto
            {
                Produto = _mapper.Map<ProdutoECommerceDto, TrayVarejoProdutoCadastrarCatalogoDto>(produto)
            };

            // Turns a null description into an empty string so that the Contains call and the
            // appends below work.
            prodCapa.Produto.Descricao = !string.IsNullOrEmpty(prodCapa.Produto.Descricao) ? prodCapa.Produto.Descricao : string.Empty;

            // The Contains check stops the sale unit from being added twice when the description
            // already has it. The brand and category appends below have no such check.
            if(!string.IsNullOrWhiteSpace(unidadeMedida1) && !prodCapa.Produto.Descricao.Contains("Unidade de venda ="))
            {
                prodCapa.Produto.Descricao += $"<br><br>Unidade de venda = {unidadeMedida1}";
            }
            prodCapa.Produto.Descricao = produto.Marca != null ? prodCapa.Produto.Descricao + $"<br><br>Marca = {produto.Marca.Nome}" : prodCapa.Produto.Descricao;
            prodCapa.Produto.Descricao = produto.Categorias != null && produto.Categorias.Count > 0 ? prodCapa.Produto.Descricao + $"<br><br>Categoria(s) = " : prodCapa.Produto.Descricao;

            // Every category name is followed by ';', including the last one.
            produto.Categorias?.ToList().ForEach(x =>
            {
                prodCapa.Produto.Descricao += x.Nome + ";";
            });

            // After clearing, the request body carries brand and categories only as description
            // text.
            prodCapa.Produto.Marca = string.Empty;
            prodCapa.Produto.IdCategoria = null;
            prodCapa.Produto.OutrasCategorias = null;

            var url = $"{_urlBaseCatalogo}{(_urlBaseCatalogo.EndsWith("/") ? "" : "/")}products";

            // On success the new product id is taken from Data.Id. On error Data is 0, so callers
            // must check HasError.
            var retornoAuxiliar = this.Post<TrayVarejoProdutoCadastrarCatalogoCapaDto, TrayVarejoRetornoCadastroDto>(url, prodCapa);
            
            return new ResponseMuDto<int>
            { 
                HasError = retornoAuxiliar.HasError,
                Error = retornoAuxiliar.Error,
                Json = retornoAuxiliar.Json,
                JsonRetorno = retornoAuxiliar.JsonRetorno,
                StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                Data = !retornoAuxiliar.HasError ? retornoAuxiliar.Data.Id : 0
            };
        }
        /// <summary>
        /// Maps the variation and POSTs it as is. There is no description handling here, unlike
        /// products.
        /// </summary>
        public ResponseMuDto<int> CadastrarVariacaoProdutoCatalogo(VariacaoProdutoECommerceDto produto)
        {
            var variacaoCapa = new TrayVarejoVariacaoProdutoCadastrarCatalogoCapaDto
            {
                Variacao = _mapper.Map<VariacaoProdutoECommerceDto, TrayVarejoVariacaoProdutoCadastrarCatalogoDto>(produto)
            };

            var url = $"{_urlBaseCatalogo}{(_urlBaseCatalogo.EndsWith("/") ? "" : "/")}products/variants/";

            var retornoAuxiliar = this.Post<TrayVarejoVariacaoProdutoCadastrarCatalogoCapaDto, TrayVarejoRetornoCadastroDto>(url, variacaoCapa);

            var resposta = new ResponseMuDto<int>
            {
                HasError = retornoAuxiliar.HasError,
                Error = retornoAuxiliar.Error,
                Json = retornoAuxiliar.Json,
                JsonRetorno = retornoAuxiliar.JsonRetorno,
                StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                Data = !retornoAuxiliar.HasError ? retornoAuxiliar.Data.Id : 0
            };

            return resposta;
        }

        /// <summary>
        /// Chooses the token separator from possuiParamentros. A path such as
        /// "&lt;base&gt;/products/5" takes false and gets "?access_token=...", while
        /// "&lt;base&gt;/products?page=1" takes true and gets "&amp;access_token=...".
        /// </summary>
        public ResponseMuDto<R> Get<R>(string endPoint, AuthenticationHeaderValue authenticationHeader, bool possuiParamentros) where R : class
        {

            var paramToken = (possuiParamentros ? "&" : "?") + $"access_token={GetToken().Token}";

            ResponseMuDto<R> retorno = null;

            // Up to 3 attempts. 401/403 renews the token and 408 retries with the same one; both
            // go round again. Success or any other status ends the loop at once, and so does a
            // 401/403/408 on the third attempt, which is returned as an error.
            var tentativa = 1;
            var maxTentativa = 3;

            // Example: attempt 1 returns 401 and the token is renewed; attempt 2 returns 408;
            // attempt 3 returns 401 with tentativa equal to 3, so it falls into the error branch.
            do
            {
                // retorno is rebuilt on every attempt, so only the last attempt's request string
                // and body are returned.
                var resposta = comunicacaoHttp.Get(new Uri(endPoint + paramToken), "application/json", authenticationHeader);

                retorno = new ResponseMuDto<R>
                {
                    StringChamadaApi = resposta.RequisicaoRealizada,
                    Json = resposta.TextoResposta
                };

                if (resposta.Sucesso)
                {
                    // Success deserializes the body into Data and leaves the loop with HasError
                    // false.
                    retorno.Data = comunicacaoHttp.Deserialize<R>(resposta.TextoResposta);
                    break;
                }
                else if ((resposta.CodigoStatus == (int)HttpStatusCode.Unauthorized || resposta.CodigoStatus == (int)HttpStatusCode.Forbidden) && tentativa < maxTentativa)
                {
                    // Renews the shared token, and the parameter is then rebuilt so that the next
                    // attempt sends the new token.
                    ObterTokenApi();
                    paramToken = (possuiParamentros ? "&" : "?") + $"access_token={GetToken().Token}";
                }
                else if (resposta.CodigoStatus == (int)HttpStatusCode.RequestTimeout && tentativa < maxTentativa)
                {
                }
                else
                {
                    // Any other failure is read as the platform's error body. The message is built
                    // as "Erro: <erro> | Motivos: <m1>; <m2>;", with Motivos skipped when null; an
                    // empty body gives the HTTP status code and reason instead.
                    var erroTray = comunicacaoHttp.Deserialize<TrayVarejoErrorDto>(resposta.TextoResposta);

                    // Code is the parsed Codigo when the body yields one; otherwise it is the HTTP
                    // status, so a 500 with an unreadable body gives "500".
                    retorno.HasError = true;
                    retorno.Error = new Error
                    {
                        Code = (erroTray?.Codigo ?? resposta.CodigoStatus).ToString(),
                        ErroComunicaoComIntegrador = true,
                        UserMessage = $"Erro: {erroTray?.Erro ?? resposta.Erro} | Motivos:"
                    };

                    erroTray?.Motivos?.ForEach(x =>
                    {
                        retorno.Error.UserMessage += $" {x};";
                    });
                    break;
                }

                tentativa++;
            } while (tentativa <= maxTentativa);

            return retorno;
        }
        /// <summary>
        /// Single attempt with no token renewal. The token is always added with '?', so endPoint
        /// must have no query string. Errors are reported in the same shape as in Get.
        /// </summary>
        public ResponseMuDto<R> Post<T, R>(string endPoint, T data)
        {
            var paramToken = $"?access_token={GetToken().Token}";

            var resposta = comunicacaoHttp.Post<T>(new Uri(endPoint + paramToken), data, "application/json");

            var retorno = new ResponseMuDto<R>();
            if (resposta.Sucesso)
            {
                retorno.Data = comunicacaoHttp.Deserialize<R>(resposta.TextoResposta);
            }
            else
            {
                // Same error parsing as Get: the platform's Codigo, Erro and Motivos when present,
                // otherwise the HTTP status and the transport's error text.
                var erroTray = comunicacaoHttp.Deserialize<TrayVarejoErrorDto>(resposta.TextoResposta);

                retorno.HasError = true;
                retorno.Error = new Error
                {
                    Code = (erroTray?.Codigo ?? resposta.CodigoStatus).ToString(),
                    ErroComunicaoComIntegrador = true,
                    UserMessage = $"Erro: {erroTray?.Erro ?? resposta.Erro} | Motivos:"
                };

                erroTray?.Motivos?.ForEach(x =>
                {
                    retorno.Error.UserMessage += $" {x};";
                });
            }

            // Unlike Get, Json holds the request body that was sent and JsonRetorno holds the
            // response text.
            retorno.StringChamadaApi = resposta.RequisicaoRealizada;
            retorno.JsonRetorno = resposta.TextoResposta;
            // A string payload is stored unchanged, because serializing a string would wrap it in
            // quotes: "abc" stays abc rather than becoming "abc" with quotes.
            retorno.Json = data is string ? data.ToString() : JsonConvert.SerializeObject(data);

            return retorno;
        }

        #region Marca e Categoria

        /// <summary>
        /// The name is escaped before it goes into the query, so "Café &amp; Cia" becomes
        /// "Caf%C3%A9%20%26%20Cia". Because the URL already has '?', Get receives true and adds the
        /// token with '&amp;'.
        /// </summary>
        private ResponseMuDto<TrayVarejoMarcasGetListaDto> _ObterMarcasPorNome(string nome)
        {
            var urlTotal = _urlBaseCatalogo;
            if (!urlTotal.EndsWith("/"))
            {
                urlTotal = $"{urlTotal}/";
            }

            urlTotal = $"{urlTotal}products/brands/?brand={Uri.EscapeDataString(nome)}";

            return this.Get<TrayVarejoMarcasGetListaDto>(urlTotal, null, true);
        }

        /// <summary>
        /// Same pattern as the brand lookup, with the name parameter on categories.
        /// </summary>
        private ResponseMuDto<TrayVarejoCategoriasGetListaDto> _ObterCategoriasPorNome(string nome)
        {
            var urlTotal = _urlBaseCatalogo;
            if (!urlTotal.EndsWith("/"))
            {
                urlTotal = $"{urlTotal}/";
            }

            urlTotal = $"{urlTotal}categories/?name={Uri.EscapeDataString(nome)}";

            return this.Get<TrayVarejoCategoriasGetListaDto>(urlTotal, null, true);
        }

        /// <summary>
        /// On an API error it returns the Error with null Data. On success the converter's response
        /// is returned, and it does not carry StringChamadaApi or Json.
        /// </summary>
        public ResponseMuDto<List<MarcaECommerceDto>> ObterMarcasPorNome(string nome)
        {
            var retornoAuxiliar = _ObterMarcasPorNome(nome);

            if (retornoAuxiliar.HasError)
            {
                return new ResponseMuDto<List<MarcaECommerceDto>>
                {
                    HasError = true,
                    Error = retornoAuxiliar.Error,
                    Data = null,
                    StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                    Json = retornoAuxiliar.Json
                };
            }
            
            return ConverterParaMarcaECommerceDto(retornoAuxiliar.Data.Marcas);
        }
        /// <summary>
        /// Maps each brand into a new MarcaECommerceDto. A mapping exception becomes Code "500"
        /// with ErroComunicaoComIntegrador false, which separates conversion failures from API
        /// failures. A null input list gives an empty list.
        /// </summary>
        public ResponseMuDto<List<MarcaECommerceDto>> ConverterParaMarcaECommerceDto(List<TrayVarejoMarcasListaDto> marcasTray)
        {
            try
            {
                var marcas = new List<MarcaECommerceDto>();
                marcasTray?.ForEach(x =>
                {
                    marcas.Add(_mapper.Map<TrayVarejoMarcaDto, MarcaECommerceDto>(x.Marca, new MarcaECommerceDto()));
                });

                return new ResponseMuDto<List<MarcaECommerceDto>>
                {
                    Data = marcas,
                    HasError = false,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                return new ResponseMuDto<List<MarcaECommerceDto>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        ErroComunicaoComIntegrador = false,
                        Code = "500",
                        UserMessage = $"Erro ao converter dados MarcaECommerce: {ex.Message}."
                    }
                };
            }
        }

        /// <summary>
        /// Mirrors ObterMarcasPorNome for categories: an API error passes through with null Data,
        /// and otherwise the list is converted.
        /// </summary>
        public ResponseMuDto<List<CategoriaECommerceDto>> ObterCategoriasPorNome(string nome)
        {
            var retornoAuxiliar = _ObterCategoriasPorNome(nome);

            if (retornoAuxiliar.HasError)
            {
                return new ResponseMuDto<List<CategoriaECommerceDto>>
                {
                    HasError = true,
                    Error = retornoAuxiliar.Error,
                    Data = null,
                    StringChamadaApi = retornoAuxiliar.StringChamadaApi,
                    Json = retornoAuxiliar.Json
                };
            }

            return ConverterParaCategoriaECommerceDto(retornoAuxiliar.Data.Categorias);
        }
        /// <summary>
        /// Same conversion and error handling as the brand converter, applied to each Categoria
        /// wrapper.
        /// </summary>
        public ResponseMuDto<List<CategoriaECommerceDto>> ConverterParaCategoriaECommerceDto(List<TrayVarejoCategoriasListaDto> categoriasTray)
        {
            try
            {
                var categorias = new List<CategoriaECommerceDto>();
                categoriasTray?.ForEach(x =>
                {
                    categorias.Add(_mapper.Map<TrayVarejoCategoriaDto, CategoriaECommerceDto>(x.Categoria, new CategoriaECommerceDto()));
                });

                return new ResponseMuDto<List<CategoriaECommerceDto>>
                {
                    Data = categorias,
                    HasError = false,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                return new ResponseMuDto<List<CategoriaECommerceDto>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        ErroComunicaoComIntegrador = false,
                        Code = "500",
                        UserMessage = $"Erro ao converter dados MarcaECommerce: {ex.Message}."
                    }
                };
            }
        }

        #endregion
    }
}
