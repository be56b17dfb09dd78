/*
 * Reads the Brands array of a brand list answer; each entry holds one TrayVarejoMarcaDto under
 * Brand.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue brand list.
    /// </summary>
    public class TrayVarejoMarcasGetListaDto
    {
        [JsonProperty("Brands")]
        public List<TrayVarejoMarcasListaDto> Marcas { get; set; }
    }
}
