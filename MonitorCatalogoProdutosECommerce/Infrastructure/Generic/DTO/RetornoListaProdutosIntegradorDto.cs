namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// A product found in the platform's catalogue by a list search.
    /// </summary>
    public class RetornoListaProdutosIntegradorDto
    {
        public long Id { get; set; }
    }
}
