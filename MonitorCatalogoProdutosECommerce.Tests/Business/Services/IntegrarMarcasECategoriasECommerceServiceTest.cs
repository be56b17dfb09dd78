/*
 * Builds the real container, points the brand and category job at one platform's integrator
 * repository, runs it once, then reads the brand and category records back by platform oid and
 * checks which of them now hold a catalogue id. Every assertion reads state left by the job, which
 * is why the tests of these jobs run one at a time.
 */
using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System.Linq;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Business.Services
{
    /// <summary>
    /// Runs the brands and categories job once, as Main does, on the replacements' seed data.
    /// </summary>
    public class IntegrarMarcasECategoriasECommerceServiceTest
    {
        [Fact]
        public void Executar()
        {
            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
            var provider = services.BuildServiceProvider();
            var servico = provider.GetRequiredService<IIntegrarMarcasECategoriasECommerceService>();
            var muRepository = provider.GetRequiredService<IMURepository>();

            // Executar reads the log folder name and the platform oid from this repository, so it
            // has to be set before the run.
            servico.SetIntegradorRepository(provider.GetRequiredService<IDictionaryIntegrationService>().ObterRepositorioIntegrador(PlataformaIntegradorECommerce.TrayVarejo));
            servico.Executar();

            // The lists are read again after the run, so they show the codes Vincular wrote back.
            var marcas = muRepository.ObterMarcasECommerce(new FiltrosMarcaECommerceDto { PlataformaECommerceOid = 39338 }).Data.Marcas;
            Assert.Equal(701, marcas.Single(marca => marca.Nome == "ABBOTT").CodigoCatalogo);
            // A name whose catalogue lookup does not give exactly one match stays unlinked, so its
            // code is still null.
            Assert.Null(marcas.Single(marca => marca.Nome == "XURUPITA").CodigoCatalogo);
            // A name with "&" is looked up whole, not as "P" (which ABPFLEX also holds).
            Assert.Equal(704, marcas.Single(marca => marca.Nome == "P&G").CodigoCatalogo);

            var categorias = muRepository.ObterCategoriasECommerce(new FiltrosCategoriaECommerceDto { PlataformaECommerceOid = 39338 }).Data.Categorias;
            Assert.Equal(801, categorias.Single(categoria => categoria.Nome == "Higiene").CodigoCatalogo);
            Assert.Equal(802, categorias.Single(categoria => categoria.Nome == "Bebidas").CodigoCatalogo);
        }
    }
}
