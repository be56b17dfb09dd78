/*
 * Adds Iniciar to the token contract from IRepositoryBase.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU
{
    public interface IMURepositoryBase: IRepositoryBase
    {
        void Iniciar();
    }
}
