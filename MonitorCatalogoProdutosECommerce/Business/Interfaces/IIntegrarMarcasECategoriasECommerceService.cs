/*
 * Brand and category service; Main assigns the platform repository and then calls Executar,
 * holding a lock on the instance throughout.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;

namespace MonitorCatalogoProdutosECommerce.Business.Interfaces
{
    public interface IIntegrarMarcasECategoriasECommerceService
    {
        void SetIntegradorRepository(IIntegradorRepository integradorRepository);
        void Executar();
    }
}
