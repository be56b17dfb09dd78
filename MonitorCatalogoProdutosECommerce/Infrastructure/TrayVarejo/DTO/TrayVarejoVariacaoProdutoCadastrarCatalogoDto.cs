/*
 * Sent wrapped under Variant by TrayVarejoVariacaoProdutoCadastrarCatalogoCapaDto; it carries
 * codes and measures only, with no name, attributes or images.
 */
using Newtonsoft.Json;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A variant to register in the catalogue under the product IdProduto.
    /// </summary>
    public class TrayVarejoVariacaoProdutoCadastrarCatalogoDto
    {
        /// <summary>
        /// product_id names the parent product by its catalogue id, the same id that
        /// TrayVarejoProdutoDto reads.
        /// </summary>
        [JsonProperty("product_id")]
        public int IdProduto { get; set; }
        [JsonProperty("ean")]
        public string Ean { get; set; }
        [JsonProperty("reference")]
        public string Referencia { get; set; }
        [JsonProperty("weight")]
        public decimal Peso { get; set; }
        [JsonProperty("height")]
        public decimal Altura { get; set; }
        [JsonProperty("length")]
        public decimal Comprimento { get; set; }
        [JsonProperty("width")]
        public decimal Tamanho { get; set; }
    }
}
