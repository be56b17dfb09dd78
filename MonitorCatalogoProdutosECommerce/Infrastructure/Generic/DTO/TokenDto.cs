namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// Access token of an API, with its expiry as the API gives it.
    /// </summary>
    public class TokenDto
    {
        public string Token { get; set; }
        public string Expiracao { get; set; }
    }
}
