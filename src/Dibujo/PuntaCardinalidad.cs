/*
 * Draws the multiplicity mark for the ValorMultiplicidad held in _multiplicidad at one end of a
 * relation, and reports the box that mark occupies. Dibujar and DeterminarTamaño switch over the
 * same values with matching geometry: the fork reaches X+20, its extra circle reaches X+30, and
 * the lone circle fits 10 by 10. Hit testing compares a point against X, Y, Ancho and Alto.
 */
using System;
using Cairo;

using Presentador;

namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Clase que se ocupara de la multiplicidad.
	/// </summary>
	public class PuntaCardinalidad : RelativoDibujable
	{
		private ValorMultiplicidad _multiplicidad;

		public PuntaCardinalidad() : base()
		{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;
		}

		//Establece o obtiene la multiplicidad
		public ValorMultiplicidad Multiplicidad
		{
			get
			{
				return _multiplicidad;
			}
			set
			{
				_multiplicidad = value;
			}
		}

		/// <summary>
		/// Dibujar al componente
		/// </summary>
		public override void Dibujar(Context contexto)
		{
			contexto.Save();

			// Each case draws from the top-left corner X, Y and measures nothing, so drawing does
			// not depend on DeterminarTamaño having run first.
			switch (_multiplicidad)
			{
				case ValorMultiplicidad.MuchosMinimoUno:
					// Three strokes start at (X, Y), (X, Y+10) and (X, Y+20) and meet at (X+20,
					// Y+10), making a fork 20 wide and 20 tall.
					contexto.MoveTo(X, Y);
					contexto.LineTo(X + 20, Y + 10);

					contexto.MoveTo(X, Y + 10);
					contexto.LineTo(X + 20, Y + 10);

					contexto.MoveTo(X, Y + 20);
					contexto.LineTo(X + 20, Y + 10);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();

					// The circle is centred at X+25 with radius 5, so it spans X+20 to X+30 and
					// touches the fork's tip, which is why this case is 30 wide.
					contexto.Arc(X + 25, Y + 10, 5, 0, 2.0 * Math.PI);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();
					break;
				case ValorMultiplicidad.MuchosCero:					
					contexto.MoveTo(X, Y);
					contexto.LineTo(X + 20, Y + 10);

					contexto.MoveTo(X, Y + 10);
					contexto.LineTo(X + 20, Y + 10);

					contexto.MoveTo(X, Y + 20);
					contexto.LineTo(X + 20, Y + 10);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();
					break;
				// Uno draws no mark.
				case ValorMultiplicidad.Uno:
					break;
				case ValorMultiplicidad.MinimoUno:
					// A circle of radius 5 centred at (X+5, Y+5) fills exactly the 10 by 10 box.
					contexto.Arc(X + 5, Y + 5, 5, 0, 2.0 * Math.PI);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();
					break;
				default:
					break;
			}
			contexto.Restore();
		}

		//Determines whether or not there is an intersection in the element
		public override bool PuntoEnArea(Cairo.Point punto)
		{
			return PuntoEnArea(punto.X, punto.Y);
		}

		public override bool PuntoEnArea(int x, int y)
		{
			// Both edges are inclusive, so a point on the border counts as inside.
			if ((x >= X) && (x <= X + Ancho))
			{
				if ((y >= Y) && (y <= Y + Alto))
					return true;
				else
					return false;
			}
			else
				return false;
		}

		protected override void CalcularEncuadres(Context contexto)
		{

		}

		/// <summary>
		/// Maneja la multiplicidad, esta clase se ocupa de todas las medidas que no puede manejar en solo dibujar
		/// </summary>
		protected override void DeterminarTamaño(out int ancho, out int alto)
		{
			// Writes the size into _ancho and _alto, then returns it with 2 added to each. For
			// example, MinimoUno returns 12 by 12 while the fields hold 10 by 10.
			switch (_multiplicidad)
			{
				case ValorMultiplicidad.MuchosMinimoUno:
					_ancho = 30;
					_alto = 20;
					break;
				case ValorMultiplicidad.MuchosCero:
					_ancho = 20;
					_alto = 20;
					break;
				case ValorMultiplicidad.Uno:
					_ancho = 0;
					_alto = 0;
					break;
				case ValorMultiplicidad.MinimoUno:
					_alto = 10;
					_ancho = 10;
					break;
				// Unmatched values get the same zero size as Uno.
				default:
					_ancho = 0;
					_alto = 0;
					break;
			}
			ancho = _ancho;
			alto = _alto;
			alto = alto + 2;
			ancho = ancho + 2;
		}
	}
}
