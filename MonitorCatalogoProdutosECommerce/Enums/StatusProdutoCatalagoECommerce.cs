/*
 * Catalogue product statuses with fixed numeric values, from awaiting lookup through registration
 * to an error state.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum StatusProdutoCatalagoECommerce
    {
        AguardandoConsultaCatalogo = 39735,
        AguardandoCadastramentoCatalago = 39736,
        
        AguardandoAceiteProduto = 39737,
        AceiteDeProdutoConfirmado = 39738,
        CadastradoECommerceCliente = 39739,

        ErroProcessamentoCatalogo = 40141
    }
}
