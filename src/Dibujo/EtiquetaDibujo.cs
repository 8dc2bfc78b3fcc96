/*
 * Draws an annotation as one text box with a UML-comment border, kept at index 0 of the element
 * list. Every member reads or changes that single box: its text, its position and its size.
 */
using System;
using Gdk;
using System.Collections.Generic;
using Cairo;
using Presentador;

namespace InterfazEscritorio.Dibujo
	{
	public class EtiquetaDibujo : ConstructoDibujo
		{
		public EtiquetaDibujo() {
			_id = Guid.NewGuid ();
			_tipo = ConstructoGrafico.Anotacion;

			_elementos = new List<CairoDibujable> ();
			CajaTexto caja_texto = new CajaTexto ();
			caja_texto.Borde = CajaTextoBordeOpciones.ComentarioUML;
			_elementos.Add (caja_texto);
			}

		/// <summary>
		/// Chains to the default constructor first so the text box exists, then replaces the
		/// freshly generated Guid with the given identifier.
		/// </summary>
		public EtiquetaDibujo(Guid identificador)
			: this() {
			_id = identificador;
			}

		public void SetAnotacion(string texto) {
			(_elementos [0] as CajaTexto).SetTexto (texto);
			}

		public string GetAnotacion() {
			return (_elementos [0] as CajaTexto).GetTexto ();
			}

		/// <summary>
		/// Moves only the text box by adding the offsets to its corner; for example, a box at (10,
		/// 20) moved by dx 5, dy -3 ends at (15, 17).
		/// </summary>
		public override void DesplazarEnXY (int dx, int dy)
			{
			int posicion_x = (_elementos [0] as CajaTexto).X;
			int posicion_y = (_elementos [0] as CajaTexto).Y;

			posicion_x = posicion_x + dx;
			posicion_y = posicion_y + dy;

			(_elementos [0] as CajaTexto).X = posicion_x;
			(_elementos [0] as CajaTexto).Y = posicion_y;
			}

		/// <summary>
		/// Size comes straight from the text box, so it follows whatever text it holds.
		/// </summary>
		public override int Alto {
			get {
				return (_elementos [0] as CajaTexto).Alto;
				}
			}

		public override int Ancho {
			get {
				return (_elementos [0] as CajaTexto).Ancho;
				}
			}
		}
	}
