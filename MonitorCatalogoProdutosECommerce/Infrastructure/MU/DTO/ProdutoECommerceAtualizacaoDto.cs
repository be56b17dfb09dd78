/*
 * Holds one product's changes for the API Enterprise: its catalogue link and status, its brand,
 * its descriptive data, its freight measures, and the store measures in DadosProduto.
 */
namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Fields of a product to change on the API Enterprise; a null field is left as it is.
    /// </summary>
    public class ProdutoECommerceAtualizacaoDto
    {
        public ProdutoECommerceAtualizacaoDto()
        {
            // DadosProduto starts as an empty object rather than null, so callers can set its
            // measures without creating it first.
            DadosProduto = new DadosProdutoECommerceAtualizacaoDto();
        }

        public int? OidPlataforma { get; set; }
        public int? CodigoCatalogo { get; set; }
        public int? OidStatusCatalogo { get; set; }
        public int? IdMarcaECommerce { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string Ean { get; set; }
        public int? ModalidadeFrete { get; set; }
        /// <summary>
        /// Freight weight is in kg and the three sizes below are in cm, the same units as the
        /// catalogue DTOs.
        /// </summary>
        public decimal? PesoParaFreteKg { get; set; }
        public decimal? AlturaParaFreteCm { get; set; }
        public decimal? ComprimentoParaFreteCm { get; set; }
        public decimal? LarguraParaFreteCm { get; set; }
        public decimal? PesoCubicoParaFrete { get; set; }
        public DadosProdutoECommerceAtualizacaoDto DadosProduto { get; set; }
    }
}
