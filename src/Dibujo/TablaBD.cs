/*
 * Draws a database table as a box with a bold title band and one row per attribute. All text is
 * rendered as Pango markup. The title and attributes are HTML-encoded when they come in, and every
 * change sets the pending flag. CalcularEncuadres measures each text into _encuadres, and
 * DeterminarTamaño turns those sizes into the table's width and height. Dibujar measures again
 * with its own context and paints the title band, then the body rows, or an empty 10 pixel body.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Cairo;
using Pango;
using Presentador;
using Color = Cairo.Color;
using Context = Cairo.Context;

namespace InterfazEscritorio.Dibujo
{
	public class TablaBD : RelativoDibujable
	{		
		protected String _titulo;
		protected List<string> _atributos;
		/// <summary>
		/// Index 0 holds the title's size and the rest hold attribute sizes in list order. It is
		/// null until CalcularEncuadres runs, which DeterminarTamaño needs.
		/// </summary>
		protected List<Encuadre> _encuadres;

		public TablaBD()
		{			
			_x = 0;
			_y = 0;
			_ancho = 1;
			_alto = 1;
			_rotacion = 0;

			_titulo = "TablaBD";
			_actualizacionPendiente = true;
			_atributos = new List<string>();
		}
		
		public void SetTitulo( String texto )
		{
			// Encoding makes characters such as < and & show literally instead of being read as
			// Pango markup.
			_titulo = HttpUtility.HtmlEncode( texto ); // Los tags lucen feos en un bonito cuadrado
			_actualizacionPendiente = true;		
		}
		
		public void AgregarAtributo( String texto )
		{
			_atributos.Add( HttpUtility.HtmlEncode( texto ) ); // Los tags lucen feos en un bonito cuadrado
			_actualizacionPendiente = true;
		}
		
		/// <summary>
		/// Stored attributes are encoded, so the search compares encoded text; "a&lt;b" matches the
		/// stored "a&amp;lt;b". Returns the first match's index, or -1.
		/// </summary>
		public int BuscarAtributoPorTexto( String texto )
		{
			int indice = -1;
			String textocodificado = HttpUtility.HtmlEncode( texto ); // Los tags lucen feos en un bonito cuadrado
			
			foreach( string atributo in _atributos )
			{
				#region Implementación
					
					indice++;
	
					if( atributo.Equals( textocodificado ) )
						return indice;
	
				#endregion
			}
			
			return -1;
		}
		
		public bool EditarAtributoPorId( int indice, String texto )
		{
			String textocodificado = HttpUtility.HtmlEncode( texto ); // Los tags lucen feos en un bonito cuadrado

			// An index out of range returns false and leaves the list and the flag unchanged.
			if( indice < _atributos.Count && indice >= 0 )
			{
				_atributos[ indice ] = textocodificado;			
				_actualizacionPendiente = true;
				return true;
			}
			else
				return false;
		}
		
		public void LimpiarAtributos()
		{
			_atributos.Clear();
			_actualizacionPendiente = true;
		}
		
		public override void Dibujar( Context contexto )
		{		
			#region Implementación
			
				contexto.Save();
				
				// Measures again on every draw so the sizes match this context's font setup.
				CalcularEncuadres( contexto );
				
				// el ancho se pone en base del mas ancho.
				int ancho;
				int alto;
				DeterminarTamaño( out ancho, out alto );

				double titulo_alto = _encuadres[0].Alto;
	
				contexto.Rectangle( X, Y, ancho, titulo_alto );
				
				contexto.Color = new Color( 1, 1, 1, 1 );
				contexto.FillPreserve();		
				
				contexto.Color = new Color( 0, 0, 0, 1 );
				contexto.Stroke();
				
				// The layout path starts at the current point, putting the title's top left at the
				// box corner.
				contexto.MoveTo( X, Y );
				
				Pango.Layout layout = CairoHelper.CreateLayout( contexto );
				layout.SetMarkup( _titulo );
				layout.FontDescription = FontDescription.FromString( "Monospace Bold 12" );
				CairoHelper.LayoutPath( contexto, layout );
				
				contexto.Color = new Color( 0, 0, 0, 1 );
				contexto.FillPreserve();
				contexto.Color = new Color( 0, 0, 0, 1 );
				contexto.LineWidth = 0.1;
				contexto.Stroke();
				
				double bodyteo_alto = 0.00;
				
				if( _atributos.Count > 0 )
				{					
					// Every row uses the height of the first attribute: 3 attributes at 14 pixels
					// give a 42 pixel body.
					bodyteo_alto = _encuadres[1].Alto * _atributos.Count;
					contexto.Rectangle( X, Y + titulo_alto, ancho, bodyteo_alto );
					contexto.Color = new Color( 1, 1, 1, 1 );
					contexto.FillPreserve();		
					contexto.Color = new Color( 0, 0, 0, 1 );
					contexto.LineWidth = 2;
					contexto.Stroke();
					
					for( int i = 0; i < _atributos.Count; i++ )
					{
						// Row i starts i row heights below the title band.
						contexto.MoveTo( X, Y + titulo_alto + i*_encuadres[1].Alto );
						layout.SetMarkup( _atributos[i] );
						layout.FontDescription = FontDescription.FromString( "Monospace 10" );
						CairoHelper.LayoutPath( contexto, layout );
						
						contexto.Color = new Color( 0, 0, 0, 1 );
						contexto.FillPreserve();
						contexto.Color = new Color( 0, 0, 0, 1 );
						contexto.LineWidth = 0.1;
						contexto.Stroke();
					}
				}
				else
				{
					// A table with no attributes still gets a 10 pixel empty body.
					bodyteo_alto = 10.00;
					contexto.Rectangle( X, Y + titulo_alto, ancho, bodyteo_alto );
					contexto.Color = new Color( 1, 1, 1, 1 );
					contexto.FillPreserve();		
					contexto.Color = new Color( 0, 0, 0, 1 );
					contexto.LineWidth = 2;
					contexto.Stroke();
				}
					
				contexto.Restore();				

			#endregion
		}
		
		public override bool PuntoEnArea( Point punto )
		{
			#region Implementación

				return PuntoEnArea( punto.X, punto.Y );

			#endregion
		}
		
		public override bool PuntoEnArea( int x, int y )
		{
			#region Implementación

				// Ancho and Alto come from ActualizarBuffer, so until the first buffer build the
				// hit area is 1x1.
				if( x >= X && x <= X + Ancho )
					if( y >= Y && y <= Y + Alto )
						return true;
					else
						return false;
				else
					return false;

			#endregion
		}

		protected override void CalcularEncuadres( Context contexto )
		{			
			#region Implementación
						
				_encuadres = new List<Encuadre>();
				Encuadre encuadre = new Encuadre();
				
				// calcular encuadre título.
				int lw, lh;				
				Pango.Layout layout = CairoHelper.CreateLayout( contexto );
				
				// The fonts match the ones Dibujar uses, so the measured sizes fit the painted
				// text.
				layout.FontDescription = FontDescription.FromString( "Monospace Bold 12" );
				layout.SetMarkup( _titulo );				
				layout.GetPixelSize( out lw, out lh );
				
				encuadre.Ancho = lw;
				encuadre.Alto = lh;
				
				_encuadres.Add( encuadre );
				
				layout.FontDescription = FontDescription.FromString( "Monospace 10" );

				foreach( string atributo in _atributos )
				{
					encuadre = new Encuadre();
					
					layout.SetMarkup( atributo );
					layout.GetPixelSize( out lw, out lh );

					encuadre.Ancho = lw;
					encuadre.Alto = lh;
					
					_encuadres.Add( encuadre );
				}				

			#endregion
		}
		protected override void DeterminarTamaño( out int ancho, out int alto )
		{
			#region Implementación

				// Width is the widest text, and height is the title plus the row height times the
				// row count (or 10), plus 2 pixels. A title 80x18 with attributes 60 and 100 wide
				// at 15 high gives 102x50.
				ancho = 0;
				alto = 0;
				
				// el ancho se pone en base del mas ancho.
				double maxWidth = 0.00;

				foreach( Encuadre rect in _encuadres )
				{
					if( rect.Ancho > maxWidth )
						maxWidth = rect.Ancho;
				}
				
				ancho = (int)maxWidth;
				
				// Index 0 is there after any CalcularEncuadres call, since the title is always
				// measured.
				double titulo_alto = _encuadres[0].Alto;				
				double bodyteo_alto = 0.00;
				
				if( _atributos.Count > 0 )					
				{					
					bodyteo_alto = _encuadres[1].Alto * _atributos.Count;
				}
				else
				{
					bodyteo_alto = 10.00;
				}
				
				alto = (int)(titulo_alto + bodyteo_alto);
			
				alto += 2;
				ancho += 2;

			#endregion
		}
	}
}
