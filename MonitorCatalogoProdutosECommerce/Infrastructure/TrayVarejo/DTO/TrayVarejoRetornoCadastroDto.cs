using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Answer of a catalogue registration: the new id.
    /// </summary>
    public class TrayVarejoRetornoCadastroDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
