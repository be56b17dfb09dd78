/*
 * Holds a product with its ERP code, catalogue id and status, its platform, brand and categories
 * as nested objects, and two sets of measures in cm and kg: freight values and real values.
 */
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An e-commerce product of the API Enterprise.
    /// </summary>
    public class ProdutoECommerceDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string Ean { get; set; }
        public string Referencia { get; set; }
        public int? Codigo { get; set; }
        /// <summary>
        /// Nullable, so a product can be held with no catalogue id.
        /// </summary>
        public int? CodigoCatalogo { get; set; }
        public string CodigoProdutoErp { get; set; }
        public int OidStatusCatalogo { get; set; }
        public PlataformaECommerceDto PlataformaECommerce { get; set; }
        public MarcaECommerceDto Marca { get; set; }
        public List<CategoriaECommerceDto> Categorias { get; set; }
        /// <summary>
        /// Text here, while VariacaoProdutoECommerceAtualizacaoDto sends this field as an int.
        /// </summary>
        public string ModalidadeFrete { get; set; }
        public decimal ComprimentoParaFreteCm { get; set; }
        public decimal ComprimentoRealCm { get; set; }
        public decimal AlturaParaFreteCm { get; set; }
        public decimal AlturaRealCm { get; set; }
        public decimal LarguraParaFreteCm { get; set; }
        public decimal LarguraRealCm { get; set; }
        public decimal PesoParaFreteKg { get; set; }
        public decimal PesoRealKg { get; set; }
        /// <summary>
        /// Has no real counterpart, unlike the four measures above.
        /// </summary>
        public decimal PesoCubicoParaFrete { get; set; }
    }
}
