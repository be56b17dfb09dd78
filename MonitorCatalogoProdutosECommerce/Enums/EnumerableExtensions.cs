using System;

namespace MonitorCatalogoProdutosECommerce.Enums
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Converts a stored identifier into the enum member with that value, for example 39338
        /// into PlataformaIntegradorECommerce.TrayVarejo.
        /// </summary>
        public static T IntToEnum<T>(int valor) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), valor);
        }
    }
}
