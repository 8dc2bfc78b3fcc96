/*
 * Declares line routing styles and the contract for drawn items that can be picked by mouse
 * position.
 */
using Gtk;
using Gdk;
using Cairo;

namespace InterfazEscritorio.Dibujo
	{
	public enum EstiloLinea {
		HorizontalVertical,
		VerticalHorizontal,
		TrazoDirecto,
		}

	public interface ISeleccionable
		{
		bool Seleccionado{ get; set;}

		int Prioridad{ get; set;}

		bool MouseEnAreaActiva(int x_mouse, int y_mouse);
		}
	}
