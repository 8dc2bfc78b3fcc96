/*
 * Calls flow from the canvas to the model: creating, moving, linking and deleting constructos by
 * Guid. OnActualizarVistaDesdeModelo runs the other way, pushing the stored model back into the
 * view.
 */
using System;

namespace Presentador
{
	/// <summary>
	/// Lo que el lienzo comunica al modelo.
	/// </summary>
	public interface IPresentadorLienzo
	{
		void OnAgregarConstructo (ConstructoGrafico con, AgregarConstructoEventArgs args);
		void DesplazarConstructoHacia (Guid id, int x, int y);
		void OnAsociarConstructos (Guid id, AgregarAsociacionEventArgs args);
		void OnAgregarDestinoAsociacion (Guid id_asociacion, Guid id_destino, Posicionamiento pos_destino);
		void OnJerarquizarHijoPadre (AgregarJerarquiaEventArgs args);
		void OnJerarquizarDistribucion (AgregarJerarquiaEventArgs args);
		void OnJerarquizarIniciarExclusividad (AgregarJerarquiaEventArgs args);
		void BorrarConstructoPorId (Guid id);
		Posicionamiento GetDireccionContraria (Posicionamiento direccion);
		void OnActualizarVistaDesdeModelo ();
	}
}
