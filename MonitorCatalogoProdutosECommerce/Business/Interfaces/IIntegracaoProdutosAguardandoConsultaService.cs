/*
 * Lookup service for waiting products; Main sets the platform repository, then calls
 * IntegrarProdutosAguardandoConsulta, both under one lock.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;

namespace MonitorCatalogoProdutosECommerce.Business.Interfaces
{
    public interface IIntegracaoProdutosAguardandoConsultaService
    {
        void SetIntegradorRepository(IIntegradorRepository integradorRepository);
        void IntegrarProdutosAguardandoConsulta();
    }
}
