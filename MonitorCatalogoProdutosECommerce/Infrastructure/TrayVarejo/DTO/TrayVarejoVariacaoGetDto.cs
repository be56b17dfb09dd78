using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Answer of the catalogue's variant read.
    /// </summary>
    public class TrayVarejoVariacaoGetDto
    {
        [JsonProperty("Variant")]
        public TrayVarejoVariacaoDto Variacao { get; set; }
    }
}
