namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Result of a call: the data, or the error; with the request made and the JSON sent and received.
    /// </summary>
    public class ResponseMuDto<T>
    {
        public bool HasError { get; set; }
        public T Data { get; set; }
        public Error Error { get; set; }
        public string StringChamadaApi { get; set; }
        public string Json { get; set; }
        public string JsonRetorno { get; set; }
    }
}
