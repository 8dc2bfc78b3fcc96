/*
 * Represents a dimension construct as a drawing that holds one TablaBD at index 0 of _elementos.
 * Naming, attribute lookup and editing, moving and the reported width and height all forward to
 * that table, so it must stay first in the list.
 */
using System;
using Cairo;

namespace InterfazEscritorio.Dibujo
{
	public class DimensionDibujo : ConstructoDibujo
	{
		public DimensionDibujo() : base ()
		{
			_id = Guid.NewGuid ();
			_tipo = Presentador.ConstructoGrafico.Dimension;
			_elementos = new System.Collections.Generic.List<CairoDibujable> ();
			TablaBD tabla = new TablaBD ();
			_elementos.Add (tabla);
		}

		/// <summary>
		/// Runs the parameterless constructor first so the table exists, then replaces the freshly
		/// generated Guid with the given one.
		/// </summary>
		public DimensionDibujo(Guid identificador) : this ()
		{
			_id = identificador;
		}

		public void SetNombre (string texto)
		{
			// Accedo a la TablaBD y le asigno su nombre
			(_elementos [0] as TablaBD).SetTitulo (texto);
		}

		public void AgregarAtributo (string texto)
		{
			(_elementos [0] as TablaBD).AgregarAtributo (texto);
		}

		public int EncontrarAtributo (string texto)
		{
			return (_elementos [0] as TablaBD).BuscarAtributoPorTexto (texto);

		}

		public bool EditarAtributo (int indice, string texto)
		{
			return (_elementos [0] as TablaBD).EditarAtributoPorId (indice, texto);
		}

		public void LimpiarAtributos ()
		{
			(_elementos [0] as TablaBD).LimpiarAtributos ();
		}

		/// <summary>
		/// Moves only the table. For example, with X 10, Y 20, dx 5 and dy -3 it ends at 15, 17.
		/// </summary>
		public override void DesplazarEnXY (int dx, int dy) 
		{
			int posX = (_elementos [0] as TablaBD).X;
			int posY = (_elementos [0] as TablaBD).Y;

			posX += dx;
			posY += dy;

			(_elementos [0] as TablaBD).X = posX;
			(_elementos [0] as TablaBD).Y = posY;
		}

		public override int Alto 
		{
			get { return (_elementos[0] as TablaBD).Alto; }
		}

		public override int Ancho 
		{
			get { return (_elementos[0] as TablaBD).Ancho; }
		}
	}
}
