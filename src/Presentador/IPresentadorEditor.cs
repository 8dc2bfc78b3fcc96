/*
 * One interface serves every edit dialog, with methods grouped by constructo kind. Each id is the
 * Guid of a model constructo. For hierarchies, the index arguments address positions in the
 * parallel destination and criterion lists.
 */
using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Lo que los diálogos de edición leen del modelo y escriben en él.
	/// </summary>
	public interface IPresentadorEditor
	{
		string OnObtenerNombrePorId (Guid id);

		List<string> OnObtenerMedidasHecho (Guid id);
		List<string> OnObtenerTipoMedidasHecho (Guid id);
		void OnLimpiarMedidasHecho (Guid id);
		void OnAplicarNombreAHecho (Guid id, string nombre);
		void OnAgregarMedidaAHecho (Guid id, string nombre, Aditividad tipo);
		Aditividad MapearStringAAditividad (string tipo);

		List<string> OnObtenerAtributosDimension (Guid id);
		void OnLimpiarAtributosDimension (Guid id);
		void OnAplicarNombreADimension (Guid id, string nombre);
		void OnAgregarAtributoADimension (Guid id, string atributo);

		void OnAplicarTextoAEtiqueta (Guid id, string texto);

		/// <summary>
		/// Both cardinality reads and writes apply to a Jerarquia; the destination index is the
		/// same one its DestinosIds uses.
		/// </summary>
		ValorMultiplicidad OnObtenerCardinalidadOrigen (Guid id);
		ValorMultiplicidad OnObtenerCardinalidadDestino (Guid id, int indice_destino);
		void OnAsignarCardinalidadOrigen (Guid id, ValorMultiplicidad valor);
		void OnAsignarCardinalidadDestino (Guid id, int indice_destino, ValorMultiplicidad valor);
		void OnAsignarCriterio (Guid id, int indice, string criterio);
		void OnAplicarNombreAAsociacion (Guid id, string nombre);
		ValorMultiplicidad MapearStringAValorMultiplicidad (string valor);
	}
}
