/*
 * Links one platform's brand and category records to the catalogue by name. Executar builds a
 * daily file logger for the platform, reads the platform oid once, then fetches the brand list and
 * the category list from _muRepository. Each list goes to Vincular with getters for the catalogue
 * id and the name, the catalogue lookup by name and a write-back call, so one loop serves both
 * kinds. An exception anywhere stops the run and is logged with its message, inner message and
 * stack.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using Serilog;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace MonitorCatalogoProdutosECommerce.Business.Services
{
    /// <summary>
    /// Links the API Enterprise's brands and categories of the platform to the catalogue's, by name.
    /// </summary>
    public class IntegrarMarcasECategoriasECommerceService : BaseService, IIntegrarMarcasECategoriasECommerceService
    {
        /// <summary>
        /// Null until SetIntegradorRepository is called.
        /// </summary>
        protected IIntegradorRepository _integradorRepository;

        public IntegrarMarcasECategoriasECommerceService(IMapper mapper, IMURepository muRepository) : base(mapper, muRepository)
        {
        }

        /// <summary>
        /// Same daily, shared log layout as the product services, under its own configured folder.
        /// </summary>
        private void SetLogConfiguration()
        {
            // The slashes are replaced because a file name cannot hold them, so the date yields
            // one log file per day.
            var data = DateTime.Now.ToString("dd/MM/yyyy").Replace("/", "_");

            // The path is folder, platform name, date; shared: true lets this logger write to a
            // file other loggers have open, and Verbose keeps every level.
            Logger log = new LoggerConfiguration()
                .WriteTo
                .File($"{ConfigurationManager.AppSettings["logIntegrarMarcasCategorias"]}/{_integradorRepository.ObterNomePlataformaIntegracao()}/{data}.txt", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, shared: true)
                .CreateLogger();

            // Runs on each Executar, so each run logs through a newly built logger.
            SetLogger(log);
        }

        /// <summary>
        /// This must be called before Executar, which needs it for the log path and the lookups.
        /// </summary>
        public void SetIntegradorRepository(IIntegradorRepository integradorRepository)
        {
            _integradorRepository = integradorRepository;
        }

        public void Executar()
        {
            try
            {
                SetLogConfiguration();

                // Read once and used as the filter for both lists.
                var oidPlataforma = _integradorRepository.ObterOidPlataforma();

                LogInfo("Buscando marcas e categorias sem código de catálogo.");

                var responseMarcas = _muRepository.ObterMarcasECommerce(new FiltrosMarcaECommerceDto { PlataformaECommerceOid = oidPlataforma });

                // A failed brand read only skips the brands; the categories are still read and
                // linked.
                if (responseMarcas.HasError)
                    LogError($"Erro ao obter marcas: {responseMarcas.Error.UserMessage}. Chamada API: {responseMarcas.StringChamadaApi}.");
                else
                    Vincular("Marca", responseMarcas.Data.Marcas, marca => marca.CodigoCatalogo, marca => marca.Nome, _integradorRepository.ObterMarcasPorNome,
                        (marca, codigoCatalogo) => _muRepository.AtualizarMarcaECommerce(marca.Id, new MarcaECommerceAtualizarDto { CodigoCatalogo = codigoCatalogo }));

                var responseCategorias = _muRepository.ObterCategoriasECommerce(new FiltrosCategoriaECommerceDto { PlataformaECommerceOid = oidPlataforma });

                if (responseCategorias.HasError)
                    LogError($"Erro ao obter categorias: {responseCategorias.Error.UserMessage}. Chamada API: {responseCategorias.StringChamadaApi}.");
                else
                    Vincular("Categoria", responseCategorias.Data.Categorias, categoria => categoria.CodigoCatalogo, categoria => categoria.Nome, _integradorRepository.ObterCategoriasPorNome,
                        (categoria, codigoCatalogo) => _muRepository.AtualizarCategoriaECommerce(categoria.Id, new CategoriaECommerceAtualizarDto { CodigoCatalogo = codigoCatalogo }));
            }
            catch (Exception e)
            {
                LogError($"Erro Ao Integrar Marcas e Categorias.: {e.Message} | Inner.: {e.InnerException?.Message} | Stack.: {e.StackTrace}");
            }
        }

        /// <summary>
        /// For each item with no catalogue id, looks its name up in the catalogue: exactly one match
        /// gets its id written back; none or several, or a failed call, is only logged, and so is an
        /// item already linked.
        /// </summary>
        private void Vincular<T>(string tipo, List<T> itens, Func<T, int?> codigoCatalogo, Func<T, string> nome, Func<string, ResponseMuDto<List<T>>> buscarNoCatalogo, Func<T, int?, ResponseMuDto<T>> atualizar)
        {
            foreach (var item in itens)
            {
                // Items already linked are skipped before any lookup, so later runs only log them
                // again.
                if (codigoCatalogo(item) != null)
                {
                    LogInfo($"{tipo} [{nome(item)}] já vinculada ao código de catálogo {codigoCatalogo(item)}.");
                    continue;
                }

                // The whole name is sent as one lookup value.
                var encontrados = buscarNoCatalogo(nome(item));

                if (encontrados.HasError)
                {
                    LogError($"{tipo} [{nome(item)}]: erro ao buscar no catálogo: {encontrados.Error.UserMessage}.");
                    continue;
                }

                // Zero and several matches are treated alike, for example two catalogue brands
                // with the same name leave the item unlinked.
                if (encontrados.Data.Count != 1)
                {
                    LogInfo($"{tipo} [{nome(item)}]: {encontrados.Data.Count} encontrada(s) no catálogo; não vinculada.");
                    continue;
                }

                // The found item has the same type, so the same getter reads its catalogue id and
                // that value is written to the item.
                var responseAtualizacao = atualizar(item, codigoCatalogo(encontrados.Data[0]));

                // A failed write is logged and the loop goes on to the next item.
                if (responseAtualizacao.HasError)
                    LogError($"{tipo} [{nome(item)}]: erro ao gravar código de catálogo: {responseAtualizacao.Error.UserMessage}.");
                else
                    LogInfo($"{tipo} [{nome(item)}] vinculada ao código de catálogo {codigoCatalogo(encontrados.Data[0])}.");
            }
        }
    }
}
