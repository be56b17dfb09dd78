/*
 * Holds the filters of a category search on the API Enterprise: the platform's id, which cannot be
 * null, and optional filters that can be left null.
 */
namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Filters of the API Enterprise's category list.
    /// </summary>
    public class FiltrosCategoriaECommerceDto
    {
        public int PlataformaECommerceOid { get; set; }
        public int? Id { get; set; }
        public int? Codigo { get; set; }
        public int? CodigoCatalogo { get; set; }
        public int? CategoriaECommercePaiId { get; set; }
        public string Nome { get; set; }
    }
}
