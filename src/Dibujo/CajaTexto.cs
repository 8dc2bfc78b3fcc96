using System;

using System.Web;

using Cairo;

namespace InterfazEscritorio.Dibujo
{
	/// <summary>
	/// Clase que implementa the bloque cuadrado con Texto dentro
	/// </summary>
	public class CajaTexto : RelativoDibujable
	{
		protected string _texto;
		protected CajaTextoBordeOpciones _borde;

		protected Encuadre _encuadretexto;

		public CajaTexto() : base()
		{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;
			_texto = "Texto";
			_actualizacionPendiente = true;
			_borde = CajaTextoBordeOpciones.Cuadrado;
		}

		//Sets the text
		public void SetTexto(string texto)
		{
			// Text is stored HTML-encoded because it is later passed to Pango's SetMarkup; raw "<"
			// or "&" would otherwise be parsed as markup or rejected.
			_texto = HttpUtility.HtmlEncode(texto);
			_actualizacionPendiente = true;
		}

		//Returns the text
		public string GetTexto()
		{
			// Decoding reverses the encoding done in SetTexto, so callers always get back the
			// plain text they set.
			return HttpUtility.HtmlDecode(_texto);
		}

		//Sets or gets the frame style
		public CajaTextoBordeOpciones Borde
		{
			get
			{
				return _borde;
			}
			set
			{
				// Changing the border changes the measured size, so a recalculation is flagged.
				_borde = value;
				_actualizacionPendiente = true;
			}
		}

		/// <summary>
		/// Método que se encarga de dibujar el componente
		/// </summary>
		public override void Dibujar(Cairo.Context contexto)
		{
			contexto.Save();
			// Measurement must run before DeterminarTamaño, which reads _encuadretexto; it is
			// redone on every draw with the current context's font setup.
			CalcularEncuadres(contexto);
			int ancho, alto;
			DeterminarTamaño(out ancho, out alto);

			//Caltularemos la altura del texto
			double altura_texto = _encuadretexto.Alto;

			double this_x_shift = 0;
			double this_y_shift = 0;

			//check the border type
			switch (_borde)
			{
				case CajaTextoBordeOpciones.Cuadrado:
					// Only the width includes the 2-pixel margin; the height is the bare text
					// height.
					contexto.Rectangle(X, Y, ancho, altura_texto);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();
					break;
				case CajaTextoBordeOpciones.CostadosRedondeados:
					//Dibujar una forma oval
					//Esto es un poco mas complejo
					double radius = altura_texto * 0.5;
					//Comenzaremos a dibujar
					contexto.MoveTo(X + (radius) + _encuadretexto.Ancho, (Y + altura_texto));
					contexto.RelLineTo(-_encuadretexto.Ancho, 0);
					// The left half-circle runs from the bottom (pi/2) to the top (3pi/2),
					// centered half a text height in from X.
					contexto.Arc(X + (altura_texto * 0.5), Y + (altura_texto * 0.5), (altura_texto * 0.5), Math.PI / 2.0, 3.0 / 2.0 * Math.PI);
					contexto.RelLineTo((_encuadretexto.Ancho), 0);
					// The right half-circle goes from the top back round to the bottom, closing
					// the oval with the bottom edge drawn first.
					contexto.Arc(X - 2 + (radius) + _encuadretexto.Ancho, (Y + altura_texto * 0.5), (altura_texto * 0.5), 3.0 / 2.0 * Math.PI, 1.0 / 2.0 * Math.PI);
					contexto.ClosePath();

					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();

					//We update the helper variables
					this_x_shift = radius;
					break;
				case CajaTextoBordeOpciones.ComentarioUML:
					contexto.MoveTo(X, Y);
					contexto.LineTo(X + (_encuadretexto.Ancho), Y);
					// The top-right corner is cut diagonally by _doblez pixels to form the folded
					// note corner.
					contexto.LineTo(X + (_encuadretexto.Ancho) + _doblez, Y + _doblez);
					contexto.LineTo(X + (_encuadretexto.Ancho) + _doblez, Y + _doblez + altura_texto);
					contexto.LineTo(X, Y + _doblez + altura_texto);
					contexto.LineTo(X, Y - 1);
					contexto.ClosePath();

					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();

					// This second path draws the fold itself, as an L from the cut corner, after
					// the body has been filled.
					contexto.MoveTo(X + (_encuadretexto.Ancho), Y);
					contexto.LineTo(X + (_encuadretexto.Ancho), Y + _doblez);
					contexto.LineTo(X + (_encuadretexto.Ancho) + _doblez, Y + _doblez);

					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();

					//We update the helper variables
					this_y_shift = _doblez;
					// The text is moved down by the full fold and right by half of it, so it sits
					// below the folded corner.
					this_x_shift = _doblez / 2;
					break;
				default://Nos ocuparemos del cuadro común y corriente como default

					contexto.Rectangle(X, Y, ancho, altura_texto);
					contexto.Color = new Color(1, 1, 1, 1);
					contexto.FillPreserve();
					contexto.Color = new Color(0, 0, 0, 1);
					contexto.Stroke();
					break;
			}
			//We draw the text based off the helper variables
			contexto.MoveTo(X + this_x_shift, Y + this_y_shift);
			Pango.Layout playout = Pango.CairoHelper.CreateLayout(contexto);
			// SetMarkup relies on _texto already being HTML-encoded.
			playout.SetMarkup(_texto);
			//Change the font
			playout.FontDescription = Pango.FontDescription.FromString("Monospace 10");
			// The text is turned into a path and filled, then stroked with a thin 0.1 line.
			Pango.CairoHelper.LayoutPath(contexto, playout);

			contexto.Color = new Color(0, 0, 0, 1);
			contexto.FillPreserve();
			contexto.Color = new Color(0, 0, 0, 1);
			contexto.LineWidth = 0.1;
			contexto.Stroke();
			contexto.Restore();
		}

		//Determines whether or not there is an intersection in the element
		public override bool PuntoEnArea(Cairo.Point punto)
		{
			return PuntoEnArea(punto.X, punto.Y);
		}

		public override bool PuntoEnArea(int x, int y)
		{
			// The hit test uses the Ancho and Alto properties, not the size computed during
			// drawing, so it matches only after those are updated; the edges count as inside.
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

		/// <summary>
		/// Implements the measurements of text frame
		/// </summary>
		protected override void CalcularEncuadres(Context contexto)
		{
			_encuadretexto = new Encuadre();
			int width_texto;
			int height_texto;

			Pango.Layout playout = Pango.CairoHelper.CreateLayout(contexto);
			playout.FontDescription = Pango.FontDescription.FromString("Monospace 10");
			playout.SetMarkup(_texto);
			// The size is in pixels for the "Monospace 10" font that Dibujar also uses; the two
			// must stay the same or the border will not fit the text.
			playout.GetPixelSize(out width_texto, out height_texto);
			_encuadretexto.Ancho = width_texto;
			_encuadretexto.Alto = height_texto;
		}

		/// <summary>
		/// Maneja las medidas del cuadro basado en el texto y el borde
		/// </summary>
		protected override void DeterminarTamaño(out int ancho, out int alto)
		{
			ancho = 0;
			alto = 0;
			double temporagnitud_x;//Temporary x span
			double temporagnitud_y;//Temporary y span

			switch (_borde)
			{
				case CajaTextoBordeOpciones.Cuadrado:
					temporagnitud_x = _encuadretexto.Ancho;
					temporagnitud_y = _encuadretexto.Alto;
					break;
				case CajaTextoBordeOpciones.CostadosRedondeados:
					double radius = _encuadretexto.Alto * 0.5;
					// Two truncated radii are added for the rounded ends; for example a 40 x 17
					// text gives 40 + 16 = 56 before the margin.
					temporagnitud_x = (_encuadretexto.Ancho) + ((int)radius * 2);
					temporagnitud_y = _encuadretexto.Alto;
					break;
				case CajaTextoBordeOpciones.ComentarioUML:
					// The note grows by _doblez on both axes to make room for the folded corner.
					temporagnitud_x = (_encuadretexto.Ancho) + CajaTexto._doblez;
					temporagnitud_y = _encuadretexto.Alto + CajaTexto._doblez;
					break;
				default:
					temporagnitud_x = _encuadretexto.Ancho;
					temporagnitud_y = _encuadretexto.Alto;
					break;
			}

			ancho = (int)temporagnitud_x;
			alto = (int)temporagnitud_y;
			// A 2-pixel margin is added on each axis for every border style.
			alto = alto + 2;
			ancho = ancho + 2;
		}

		//Padding the corner of the UML comment
		protected static int _doblez = 18;
	}
}
