/*
 * Lists the interaction states of the desktop interface, including separate origin and two
 * destination steps for hierarchies.
 */
using Gdk;
using Gtk;
using Cairo;
using Presentador;

namespace InterfazEscritorio
	{
	public enum InterfazModo
		{
		Standby,
		AgregandoConstructo,
		SeleccionandoOrigen,
		SeleccionandoDestino,
		ConstructoSeleccionado,
		SeleccionandoJerarquiaOrigen,
		SeleccionandoJerarquiaDestino1,
		SeleccionandoJerarquiaDestino2,
		}
	}
