using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// A variation as the platform's catalogue holds it; weight in kg and sizes in cm.
    /// </summary>
    public class VariacaoProdutoIntegradorDto
    {
        public int Id { get; set; }
        public int IdProduto { get; set; }
        public string Ean { get; set; }
        public string Referencia { get; set; }
        public decimal PesoParaFreteKg { get; set; }
        public decimal AlturaParaFreteCm { get; set; }
        public decimal ComprimentoParaFreteCm { get; set; }
        public decimal LarguraParaFreteCm { get; set; }
        public List<TipoVariacaoProdutoIntegradorDto> Variacoes { get; set; }
        public bool Ativado { get; set; }
        public string[] UrlImagem { get; set; }
    }
}
