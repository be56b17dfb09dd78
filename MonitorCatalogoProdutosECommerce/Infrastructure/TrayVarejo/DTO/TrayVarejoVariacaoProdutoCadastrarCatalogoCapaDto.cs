using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Body of the catalogue's variant registration.
    /// </summary>
    public class TrayVarejoVariacaoProdutoCadastrarCatalogoCapaDto
    {
        [JsonProperty("Variant")]
        public TrayVarejoVariacaoProdutoCadastrarCatalogoDto Variacao { get; set; }
    }
}
