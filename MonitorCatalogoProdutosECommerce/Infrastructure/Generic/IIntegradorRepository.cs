/*
 * Platform-facing repository contract. Besides the token methods inherited from IRepositoryBase,
 * it reads a platform's products, variations, brands and categories, and registers products and
 * variations in the catalogue, wrapping each result in ResponseMuDto.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic
{
    public interface IIntegradorRepository: IRepositoryBase
    {
        int ObterOidPlataforma();
        string ObterNomePlataformaIntegracao();
        /// <summary>
        /// Takes a filter string and numeroPagina, which selects one page of the filtered list.
        /// </summary>
        ResponseMuDto<List<RetornoListaProdutosIntegradorDto>> ObterListaProdutos(string filtro, int numeroPagina);
        ResponseMuDto<List<RetornoListaProdutosIntegradorDto>> ObterProdutosPorEan(string filtroEan);
        ResponseMuDto<List<RetornoListaVariacoesIntegradorDto>> ObterVariacoesPorEan(string filtroEan);
        ResponseMuDto<ProdutoIntegradorDto> ObterProduto(int idProduto);
        ResponseMuDto<VariacaoProdutoIntegradorDto> ObterVariacaoProduto(int idVariacao);
        ResponseMuDto<int> CadastrarProdutoCatalogo(ProdutoECommerceDto produto, string unidadeMedida1);
        ResponseMuDto<int> CadastrarVariacaoProdutoCatalogo(VariacaoProdutoECommerceDto produto);
        ResponseMuDto<List<MarcaECommerceDto>> ObterMarcasPorNome(string nome);
        ResponseMuDto<List<CategoriaECommerceDto>> ObterCategoriasPorNome(string nome);
    }
}
