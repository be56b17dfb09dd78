using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// An image of a catalogue product or variant.
    /// </summary>
    public class TrayVarejoImagemDto
    {
        [JsonProperty("http")]
        public string UrlImagem { get; set; }
    }
}
