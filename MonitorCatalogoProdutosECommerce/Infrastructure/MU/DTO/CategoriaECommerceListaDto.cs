using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// The categories the API Enterprise lists.
    /// </summary>
    public class CategoriaECommerceListaDto
    {
        public List<CategoriaECommerceDto> Categorias { get; set; }
    }
}
