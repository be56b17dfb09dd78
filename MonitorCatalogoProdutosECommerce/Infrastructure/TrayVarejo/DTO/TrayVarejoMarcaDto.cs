/*
 * Reads one catalogue brand: the numeric id and the brand name, which the JSON carries under
 * brand.
 */
using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue brand.
    /// </summary>
    public class TrayVarejoMarcaDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("brand")]
        public string Nome { get; set; }
    }
}
