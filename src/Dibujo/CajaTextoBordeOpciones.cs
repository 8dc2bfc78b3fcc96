/*
 * Lists the border shapes a text box can be drawn with.
 */
using Gdk;
using Gtk;
using Cairo;

namespace InterfazEscritorio.Dibujo
	{
	public enum CajaTextoBordeOpciones
		{
		Cuadrado,
		CostadosRedondeados,
		ComentarioUML,
		}
	}
