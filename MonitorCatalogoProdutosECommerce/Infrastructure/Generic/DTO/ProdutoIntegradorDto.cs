namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// A product as the platform's catalogue holds it; weight in kg and sizes in cm.
    /// </summary>
    public class ProdutoIntegradorDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string Ean { get; set; }
        public string Referencia { get; set; }
        public decimal PesoParaFreteKg { get; set; }
        public decimal AlturaParaFreteCm { get; set; }
        public decimal ComprimentoParaFreteCm { get; set; }
        public decimal LarguraParaFreteCm { get; set; }
        public decimal PesoCubicoParaFrete { get; set; }
        public int[] Variacoes { get; set; }
        public int? IdCategoria { get; set; }
        public bool Ativado { get; set; }
        public string[] UrlImagem { get; set; }
    }
}
