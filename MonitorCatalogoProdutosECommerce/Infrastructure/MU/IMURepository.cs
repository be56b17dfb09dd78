/*
 * Repository contract whose calls mostly return ResponseMuDto-wrapped results. It reads and
 * updates e-commerce products and variations and adds images to them, looks up and updates brands
 * and categories, fetches images from URLs, and writes error and catalogue log records.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU
{
    public interface IMURepository
    {
        ResponseMuDto<string> GravarDadosElmahErrorApiMU(ElmahErrorDto elmahError);
        /// <summary>
        /// Lists come back as a PagedResultDto inside ResponseMuDto, selected by the
        /// FiltrosProdutoMuDto filters.
        /// </summary>
        ResponseMuDto<PagedResultDto<ProdutoECommerceDto>> ObterListaProdutosECommerce(FiltrosProdutoMuDto filtros);
        ResponseMuDto<PagedResultDto<VariacaoProdutoECommerceParaListaDto>> ObterListaVariacoesProdutosECommerce(FiltrosProdutoMuDto filtros);
        ResponseMuDto<ProdutoECommerceDto> ObterProdutoECommerce(int id);
        /// <summary>
        /// A variation is addressed by its own id together with the owning product's id, here and
        /// in the other variation methods.
        /// </summary>
        ResponseMuDto<VariacaoProdutoECommerceDto> ObterVariacaoProdutoECommerce(int id, int idProduto);
        ResponseMuDto<List<ImagemProdutoECommerceDto>> ObterImagensProdutoECommerce(int id);
        ResponseMuDto<List<ImagemProdutoECommerceDto>> ObterImagensVariacaoProdutoECommerce(int id, int idProduto);
        ResponseMuDto<ProdutoECommerceDto> AtualizarProdutoECommerceApiEnterprise(int id, ProdutoECommerceAtualizacaoDto dados);
        ResponseMuDto<VariacaoProdutoECommerceDto> AtualizarVariacaoProdutoECommerceApiEnterprise(int id, int idProduto, VariacaoProdutoECommerceAtualizacaoDto dados);
        ResponseMuDto<ImagemProdutoECommerceDto> CadastrarImagemProdutoECommerce(int id, ImagemAtualizacaoDto imagem);
        ResponseMuDto<ImagemProdutoECommerceDto> CadastrarImagemVariacaoProdutoECommerce(int id, int idProduto, ImagemAtualizacaoDto imagem);
        /// <summary>
        /// Returns a plain string rather than a ResponseMuDto, as the two lookups below return
        /// PagedResultDto directly.
        /// </summary>
        string SalvarImagemDoSite(string urlImagem, string diretorio);
        /// <summary>
        /// Looks up by platform id plus the integrator's own brand id, whereas ObterMarcasECommerce
        /// filters by a DTO.
        /// </summary>
        PagedResultDto<MarcaECommerceDto> ObterMarcaECommerce(int idPlataforma, int idMarcaIntegrador);
        PagedResultDto<CategoriaECommerceDto> ObterCategoriaECommerce(int idPlataforma, int idCategoriaIntegrador);
        ResponseMuDto<ProdutoDto> ObterProduto(string codigoProduto);
        ResponseMuDto<byte []> ObterImagemDoSiteEmByteArray(string urlImagem);
        ResponseMuDto<CadastrarLogCatalogoPadraoDto> GravarLogCatalogo(CadastrarLogCatalogoPadraoDto dados);
        ResponseMuDto<MarcaECommerceListaDto> ObterMarcasECommerce(FiltrosMarcaECommerceDto filtros);
        ResponseMuDto<CategoriaECommerceListaDto> ObterCategoriasECommerce(FiltrosCategoriaECommerceDto filtros);
        ResponseMuDto<MarcaECommerceDto> AtualizarMarcaECommerce(int id, MarcaECommerceAtualizarDto dados);
        ResponseMuDto<CategoriaECommerceDto> AtualizarCategoriaECommerce(int id, CategoriaECommerceAtualizarDto dados);
    }
}
