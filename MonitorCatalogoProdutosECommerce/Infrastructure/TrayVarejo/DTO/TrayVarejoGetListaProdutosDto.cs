/*
 * Reads the Products array of a product list answer; each entry holds one product, with only its
 * id mapped, under Product.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO
{
    /// <summary>
    /// A catalogue product list.
    /// </summary>
    public class TrayVarejoGetListaProdutosDto
    {
        [JsonProperty("Products")]
        public List<TrayVarejoProdutosListaDto> Produtos { get; set; }
    }
}
