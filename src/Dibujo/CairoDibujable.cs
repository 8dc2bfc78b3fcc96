/*
 * Base for shapes that are drawn once into an offscreen Cairo image surface and then painted at
 * their X, Y. ActualizarBuffer moves the shape to (1, 1) for a moment, so its Dibujar lands near
 * the buffer's corner. It measures the shape on a 2000x2000 scratch surface through the subclass's
 * CalcularEncuadres and DeterminarTamaño. It then redraws the shape into a surface sized for the
 * current quarter-turn rotation, and puts the saved position back. Rotating only sets a pending
 * flag, and DibujarDesdeBuffer rebuilds the buffer just before painting. RelativoDibujable adds
 * moving by an offset or to a point.
 */
using System;
using Cairo;

namespace InterfazEscritorio.Dibujo
{
	public abstract class CairoDibujable
	{
		protected int _x;
		protected int _y;
		protected int _ancho;
		protected int _alto;		
		/// <summary>
		/// Number of clockwise quarter turns; the rotation methods keep it in 0..3.
		/// </summary>
		protected int _rotacion;		
		/// <summary>
		/// Set by the rotation methods and by subclass setters, and cleared at the end of
		/// ActualizarBuffer.
		/// </summary>
		protected bool _actualizacionPendiente;
		
		protected Surface _buffer;
		// surfaces contendrán el trazo con posición relativa a 0, 0
		
		public abstract void Dibujar( Context contexto );
		public abstract bool PuntoEnArea( Point punto );
		public abstract bool PuntoEnArea( int x, int y );
		protected abstract void CalcularEncuadres( Context contexto );
		protected abstract void DeterminarTamaño( out int ancho, out int alto );
		
		public int Ancho
		{
			get {
				return _ancho; 
			}
		}

		public int Alto
		{
			get {
				return _alto; 
			}
		}

		public int X 
		{ 
			get { return _x; } 
			set { _x = value; } 
		}
		
		public int Y 
		{ 
			get { return _y; } 
			set { _y = value; } 
		}
		
		public int RotacionHoraria
		{
			get { return _rotacion; }
		}

		public void DibujarDesdeBuffer( Context contexto )
		{
			// The buffer is rebuilt only when something changed; otherwise the last rendered
			// surface is reused.
			if( _actualizacionPendiente ) ActualizarBuffer();					
						contexto.Save();

				// The buffer holds the drawing relative to its own origin, so moving the shape
				// needs no rebuild, only a different paint offset.
				contexto.SetSourceSurface( _buffer, X, Y );
				contexto.Paint();

			contexto.Restore();
		}
		
		public void ActualizarBuffer()
		{		
			int x = _x;
			int y = _y;
			
			// Subclasses draw at X, Y, so setting them to 1 places the drawing near the buffer's
			// corner; the saved x, y are restored after Dibujar.
			X = 1;
			Y = 1;

			if( _buffer != null )
				_buffer.Destroy();
				
			// crear buffer con tamaño estimado grande porque cr.TextExtents miente cuando está rotado el texto.
			_buffer = new ImageSurface( Format.ARGB32, 2000, 2000 );
			Context ctx = new Context( _buffer );
			
			CalcularEncuadres( ctx );
			
			int ancho;
			int alto;
			DeterminarTamaño( out ancho, out alto );
			
			int buffer_ancho;
			int buffer_alto;
			
			// Turns 1 and 3 swap width and height: a 30x12 shape at rotation 1 gets a 12x30
			// buffer, plus 10 pixels each way.
			switch( _rotacion )
			{
				case 0:
					buffer_ancho = ancho;
					buffer_alto = alto;					
					break;

				case 1:
					buffer_ancho = alto;
					buffer_alto = ancho;					
					break;
				case 2:
					buffer_ancho = ancho;
					buffer_alto = alto;
					break;
				case 3:
					buffer_ancho = alto;
					buffer_alto = ancho;					
					break;
				default:
					buffer_ancho = ancho;
					buffer_alto = alto;					
					break;
			}

			_buffer.Destroy();
			
			ctx.Dispose();	
		
			// crear nuevo buffer con unos pixeles más, para evitar recortar el objeto.
			_buffer = new ImageSurface( Format.ARGB32, buffer_ancho + 10, buffer_alto + 10 );
			ctx = new Context( _buffer );		
			
			// Each transform keeps the rotated drawing at positive coordinates; for turn 1,
			// rotating maps (x, y) to (-y, x) and translating by alto gives (alto - y, x). Ancho
			// and Alto then report the rotated size.
			switch( _rotacion )
			{
				case 1:
					ctx.Translate( alto, 0 );
					ctx.Rotate( _rotacion*Math.PI/2 );
					
					_ancho = alto;
					_alto = ancho;
					
					break;

				case 2:
					ctx.Translate( ancho + 2, alto );
					ctx.Rotate( _rotacion*Math.PI/2 );

					_ancho = ancho;
					_alto = alto;

					break;

				case 3:
					ctx.Translate( 0, ancho + 2 );
					ctx.Rotate( _rotacion*Math.PI/2 );

					_ancho = alto;
					_alto = ancho;
					
					break;

				default:

					_ancho = ancho;
					_alto = alto;						

					break;
			}
			
			Dibujar( ctx );
			
			ctx.Dispose();
			
			X = x;
			Y = y;
			
			_actualizacionPendiente = false;
		}
		
		public void RotarSentidoHorario()
		{
			_rotacion++;
			// The modulo wraps turn 3 back to 0.
			_rotacion %= 4;
			_actualizacionPendiente = true;
		}
		
		public void RotarSentidoAntiHorario()
		{
			_rotacion--;
			// Wraps below 0 to 3, so the value stays in 0..3 without a negative modulo.
			if( _rotacion == -1 )
				_rotacion = 3;
				
			_actualizacionPendiente = true;
		}
	}

	
	/// <summary>
	/// Moving only changes the fields and sets no pending flag, since DibujarDesdeBuffer reads X, Y
	/// at paint time.
	/// </summary>
	public abstract class RelativoDibujable : CairoDibujable
	{	
		public void Mover( int dx, int dy )
		{
			_x += dx;
			_y += dy;
		}
		
		public void MoverHacia( int x, int y )
		{
			_x = x;
			_y = y;
		}
	}
}
