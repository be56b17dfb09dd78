/*
 * Reads the Variants array of a variant list answer; each entry holds one full
 * TrayVarejoVariacaoDto under its Variant key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue variant list.
    /// </summary>
    public class TrayVarejoGetListaVariacoesDto
    {
        [JsonProperty("Variants")]
        public List<TrayVarejoVariacoesListaDto> Variacoes { get; set; }
    }
}
