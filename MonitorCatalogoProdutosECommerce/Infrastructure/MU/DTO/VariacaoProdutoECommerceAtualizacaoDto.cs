namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Fields of a variation to change on the API Enterprise; a null field is left as it is.
    /// </summary>
    public class VariacaoProdutoECommerceAtualizacaoDto
    {
        public int? OidPlataforma { get; set; }
        public int? CodigoCatalogo { get; set; }
        public int? OidStatusCatalogo { get; set; }
        public string Ean { get; set; }
        public string Referencia { get; set; }
        public int? ModalidadeFrete { get; set; }
        public decimal? PrecoLista { get; set; }
        public decimal? PesoParaFreteKg { get; set; }
        public decimal? AlturaParaFreteCm { get; set; }
        public decimal? ComprimentoParaFreteCm { get; set; }
        public decimal? LarguraParaFreteCm { get; set; }
    }
}
