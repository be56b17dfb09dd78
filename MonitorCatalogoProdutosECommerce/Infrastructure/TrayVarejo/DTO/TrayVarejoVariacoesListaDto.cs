using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// One item of a catalogue variant list.
    /// </summary>
    public class TrayVarejoVariacoesListaDto
    {
        [JsonProperty("Variant")]
        public TrayVarejoVariacaoDto Variacao { get; set; }
    }
}
