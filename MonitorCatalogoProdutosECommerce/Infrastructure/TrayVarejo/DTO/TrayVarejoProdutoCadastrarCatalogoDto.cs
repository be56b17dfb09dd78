/*
 * Sent wrapped under Product by TrayVarejoProdutoCadastrarCatalogoCapaDto; Newtonsoft.Json writes
 * each property under the key of its attribute, so the C# names never reach the catalogue.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A product to register in the catalogue; weight in grams, sizes in cm.
    /// </summary>
    public class TrayVarejoProdutoCadastrarCatalogoDto
    {
        [JsonProperty("name")]
        public string Nome { get; set; }
        [JsonProperty("description")]
        public string Descricao { get; set; }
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
        /// <summary>
        /// Tamanho goes out under width, the same key that Largura reads back in
        /// TrayVarejoProdutoDto.
        /// </summary>
        [JsonProperty("width")]
        public decimal Tamanho { get; set; }
        [JsonProperty("brand")]
        public string Marca { get; set; }
        /// <summary>
        /// Under Newtonsoft's default settings a null IdCategoria is still written, as category_id:
        /// null.
        /// </summary>
        [JsonProperty("category_id")]
        public int? IdCategoria { get; set; }
        [JsonProperty("related_categories")]
        public List<int> OutrasCategorias { get; set; }
    }
}
