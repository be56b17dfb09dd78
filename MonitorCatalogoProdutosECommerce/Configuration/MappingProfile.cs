/*
 * Declares AutoMapper conversions that turn exceptions into error-log DTOs and turn integrator and
 * e-commerce product and variation DTOs into update DTOs. All maps are registered in the
 * constructor, so they take effect when the profile is loaded into an AutoMapper configuration.
 * Members not named in a ForMember call are filled by AutoMapper's same-name convention.
 * Freight-mode strings pass through a helper that yields a nullable int.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using System;
using System.Net.Http;

namespace MonitorCatalogoProdutosECommerce.Configuration
{
    public class MappingProfile : AutoMapper.Profile
    {
        public MappingProfile()
        {
            //mapeando o erro 
            CreateMap<Exception, ElmahErrorDto>()
            .ForMember(destino => destino.Mensagem, map =>
            {
                // Only the top-level message goes here; the inner exception's message is folded
                // into Detalhamento below.
                map.MapFrom(origem => origem.Message);
            })
            .ForMember(destino => destino.Detalhamento, map =>
            {
                // Inner message (empty when there is none) and stack trace are joined with no separator.
                map.MapFrom(origem => (origem.InnerException != null ? origem.InnerException.Message : "") + "" + origem.StackTrace);
            })
            .ForMember(destino => destino.Origem, map =>
            {
                // Source can be null when no assembly is set as the exception's origin, so Origem
                // may be empty.
                map.MapFrom(origem => origem.Source);
            });

            // mapeamento dos dados do produto /  integrador -> atualização
            CreateMap<ProdutoIntegradorDto, ProdutoECommerceAtualizacaoDto>();

            //Monta o dto de atualização da variação do produto, a partir dos dados do integrador
            CreateMap<VariacaoProdutoIntegradorDto, VariacaoProdutoECommerceAtualizacaoDto>();

            //Mapear os dados de atualização da variação do produto
            CreateMap<VariacaoProdutoECommerceDto, VariacaoProdutoECommerceAtualizacaoDto>()
                .ForMember(destino => destino.OidPlataforma, map => 
                {
                    // The source and destination names differ, so this link must be explicit or
                    // OidPlataforma would stay unset.
                    map.MapFrom(origem => origem.PlataformaECommerceOid);
                })
                .ForMember(destino => destino.ModalidadeFrete, map => 
                { 
                    // Freight mode arrives as text and is stored as a nullable int: "3" becomes 3,
                    // while null, "" or "  " becomes null.
                    map.MapFrom(origem => ConverterEmIntNulavel(origem.ModalidadeFrete));
                })
                .ForMember(destino => destino.PrecoLista, map => 
                {
                    map.MapFrom(origem => origem.PrecoDeLista);
                });

            //Mapear os dados do produt e Ecommer para os dados de atualização do produto ECOMMERCE
            CreateMap<ProdutoECommerceDto, ProdutoECommerceAtualizacaoDto>()
                .ForMember(destino => destino.OidPlataforma, map => 
                {
                    // Unlike the variation map, the platform id is read from a nested object
                    // rather than a flat property.
                    map.MapFrom(origem => origem.PlataformaECommerce.Oid);
                })
                .ForMember(destino => destino.ModalidadeFrete, map =>
                {
                    map.MapFrom(origem => ConverterEmIntNulavel(origem.ModalidadeFrete));
                });

            // Unsuffixed destination dimensions receive the freight values, and the "Real" ones
            // receive the measured values, so the two sets must not be swapped.
            CreateMap<ProdutoECommerceDto, DadosProdutoECommerceAtualizacaoDto>()
                .ForMember(destino => destino.Comprimento, map =>
                {
                    map.MapFrom(origem => origem.ComprimentoParaFreteCm);
                })
                .ForMember(destino => destino.ComprimentoReal, map =>
                {
                    map.MapFrom(origem => origem.ComprimentoRealCm);
                })
                .ForMember(destino => destino.Altura, map =>
                {
                    map.MapFrom(origem => origem.AlturaParaFreteCm);
                })
                 .ForMember(destino => destino.AlturaReal, map =>
                 {
                     map.MapFrom(origem => origem.AlturaRealCm);
                 })
                .ForMember(destino => destino.Largura, map =>
                {
                    map.MapFrom(origem => origem.LarguraParaFreteCm);
                })
                .ForMember(destino => destino.LarguraReal, map =>
                {
                    map.MapFrom(origem => origem.LarguraRealCm);
                })
                 .ForMember(destino => destino.PesoKg, map =>
                 {
                     map.MapFrom(origem => origem.PesoParaFreteKg);
                 })
                 .ForMember(destino => destino.PesoRealKg, map =>
                 {
                     map.MapFrom(origem => origem.PesoRealKg);
                 })
                 .ForMember(destino => destino.PesoCubico, map =>
                 {
                     // Only the freight cubic weight is copied; the destination has no real
                     // counterpart here.
                     map.MapFrom(origem => origem.PesoCubicoParaFrete);
                 });

            //monta o dto de atualização da variação do produto, a partir dos dados do integrador
            CreateMap<VariacaoProdutoIntegradorDto, VariacaoProdutoECommerceAtualizacaoDto>();
        }

        /// <summary>
        /// Shared by both freight-mode mappings.
        /// </summary>
        private Nullable<int> ConverterEmIntNulavel(string valor)
        {
            // Null, empty and whitespace-only strings all count as "no value" rather than raising
            // an error.
            if (string.IsNullOrWhiteSpace(valor))
            {
                return null;
            }

            // Text that is not a whole number throws FormatException, and a value beyond the int
            // range throws OverflowException. Either error breaks the whole mapping call.
            return Convert.ToInt32(valor);
        }
    }

}
