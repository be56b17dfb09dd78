using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Answer of the catalogue's product read.
    /// </summary>
    public class TrayVarejoProdutoGetDto
    {
        [JsonProperty("Product")]
        public TrayVarejoProdutoDto Produto { get; set; }
    }
}
