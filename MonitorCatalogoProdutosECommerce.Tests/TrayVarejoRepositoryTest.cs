/*
 * Tests TrayVarejoRepository with xUnit, creating it directly with no arguments. The tests fetch a
 * token, look up products and variants by EAN and by id, and search brands and categories by name.
 * They check HasError and the size of the result, and allow an empty list as a valid answer. One
 * test maps a fetched product onto an update DTO with AutoMapper, then serializes a DTO with null
 * values left out.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests
{
    public class TrayVarejoRepositoryTest
    {
        private readonly ITrayVarejoRepository _trayVarejoRepository;

        public TrayVarejoRepositoryTest()
        {
            _trayVarejoRepository = new TrayVarejoRepository();

            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
        }

        [Fact]
        public void GetToken()
        {
            // ObterTokenApi must run first; only after it is GetToken expected to return an object
            // whose Token is non-empty.
            _trayVarejoRepository.ObterTokenApi();

            Assert.True(_trayVarejoRepository.GetToken() != null);
            Assert.True(!string.IsNullOrEmpty(_trayVarejoRepository.GetToken().Token));
        }

        [Fact]
        public void ObterListaProdutos()
        {
            var retornoProduto =  _trayVarejoRepository.ObterProdutosPorEan("7892677001670");
            Assert.True(retornoProduto.Data != null);
            
            // Variants are searched with a different EAN than products, and only non-null Data is
            // required.
            var retornoVariacao =  _trayVarejoRepository.ObterVariacoesPorEan("1234000001210");
            Assert.True(retornoVariacao.Data != null);
        }

        [Fact]
        public void ObterProduto()
        {
            var retornoProduto = _trayVarejoRepository.ObterProduto(1265850823);
            // Asserts on the response wrapper itself, not on its Data.
            Assert.True(retornoProduto != null);
        }

        [Fact]
        public void ObterVariacaoProduto()
        {
            var retornoVariacao = _trayVarejoRepository.ObterVariacaoProduto(1041399);
            Assert.True(retornoVariacao != null);
        }

        [Fact]
        public void TestarJsonNull()
        {
            var retorno = _trayVarejoRepository.ObterProduto(1265850823);

            // The mapper uses MappingProfile alone.
            var config = new MapperConfiguration(mc => { mc.AddProfile(new MappingProfile()); });
            var mapper = config.CreateMapper();

            var teste2 = new ProdutoECommerceAtualizacaoDto()
            {
                IdMarcaECommerce = 10,
                Nome = "AAAAA",
            };

            // Maps into the existing teste2 object rather than a new one, so the profile decides
            // which of its preset values are replaced.
            mapper.Map(retorno.Data,teste2);

            var objeto = new TrayVarejoProdutoCadastrarCatalogoDto()
            {
                Nome = "AAAAA",
                IdCategoria = 1
            };

            // NullValueHandling.Ignore omits any property whose value is null, so the JSON holds
            // Nome, IdCategoria and any non-null members.
            var json = JsonConvert.SerializeObject(
                objeto
                , new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

            Assert.True(json != null);

        }

        [Fact]
        public void BuscarMarcas()
        {
            var retorno = _trayVarejoRepository.ObterMarcasPorNome("ABBOTT");
            Assert.False(retorno.HasError);
            // Each of the first two names must match exactly one brand.
            Assert.True(retorno.Data.Count == 1);

            retorno = _trayVarejoRepository.ObterMarcasPorNome("ABPFLEX");
            Assert.False(retorno.HasError);
            Assert.True(retorno.Data.Count == 1);

            retorno = _trayVarejoRepository.ObterMarcasPorNome("XURUPITA");
            Assert.False(retorno.HasError);
            // A name with no match must return an empty list with HasError false, not an error.
            Assert.True(retorno.Data.Count == 0);
        }

        [Fact]
        public void BuscarCategorias()
        {
            var retorno = _trayVarejoRepository.ObterCategoriasPorNome("XURUPITA");
            Assert.False(retorno.HasError);
            Assert.True(retorno.Data.Count == 0);

            retorno = _trayVarejoRepository.ObterCategoriasPorNome("A");
            Assert.False(retorno.HasError);
            // The one-letter search must return at least one category.
            Assert.True(retorno.Data.Count > 0 );
        }
    }
}
