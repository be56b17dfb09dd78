using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// The brands the API Enterprise lists.
    /// </summary>
    public class MarcaECommerceListaDto
    {
        public List<MarcaECommerceDto> Marcas { get; set; }
    }
}
