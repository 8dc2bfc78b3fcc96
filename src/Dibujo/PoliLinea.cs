/*
 * Draws a line from an origin through the integer average of all its points (the centre) to each
 * destination. The first segment follows the chosen style and the rest are straight. The same
 * origin and destinations drive hit testing, the bounding box and moving. SetOrigen must be called
 * before drawing; the origin otherwise stays at its default value.
 */
using System;
using System.Collections.Generic;
using Cairo;

namespace InterfazEscritorio.Dibujo
{
	public class PoliLinea : AbsolutoDibujable
	{
		/// <summary>
		/// Side of the square hit box, in pixels, around the origin, each destination and the
		/// centre; its half, 10, is the tolerance.
		/// </summary>
		protected static int _area = 20;
		protected List<Point> _destinos;
		protected Point _origen;
		protected EstiloLinea _estilo;

		public PoliLinea() 
		{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_destinos = new List<Point> ();
			_rotacion = 0;
			_actualizacionPendiente = true;
			_estilo = EstiloLinea.TrazoDirecto;
		}

		public EstiloLinea TrazoEstilo
		{
			get { return _estilo; }
			set { _estilo = value; }
		}

		public void SetOrigen (int px, int py) 
		{
			_origen = new Point(px, py);
			_actualizacionPendiente = true;
		}

		public int GetOrigenX() { return _origen.X; }
		public int GetOrigenY() { return _origen.Y; }

		public void AgregarDestino (int px, int py)
		{
			_destinos.Add (new Point(px, py));
			_actualizacionPendiente = true;
		}

		public void BorrarDestinos ()
		{
			_destinos.Clear ();
		}

		/// <summary>
		/// Indexes at or beyond Count are ignored. A valid index is replaced in place, so the order
		/// of the other destinations is kept.
		/// </summary>
		public void CambiarDestino (int indice, int px, int py)
		{
			if (indice < _destinos.Count)
			{
				_destinos.RemoveAt (indice);
				_destinos.Insert (indice, new Point (px, py));
			}
		}

		public int GetDestinoX(int indice) { return _destinos[indice].X; }
		public int GetDestinoY(int indice) { return _destinos[indice].Y; }

		/// <summary>
		/// Only adds segments to the current path; the caller strokes. HorizontalVertical moves
		/// along x at the origin's height first, and VerticalHorizontal moves along y first.
		/// </summary>
		protected void TrazarLinea( Cairo.Context c, PointD origen, PointD destino, EstiloLinea estilo )
		{
			double origen_x, origen_y;
			double destino_x, destino_y;

			origen_x = origen.X;
			origen_y = origen.Y;
			destino_x = destino.X;
			destino_y = destino.Y;

			c.MoveTo (origen);

			switch (estilo) 
			{
			case EstiloLinea.TrazoDirecto:
				c.LineTo (destino_x, destino_y);
				break;
			case EstiloLinea.HorizontalVertical:
				c.LineTo (destino_x, origen_y);
				c.LineTo (destino_x, destino_y);
				break;
			case EstiloLinea.VerticalHorizontal:
				c.LineTo (origen_x, destino_y);
				c.LineTo (destino_x, destino_y);
				break;
			default:
				c.LineTo (destino_x, destino_y);
				break;
			}
		}

		public PointD PuntoCentro
		{
			get 
			{
				// With no destinations this returns (0, 0). For example, origin (0, 0) and one
				// destination (10, 5) give (5, 2), because both sums are integer-divided by 2.
				PointD centro = new PointD(0, 0);
				if (_destinos.Count == 0)
				return centro;
				else
				{
					int xsum = 0, ysum = 0;
					xsum += _origen.X;
					ysum += _origen.Y;
					foreach (Point punto in _destinos)
					{
						xsum += punto.X;
						ysum += punto.Y;
					}

					centro.X = xsum / (_destinos.Count + 1);
					centro.Y = ysum/ (_destinos.Count + 1);
					return centro;
				}
			}
		}

		public override void Dibujar (Cairo.Context contexto)
		{
			contexto.Save ();
			// DeterminarTamaño runs before the translation because it resets _x and _y to the
			// smallest corner of all points.
			CalcularEncuadres (contexto);
			int ancho, alto;
			DeterminarTamaño (out ancho, out alto);

			contexto.Translate (-X, -Y);

			PointD origen = new PointD(_origen.X, _origen.Y);
			TrazarLinea (contexto, origen, PuntoCentro, _estilo);

			foreach (Point destino in _destinos) 
			{
				PointD tdestino = new PointD (destino.X, destino.Y);
				TrazarLinea (contexto, PuntoCentro, tdestino, EstiloLinea.TrazoDirecto);
			}

			contexto.Color = new Color( 0,0,0,1 );
			contexto.LineWidth = 1.5;
			// A single stroke draws every segment added above, in black at width 1.5.
			contexto.Stroke ();

			contexto.Restore ();
		}

		public override bool PuntoEnArea (Cairo.Point punto)
		{
			return PuntoEnArea (punto.X, punto.Y);
		}

		public override bool PuntoEnArea (int x, int y)
		{
			int mitad = _area / 2;

			if (x >= _origen.X - mitad && x <= _origen.X + mitad && y >= _origen.Y - mitad && y <= _origen.Y + mitad)
				return true;
			else
			{
				foreach (Point p in _destinos)
				{
					if (x >= p.X - mitad && x <= p.X + mitad && y >= p.Y - mitad && y <= p.Y + mitad)
						return true;
				}

				// With no destinations the centre is (0, 0), so clicks within 10 px of the canvas
				// origin also count as a hit.
				int cx = (int)PuntoCentro.X;
				int cy = (int)PuntoCentro.Y;
				if (x >= cx - mitad && x <= cx + mitad && y >= cy - mitad && y <= cy + mitad)
					return true;
				else
					return false;
			}
		}

		protected override void CalcularEncuadres (Context contexto)
		{
			//  Actualmente no se utilizan los encuadres en las lineas.
		}

		protected override void DeterminarTamaño (out int ancho, out int alto)
		{
			ancho = 0;
			alto = 0;
			int min_x, min_y, max_x, max_y;
			EncontrarExtremos (out min_x, out min_y, out max_x, out max_y);

			// For example, origin (10, 20) and destination (40, 25) set the corner to (10, 20)
			// with ancho 32 and alto 7, because 2 is added to each extent.
			_x = min_x;
			_y = min_y;
			ancho = max_x - min_x;
			alto = max_y - min_y;

			alto = alto + 2;
			ancho = ancho + 2;
		}

		protected override void EncontrarExtremos (out int menor_x, out int menor_y, out int mayor_x, out int mayor_y)
		{
			// Starting from the origin means a line with no destinations yields just the origin as
			// both extremes.
			menor_x = _origen.X;
			menor_y = _origen.Y;
			mayor_x = _origen.X;
			mayor_y = _origen.Y;

			foreach (Point p in _destinos) 
			{
				if (p.X < menor_x)
					menor_x = p.X;
				if (p.Y < menor_y)
					menor_y = p.Y;
				if (p.X > mayor_x)
					mayor_x = p.X;
				if (p.Y > mayor_y)
					mayor_y = p.Y;
			}
		}

		public override void DesplazarPuntos (int x, int y)
		{
			_origen.X += x;
			_origen.Y += y;
			// The list is rebuilt because List<T> indexing returns a copy of the Point struct, so
			// its fields cannot be changed in place.
			List<Point> Destinos = new List<Point> ();
			for (int i = 0; i < _destinos.Count; i++) 
			{
				Destinos.Add (new Point (_destinos[i].X + x, _destinos[i].Y + y));
			}
			_destinos = Destinos;
		}

	}
}
