/*
 * Runs one pass over the products waiting for catalogue registration. It opens a daily log file
 * for the chosen platform, reads the products and variations with that status, and hands each one
 * to the shared MonitorService for import. SetIntegradorRepository has to run before
 * IntegrarProdutosAguardandoCadastro, since the log path is built from the repository's platform
 * name. Failed imports are logged and recorded as non-conformities; successful ones produce no log
 * line here.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Enums;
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
    public class IntegracaoProdutosAguardandoCadastroService : BaseService, IIntegracaoProdutosAguardandoCadastroService
    {
        protected IIntegradorRepository _integradorRepository;
        /// <summary>
        /// Created here with the same mapper and repository, and given the same logger and
        /// integrator repository as this service, so both write to one log file.
        /// </summary>
        protected MonitorService _monitorService;

        public IntegracaoProdutosAguardandoCadastroService(IMapper mapper, IMURepository muRepository) : base(mapper, muRepository)
        {
            _monitorService = new MonitorService(mapper, muRepository);
        }

        private void SetLogConfiguration()
        {
            // Gives a day_month_year file name, so each day's runs append to their own file, and
            // the shared flag lets other processes write to it too.
            var data = DateTime.Now.ToString("dd/MM/yyyy").Replace("/", "_");

            Logger log = new LoggerConfiguration()
                .WriteTo
                .File($"{ConfigurationManager.AppSettings["logProdutosAguardandoCadastroCatalago"]}/{_integradorRepository.ObterNomePlataformaIntegracao()}/{data}.txt", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, shared: true)
                .CreateLogger();

            SetLogger(log);
            _monitorService.SetLogger(log);
        }

        public void SetIntegradorRepository(IIntegradorRepository integradorRepository)
        {
            _integradorRepository = integradorRepository;
            _monitorService.SetIntegradorRepository(_integradorRepository);
        }

        public void IntegrarProdutosAguardandoCadastro()
        {
            try
            {
                // The logger is configured inside the try block, so a failure here is caught.
                // On a first run LogError then has no logger and writes to the console only.
                SetLogConfiguration();

                LogInfo("Buscando produtos com status 'Aguardando Cadastro Catalogo'.");

                // The query is filtered by the TrayVarejo platform id, whatever repository was
                // set.
                var produtosAguardandoCadastro = ObterProdutosCatalogo((int)PlataformaIntegradorECommerce.TrayVarejo, StatusProdutoCatalagoECommerce.AguardandoCadastramentoCatalago);

                LogInfo($"Busca concluída. Foram encontrados {produtosAguardandoCadastro?.Count} produtos com status 'Aguardando Cadastro Catalogo'.");

                // A single try wraps the loop, so an exception thrown for one product ends the
                // pass for every product after it.
                foreach (var produtoCatalogo in produtosAguardandoCadastro)
                {
                    var responseImportarDadosProduto = _monitorService.ImportarDadosProdutoCatalogo(produtoCatalogo);

                    if (responseImportarDadosProduto.HasError)
                    {
                        LogError("Erro ao importar dados produto catálogo: " + responseImportarDadosProduto.Error.UserMessage + ".");

                        _monitorService.TratarNaoConformidades(produtoCatalogo, responseImportarDadosProduto, TipoLog.ProdutosAguardandoCadastramento);
                    }
                }
            }
            catch (Exception e)
            {
                LogError($"Erro Ao Integrar Produtos Aguardando Cadastro.: {e.Message} | Inner.: {e.InnerException?.Message} | Stack.: {e.StackTrace}");
            }
        }
    }
}
