/*
 * A 20-pixel circle with a cross inside, filled white and outlined in black, and hit-tested
 * against its bounding box.
 */
using System;
using Cairo;

namespace InterfazEscritorio.Dibujo
{
	public class CirculoExclusividad : RelativoDibujable
	{
		/// <summary>
		/// Ancho and Alto stay 1 until ActualizarBuffer calls DeterminarTamaño.
		/// </summary>
		public CirculoExclusividad()
		{
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;
		}
		
		public override void Dibujar( Context contexto )
		{			
			contexto.Save();
		
			// Inside ActualizarBuffer X and Y are 1, so the arc's centre (11, 11) matches the
			// centre of the fixed 6..16 cross.
			contexto.Arc( X + 10, Y + 10, 10.00, 0, 2.00 * Math.PI );
			
			contexto.MoveTo( 6, 6 );
			contexto.LineTo( 16, 16 );
			
			contexto.MoveTo( 16, 6 );
			contexto.LineTo( 6, 16 );

			
			contexto.Color = new Color( 1, 1, 1, 1 );

			// FillPreserve fills the circle white and keeps the path, so the Stroke after it
			// outlines the circle and cross in black.
			contexto.FillPreserve();		

			contexto.Color = new Color( 0, 0, 0, 1 );

			contexto.Stroke();			
			
			contexto.Restore();		
		}
		
		public override bool PuntoEnArea( Point punto )
		{
			return PuntoEnArea( punto.X, punto.Y );
		}
		
		public override bool PuntoEnArea( int x, int y )
		{
			// Inclusive bounding-box test on the reported size, not on the circle itself.
			if( x >= X && x <= X + Ancho )
				if( y >= Y && y <= Y + Alto )
					return true;
				else
					return false;
			else
				return false;
		}
		
		protected override void CalcularEncuadres( Context contexto )
		{
		}
		
		protected override void DeterminarTamaño( out int ancho, out int alto )
		{
			_ancho = 20;
			_alto = 20;
			ancho = _ancho;
			alto = _alto;
			
			// The 2 pixel margin reaches Ancho and Alto as well, because ActualizarBuffer copies
			// this size back; the final size is 22x22.
			alto += 2;
			ancho += 2;
		}
	}

}
