using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// One item of a catalogue category list.
    /// </summary>
    public class TrayVarejoCategoriasListaDto
    {
        [JsonProperty("Category")]
        public TrayVarejoCategoriaDto Categoria { get; set; }
    }
}
