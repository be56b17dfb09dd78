using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Business.Services
{
    /// <summary>
    /// Runs the registration job once, as Main does, on the replacements' seed data.
    /// </summary>
    public class IntegracaoProdutosAguardandoCadastroServiceTest
    {
        [Fact]
        public void IntegrarProdutosAguardandoCadastro()
        {
            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
            var provider = services.BuildServiceProvider();
            var servico = provider.GetRequiredService<IIntegracaoProdutosAguardandoCadastroService>();
            var muRepository = provider.GetRequiredService<IMURepository>();

            servico.SetIntegradorRepository(provider.GetRequiredService<IDictionaryIntegrationService>().ObterRepositorioIntegrador(PlataformaIntegradorECommerce.TrayVarejo));
            servico.IntegrarProdutosAguardandoCadastro();

            // Active in the catalogue: its data, weight in kg, and images reach the record.
            var produto = muRepository.ObterProdutoECommerce(301).Data;
            Assert.Equal(39737, produto.OidStatusCatalogo);
            Assert.Equal("Creme hidratante 400 ml", produto.Nome);
            Assert.Equal("Creme hidratante corporal.", produto.Descricao);
            Assert.Equal("7890000003014", produto.Ean);
            Assert.Equal(0.45m, produto.PesoParaFreteKg);
            Assert.Equal(18m, produto.AlturaParaFreteCm);
            Assert.Equal(2, muRepository.ObterImagensProdutoECommerce(301).Data.Count);

            var variacao = muRepository.ObterVariacaoProdutoECommerce(311, 310).Data;
            Assert.Equal(39737, variacao.OidStatusCatalogo);
            Assert.Equal("7890000003113", variacao.Ean);
            Assert.Single(muRepository.ObterImagensVariacaoProdutoECommerce(311, 310).Data);

            // Inactive, unknown to the catalogue, or with an image that cannot be downloaded:
            // non-conformities.
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(302).Data.OidStatusCatalogo);
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(303).Data.OidStatusCatalogo);
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(304).Data.OidStatusCatalogo);

            // The next run disposes this run's logger, so one handle stays open on the day's log.
            servico.IntegrarProdutosAguardandoCadastro();
            var log = Path.GetFullPath($"{ConfigurationManager.AppSettings["logProdutosAguardandoCadastroCatalago"]}/TrayVarejo/{DateTime.Now.ToString("dd/MM/yyyy").Replace("/", "_")}.txt");
            Assert.Single(new DirectoryInfo("/proc/self/fd").GetFileSystemInfos(), arquivo => arquivo.LinkTarget == log);
        }
    }
}
