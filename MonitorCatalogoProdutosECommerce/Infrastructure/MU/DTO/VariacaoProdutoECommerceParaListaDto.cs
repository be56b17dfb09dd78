namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// A variation as the API Enterprise lists it, with its parent product.
    /// </summary>
    public class VariacaoProdutoECommerceParaListaDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? Codigo { get; set; }
        public string CodigoProduto { get; set; }
        public int? CodigoCatalogo { get; set; }
        public int OidStatusCatalogo { get; set; }
        public string Referencia { get; set; }
        public string Ean { get; set; }
        public ProdutoECommerceDto ProdutoECommerce { get; set; }
    }
}
