namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Error of a call: the HTTP status or platform code, the message, and whether the platform answered it.
    /// </summary>
    public class Error
    {
        public string Code { get; set; }
        public string UserMessage { get; set; }
        public bool ErroComunicaoComIntegrador { get; set; }
    }
}
