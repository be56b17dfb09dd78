/*
 * Reads the Categories array of a category list answer; each entry holds one category under its
 * Category key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue category list.
    /// </summary>
    public class TrayVarejoCategoriasGetListaDto
    {
        [JsonProperty("Categories")]
        public List<TrayVarejoCategoriasListaDto> Categorias { get; set; }
    }
}
