namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// A brand of the API Enterprise; CodigoCatalogo is its id in the platform's catalogue.
    /// </summary>
    public class MarcaECommerceDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? CodigoCatalogo { get; set; }
    }
}
