/*
 * Tests MURepository, built over a MURepositoryBase, with xUnit, each test calling repository
 * methods with fixed ids and asserting on the returned Data. The assertions expect specific
 * records behind the repository, such as product 52345 or product 2 with code "05653", so they
 * depend on that data existing. xUnit creates a new instance of the class for each test, so the
 * constructor gives every test its own repository. The token test builds its own base and
 * overwrites its token before the repository is created. The image tests take image bytes from a
 * URL built from the CatalogoTrayVarejoUrlApi app setting.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Infrastructure.MU
{
    public class MURepositoryTest
    {
        private readonly MURepository _muRepository;

        public MURepositoryTest()
        {
            // The base is the object that GetToken is read from, so a repository built on a
            // prepared base uses that base's token.
            _muRepository = new MURepository(new MURepositoryBase());
        }

        [Fact]
        public void ObterProduto()
        {
            var response = _muRepository.ObterProduto("52345");
            // Passes only when the record returned carries the same code that was requested.
            Assert.True(response.Data.CodigoProduto == "52345");
        }

        [Fact]
        public void ObterProdutoECommerce()
        {
            var response = _muRepository.ObterProdutoECommerce(2);
            Assert.True(response.Data.CodigoProdutoErp == "05653");

            // The first argument is the variant id and the second is the product id; the same
            // order is used for images.
            var response2 = _muRepository.ObterVariacaoProdutoECommerce(10, 7);
            Assert.True(response2.Data.CodigoProduto == "07255");
        }

        [Fact]
        public void ObterProdutoECommerceComTokenVencido()
        {
            // A rejected token is renewed, and the retry must carry the new one.
            var muRepositoryBase = new MURepositoryBase();
            // GetToken returns an object with a settable Token, so this replaces it with an
            // invalid value before any request is made.
            muRepositoryBase.GetToken().Token = "vencido";

            var response = new MURepository(muRepositoryBase).ObterProdutoECommerce(2);
            // Expects the same code as ObterProdutoECommerce, so it passes only if the call
            // recovers from the bad token rather than failing.
            Assert.Equal("05653", response.Data.CodigoProdutoErp);
        }

        [Fact]
        public void ObterMarcasECommercePorNomeComEComercial()
        {
            // Checks that a brand name containing '&' still returns exactly one brand, and that
            // its Id is 3.
            var response = _muRepository.ObterMarcasECommerce(new FiltrosMarcaECommerceDto { PlataformaECommerceOid = 39338, Nome = "P&G" });
            // Assert.Single returns the only element and fails when there are zero or several.
            Assert.Equal(3, Assert.Single(response.Data.Marcas).Id);
        }

        [Fact]
        public void ObterListaProdutoECommerce()
        {
            // Only the platform is set, and both list calls reuse this same filter.
            var filtro = new FiltrosProdutoMuDto
            {
                OidPlataforma = 39338
            };

            var response = _muRepository.ObterListaProdutosECommerce(filtro);
            Assert.True(response.Data.RowsCount > 0);

            var response2 = _muRepository.ObterListaVariacoesProdutosECommerce(filtro);
            Assert.True(response2.Data.RowsCount > 0);
        }

        [Fact]
        public void ObterImagensProdutoECommerce()
        {
            var response = _muRepository.ObterImagensProdutoECommerce(10);
            Assert.True(response.Data.Count > 0);

            // Variant 4 of product 4, with arguments in the variant-then-product order described
            // above.
            var response2 = _muRepository.ObterImagensVariacaoProdutoECommerce(4,4);
            Assert.True(response2.Data.Count > 0);
        }

        [Fact]
        public void CadastrarImagensProdutoECommerce()
        {
            var imagem = new ImagemAtualizacaoDto();
            imagem.UrlImagemCatalogo = "teste";
            // Downloads an image from the catalogue replacement and sends it as Base64.
            imagem.Imagem = Convert.ToBase64String(_muRepository.ObterImagemDoSiteEmByteArray(ConfigurationManager.AppSettings["CatalogoTrayVarejoUrlApi"] + "imagens/produto.png").Data);

            // Product 11 and then variant 8 of product 7 both receive the same image object.
            var response = _muRepository.CadastrarImagemProdutoECommerce(11, imagem);
            Assert.True(response.Data != null);

            var response2 = _muRepository.CadastrarImagemVariacaoProdutoECommerce(8,7, imagem);
            Assert.True(response2.Data != null);
        }

        [Fact]
        public void AtualizarProdutoECommerce()
        {
            var valorPesoKg = 10;

            var produto = new ProdutoECommerceAtualizacaoDto();
            // The assignment throws unless a new DTO already has a non-null DadosProduto.
            produto.DadosProduto.PesoKg = valorPesoKg;
            // Product 6 is updated with only the weight set, here 10 kg.
            var response = _muRepository.AtualizarProdutoECommerceApiEnterprise(6, produto);
            Assert.True(response.Data != null);
        }

        [Fact]
        public void SalvarImagemDoSite()
        {
            // Saves the downloaded file into the system temp folder, and only a non-null response
            // is checked.
            var response = _muRepository.SalvarImagemDoSite(ConfigurationManager.AppSettings["CatalogoTrayVarejoUrlApi"] + "imagens/produto.png", Path.GetTempPath());

            Assert.True(response != null);
        }
    }
}
