using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo;
using Xunit;

// The job tests change the replacements' records, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MonitorCatalogoProdutosECommerce.Tests.Business.Services
{
    /// <summary>
    /// Runs the lookup job once, as Main does, on the replacements' seed data.
    /// </summary>
    public class IntegracaoProdutosAguardandoConsultaServiceTest
    {
        [Fact]
        public void IntegrarProdutosAguardandoConsulta()
        {
            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
            var provider = services.BuildServiceProvider();
            var servico = provider.GetRequiredService<IIntegracaoProdutosAguardandoConsultaService>();
            var muRepository = provider.GetRequiredService<IMURepository>();
            var catalogo = provider.GetRequiredService<ITrayVarejoRepository>();

            servico.SetIntegradorRepository(provider.GetRequiredService<IDictionaryIntegrationService>().ObterRepositorioIntegrador(PlataformaIntegradorECommerce.TrayVarejo));
            servico.IntegrarProdutosAguardandoConsulta();

            // No match: registered, with the sales unit, brand and categories in the description,
            // also when the product has no description of its own.
            var registrado = muRepository.ObterProdutoECommerce(101).Data;
            Assert.Equal(39736, registrado.OidStatusCatalogo);
            Assert.Equal("Sabonete líquido neutro.<br><br>Unidade de venda = UN<br><br>Marca = ABBOTT<br><br>Categoria(s) = Higiene;", catalogo.ObterProduto(registrado.CodigoCatalogo.Value).Data.Descricao);

            var semDescricao = muRepository.ObterProdutoECommerce(102).Data;
            Assert.Equal(39736, semDescricao.OidStatusCatalogo);
            Assert.Equal("<br><br>Unidade de venda = CX", catalogo.ObterProduto(semDescricao.CodigoCatalogo.Value).Data.Descricao);

            // A variation is registered under its parent's catalogue product.
            var variacao = muRepository.ObterVariacaoProdutoECommerce(201, 200).Data;
            Assert.Equal(39736, variacao.OidStatusCatalogo);
            Assert.Equal(5200, catalogo.ObterVariacaoProduto(variacao.CodigoCatalogo.Value).Data.IdProduto);

            // Exactly one active match: linked and imported.
            var importado = muRepository.ObterProdutoECommerce(103).Data;
            Assert.Equal(39737, importado.OidStatusCatalogo);
            Assert.Equal(5003, importado.CodigoCatalogo);
            Assert.Single(muRepository.ObterImagensProdutoECommerce(103).Data);

            // Repeated EAN, EAN of the other kind, no EAN: non-conformities.
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(104).Data.OidStatusCatalogo);
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(105).Data.OidStatusCatalogo);
            Assert.Equal(40141, muRepository.ObterProdutoECommerce(106).Data.OidStatusCatalogo);

            // A failed look-up and an inactive match are only logged.
            Assert.Equal(39735, muRepository.ObterProdutoECommerce(107).Data.OidStatusCatalogo);
            Assert.Equal(39735, muRepository.ObterProdutoECommerce(108).Data.OidStatusCatalogo);
        }
    }
}
