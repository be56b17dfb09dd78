namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An image held by a product or variation of the API Enterprise.
    /// </summary>
    public class ImagemProdutoECommerceDto
    {
        public int Id { get; set; }
        public string UrlImagemCatalogo { get; set; }
    }
}
