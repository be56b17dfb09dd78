using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// Answer of the catalogue's auth call.
    /// </summary>
    public class TrayVarejoTokenDto
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("date_expiration_access_token")]
        public string DateExpirationAccessToken { get; set; }
    }
}
