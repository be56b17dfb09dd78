using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// One item of a catalogue brand list.
    /// </summary>
    public class TrayVarejoMarcasListaDto
    {
        [JsonProperty("Brand")]
        public TrayVarejoMarcaDto Marca { get; set; }
    }
}
