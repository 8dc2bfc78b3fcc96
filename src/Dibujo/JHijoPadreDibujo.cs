/*
 * A connector from an origin construct to a destination construct, made of a label box, a
 * cardinality tip and a polyline held in _elementos at indexes 0, 1 and 2. Each
 * ConfigurarDibujoHacia method places the label against one side of the origin and the tip just
 * beyond the label. It then starts the line at the tip's outer edge and aims it at the middle of
 * the destination's facing side. While _configurado is false, the label and tip are rotated and
 * the destination point is added; otherwise the existing point 0 is replaced. Dibujar paints the
 * three buffers, plus green handles when the connector is selected.
 */
using System;
using Cairo;
using Presentador;

namespace InterfazEscritorio.Dibujo
{
	public class JHijoPadreDibujo : JerarquiaDibujo
	{
		ConstructoDibujo _origenDibujo;
		ConstructoDibujo _destinoDibujo;
		int _destinoX;
		int _destinoY;
		
		public JHijoPadreDibujo()
		{			
			CajaTexto hint = new CajaTexto();
			hint.Borde = CajaTextoBordeOpciones.CostadosRedondeados;			
			PuntaCardinalidad cardinalidad = new PuntaCardinalidad();
			PoliLinea linea = new PoliLinea();
			
			// The order of these adds must match the fixed indexes used by TextoCriterio,
			// Cardinalidad and Linea.
			_elementos.Add( hint );
			_elementos.Add( cardinalidad );
			_elementos.Add( linea );

			// This goes through TextoCriterio, so it only works after the label has been added
			// above.
			Criterio = "Criterio";
			CardinalidadOrigen = ValorMultiplicidad.Unit;
		}
		
		protected CajaTexto TextoCriterio
		{
			get { return _elementos[0] as CajaTexto; }
		}

		protected PuntaCardinalidad Cardinalidad
		{
			get { return _elementos[1] as PuntaCardinalidad; }
		}

		protected PoliLinea Linea
		{
			get { return _elementos[2] as PoliLinea; }
		}

		public ConstructoDibujo OrigenDibujo
		{
			get { return _origenDibujo; }
			set { _origenDibujo = value; }
		}
		
		public ConstructoDibujo DestinoDibujo
		{
			get { return _destinoDibujo; }
			set { _destinoDibujo = value; }
		}
		
		public String Criterio
		{
			get { return TextoCriterio.GetTexto(); }
			set { TextoCriterio.SetTexto( value ); }
		}
		
		public ValorMultiplicidad CardinalidadOrigen
		{
			get { return Cardinalidad.Multiplicidad; }
			set { Cardinalidad.Multiplicidad = value; }
		}
		
		protected override void ConfigurarDibujoHaciaAbajo()
		{
			// offst collects the space the label takes, so the tip is placed past it.
			int offst = 0;
			
			if( !TextoCriterio.GetTexto().Equals("") )
			{
				TextoCriterio.ActualizarBuffer();

				int hw = TextoCriterio.Ancho;
				// Centres the label under the origin: with origin X 100, width 80 and a label 40
				// wide, the label starts at x 120.
				TextoCriterio.MoverHacia( _origenDibujo.X + (_origenDibujo.Ancho-hw)/2, _origenDibujo.Y + _origenDibujo.Alto );

				offst += TextoCriterio.Alto;
			}
			
			// Rotations add up, so they are applied only while _configurado is false; repeating
			// them on each layout would keep turning the tip.
			if( !_configurado )				
				Cardinalidad.RotarSentidoHorario();
			
			// The buffer is rebuilt first because Ancho and Alto are only updated there for the
			// current rotation.
			Cardinalidad.ActualizarBuffer();
			Cardinalidad.MoverHacia( _origenDibujo.X + (_origenDibujo.Ancho-Cardinalidad.Ancho)/2, _origenDibujo.Y + _origenDibujo.Alto + offst );
			// Shapes draw one pixel in from their buffer corner, so this shift lines the visible
			// tip up with the computed spot.
			Cardinalidad.Mover( -1, -1 );
						
			// The line starts at the middle of the tip's bottom edge and ends at the middle of the
			// destination's top edge.
			Linea.SetOrigen( Cardinalidad.X + Cardinalidad.Ancho/2, Cardinalidad.Y + Cardinalidad.Alto );
			_destinoX = _destinoDibujo.X + _destinoDibujo.Ancho/2;
			_destinoY = _destinoDibujo.Y;
			
			// The first layout adds destination point 0; later layouts move that same point, so
			// the line keeps a single destination.
			if( !_configurado )
				Linea.AgregarDestino( _destinoX, _destinoY );
			else
				Linea.CambiarDestino( 0, _destinoX, _destinoY );
			Linea.ActualizarPosicion();
		}

		protected override void ConfigurarDibujoHaciaDerecha()
		{
			int offst = 0;
			
			if( !TextoCriterio.GetTexto().Equals("") )
			{
				// One counterclockwise turn sets the label upright along the origin's right side.
				if( !_configurado )				
					TextoCriterio.RotarSentidoAntiHorario();
				TextoCriterio.ActualizarBuffer();
				
				int hh = TextoCriterio.Alto;
				TextoCriterio.MoverHacia( _origenDibujo.X + _origenDibujo.Ancho, _origenDibujo.Y + (_origenDibujo.Alto-hh)/2 );

				// A 2 pixel gap from the origin, also counted in offst so the tip keeps clear of
				// the label.
				TextoCriterio.Mover( 2, 0 );
				offst += TextoCriterio.Ancho + 2;
			}
			
			Cardinalidad.ActualizarBuffer();
			Cardinalidad.MoverHacia( _origenDibujo.X + _origenDibujo.Ancho + offst, _origenDibujo.Y + (_origenDibujo.Alto-Cardinalidad.Alto)/2 );
			Cardinalidad.Mover( -1, -1 );
						
			Linea.SetOrigen( Cardinalidad.X + Cardinalidad.Ancho, Cardinalidad.Y + Cardinalidad.Alto/2 );
			_destinoX = _destinoDibujo.X;
			_destinoY = _destinoDibujo.Y + _destinoDibujo.Alto/2;
			
			if( !_configurado )
				Linea.AgregarDestino( _destinoX, _destinoY );
			else
				Linea.CambiarDestino( 0, _destinoX, _destinoY );
			Linea.ActualizarPosicion();
		}

		protected override void ConfigurarDibujoHaciaIzquierda()
		{
			int offst = 0;
			
			if( !TextoCriterio.GetTexto().Equals("") )
			{
				// On the left side the label gets one clockwise turn.
				if( !_configurado )
					TextoCriterio.RotarSentidoHorario();				
				
				TextoCriterio.ActualizarBuffer();
				
				int hw = TextoCriterio.Ancho;
				int hh = TextoCriterio.Alto;
				TextoCriterio.MoverHacia( _origenDibujo.X - hw, _origenDibujo.Y + (_origenDibujo.Alto-hh)/2 );
				offst += hw;
			}
			
			if( !_configurado )
			{
				// Two clockwise turns make a half turn, so the tip faces away from the origin's
				// left side.
				Cardinalidad.RotarSentidoHorario();				
				Cardinalidad.RotarSentidoHorario();				
			}			
			
			Cardinalidad.ActualizarBuffer();
			// Tip x equals origin X minus the tip width minus the label width, so the tip sits
			// left of the label.
			Cardinalidad.MoverHacia( _origenDibujo.X - Cardinalidad.Ancho - offst, _origenDibujo.Y + (_origenDibujo.Alto-Cardinalidad.Alto)/2 );
						
			// The line starts 2 pixels inside the tip's left edge, at its vertical middle.
			Linea.SetOrigen( Cardinalidad.X + 2, Cardinalidad.Y + Cardinalidad.Alto/2 );
			_destinoX = _destinoDibujo.X + _destinoDibujo.Ancho;
			_destinoY = _destinoDibujo.Y + _destinoDibujo.Alto/2;
			
			if( !_configurado )
				Linea.AgregarDestino( _destinoX, _destinoY );
			else
				Linea.CambiarDestino( 0, _destinoX, _destinoY );
			Linea.ActualizarPosicion();
		}
		
		protected override void ConfigurarDibujoHaciaArriba()
		{
			int offst = 0;
			
			if( !TextoCriterio.GetTexto().Equals("") )
			{			
				TextoCriterio.ActualizarBuffer();
				
				int hw = TextoCriterio.Ancho;
				int hh = TextoCriterio.Alto;
				TextoCriterio.MoverHacia( _origenDibujo.X + (_origenDibujo.Ancho-hw)/2, _origenDibujo.Y - hh );

				offst += TextoCriterio.Alto;
			}

			// Pointing up, the tip is turned once counterclockwise.
			if( !_configurado )				
				Cardinalidad.RotarSentidoAntiHorario();
				
			Cardinalidad.ActualizarBuffer();
			Cardinalidad.MoverHacia( _origenDibujo.X + (_origenDibujo.Ancho-Cardinalidad.Ancho)/2, _origenDibujo.Y - Cardinalidad.Alto - offst );
						
			// The line leaves 2 pixels below the tip's top edge and ends at the middle of the
			// destination's bottom edge.
			Linea.SetOrigen( Cardinalidad.X + Cardinalidad.Ancho/2, Cardinalidad.Y + 2 );
			_destinoX = _destinoDibujo.X + _destinoDibujo.Ancho/2;
			_destinoY = _destinoDibujo.Y + _destinoDibujo.Alto;
			
			if( !_configurado )
				Linea.AgregarDestino( _destinoX, _destinoY );
			else
				Linea.CambiarDestino( 0, _destinoX, _destinoY );
			Linea.ActualizarPosicion();
		}
		
		public override void Dibujar( Context contexto )
		{
			#region Implementación

				// The line is drawn first so the tip and label paint over its ends.
				Linea.DibujarDesdeBuffer( contexto );
				Cardinalidad.DibujarDesdeBuffer( contexto );
				
				if( !TextoCriterio.GetTexto().Equals("") )
					TextoCriterio.DibujarDesdeBuffer( contexto );
				
				// Selection shows 20x20 squares at the line's centre, origin and first
				// destination, plus outlines of the label and tip.
				if( Seleccionado )
				{
					contexto.Save();
					
					contexto.Color = new Color( 0, 1, 0 );
					
					int mx = (int)Linea.PuntoCentro.X;
					int my = (int)Linea.PuntoCentro.Y;
					contexto.Rectangle( mx-10, my-10, 20, 20 );
					contexto.Stroke();
					
					int ox = Linea.GetOrigenX();
					int oy = Linea.GetOrigenY();
					contexto.Rectangle( ox-10, oy-10, 20, 20 );
					contexto.Stroke();
					
					int dx = Linea.GetDestinoX( 0 );
					int dy = Linea.GetDestinoY( 0 );
					contexto.Rectangle( dx-10, dy-10, 20, 20 );
					contexto.Stroke();
					
					contexto.Rectangle( TextoCriterio.X, TextoCriterio.Y, TextoCriterio.Ancho, TextoCriterio.Alto );
					contexto.Stroke();
					
					contexto.Rectangle( Cardinalidad.X, Cardinalidad.Y, Cardinalidad.Ancho, Cardinalidad.Alto );
					contexto.Stroke();
					
					contexto.Restore();
				}

			#endregion
		}
		
		public override AccionJerarquia Accion
		{
			get { return AccionJerarquia.HIJO_PADRE; }
		}

		/// <summary>
		/// The connector reports the line's size as its own.
		/// </summary>
		public override int Alto
		{
			get { return Linea.Alto; }
		}

		public override int Ancho
		{
			get { return Linea.Ancho; }
		}
		
		/// <summary>
		/// The line is absolute, so its points are shifted; the label and tip are relative, so they
		/// are moved by the offset.
		/// </summary>
		public override void DesplazarEnXY( int dx, int dy )
		{
			#region Implementación

				Linea.DesplazarPuntos( dx, dy );
				TextoCriterio.Mover( dx, dy );
				Cardinalidad.Mover( dx, dy );

			#endregion
		}
	}
}
