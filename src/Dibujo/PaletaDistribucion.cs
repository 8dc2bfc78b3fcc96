/*
 * Draws a small fixed-size symbol: a short horizontal line leading into a circle of radius 10 that
 * holds a bar and two small squares. The bar's direction depends on the parity of RotacionHoraria,
 * and hit-testing uses the rectangle that starts at X, Y.
 */
using System;

namespace InterfazEscritorio.Dibujo
	{
	public class PaletaDistribucion : RelativoDibujable
		{
		public PaletaDistribucion()
			{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;
			}

		public override void Dibujar(Cairo.Context contexto)
			{
			contexto.Save();

			contexto.MoveTo(X, Y + 10);
			contexto.LineTo(X + 20, Y + 10);

			// FillPreserve keeps the path so the same shape is filled white and then stroked
			// black.
			contexto.Color = new Cairo.Color(1, 1, 1, 1);
			contexto.FillPreserve();
			contexto.Color = new Cairo.Color(0, 0, 0, 1);
			contexto.Stroke();

			// La eliptica
			contexto.Arc(X + 30, Y + 10, 10, 0, 2.0 * Math.PI);

			// Cuatro posiciones: arriba, derecha, abajo , izquierda
			switch(RotacionHoraria)
				{
				default:
				case 0:
					// abajo
				case 2:
					contexto.MoveTo(X + 25, Y + 10);
					contexto.LineTo(X + 35, Y + 10);
					contexto.Rectangle(X + 29, Y + 14 - 10, 2, 2);
					contexto.Rectangle(X + 29, Y + 14, 2, 2);
					break;
				case 1:
					// derecha
				case 3:
					contexto.MoveTo(X + 30, Y + 5);
					contexto.LineTo(X + 30, Y + 15);
					contexto.Rectangle(X + 34 - 10, Y + 9, 2, 2);
					contexto.Rectangle(X + 34, Y + 9, 2, 2);

					break;
				}

			contexto.Color = new Cairo.Color(1, 1, 1, 1);
			contexto.FillPreserve();
			contexto.Color = new Cairo.Color(0, 0, 0, 1);
			contexto.Stroke();

			contexto.Restore();
			}

		public override bool PuntoEnArea(Cairo.Point punto)
			{

			return PuntoEnArea (punto.X, punto.Y);
			}

		/// <summary>
		/// Both edges are inclusive, so a point exactly on the right or bottom border still counts
		/// as inside.
		/// </summary>
		public override bool PuntoEnArea(int x, int y)
			{

			if (x >= this.X && x <= this.X + Ancho)
				{
				if (y >= this.Y && y <= this.Y + Alto)
					return true;
				else
					return false;
				}
			else
				return false;
			}

		protected override void CalcularEncuadres(Cairo.Context contexto)
			{
			}
		/// <summary>
		/// The circle spans X+20 to X+40, which gives the stored width of 40. The caller receives
		/// 42 by 22 because of the padding below.
		/// </summary>
		protected override void DeterminarTamaño(out int ancho, out int alto)
			{
			_ancho = 40;
			_alto = 20;

			ancho = _ancho;
			alto = _alto;

			//Se agregan 2 para tener en cuenta la escala
			alto += 2;
			ancho += 2;
			}
		}
	}
