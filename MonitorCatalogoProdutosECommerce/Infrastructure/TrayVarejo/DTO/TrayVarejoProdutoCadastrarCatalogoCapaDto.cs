using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Body of the catalogue's product registration.
    /// </summary>
    public class TrayVarejoProdutoCadastrarCatalogoCapaDto
    {
        [JsonProperty("Product")]
        public TrayVarejoProdutoCadastrarCatalogoDto Produto { get; set; }
    }
}
