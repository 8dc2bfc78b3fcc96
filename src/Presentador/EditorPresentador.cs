/*
 * Connects the edit dialogs to Modelo.Actual. Each method finds a constructo by Guid, casts it to
 * Hecho, Dimension or Jerarquia, and reads or changes its name or lists in place. The dialogs call
 * the OnLimpiar method first and then one OnAgregar call per item. This leaves the model with
 * exactly the dialog's list.
 */
using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Presentador de los diálogos de edición. Un nombre o texto vacío deja el que tenía el
	/// constructo, porque el árbol necesita un Nombre con texto; un criterio sí puede quedar vacío.
	/// </summary>
	public class EditorPresentador : IPresentadorEditor
	{
		private IVistaEditor _vista;

		public EditorPresentador (IVistaEditor vista)
		{
			_vista = vista;
		}

		/// <summary>
		/// With `as`, an id that belongs to another kind of constructo gives null.
		/// </summary>
		private Hecho BuscarHecho (Guid id)
		{
			return Modelo.Actual.Buscar (id) as Hecho;
		}

		private Dimension BuscarDimension (Guid id)
		{
			return Modelo.Actual.Buscar (id) as Dimension;
		}

		private Jerarquia BuscarJerarquia (Guid id)
		{
			return Modelo.Actual.Buscar (id) as Jerarquia;
		}

		private void AplicarNombre (Guid id, string nombre)
		{
			// Null, empty or blank text such as "  " leaves the current name.
			if (!String.IsNullOrWhiteSpace (nombre))
				Modelo.Actual.Buscar (id).Nombre = nombre;
		}

		public string OnObtenerNombrePorId (Guid id)
		{
			return Modelo.Actual.Buscar (id).Nombre;
		}

		/// <summary>
		/// Together with OnObtenerTipoMedidasHecho, this gives parallel lists: index i in both
		/// describes the same measure.
		/// </summary>
		public List<string> OnObtenerMedidasHecho (Guid id)
		{
			return BuscarHecho (id).Medidas.ConvertAll (m => m.Nombre);
		}

		public List<string> OnObtenerTipoMedidasHecho (Guid id)
		{
			return BuscarHecho (id).Medidas.ConvertAll (m => m.Tipo.ToString ());
		}

		public void OnLimpiarMedidasHecho (Guid id)
		{
			BuscarHecho (id).Medidas.Clear ();
		}

		public void OnAplicarNombreAHecho (Guid id, string nombre)
		{
			AplicarNombre (id, nombre);
		}

		public void OnAgregarMedidaAHecho (Guid id, string nombre, Aditividad tipo)
		{
			BuscarHecho (id).Medidas.Add (new Medida { Nombre = nombre, Tipo = tipo });
		}

		/// <summary>
		/// "Aditivo", "SemiAditivo" y "NoAditivo" dan su valor; cualquier otro texto, NoDef.
		/// </summary>
		public Aditividad MapearStringAAditividad (string tipo)
		{
			// Matches are exact and case-sensitive, so "aditivo" gives NoDef.
			switch (tipo) {
			case "Aditivo":
				return Aditividad.Aditivo;
			case "SemiAditivo":
				return Aditividad.SemiAditivo;
			case "NoAditivo":
				return Aditividad.NoAditivo;
			default:
				return Aditividad.NoDef;
			}
		}

		public List<string> OnObtenerAtributosDimension (Guid id)
		{
			// Returns a copy, so the caller's list is separate from the model's list, which
			// OnLimpiarAtributosDimension may clear.
			return new List<string> (BuscarDimension (id).Atributos);
		}

		public void OnLimpiarAtributosDimension (Guid id)
		{
			BuscarDimension (id).Atributos.Clear ();
		}

		public void OnAplicarNombreADimension (Guid id, string nombre)
		{
			AplicarNombre (id, nombre);
		}

		public void OnAgregarAtributoADimension (Guid id, string atributo)
		{
			BuscarDimension (id).Atributos.Add (atributo);
		}

		public void OnAplicarTextoAEtiqueta (Guid id, string texto)
		{
			AplicarNombre (id, texto);
		}

		public ValorMultiplicidad OnObtenerCardinalidadOrigen (Guid id)
		{
			return BuscarJerarquia (id).CardinalidadOrigen;
		}

		public ValorMultiplicidad OnObtenerCardinalidadDestino (Guid id, int indice_destino)
		{
			// The index must fall within CardinalidadesDestinos, or the List indexer throws.
			return BuscarJerarquia (id).CardinalidadesDestinos [indice_destino];
		}

		public void OnAsignarCardinalidadOrigen (Guid id, ValorMultiplicidad valor)
		{
			BuscarJerarquia (id).CardinalidadOrigen = valor;
		}

		public void OnAsignarCardinalidadDestino (Guid id, int indice_destino, ValorMultiplicidad valor)
		{
			BuscarJerarquia (id).CardinalidadesDestinos [indice_destino] = valor;
		}

		public void OnAsignarCriterio (Guid id, int indice, string criterio)
		{
			// Replaces an existing criterion; it never adds one, so the index must already exist.
			BuscarJerarquia (id).Criterios [indice] = criterio;
		}

		public void OnAplicarNombreAAsociacion (Guid id, string nombre)
		{
			AplicarNombre (id, nombre);
		}

		/// <summary>
		/// Las claves de los combos de los diálogos: "Uno", "CeroAUno", "UnoAMuchos" y
		/// "CeroAMuchos".
		/// </summary>
		public ValorMultiplicidad MapearStringAValorMultiplicidad (string valor)
		{
			// Enum.Parse matches names case-sensitively and throws ArgumentException for an
			// unknown name.
			return (ValorMultiplicidad)Enum.Parse (typeof(ValorMultiplicidad), valor);
		}
	}
}
