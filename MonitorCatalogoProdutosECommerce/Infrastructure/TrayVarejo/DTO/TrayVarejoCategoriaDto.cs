/*
 * Maps a category given as JSON with lowercase id and name keys onto Id and Nome.
 */
using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue category.
    /// </summary>
    public class TrayVarejoCategoriaDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Nome { get; set; }
    }
}
