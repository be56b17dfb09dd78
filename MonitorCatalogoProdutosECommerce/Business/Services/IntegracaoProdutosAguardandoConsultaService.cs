/*
 * Runs one pass over the products and variations waiting for catalogue lookup. From what the
 * catalogue returns for each item's EAN, it decides whether to register the item, link it to an
 * existing catalogue entry or record a non-conformity. It shares MonitorService, the logger setup
 * and the SetIntegradorRepository-first order with the registration-waiting service.
 * CadastrarProdutoNoCatalogo and its helpers read the ERP side through MonitorService, create the
 * catalogue entry through the integrator repository and store the new catalogue id with status
 * AguardandoCadastramentoCatalago. That is the status the registration-waiting service reads, so a
 * registered item is then picked up by its query.
 */
using AutoMapper;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO;
using Serilog;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace MonitorCatalogoProdutosECommerce.Business.Services
{
    public class IntegracaoProdutosAguardandoConsultaService : BaseService, IIntegracaoProdutosAguardandoConsultaService
    {
        protected IIntegradorRepository _integradorRepository;
        protected MonitorService _monitorService;

        public IntegracaoProdutosAguardandoConsultaService(IMapper mapper, IMURepository muRepository) : base(mapper, muRepository)
        {
            _monitorService = new MonitorService(mapper, muRepository);
        }

        private void SetLogConfiguration()
        {
            // Same day_month_year file naming as the other service, but under the folder from the
            // 'logProdutosAguardandoConsultaCatalogo' setting.
            var data = DateTime.Now.ToString("dd/MM/yyyy").Replace("/", "_");

            Logger log = new LoggerConfiguration()
                .WriteTo
                .File($"{ConfigurationManager.AppSettings["logProdutosAguardandoConsultaCatalogo"]}/{_integradorRepository.ObterNomePlataformaIntegracao()}/{data}.txt", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, shared: true)
                .CreateLogger();

            SetLogger(log);
            _monitorService.SetLogger(log);
        }

        public void SetIntegradorRepository(IIntegradorRepository integradorRepository)
        {
            _integradorRepository = integradorRepository;
            _monitorService.SetIntegradorRepository(_integradorRepository);
        }

        public void IntegrarProdutosAguardandoConsulta()
        {
            try
            {
                SetLogConfiguration();

                LogInfo("Buscando produtos com status 'Aguardando Consulta Catalogo'.");

                var produtosAguardandoConsulta = ObterProdutosCatalogo((int)PlataformaIntegradorECommerce.TrayVarejo, StatusProdutoCatalagoECommerce.AguardandoConsultaCatalogo);

                LogInfo($"Busca concluída. Foram encontrados {produtosAguardandoConsulta?.Count} produtos com status 'Aguardando Consulta Catalogo'.");

                // Holds the ERP code of the item in progress so the inner catch can name it; it
                // stays empty if the exception comes before the first item.
                var codPro = string.Empty;

                // This inner catch ends the whole loop at the first exception, so the remaining
                // items wait for a later pass; the outer catch covers logger setup and the search.
                try
                {
                    foreach (var produtoCatalogo in produtosAguardandoConsulta)
                    {
                        codPro = produtoCatalogo.CodigoProdutoErp;

                        if (!string.IsNullOrWhiteSpace(produtoCatalogo.Ean))
                        {
                            // Both lookups always run, because the decision below compares the
                            // product count with the variation count.
                            var responseProdutosCatalago = _integradorRepository.ObterProdutosPorEan(produtoCatalogo.Ean);
                            var responseVariacoesCatalago = _integradorRepository.ObterVariacoesPorEan(produtoCatalogo.Ean);

                            // The decision goes by the item's own kind (variation or product). No
                            // match of either kind registers it, exactly one of its own kind links
                            // it, more than one of its own kind is a repeated EAN, and none of its
                            // own kind but some of the other is an incompatible EAN. For example,
                            // a product with 0 product matches and 2 variation matches falls
                            // through to the incompatible case.
                            if (!responseProdutosCatalago.HasError && !responseVariacoesCatalago.HasError)
                            {
                                if ((responseProdutosCatalago.Data.Count == 0) && (responseVariacoesCatalago.Data.Count == 0))
                                {
                                    // Registration errors become non-conformities; on success
                                    // nothing is logged here.
                                    var responseCadastrarProdutoCatalogo = CadastrarProdutoNoCatalogo(produtoCatalogo);

                                    if (responseCadastrarProdutoCatalogo.HasError)
                                    {
                                        LogError("Erro ao cadastrar produto no catálogo: " + responseCadastrarProdutoCatalogo.Error.UserMessage + ".");

                                        _monitorService.TratarNaoConformidades(produtoCatalogo, responseCadastrarProdutoCatalogo, TipoLog.ProdutosAguardandoConsulta);
                                    }
                                    continue;
                                }

                                // Only the count of the item's own kind matters, so a variation
                                // with one variation match and any number of product matches is
                                // linked.
                                if ((produtoCatalogo.VariacaoDeProduto && responseVariacoesCatalago.Data.Count == 1) || (!produtoCatalogo.VariacaoDeProduto && responseProdutosCatalago.Data.Count == 1))
                                {
                                    // The single match's catalogue Id is written onto the DTO
                                    // before the import, which receives the whole DTO.
                                    produtoCatalogo.CodigoProdutoCatalogo = produtoCatalogo.VariacaoDeProduto ? (int)responseVariacoesCatalago.Data.First().Id : (int)responseProdutosCatalago.Data.First().Id;

                                    var responseAtualizarProdutoCatalogo = _monitorService.ImportarDadosProdutoCatalogo(produtoCatalogo);

                                    if (responseAtualizarProdutoCatalogo.HasError)
                                    {
                                        // This exact message counts as a normal state: the item is
                                        // logged as still inactive and no non-conformity is
                                        // recorded.
                                        if (responseAtualizarProdutoCatalogo.Error.UserMessage.Equals("Produto ainda não ativado."))
                                        {
                                            LogInfo($"Produto CODPRO [{produtoCatalogo.CodigoProdutoErp}] | Código Catálogo [{produtoCatalogo.CodigoProdutoCatalogo}] ainda encontra-se INATIVO.");
                                            continue;
                                        }

                                        _monitorService.TratarNaoConformidades(produtoCatalogo, responseAtualizarProdutoCatalogo, TipoLog.ProdutosAguardandoConsulta);
                                        continue;
                                    }
                                    continue;
                                }

                                if ((produtoCatalogo.VariacaoDeProduto && responseVariacoesCatalago.Data.Count > 1) || (!produtoCatalogo.VariacaoDeProduto && responseProdutosCatalago.Data.Count > 1))
                                {
                                    var mensagemErro = $"[EAN Repetido] - [{produtoCatalogo.Ean} já existe para produto {(produtoCatalogo.VariacaoDeProduto ? "com" : "sem")} variação no site]";

                                    LogInfo(mensagemErro);

                                    // This overload takes a message and the 406 code instead of a
                                    // response, since no failed call exists to carry them.
                                    _monitorService.TratarNaoConformidades(produtoCatalogo, mensagemErro, 406, TipoLog.ProdutosAguardandoConsulta, true, "");
                                    continue;
                                }

                                // The 'sem'/'com' choice is the reverse of the repeated-EAN
                                // message, because the matches found belong to the other kind than
                                // the item.
                                var mensagemEanErradoErro = $"[EAN Incopatível] - [{produtoCatalogo.Ean} já existe para produto {(produtoCatalogo.VariacaoDeProduto ? "sem" : "com")} variação no site]";

                                LogInfo(mensagemEanErradoErro);

                                _monitorService.TratarNaoConformidades(produtoCatalogo, mensagemEanErradoErro, 406, TipoLog.ProdutosAguardandoConsulta, true, "");
                                continue;
                            }

                            // Reached only when a lookup failed; when both failed, the product
                            // lookup's message is the one logged.
                            LogError("Erro ao cadastrar obter produto/variação por EAN no catálogo: " + (responseProdutosCatalago.HasError ? responseProdutosCatalago.Error.UserMessage : responseVariacoesCatalago.Error.UserMessage) + ".");

                            // The failing response is stored with GravarLog rather than as a
                            // non-conformity; the product response is used when both failed.
                            if (!responseProdutosCatalago.HasError)
                            {
                                _monitorService.GravarLog(produtoCatalogo, responseVariacoesCatalago, TipoLog.ProdutosAguardandoConsulta);
                            }
                            else
                            {
                                _monitorService.GravarLog(produtoCatalogo, responseProdutosCatalago, TipoLog.ProdutosAguardandoConsulta);
                            }
                            continue;
                        }

                        // Items with a null, empty or whitespace EAN cannot be looked up and are
                        // recorded as non-conformities.
                        var mensagemEanVazio = $"[EAN Não Informado] - [Produto {produtoCatalogo.Nome}, referência {produtoCatalogo.CodigoProdutoErp}]";

                        LogInfo(mensagemEanVazio);

                        _monitorService.TratarNaoConformidades(produtoCatalogo, mensagemEanVazio, 406, TipoLog.ProdutosAguardandoConsulta, true, "");
                    }
                }
                catch (Exception e)
                {
                    LogError($"Erro Ao Integrar Produto CodPro: {codPro}.: {e.Message} | Inner.: {e.InnerException?.Message} | Stack.: {e.StackTrace}");
                }
            }
            catch (Exception e)
            {
                LogError($"Erro Ao Integrar Produtos Aguardando Consulta.: {e.Message} | Inner.: {e.InnerException?.Message} | Stack.: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Creates the catalogue entry for an item that no EAN lookup found and, if that works,
        /// stores its new catalogue id. Every refusal or failure comes back as a
        /// ResponseMuDto&lt;bool&gt; with HasError set, with the originating call's API string and
        /// JSON attached where available.
        /// </summary>
        protected ResponseMuDto<bool> CadastrarProdutoNoCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo)
        {
            ResponseMuDto<int> responseCadastroCatalago = new ResponseMuDto<int>();

            if (produtoCatalogo.VariacaoDeProduto)
            {
                // Variation path: the ERP record is read by variation Id and parent IdProduto,
                // then checked in order for a failed read, existing codes, a registered parent and
                // an unregistered parent.
                var variacaoErp = _monitorService.ObterVariacaoProdutoECommerceErp(produtoCatalogo.Id, produtoCatalogo.IdProduto);

                if (variacaoErp.HasError || variacaoErp.Data == null)
                {
                    responseCadastroCatalago = new ResponseMuDto<int>
                    {
                        HasError = true,
                        Data = 0,
                        Error = new Infrastructure.MU.DTO.Error
                        {
                            UserMessage = $"Não foi possível obter variação [ID produto e-commerce: {produtoCatalogo.IdProduto} ID variação: {produtoCatalogo.Id}].: {variacaoErp.Error.UserMessage}",
                            Code = variacaoErp.Error.Code,
                            ErroComunicaoComIntegrador = variacaoErp.Error.ErroComunicaoComIntegrador
                        },
                        StringChamadaApi = variacaoErp.StringChamadaApi,
                        Json = variacaoErp.Json,
                        JsonRetorno = variacaoErp.JsonRetorno
                    };
                }
                else if (variacaoErp.Data.Codigo > 0 || variacaoErp.Data.CodigoCatalogo > 0)
                {
                    // A variation that already has a Codigo or CodigoCatalogo above 0 is refused
                    // with code 400 before the parent check, even when its parent is registered.
                    var userMessageVariacao = $"Não é possível cadastrar variação de produto no catálogo que já possui " +
                        $"'Codigo' [{variacaoErp.Data.Codigo}] ou 'CodigoCatalogo' [{variacaoErp.Data.CodigoCatalogo}].";

                    responseCadastroCatalago = new ResponseMuDto<int>
                    {
                        HasError = true,
                        Data = 0,
                        Error = new Infrastructure.MU.DTO.Error
                        {
                            UserMessage = userMessageVariacao,
                            Code = "400",
                            ErroComunicaoComIntegrador = false
                        },
                        StringChamadaApi = variacaoErp.StringChamadaApi,
                        Json = variacaoErp.Json,
                        JsonRetorno = variacaoErp.JsonRetorno
                    };
                }
                else if (variacaoErp.Data.CodigoCatalogoProdutoCapa > 0)
                {
                    // A parent catalogue code above 0 means the parent product is already in the
                    // catalogue, which a variation needs before it can be registered.
                    responseCadastroCatalago = CadastrarVariacaoProdutoCatalogo(variacaoErp.Data);
                }
                else
                {
                    responseCadastroCatalago = new ResponseMuDto<int>
                    {
                        HasError = true,
                        Data = 0,
                        Error = new Infrastructure.MU.DTO.Error
                        {
                            UserMessage = "Produto principal ainda não foi cadastrado para a variação.",
                            Code = "400",
                            ErroComunicaoComIntegrador = false
                        },
                        StringChamadaApi = variacaoErp.StringChamadaApi,
                        Json = variacaoErp.Json,
                        JsonRetorno = variacaoErp.JsonRetorno
                    };
                }
            }
            else
            {
                // Product path: the same read-then-check order, without the parent condition.
                var produtoErp = _monitorService.ObterProdutoECommerceErp(produtoCatalogo.Id);

                if (produtoErp.HasError || produtoErp.Data == null)
                {

                    var userMessageProduto = $"Não foi possível obter produto e-commerce [ID {produtoCatalogo.Id}].: {produtoErp.Error.UserMessage}";

                    responseCadastroCatalago = new ResponseMuDto<int>
                    {
                        HasError = true,
                        Data = 0,
                        Error = new Infrastructure.MU.DTO.Error
                        {
                            UserMessage = userMessageProduto,
                            Code = produtoErp.Error.Code,
                            ErroComunicaoComIntegrador = produtoErp.Error.ErroComunicaoComIntegrador
                        },
                        StringChamadaApi = produtoErp.StringChamadaApi,
                        Json = produtoErp.Json,
                        JsonRetorno = produtoErp.JsonRetorno
                    };
                }
                else if (produtoErp.Data.Codigo > 0 || produtoErp.Data.CodigoCatalogo > 0)
                {
                    // For example, Codigo 0 with CodigoCatalogo 15 still refuses registration,
                    // because either code above 0 counts.
                    var userMessageProduto = $"Não é possível cadastrar um produto no catálogo que já possui " +
                       $"'Codigo' [{produtoErp.Data.Codigo}] ou 'CodigoCatalogo' [{produtoErp.Data.CodigoCatalogo}].";

                    responseCadastroCatalago = new ResponseMuDto<int>
                    {
                        HasError = true,
                        Data = 0,
                        Error = new Infrastructure.MU.DTO.Error
                        {
                            UserMessage = userMessageProduto,
                            Code = "400",
                            ErroComunicaoComIntegrador = false
                        },
                        StringChamadaApi = produtoErp.StringChamadaApi,
                        Json = produtoErp.Json,
                        JsonRetorno = produtoErp.JsonRetorno
                    };
                }
                else
                {
                    responseCadastroCatalago = CadastrarProdutoCatalogo(produtoCatalogo, produtoErp.Data);
                }
            }

            // Errors are copied from the int response into a bool response so callers see a single
            // response type.
            if (responseCadastroCatalago.HasError)
            {
                return new ResponseMuDto<bool>
                {
                    HasError = true,
                    Data = false,
                    Error = responseCadastroCatalago.Error,
                    StringChamadaApi = responseCadastroCatalago.StringChamadaApi,
                    Json = responseCadastroCatalago.Json,
                    JsonRetorno = responseCadastroCatalago.JsonRetorno
                };
            }

            // On success Data holds the id returned by the catalogue registration, which becomes
            // the item's CodigoCatalogo.
            return AtualizarParaAguardandoCadastroCatalogo(produtoCatalogo, responseCadastroCatalago.Data);
        }

        /// <summary>
        /// Chooses the product or variation update by VariacaoDeProduto; both set the platform to
        /// TrayVarejo and the status to AguardandoCadastramentoCatalago.
        /// </summary>
        protected ResponseMuDto<bool> AtualizarParaAguardandoCadastroCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo, int idNoCatalogo)
        {
            if (!produtoCatalogo.VariacaoDeProduto)
            {
                return AtualizarProdutoParaAguardandoCadastroCatalogo(produtoCatalogo, idNoCatalogo);
            }

            return AtualizarVariacaoParaAguardandoCadastroCatalogo(produtoCatalogo, idNoCatalogo);
        }

        private ResponseMuDto<bool> AtualizarVariacaoParaAguardandoCadastroCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo, int idNoCatalogo)
        {
            var variacaoAtualizacao = new VariacaoProdutoECommerceAtualizacaoDto()
            {
                OidPlataforma = (int)PlataformaIntegradorECommerce.TrayVarejo,
                CodigoCatalogo = idNoCatalogo,
                OidStatusCatalogo = (int)StatusProdutoCatalagoECommerce.AguardandoCadastramentoCatalago
            };

            // Variations are addressed by their own Id together with their parent's IdProduto.
            return _monitorService._AtualizarVariacaoProdutoECommerceApiEnterprise(produtoCatalogo.Id, produtoCatalogo.IdProduto, variacaoAtualizacao);
        }

        private ResponseMuDto<bool> AtualizarProdutoParaAguardandoCadastroCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo, int idNoCatalogo)
        {
            var produtoECommerceAtualizacaoDto = new ProdutoECommerceAtualizacaoDto()
            {
                OidPlataforma = (int)PlataformaIntegradorECommerce.TrayVarejo,
                CodigoCatalogo = idNoCatalogo,
                OidStatusCatalogo = (int)StatusProdutoCatalagoECommerce.AguardandoCadastramentoCatalago
            };

            return _monitorService._AtualizarProdutoECommerceApiEnterprise(produtoCatalogo.Id, produtoECommerceAtualizacaoDto);
        }

        /// <summary>
        /// The ERP product is read by its ERP code only to get Unidade1, which the integrator needs
        /// along with the e-commerce record. On failure Data stays 0 and no API string or JSON is
        /// attached.
        /// </summary>
        protected ResponseMuDto<int> CadastrarProdutoCatalogo(ProdutosCatalogoECommerceDto produtoCatalogo, Infrastructure.MU.DTO.ProdutoECommerceDto produtoECommerceErp)
        {
            var produto = _monitorService.ObterProdutoErp(produtoECommerceErp.CodigoProdutoErp);

            if (produto.HasError || produto.Data == null)
            {
                return new ResponseMuDto<int>()
                {
                    HasError = true,
                    Error = new Infrastructure.MU.DTO.Error
                    {
                        Code = produto.Error.Code,
                        ErroComunicaoComIntegrador = produto.Error.ErroComunicaoComIntegrador,
                        UserMessage = $"Não foi possível obter produto {produtoECommerceErp.CodigoProdutoErp}.: {produto.Error.UserMessage}."
                    }
                };
            }

            return _integradorRepository.CadastrarProdutoCatalogo(produtoECommerceErp, produto.Data.Unidade1);
        }

        /// <summary>
        /// Delegates straight to the integrator; the caller has already checked that the parent is
        /// registered.
        /// </summary>
        protected ResponseMuDto<int> CadastrarVariacaoProdutoCatalogo(Infrastructure.MU.DTO.VariacaoProdutoECommerceDto variacaoErp)
        {
            return _integradorRepository.CadastrarVariacaoProdutoCatalogo(variacaoErp);
        }
    }
}
