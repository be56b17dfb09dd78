/*
 * Token contract inherited by IIntegradorRepository and IMURepositoryBase.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic
{
    public interface IRepositoryBase
    {
        TokenDto GetToken();
        void ObterTokenApi();
    }
}
