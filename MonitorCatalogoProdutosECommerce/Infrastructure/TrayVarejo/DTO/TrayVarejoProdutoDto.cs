/*
 * Reads one catalogue product, as TrayVarejoProdutoGetDto wraps it under Product, with its
 * variants and images as nested lists.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue product; weight in grams, sizes in cm.
    /// </summary>
    public class TrayVarejoProdutoDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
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
        [JsonProperty("width")]
        public decimal Largura { get; set; }
        [JsonProperty("cubic_weight")]
        public decimal PesoCubico { get; set; }
        /// <summary>
        /// Despite its plural name this holds one category id, or null when the JSON has none or a
        /// null.
        /// </summary>
        [JsonProperty("category_id")]
        public int? Categorias { get; set; }
        /// <summary>
        /// Newtonsoft.Json reads a JSON true or false here, and also turns 0 or 1 into false or
        /// true.
        /// </summary>
        [JsonProperty("available")]
        public bool Ativo { get; set; }
        /// <summary>
        /// Fields missing from a Variant entry keep their defaults, such as 0 for the decimals and
        /// null for the lists.
        /// </summary>
        [JsonProperty("Variant")]
        public List<TrayVarejoVariacaoDto> Variacoes { get; set; }
        [JsonProperty("ProductImage")]
        public List<TrayVarejoImagemDto> Imagens { get; set; }
    }
}
