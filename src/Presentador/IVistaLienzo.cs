/*
 * The presenter calls these methods to redraw the stored model. Links arrive after all
 * constructos, so their origin and destination Guids already belong to drawings. Name and type
 * lists are parallel: medida_nombres[i] matches medida_tipos[i].
 */
using System;
using System.Collections.Generic;

namespace Presentador
{
	/// <summary>
	/// Lienzo que dibuja el modelo: el presentador le devuelve cada constructo guardado.
	/// </summary>
	public interface IVistaLienzo
	{
		void RecuperarHecho (Guid id, int x, int y, string nombre, List<string> medida_nombres, List<string> medida_tipos);
		void RecuperarDimension (Guid id, int x, int y, string nombre, List<string> atributos);
		void RecuperarEtiqueta (Guid id, int x, int y, string texto);
		/// <summary>
		/// destino_ids and orientaciones are parallel, one entry per destination.
		/// </summary>
		void RecuperarAsociacionSimple (Guid id, Guid origen, Posicionamiento pos_origen, List<Guid> destino_ids, List<Posicionamiento> orientaciones);
		void RecuperarJerarquiaHijoPadre (Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino, string texto_criterio);
		void RecuperarJerarquiaDistribucion (Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino, ValorMultiplicidad multi_destino, string texto_criterio);
		/// <summary>
		/// Two destinations, each with its own cardinality, and a single criterion text.
		/// </summary>
		void RecuperarJerarquiaIniciaExclusividad (Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino1, ValorMultiplicidad multi_destino1, Guid id_destino2, ValorMultiplicidad multi_destino2, string texto_criterio);
	}
}
