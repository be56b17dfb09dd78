namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// Result of one HTTP call: whether it succeeded, its status code (0 when no answer came), the
    /// body received, the error text and the request made.
    /// </summary>
    public class RespostaComunicacaoHttp
    {
        public bool Sucesso { get; set; }
        public int CodigoStatus { get; set; }
        public string TextoResposta { get; set; }
        public string Erro { get; set; }
        public string RequisicaoRealizada { get; set; }
    }
}
