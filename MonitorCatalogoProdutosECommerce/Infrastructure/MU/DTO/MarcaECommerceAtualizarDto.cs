namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Fields of a brand to change on the API Enterprise.
    /// </summary>
    public class MarcaECommerceAtualizarDto
    {
        public int? CodigoCatalogo { get; set; }
    }
}
