/*
 * Reads the catalogue's error body with Newtonsoft.Json: the numeric code, the message text and a
 * list of causes, each under its attribute's key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Error body of the catalogue API.
    /// </summary>
    public class TrayVarejoErrorDto
    {
        [JsonProperty("code")]
        public int Codigo { get; set; }
        [JsonProperty("message")]
        public string Erro { get; set; }
        [JsonProperty("causes")]
        public List<string> Motivos { get; set; }
    }
}
