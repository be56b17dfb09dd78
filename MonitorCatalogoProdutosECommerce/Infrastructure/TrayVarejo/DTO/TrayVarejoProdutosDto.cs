using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A product of a catalogue list, with the fields the list asks for.
    /// </summary>
    public class TrayVarejoProdutosDto
    {
        [JsonProperty("id")]
        public long Id { get; set; }
    }
}
