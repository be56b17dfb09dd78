using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// One attribute of a catalogue variant.
    /// </summary>
    public class TrayVarejoSkuVariacaoDto
    {
        [JsonProperty("type")]
        public string Tipo { get; set; }
        [JsonProperty("value")]
        public string Valor { get; set; }
    }
}
