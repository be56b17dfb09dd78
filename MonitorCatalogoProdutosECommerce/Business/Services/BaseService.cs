/*
 * Gives the catalogue services their shared mapper, repository and logging, and reads every
 * e-commerce product and variation with a given catalogue status from the repository, page by
 * page. Subclasses set a logger, then call ObterProdutosCatalogo and work on the flat list it
 * returns, in which products come first and variations after them. LogInfo and LogError write each
 * message both to the logger and to the console.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MonitorCatalogoProdutosECommerce.Business.Services
{
    /// <summary>
    /// Shared base for the catalogue services. A logger must be set through SetLogger before any
    /// LogInfo call, or it throws on the null field; LogError then writes to the console only.
    /// </summary>
    public abstract class BaseService
    {
        protected readonly IMapper _mapper;
        /// <summary>
        /// Source of the paged product and variation lists read by ObterProdutosCatalogo.
        /// </summary>
        protected readonly IMURepository _muRepository;
        private Logger _logger;

        public BaseService(IMapper mapper, IMURepository muRepository)
        {
            _mapper = mapper;
            _muRepository = muRepository;
        }

        /// <summary>
        /// The logger set before, with its open log file, is disposed.
        /// </summary>
        protected void SetLogger(Logger logger)
        {
            _logger?.Dispose();
            _logger = logger;
        }

        protected void LogInfo(string mensagem)
        {
            _logger.Information(mensagem);
            Console.WriteLine(mensagem);
        }

        protected void LogError(string mensagem)
        {
            _logger?.Error(mensagem);
            Console.WriteLine(mensagem);
        }

        /// <summary>
        /// Returns all products and then all variations with the given status on the given platform
        /// as one list. If any page call fails, it logs the error and returns an empty list instead
        /// of a partial one. Both reads use the same filter and a page size of 50, so with 120
        /// matching products the product loop fetches pages 1, 2 and 3 (50, 50 and 20 items),
        /// unless a page reports IsLastPage earlier.
        /// </summary>
        protected List<ProdutosCatalogoECommerceDto> ObterProdutosCatalogo(int oidPlataforma, StatusProdutoCatalagoECommerce statusCatalogo)
        {
            List<ProdutosCatalogoECommerceDto> listaProdutos = new List<ProdutosCatalogoECommerceDto>();

            int numeroPagina = 1;
            // Set only by a failed product page; it makes the variation loop exit before its first
            // call.
            var teveError = false;

            while (true)
            {
                var filtro = new FiltrosProdutoMuDto()
                {
                    OidPlataforma = oidPlataforma,
                    OidStatusCatalogo = (int)statusCatalogo,
                    NumeroPagina = numeroPagina,
                    TamanhoPagina = 50
                };

                var responseProdutosECommerce = _muRepository.ObterListaProdutosECommerce(filtro);

                if (responseProdutosECommerce.HasError)
                {
                    teveError = true;

                    // Items from earlier pages are dropped, so callers never get a partial product
                    // list.
                    listaProdutos = new List<ProdutosCatalogoECommerceDto>();

                    LogError($"Erro ao obter produtos: {responseProdutosECommerce.Error.UserMessage}. Chamada API: {responseProdutosECommerce.StringChamadaApi}.");

                    break;
                }

                // A page with no entities ends the loop even when IsLastPage was not set, so an
                // empty result set costs one call.
                if (responseProdutosECommerce.Data.Entities == null || responseProdutosECommerce.Data.Entities.Count() <= 0)
                    break;

                foreach (var item in responseProdutosECommerce.Data.Entities.ToList())
                {
                    // A product is its own parent here: IdProduto takes the product's own Id, and
                    // a missing catalogue code becomes 0 through GetValueOrDefault.
                    listaProdutos.Add(new ProdutosCatalogoECommerceDto
                    {
                        Id = item.Id,
                        Nome = item.Nome,
                        IdProduto = item.Id,
                        OidStatusCatalogo = item.OidStatusCatalogo,
                        Codigo = item.Codigo,
                        CodigoProdutoErp = item.CodigoProdutoErp,
                        CodigoProdutoCatalogo = item.CodigoCatalogo.GetValueOrDefault(),
                        Referencia = item.Referencia,
                        Ean = item.Ean
                    });
                }

                if (responseProdutosECommerce.Data.IsLastPage) break;

                numeroPagina++;
            }

            // The page counter restarts so variations are read from their first page.
            numeroPagina = 1;

            while (true)
            {
                if (teveError)
                    break;

                var filtrosVariacoes = new FiltrosProdutoMuDto()
                {
                    OidPlataforma = oidPlataforma,
                    OidStatusCatalogo = (int)statusCatalogo,
                    NumeroPagina = numeroPagina,
                    TamanhoPagina = 50
                };

                var variacoesProdutosECommerce = _muRepository.ObterListaVariacoesProdutosECommerce(filtrosVariacoes);

                if (variacoesProdutosECommerce.HasError)
                {
                    // A variation failure also discards the products already gathered, so the
                    // caller again gets an empty list.
                    listaProdutos = new List<ProdutosCatalogoECommerceDto>();

                    LogError($"Erro ao obter variações: {variacoesProdutosECommerce.Error.UserMessage}. Chamada API: {variacoesProdutosECommerce.StringChamadaApi}.");

                    break;
                }

                if (variacoesProdutosECommerce.Data.Entities == null || variacoesProdutosECommerce.Data.Entities.Count() <= 0)
                    break;

                foreach (var variacao in variacoesProdutosECommerce.Data.Entities.ToList())
                {
                    // Variations are flagged with VariacaoDeProduto and point IdProduto at their
                    // parent product. They also carry the parent's catalogue code as
                    // CodigoProdutoCapaCatalogo, which is 0 when absent.
                    listaProdutos.Add(new ProdutosCatalogoECommerceDto
                    {
                        Id = variacao.Id,
                        VariacaoDeProduto = true,
                        IdProduto = variacao.ProdutoECommerce.Id,
                        OidStatusCatalogo = variacao.OidStatusCatalogo,
                        Nome = variacao.Nome,
                        Codigo = variacao.Codigo,
                        CodigoProdutoErp = variacao.CodigoProduto,
                        CodigoProdutoCatalogo = variacao.CodigoCatalogo.GetValueOrDefault(),
                        CodigoProdutoCapaCatalogo = variacao.ProdutoECommerce.CodigoCatalogo.GetValueOrDefault(),
                        Referencia = variacao.Referencia,
                        Ean = variacao.Ean
                    });
                }

                if (variacoesProdutosECommerce.Data.IsLastPage) break;

                numeroPagina++;
            }

            return listaProdutos;
        }
    }
}
