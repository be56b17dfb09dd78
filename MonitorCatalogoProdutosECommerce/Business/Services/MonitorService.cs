/*
 * Shared steps of the product services, which each own one instance and must call SetLogger and
 * SetIntegradorRepository before using it, since logging and every platform-oid read depend on
 * them. ImportarDadosProdutoCatalogo picks the product or the variation path, reads the catalogue
 * record, posts its images, maps its data with AutoMapper and writes it through the _Atualizar
 * wrappers. The wrappers turn the repository reply into ResponseMuDto<bool> through ParaResposta
 * and log the outcome. The non-conformity methods post a catalogue log entry through
 * GravarLogCatalogo and, when asked, set the error status through the same wrappers.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using Serilog.Core;
using System;

namespace MonitorCatalogoProdutosECommerce.Business.Services
{
    /// <summary>
    /// Steps the two product services share: reading API Enterprise records, importing an item's
    /// catalogue data into its record, and recording entries in the catalogue log. The logger and
    /// the integrator repository come from the service that owns this instance.
    /// </summary>
    public class MonitorService : BaseService
    {
        /// <summary>
        /// Null until SetIntegradorRepository is called.
        /// </summary>
        private IIntegradorRepository _integradorRepository;

        public MonitorService(IMapper mapper, IMURepository muRepository) : base(mapper, muRepository)
        {
        }

        /// <summary>
        /// The new modifier re-exposes the base SetLogger publicly so the owning service can hand
        /// over its logger; a call through a BaseService reference still reaches the base member.
        /// </summary>
        public new void SetLogger(Logger logger)
        {
            base.SetLogger(logger);
        }

        public void SetIntegradorRepository(IIntegradorRepository integradorRepository)
        {
            _integradorRepository = integradorRepository;
        }

        /// <summary>
        /// Reads the item's catalogue record (CodigoProdutoCatalogo); when it is active, posts each of
        /// its images to the API Enterprise record, then writes its data there with the catalogue
        /// id, the platform and status AguardandoAceiteProduto. An inactive record answers the error
        /// "Produto ainda não ativado.". Every failure comes back as HasError, never as an exception.
        /// </summary>
        public ResponseMuDto<bool> ImportarDadosProdutoCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo)
        {
            try
            {
                var status = (int)StatusProdutoCatalagoECommerce.AguardandoAceiteProduto;

                // On this path Id is the variation and IdProduto its parent product, the same
                // split GravarLogCatalogo uses.
                if (produtoCatalogo.VariacaoDeProduto)
                {
                    var variacao = _integradorRepository.ObterVariacaoProduto(produtoCatalogo.CodigoProdutoCatalogo);

                    if (variacao.HasError)
                        return ParaResposta(variacao);

                    // The active check comes before any image is posted, so an inactive record
                    // leaves the item untouched.
                    if (!variacao.Data.Ativado)
                        return ProdutoNaoAtivado();

                    // Images go in before the data update; a failed download returns at once and
                    // the data is not written, while images already posted are not taken back.
                    var responseImagens = CadastrarImagens(variacao.Data.UrlImagem, imagem => _muRepository.CadastrarImagemVariacaoProdutoECommerce(produtoCatalogo.Id, produtoCatalogo.IdProduto, imagem));

                    if (responseImagens != null)
                        return responseImagens;

                    // The platform oid, catalogue id and status are set after mapping, so they
                    // replace whatever the map put in those fields.
                    var dadosVariacao = _mapper.Map<VariacaoProdutoIntegradorDto, VariacaoProdutoECommerceAtualizacaoDto>(variacao.Data);
                    dadosVariacao.OidPlataforma = _integradorRepository.ObterOidPlataforma();
                    dadosVariacao.CodigoCatalogo = produtoCatalogo.CodigoProdutoCatalogo;
                    dadosVariacao.OidStatusCatalogo = status;

                    return _AtualizarVariacaoProdutoECommerceApiEnterprise(produtoCatalogo.Id, produtoCatalogo.IdProduto, dadosVariacao);
                }

                var produto = _integradorRepository.ObterProduto(produtoCatalogo.CodigoProdutoCatalogo);

                if (produto.HasError)
                    return ParaResposta(produto);

                if (!produto.Data.Ativado)
                    return ProdutoNaoAtivado();

                var responseImagensProduto = CadastrarImagens(produto.Data.UrlImagem, imagem => _muRepository.CadastrarImagemProdutoECommerce(produtoCatalogo.Id, imagem));

                if (responseImagensProduto != null)
                    return responseImagensProduto;

                var dadosProduto = _mapper.Map<ProdutoIntegradorDto, ProdutoECommerceAtualizacaoDto>(produto.Data);
                dadosProduto.OidPlataforma = _integradorRepository.ObterOidPlataforma();
                dadosProduto.CodigoCatalogo = produtoCatalogo.CodigoProdutoCatalogo;
                dadosProduto.OidStatusCatalogo = status;

                return _AtualizarProdutoECommerceApiEnterprise(produtoCatalogo.Id, dadosProduto);
            }
            catch (Exception e)
            {
                // An exception becomes an error with code "500" and its message.
                return new ResponseMuDto<bool>
                {
                    HasError = true,
                    Error = new Error { Code = "500", UserMessage = e.Message, ErroComunicaoComIntegrador = false }
                };
            }
        }

        /// <summary>
        /// Records a non-conformity from a failed response: the catalogue log entry, then status
        /// ErroProcessamentoCatalogo on the item.
        /// </summary>
        public void TratarNaoConformidades<T>(ProdutosCatalogoECommerceDto produtoCatalogo, ResponseMuDto<T> response, TipoLog tipoLog)
        {
            // The log entry is posted first, then the item's status changes.
            GravarLog(produtoCatalogo, response, tipoLog);
            AtualizarParaErroProcessamento(produtoCatalogo);
        }

        /// <summary>
        /// Records a non-conformity found by the service itself; the status changes only when
        /// atualizarStatus is true.
        /// </summary>
        public void TratarNaoConformidades(ProdutosCatalogoECommerceDto produtoCatalogo, string mensagem, int codigo, TipoLog tipoLog, bool atualizarStatus, string json)
        {
            // The numeric code is stored as text in the log entry.
            GravarLogCatalogo(produtoCatalogo, tipoLog, new CadastrarLogCatalogoPadraoDto { Codigo = codigo.ToString(), Mensagem = mensagem, Json = json });

            if (atualizarStatus)
                AtualizarParaErroProcessamento(produtoCatalogo);
        }

        /// <summary>
        /// Posts only the catalogue log entry of a failed response; the item is left as it is.
        /// </summary>
        public void GravarLog<T>(ProdutosCatalogoECommerceDto produtoCatalogo, ResponseMuDto<T> response, TipoLog tipoLog)
        {
            // Error can be absent, so its code and message are read with ?. and may be null.
            GravarLogCatalogo(produtoCatalogo, tipoLog, new CadastrarLogCatalogoPadraoDto
            {
                Codigo = response.Error?.Code,
                Mensagem = response.Error?.UserMessage,
                StringChamadaApi = response.StringChamadaApi,
                Json = response.Json,
                JsonRetorno = response.JsonRetorno
            });
        }

        /// <summary>
        /// The three readers below pass the repository's reply on unchanged.
        /// </summary>
        public ResponseMuDto<ProdutoECommerceDto> ObterProdutoECommerceErp(int id)
        {
            return _muRepository.ObterProdutoECommerce(id);
        }

        public ResponseMuDto<VariacaoProdutoECommerceDto> ObterVariacaoProdutoECommerceErp(int id, int idProduto)
        {
            return _muRepository.ObterVariacaoProdutoECommerce(id, idProduto);
        }

        public ResponseMuDto<ProdutoDto> ObterProdutoErp(string codigoProduto)
        {
            return _muRepository.ObterProduto(codigoProduto);
        }

        public ResponseMuDto<bool> _AtualizarProdutoECommerceApiEnterprise(int id, ProdutoECommerceAtualizacaoDto dados)
        {
            // Data becomes true exactly when the reply had no error.
            var response = ParaResposta(_muRepository.AtualizarProdutoECommerceApiEnterprise(id, dados));

            // The log shows the status and catalogue id that were sent, not values read back.
            LogAtualizacao($"Produto e-commerce [ID {id}]", dados.OidStatusCatalogo, dados.CodigoCatalogo, response);

            return response;
        }

        public ResponseMuDto<bool> _AtualizarVariacaoProdutoECommerceApiEnterprise(int id, int idProduto, VariacaoProdutoECommerceAtualizacaoDto dados)
        {
            var response = ParaResposta(_muRepository.AtualizarVariacaoProdutoECommerceApiEnterprise(id, idProduto, dados));

            LogAtualizacao($"Variação [ID {id}] do produto e-commerce [ID {idProduto}]", dados.OidStatusCatalogo, dados.CodigoCatalogo, response);

            return response;
        }

        private void LogAtualizacao(string item, int? status, int? codigoCatalogo, ResponseMuDto<bool> response)
        {
            // A status-only update, such as AtualizarParaErroProcessamento sends, has no catalogue
            // id, so that part of the message is left out.
            if (response.HasError)
                LogError($"{item}: erro ao atualizar na API Enterprise: {response.Error.UserMessage}.");
            else
                LogInfo($"{item} atualizado na API Enterprise: status {status}{(codigoCatalogo.HasValue ? $", código catálogo {codigoCatalogo}" : "")}.");
        }

        /// <summary>
        /// Downloads each catalogue image and posts it through cadastrar; returns the first failure,
        /// or null when every image was posted.
        /// </summary>
        private ResponseMuDto<bool> CadastrarImagens(string[] urlsImagens, Action<ImagemAtualizacaoDto> cadastrar)
        {
            // A null image list counts as no images, so the method returns null, which callers
            // take as success.
            foreach (var urlImagem in urlsImagens ?? Array.Empty<string>())
            {
                // The bytes are posted as a Base64 string with the URL they came from.
                var imagem = _muRepository.ObterImagemDoSiteEmByteArray(urlImagem);

                if (imagem.HasError)
                    return ParaResposta(imagem);

                cadastrar(new ImagemAtualizacaoDto { UrlImagemCatalogo = urlImagem, Imagem = Convert.ToBase64String(imagem.Data) });
            }

            return null;
        }

        private void AtualizarParaErroProcessamento(ProdutosCatalogoECommerceDto produtoCatalogo)
        {
            var status = (int)StatusProdutoCatalagoECommerce.ErroProcessamentoCatalogo;
            // Only the platform oid and the status are filled in; the other fields of the update
            // are left unset.
            var oidPlataforma = _integradorRepository.ObterOidPlataforma();

            if (produtoCatalogo.VariacaoDeProduto)
                _AtualizarVariacaoProdutoECommerceApiEnterprise(produtoCatalogo.Id, produtoCatalogo.IdProduto, new VariacaoProdutoECommerceAtualizacaoDto { OidPlataforma = oidPlataforma, OidStatusCatalogo = status });
            else
                _AtualizarProdutoECommerceApiEnterprise(produtoCatalogo.Id, new ProdutoECommerceAtualizacaoDto { OidPlataforma = oidPlataforma, OidStatusCatalogo = status });
        }

        private void GravarLogCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo, TipoLog tipoLog, CadastrarLogCatalogoPadraoDto log)
        {
            log.OidPlataforma = _integradorRepository.ObterOidPlataforma();
            log.IdProdutoECommerce = produtoCatalogo.IdProduto;
            // The variation id is set only for variations; for a product it is null.
            log.IdVariacaoProdutoECommerce = produtoCatalogo.VariacaoDeProduto ? produtoCatalogo.Id : null;
            log.CodigoProdutoErp = produtoCatalogo.CodigoProdutoErp;
            log.Ean = produtoCatalogo.Ean;
            log.TipoLog = (int)tipoLog;

            // A failed log write is only written to the service log; the caller is not told.
            var response = _muRepository.GravarLogCatalogo(log);

            if (response.HasError)
                LogError($"Erro ao gravar log do catálogo [{log.Mensagem}] do produto CODPRO [{log.CodigoProdutoErp}]: {response.Error.UserMessage}.");
            else
                LogInfo($"Log do catálogo gravado para o produto CODPRO [{log.CodigoProdutoErp}]: [{log.Codigo}] {log.Mensagem}");
        }

        /// <summary>
        /// Code "400" marks this apart from the "500" of an exception.
        /// </summary>
        private static ResponseMuDto<bool> ProdutoNaoAtivado()
        {
            return new ResponseMuDto<bool>
            {
                HasError = true,
                Error = new Error { Code = "400", UserMessage = "Produto ainda não ativado.", ErroComunicaoComIntegrador = false }
            };
        }

        /// <summary>
        /// Copies the error and the call details; for example, a reply with HasError false gives
        /// Data true.
        /// </summary>
        private static ResponseMuDto<bool> ParaResposta<T>(ResponseMuDto<T> response)
        {
            return new ResponseMuDto<bool>
            {
                HasError = response.HasError,
                Data = !response.HasError,
                Error = response.Error,
                StringChamadaApi = response.StringChamadaApi,
                Json = response.Json,
                JsonRetorno = response.JsonRetorno
            };
        }
    }
}
