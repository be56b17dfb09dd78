/*
 * AutoMapper maps between this store's payloads and the integrator's generic types, in both
 * directions. Inbound maps turn the store's token, product, variation, SKU variation type, product
 * list, brand and category payloads into generic results. Outbound maps build the store's product
 * and variation registration payloads from catalogue products. Inbound weight is divided by 1000,
 * and outbound weight is multiplied by 1000 after non-positive sizes are replaced with 1. Any
 * destination member not set with ForMember is filled from the source member with the same name.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo.DTO;
using System.Linq;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo
{
    /// <summary>
    /// Registers maps only and holds no state, so the mapper can use it once its configuration is
    /// built.
    /// </summary>
    public class MappingProfileTrayVarejo : Profile
    {
        /// <summary>
        /// Each CreateMap call adds one source-to-destination pair to the profile.
        /// </summary>
        public MappingProfileTrayVarejo()
        {
            // The access token and its expiry are copied as they come from the store.
            CreateMap<TrayVarejoTokenDto, TokenDto>()
                .ForMember(destino => destino.Token, map =>
                {
                    map.MapFrom(origem => origem.AccessToken);
                })
                 .ForMember(destino => destino.Expiracao, map =>
                 {
                     map.MapFrom(origem => origem.DateExpirationAccessToken);
                 });


            // Inbound product weight arrives in grams and is divided by 1000 into kilograms, e.g.
            // 2000 becomes 2; this mirrors the multiply by 1000 on the way out.
            CreateMap<TrayVarejoProdutoDto, ProdutoIntegradorDto>()
                .ForMember(destino => destino.PesoParaFreteKg, map => { map.MapFrom(origem => origem.Peso / 1000); })
                .ForMember(destino => destino.AlturaParaFreteCm, map => { map.MapFrom(origem => origem.Altura); })
                .ForMember(destino => destino.ComprimentoParaFreteCm, map => { map.MapFrom(origem => origem.Comprimento); })
                .ForMember(destino => destino.LarguraParaFreteCm, map => { map.MapFrom(origem => origem.Largura); })
                .ForMember(destino => destino.PesoCubicoParaFrete, map => { map.MapFrom(origem => origem.PesoCubico); })
                .ForMember(destino => destino.Variacoes, map => { map.MapFrom(origem => origem.Variacoes.Select(x => x.Id).ToArray()); })
                .ForMember(destino => destino.IdCategoria, map => { map.MapFrom(origem => origem.Categorias); })
                .ForMember(destino => destino.Ativado, map => { map.MapFrom(origem => origem.Ativo); })
                .ForMember(destino => destino.UrlImagem, map => { map.MapFrom(origem => origem.Imagens.Select(x => x.UrlImagem).ToArray()); });

            // This map has no overrides, so only members whose names match on both types are
            // copied.
            CreateMap<TrayVarejoSkuVariacaoDto, TipoVariacaoProdutoIntegradorDto>();

            // Weight is divided by 1000 here too, as on products. Width is read from Tamanho,
            // which is the same field the outbound maps fill from the width value. The source has
            // no category member, so nothing is set for one here.
            CreateMap<TrayVarejoVariacaoDto, VariacaoProdutoIntegradorDto>()
                .ForMember(destino => destino.PesoParaFreteKg, map => { map.MapFrom(origem => origem.Peso / 1000); })
                .ForMember(destino => destino.AlturaParaFreteCm, map => { map.MapFrom(origem => origem.Altura); })
                .ForMember(destino => destino.ComprimentoParaFreteCm, map => { map.MapFrom(origem => origem.Comprimento); })
                .ForMember(destino => destino.LarguraParaFreteCm, map => { map.MapFrom(origem => origem.Tamanho); })
                .ForMember(destino => destino.Variacoes, map => { map.MapFrom(origem => origem.TipoVariacao); })
                .ForMember(destino => destino.Ativado, map => { map.MapFrom(origem => origem.Ativo); })
                .ForMember(destino => destino.UrlImagem, map => { map.MapFrom(origem => origem.Imagens.Select(x => x.UrlImagem).ToArray()); });

            // The list wrapper is matched by member names. Nested members whose types have maps in
            // this profile are converted through those maps.
            CreateMap<TrayVarejoProdutosDto, RetornoListaProdutosIntegradorDto>();

            // Before a product is sent, a zero or negative weight or size becomes 1. For example,
            // a PesoParaFreteKg of 0 is sent as 1 * 1000 = 1000, and 2.5 is sent as 2500. Width
            // goes into Tamanho. Members not listed here are copied by name.
            CreateMap<ProdutoECommerceDto, TrayVarejoProdutoCadastrarCatalogoDto>()
                .ForMember(destino => destino.Peso, map => { map.MapFrom(origem => (origem.PesoParaFreteKg > 0 ? origem.PesoParaFreteKg : 1) * 1000); })
                .ForMember(destino => destino.Altura, map => { map.MapFrom(origem => origem.AlturaParaFreteCm > 0 ? origem.AlturaParaFreteCm : 1); })
                .ForMember(destino => destino.Comprimento, map => { map.MapFrom(origem => origem.ComprimentoParaFreteCm > 0 ? origem.ComprimentoParaFreteCm : 1); })
                .ForMember(destino => destino.Tamanho, map => { map.MapFrom(origem => origem.LarguraParaFreteCm > 0 ? origem.LarguraParaFreteCm : 1); });

            // Variations use the same defaults as products, but read PesoKilos, Altura,
            // Comprimento and Largura rather than the ...ParaFrete fields. The variant is
            // registered under its parent's catalogue id.
            CreateMap<VariacaoProdutoECommerceDto, TrayVarejoVariacaoProdutoCadastrarCatalogoDto>()
                .ForMember(destino => destino.IdProduto, map => { map.MapFrom(origem => origem.CodigoCatalogoProdutoCapa); })
                .ForMember(destino => destino.Peso, map => { map.MapFrom(origem => (origem.PesoKilos > 0 ? origem.PesoKilos : 1) * 1000); })
                .ForMember(destino => destino.Altura, map => { map.MapFrom(origem => origem.Altura > 0 ? origem.Altura : 1); })
                .ForMember(destino => destino.Comprimento, map => { map.MapFrom(origem => origem.Comprimento > 0 ? origem.Comprimento : 1); })
                .ForMember(destino => destino.Tamanho, map => { map.MapFrom(origem => origem.Largura > 0 ? origem.Largura : 1); });

            // The same source type also maps to the list result, matched by member names.
            CreateMap<TrayVarejoVariacaoDto, RetornoListaVariacoesIntegradorDto>();

            // The brand's Id becomes its catalogue code. Nome is set explicitly even though the
            // names already match.
            CreateMap<TrayVarejoMarcaDto, MarcaECommerceDto>()
                .ForMember(destino => destino.CodigoCatalogo, map => { map.MapFrom(origem => origem.Id); })
                .ForMember(destino => destino.Nome, map => { map.MapFrom(origem => origem.Nome); });

            // The same as brands: the category's Id becomes CodigoCatalogo, and Nome is copied
            // over directly.
            CreateMap<TrayVarejoCategoriaDto, CategoriaECommerceDto>()
                .ForMember(destino => destino.CodigoCatalogo, map => { map.MapFrom(origem => origem.Id); })
                .ForMember(destino => destino.Nome, map => { map.MapFrom(origem => origem.Nome); });
        }
    }
}
