namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Fields of a category to change on the API Enterprise.
    /// </summary>
    public class CategoriaECommerceAtualizarDto
    {
        public int? CodigoCatalogo { get; set; }
    }
}
