namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Store measures of a product update: freight values and real ones.
    /// </summary>
    public class DadosProdutoECommerceAtualizacaoDto
    {
        public decimal? Comprimento { get; set; }
        public decimal? ComprimentoReal { get; set; }
        public decimal? Altura { get; set; }
        public decimal? AlturaReal { get; set; }
        public decimal? Largura { get; set; }
        public decimal? LarguraReal { get; set; }
        public decimal? PesoKg { get; set; }
        public decimal? PesoRealKg { get; set; }
        public decimal? PesoCubico { get; set; }
    }
}
