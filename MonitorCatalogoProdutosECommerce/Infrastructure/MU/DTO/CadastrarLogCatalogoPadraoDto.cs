/*
 * Carries one log record: the platform, the product or variation it concerns, the log kind and
 * code, and the call made, with the JSON sent and received as ResponseMuDto holds them.
 */
namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An entry of the catalogue log (LogsCatalogoPadrao) about one product or variation.
    /// </summary>
    public class CadastrarLogCatalogoPadraoDto
    {
        public int Id { get; set; }
        public int OidPlataforma { get; set; }
        public int IdProdutoECommerce { get; set; }
        /// <summary>
        /// Nullable, so an entry can name a product with no variation.
        /// </summary>
        public int? IdVariacaoProdutoECommerce { get; set; }
        public string CodigoProdutoErp { get; set; }
        public string Ean { get; set; }
        public int TipoLog { get; set; }
        public string Codigo { get; set; }
        public string Mensagem { get; set; }
        public string StringChamadaApi { get; set; }
        public string Json { get; set; }
        public string JsonRetorno { get; set; }
    }
}
