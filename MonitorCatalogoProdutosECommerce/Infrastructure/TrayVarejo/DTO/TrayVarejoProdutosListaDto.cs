using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// One item of a catalogue product list.
    /// </summary>
    public class TrayVarejoProdutosListaDto
    {
        [JsonProperty("Product")]
        public TrayVarejoProdutosDto Produto { get; set; }
    }
}
