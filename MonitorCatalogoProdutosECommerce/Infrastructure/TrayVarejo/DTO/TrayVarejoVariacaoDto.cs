/*
 * Reads one catalogue variant, as TrayVarejoVariacaoGetDto and TrayVarejoVariacoesListaDto wrap it
 * under Variant; IdProduto links it back to its TrayVarejoProdutoDto.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue variant; weight in grams, sizes in cm.
    /// </summary>
    public class TrayVarejoVariacaoDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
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
        /// <summary>
        /// Tamanho is read from width, as in the registration DTOs.
        /// </summary>
        [JsonProperty("width")]
        public decimal Tamanho { get; set; }
        [JsonProperty("available")]
        public bool Ativo { get; set; }
        /// <summary>
        /// Each Sku entry is one type and value pair describing the variant.
        /// </summary>
        [JsonProperty("Sku")]
        public List<TrayVarejoSkuVariacaoDto> TipoVariacao { get; set; }
        /// <summary>
        /// VariantImage lists only the image URLs, read from each entry's http key.
        /// </summary>
        [JsonProperty("VariantImage")]
        public List<TrayVarejoImagemDto> Imagens { get; set; }
    }
}
