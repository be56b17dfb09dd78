namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An exception as the API Enterprise's error log records it.
    /// </summary>
    public class ElmahErrorDto
    {
        public string Mensagem { get; set; }
        public string Detalhamento { get; set; }
        public string Origem { get; set; }
    }
}
