/*
 * Draws a distribution hierarchy link between an origin construct and a destination construct. The
 * link is made of a criterion text box, two cardinality end markers, a polyline joining them and a
 * palette placed at the line's midpoint. The constructor fills _elementos in a fixed order, and
 * the protected accessors read the elements back by index, so that order is a contract shared by
 * every method. Each of the four ConfigurarDibujoHacia overrides lays out the text, markers, line
 * and palette relative to OrigenDibujo and DestinoDibujo, rotating elements and appending the line
 * destination only while _configurado is false. Dibujar then paints each element from its buffer
 * and outlines the parts when Seleccionado is set.
 */
using System;
using Cairo;
using Presentador;

namespace InterfazEscritorio.Dibujo
{
	public class JDistribucionDibujo : JerarquiaDibujo
	{
		/// <summary>
		/// Construct the link starts from; every layout method reads its X, Y, Ancho and Alto, so
		/// it must be assigned before any layout runs.
		/// </summary>
		private ConstructoDibujo _origenDibujo;
		private ConstructoDibujo _destinoDibujo;

		/// <summary>
		/// Line end point computed by the latest layout, later passed either to AgregarDestino or
		/// to CambiarDestino for point 0.
		/// </summary>
		private int _destinoX;
		private int _destinoY;

		public JDistribucionDibujo () : base()
		{			
			CajaTexto estiloTexto = new CajaTexto ();
			estiloTexto.Borde = CajaTextoBordeOpciones.CostadosRedondeados;
			
			PuntaCardinalidad cardinalidadI = new PuntaCardinalidad ();
			PuntaCardinalidad cardinalidadF = new PuntaCardinalidad ();
			
			PoliLinea linea = new PoliLinea ();

			PaletaDistribucion paleta = new PaletaDistribucion ();
			
			// The insertion order fixes indexes 0 to 4 for TextoCriterio, CardinalidadInicio,
			// CardinalidadFin, Linea and Paleta; reordering these calls makes the as casts in
			// those accessors return null.
			_elementos.Add (estiloTexto);
			_elementos.Add (cardinalidadI);
			_elementos.Add (cardinalidadF);
			_elementos.Add (linea);			
			_elementos.Add (paleta);
			
			//valores por defecto para distribucion
			Criterio = "Criterio";
			// Both ends start as MuchosAMuchos until an editor assigns other values.
			CardinalidadOrigen = ValorMultiplicidad.MuchosAMuchos;
			CardinalidadDestino = ValorMultiplicidad.MuchosAMuchos;
		}

		protected CajaTexto TextoCriterio {
			get {
				return _elementos [0] as CajaTexto;
			}
		}
		protected PuntaCardinalidad CardinalidadInicio {
			get {
				return _elementos [1] as PuntaCardinalidad;
			}
		}
		protected PuntaCardinalidad CardinalidadFin {
			get {
				return _elementos [2] as PuntaCardinalidad;
			}
		}
		protected PoliLinea Linea {
			get {
				return _elementos [3] as PoliLinea;
			}
		}
		protected PaletaDistribucion Paleta {
			get {
				return _elementos [4] as PaletaDistribucion;
			}
		}
		public ConstructoDibujo OrigenDibujo {
			get {
				return _origenDibujo;
			}
			set {
				_origenDibujo = value;
			}
		}

		public ConstructoDibujo DestinoDibujo {
			get {
				return _destinoDibujo;
			}
			set {
				_destinoDibujo = value;
			}
		}

		/// <summary>
		/// Stored only inside the text box, so an empty criterion makes every layout method skip
		/// placing the text and leave desfasejeOrigen at 0.
		/// </summary>
		public string Criterio {
			get {
				return TextoCriterio.GetTexto ();
			}
			set {
				TextoCriterio.SetTexto (value);
			}
		}

		public ValorMultiplicidad CardinalidadOrigen {
			get {
				return CardinalidadInicio.Multiplicidad;
			}
			set {
				CardinalidadInicio.Multiplicidad = value;
			}
		}

		public ValorMultiplicidad CardinalidadDestino {
			get {
				return CardinalidadFin.Multiplicidad;
			}
			set {
				CardinalidadFin.Multiplicidad = value;
			}
		}
		/// <summary>
		/// Downward layout: the criterion is centered under the origin, the start marker sits below
		/// it, and the end marker sits just above the destination. Example: origin X=100 and
		/// Ancho=80 with text Ancho=40 gives text X = 100 + (80-40)/2 = 120, with Y at the origin's
		/// bottom edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaAbajo ()
		{
			int desfasejeOrigen = 0;
			if (!TextoCriterio.GetTexto ().Equals ("")) {
				TextoCriterio.ActualizarBuffer ();
				int anchoTcriterio = TextoCriterio.Ancho;
				TextoCriterio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - anchoTcriterio) / 2, 
                                                          _origenDibujo.Y + _origenDibujo.Alto);
				desfasejeOrigen += TextoCriterio.Alto;
			}
			
			// Rotation happens only on the first layout; each later call would otherwise turn the
			// marker once more.
			if (!_configurado)
				CardinalidadInicio.RotarSentidoHorario ();
			CardinalidadInicio.ActualizarBuffer ();
			CardinalidadInicio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - CardinalidadInicio.Ancho) / 2, 
                                                             _origenDibujo.Y + _origenDibujo.Alto + desfasejeOrigen);
			// Nudges the centered start marker one pixel up and one pixel left.
			CardinalidadInicio.Mover (-1, -1);
			
			if (!_configurado)
				CardinalidadFin.RotarSentidoAntiHorario ();
			CardinalidadFin.ActualizarBuffer ();
			CardinalidadFin.MoverHacia (_destinoDibujo.X + (_destinoDibujo.Ancho - CardinalidadFin.Ancho) / 2, 
                                                     _destinoDibujo.Y - CardinalidadFin.Alto);
			
			Linea.SetOrigen (CardinalidadInicio.X + CardinalidadInicio.Ancho / 2, CardinalidadInicio.Y + CardinalidadInicio.Alto);

			_destinoX = CardinalidadFin.X + CardinalidadFin.Ancho / 2;
			// The line ends 2 pixels inside the top of the end marker, at its horizontal center.
			_destinoY = CardinalidadFin.Y + 2;
			// The first layout appends the destination point; later layouts overwrite point 0
			// instead of appending another.
			if (!_configurado)
				Linea.AgregarDestino (_destinoX, _destinoY);
			else
				Linea.CambiarDestino (0, _destinoX, _destinoY);
			
			// PuntoCentro is read only after this position update, so the palette follows the new
			// line.
			Linea.ActualizarPosicion ();
			
			int coordenadaXPaleta = (int)Linea.PuntoCentro.X;
			int coordenadaYPaleta = (int)Linea.PuntoCentro.Y;
			Paleta.ActualizarBuffer ();
			// The palette's left edge sits at the line midpoint, and the palette is vertically
			// centered on that point.
			Paleta.MoverHacia (coordenadaXPaleta, coordenadaYPaleta - Paleta.Alto / 2);
		}
		/// <summary>
		/// Rightward layout: the text is rotated counter-clockwise and placed 2 pixels right of the
		/// origin's right edge, the start marker follows it, and the end marker rests against the
		/// destination's left edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaDerecha ()
		{
			int desfasejeOrigen = 0;
			if (!TextoCriterio.GetTexto ().Equals ("")) {
			if (!_configurado)
					TextoCriterio.RotarSentidoAntiHorario ();
				TextoCriterio.ActualizarBuffer ();
				int altoTcriterio = TextoCriterio.Alto;							
    			TextoCriterio.MoverHacia (_origenDibujo.X + _origenDibujo.Ancho, 
                                                              _origenDibujo.Y + (_origenDibujo.Alto - altoTcriterio) / 2);
				TextoCriterio.Mover (2, 0);
				// The offset includes the 2-pixel gap added by Mover; for example, a text Ancho of
				// 14 pushes the start marker 16 pixels right of the origin.
				desfasejeOrigen += TextoCriterio.Ancho + 2;
			}
			
			CardinalidadInicio.ActualizarBuffer ();
			CardinalidadInicio.MoverHacia (_origenDibujo.X + _origenDibujo.Ancho + desfasejeOrigen, 
                                                         _origenDibujo.Y + (_origenDibujo.Alto - CardinalidadInicio.Alto) / 2);
			CardinalidadInicio.Mover (-1, -1);
			
			// The end marker is rotated twice clockwise, and only on the first layout.
			if (!_configurado) {
				CardinalidadFin.RotarSentidoHorario ();
				CardinalidadFin.RotarSentidoHorario ();
			}
			
			CardinalidadFin.ActualizarBuffer ();
			CardinalidadFin.MoverHacia (_destinoDibujo.X - CardinalidadFin.Ancho,
                                                       _destinoDibujo.Y + (_destinoDibujo.Alto - CardinalidadFin.Alto) / 2);
			
			Linea.SetOrigen (CardinalidadInicio.X + CardinalidadInicio.Ancho, CardinalidadInicio.Y + CardinalidadInicio.Alto / 2);
			
			// The line ends 2 pixels inside the end marker's left edge, at its vertical middle.
			_destinoX = CardinalidadFin.X + 2;
			_destinoY = CardinalidadFin.Y + CardinalidadFin.Alto / 2;
			if (!_configurado)
				Linea.AgregarDestino (_destinoX, _destinoY);
			else
				Linea.CambiarDestino (0, _destinoX, _destinoY);
			
			Linea.ActualizarPosicion ();
			
			int coordenadaXPaleta = (int)Linea.PuntoCentro.X;
			int coordenadaYPaleta = (int)Linea.PuntoCentro.Y;
			if (!_configurado)
				Paleta.RotarSentidoHorario ();
			Paleta.ActualizarBuffer ();
			// For this direction the palette is rotated, centered horizontally on the midpoint,
			// and given the midpoint's Y as its top.
			Paleta.MoverHacia (coordenadaXPaleta - Paleta.Ancho /2, coordenadaYPaleta );
		}
		/// <summary>
		/// Leftward layout: the text goes left of the origin, the start marker goes further left by
		/// the text width, and the end marker rests against the destination's right edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaIzquierda ()
		{
			int desfasejeOrigen = 0;
			if (!TextoCriterio.GetTexto ().Equals ("")) {
				if (!_configurado)
					TextoCriterio.RotarSentidoHorario ();
				TextoCriterio.ActualizarBuffer ();
				int anchoTcriterio = TextoCriterio.Ancho;
				int altoTcriterio = TextoCriterio.Alto;						
				TextoCriterio.MoverHacia (_origenDibujo.X - anchoTcriterio, 
                                                      _origenDibujo.Y + (_origenDibujo.Alto - altoTcriterio) / 2);
				desfasejeOrigen += anchoTcriterio;
			}
			
			if (!_configurado) {
				CardinalidadInicio.RotarSentidoHorario ();
				CardinalidadInicio.RotarSentidoHorario ();
			}
			
			CardinalidadInicio.ActualizarBuffer ();
			// Example: origin X=200, marker Ancho=10 and text Ancho=30 give a marker X of 200 - 10
			// - 30 = 160.
			CardinalidadInicio.MoverHacia (_origenDibujo.X - CardinalidadInicio.Ancho - desfasejeOrigen, 
                                                        _origenDibujo.Y + (_origenDibujo.Alto - CardinalidadInicio.Alto) / 2);
			
			CardinalidadFin.ActualizarBuffer ();
			CardinalidadFin.MoverHacia (_destinoDibujo.X + _destinoDibujo.Ancho,
                                                      _destinoDibujo.Y + (_destinoDibujo.Alto - CardinalidadFin.Alto) / 2);
			
			// The line leaves from 2 pixels inside the start marker's left edge.
			Linea.SetOrigen (CardinalidadInicio.X + 2, CardinalidadInicio.Y + CardinalidadInicio.Alto / 2);
			
			_destinoX = CardinalidadFin.X + CardinalidadFin.Ancho;
			_destinoY = CardinalidadFin.Y + CardinalidadFin.Alto / 2;
			if (!_configurado)
				Linea.AgregarDestino (_destinoX, _destinoY);
			else
				Linea.CambiarDestino (0, _destinoX, _destinoY);
			
			Linea.ActualizarPosicion ();
			
			int coordenadaXPaleta = (int)Linea.PuntoCentro.X;
			int coordenadaYPaleta = (int)Linea.PuntoCentro.Y;
			if (!_configurado)
				Paleta.RotarSentidoHorario ();
			Paleta.ActualizarBuffer ();
			Paleta.MoverHacia (coordenadaXPaleta - Paleta.Ancho /2, coordenadaYPaleta);
		}
		/// <summary>
		/// Upward layout: the text goes above the origin, the start marker above the text, and the
		/// end marker just below the destination's bottom edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaArriba ()
		{
			int desfasejeOrigen = 0;
			if (!TextoCriterio.GetTexto ().Equals ("")) {
				TextoCriterio.ActualizarBuffer ();
				int anchoTcriterio = TextoCriterio.Ancho;
				int altoTcriterio = TextoCriterio.Alto;						
				TextoCriterio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - anchoTcriterio) / 2, 
				                          _origenDibujo.Y - altoTcriterio);
				desfasejeOrigen += TextoCriterio.Alto;
			}
			
			if (!_configurado)
				CardinalidadInicio.RotarSentidoAntiHorario ();
			CardinalidadInicio.ActualizarBuffer ();
			// Stacks the marker above the text; with origin Y=300, text Alto 12 and marker Alto
			// 10, the marker lands at Y=278.
			CardinalidadInicio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - CardinalidadInicio.Ancho) / 2, 
			                               _origenDibujo.Y - CardinalidadInicio.Alto - desfasejeOrigen);
			
			if (!_configurado)
				CardinalidadFin.RotarSentidoHorario ();
			CardinalidadFin.ActualizarBuffer ();
			CardinalidadFin.MoverHacia (_destinoDibujo.X + (_destinoDibujo.Ancho - CardinalidadFin.Ancho) / 2,
			                            _destinoDibujo.Y + _destinoDibujo.Alto);
			
			// The line starts 2 pixels inside the start marker's top edge and ends at the bottom
			// center of the end marker.
			Linea.SetOrigen (CardinalidadInicio.X + CardinalidadInicio.Ancho / 2, CardinalidadInicio.Y + 2);
			
			_destinoX = CardinalidadFin.X + CardinalidadFin.Ancho / 2;
			_destinoY = CardinalidadFin.Y + CardinalidadFin.Alto;
			if (!_configurado)
				Linea.AgregarDestino (_destinoX, _destinoY);
			else
				Linea.CambiarDestino (0, _destinoX, _destinoY);
			
			Linea.ActualizarPosicion ();
			
			int coordenadaXPaleta = (int)Linea.PuntoCentro.X;
			int coordenadaYPaleta = (int)Linea.PuntoCentro.Y;
			Paleta.ActualizarBuffer ();
			Paleta.MoverHacia (coordenadaXPaleta, coordenadaYPaleta - Paleta.Alto / 2);		
		}

		/// <summary>
		/// Paints only from the element buffers, so a layout method must already have called
		/// ActualizarBuffer on each element.
		/// </summary>
		public override void Dibujar (Cairo.Context contexto)
		{
			TextoCriterio.DibujarDesdeBuffer (contexto);
			Linea.DibujarDesdeBuffer (contexto);
			CardinalidadInicio.DibujarDesdeBuffer (contexto);
			CardinalidadFin.DibujarDesdeBuffer (contexto);
			Paleta.DibujarDesdeBuffer (contexto);

			if (!TextoCriterio.GetTexto ().Equals (""))
				TextoCriterio.DibujarDesdeBuffer (contexto);		

		
			// Draws the selection outline in green: 20x20 squares centered on the line midpoint,
			// the line origin and destination 0, plus the bounding boxes of the text and both
			// markers. Save and Restore keep the color change out of later drawing.
			if (Seleccionado) {
                                               			
				contexto.Save ();		

				contexto.Color = new Color (0, 1, 0);
				int coordenadaX = (int)Linea.PuntoCentro.X;
				int coordenadaY = (int)Linea.PuntoCentro.Y;
				contexto.Rectangle (coordenadaX - 10, coordenadaY - 10, 20, 20);
				contexto.Stroke ();
				int origenX = Linea.GetOrigenX ();
				int origenY = Linea.GetOrigenY ();
				contexto.Rectangle (origenX - 10, origenY - 10, 20, 20);
				contexto.Stroke ();
				int destinoX = Linea.GetDestinoX (0);
				int destinoY = Linea.GetDestinoY (0);
				contexto.Rectangle (destinoX - 10, destinoY - 10, 20, 20);
				contexto.Stroke ();

				contexto.Rectangle (TextoCriterio.X, TextoCriterio.Y, TextoCriterio.Ancho, TextoCriterio.Alto);
				contexto.Stroke ();
				contexto.Rectangle (CardinalidadInicio.X, CardinalidadInicio.Y, CardinalidadInicio.Ancho, CardinalidadInicio.Alto);
				contexto.Stroke ();
				contexto.Rectangle (CardinalidadFin.X, CardinalidadFin.Y, CardinalidadFin.Ancho, CardinalidadFin.Alto);
				contexto.Stroke ();
                                               				
				contexto.Restore ();
			}
		}


		#region dibujoConstructo

		/// <summary>
		/// Identifies this drawing to the presenter layer as a distribution hierarchy.
		/// </summary>
		public override Presentador.AccionJerarquia Accion {
			get {
				return AccionJerarquia.Distribucion;
			}
		}

		/// <summary>
		/// Moves only the palette by (dx, dy); the text, markers and line are left where they are.
		/// </summary>
		public override void DesplazarEnXY (int dx, int dy)
		{
			Paleta.Mover (dx, dy);
		}

		#endregion
	}
}
