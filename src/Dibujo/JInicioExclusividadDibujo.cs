/*
 * Lays out and draws a connector that links one origin construct to two destination constructs
 * through an exclusivity circle. It has an optional criterion label, a multiplicity arrowhead on
 * each side of the circle and one at each destination, and a polyline from each circle arrowhead
 * to its destination arrowhead. Each ConfigurarDibujoHacia* method places the label next to the
 * origin, then the circle past the label, the circle heads, the destination heads and finally the
 * line endpoints, because each step reads positions set by the step before. OrigenDibujo,
 * Destino1Dibujo and Destino2Dibujo must be assigned before any layout runs, since their X, Y,
 * Ancho and Alto are read directly. Rotations and the first line points are applied only while
 * _configurado is false.
 */
using System;
using Presentador;
using Cairo;

namespace InterfazEscritorio.Dibujo
{
	public class JInicioExclusividadDibujo : JerarquiaDibujo
	{
		private ConstructoDibujo _origenDibujo;
		private ConstructoDibujo _destino1Dibujo;
		private ConstructoDibujo _destino2Dibujo;

		/// <summary>
		/// Line end points computed by the last layout; they are recalculated on every layout and
		/// are not touched by DesplazarEnXY.
		/// </summary>
		private int _destino1X;
		private int _destino1Y;
		private int _destino2X;
		private int _destino2Y;

		public JInicioExclusividadDibujo()
		{
			// Creando elementos
			CajaTexto tex1 = new CajaTexto();
			tex1.Borde = CajaTextoBordeOpciones.CostadosRedondeados;
			CirculoExclusividad ex = new CirculoExclusividad();
			PuntaCardinalidad flecha1 = new PuntaCardinalidad();
			PuntaCardinalidad flecha2 = new PuntaCardinalidad();
			PuntaCardinalidad flecha3 = new PuntaCardinalidad();
			PuntaCardinalidad flecha4 = new PuntaCardinalidad();
			PoliLinea linea1 = new PoliLinea();
			PoliLinea linea2 = new PoliLinea();

			// Agregando elementos
			_elementos.Add (tex1);
			_elementos.Add (flecha1);
			_elementos.Add (flecha2);
			_elementos.Add (flecha3);
			_elementos.Add (flecha4);
			_elementos.Add (linea1);
			_elementos.Add (linea2);
			_elementos.Add (ex);

			// Estado neutro por defecto
			Criterio = "Criterio";
			// Neutral defaults: both circle heads show N and both destination heads show _1. The
			// non-empty criterion means the label is laid out and drawn until it is cleared.
			CardinalidadInicio1 = ValorMultiplicidad.N;
			CardinalidadInicio2 = ValorMultiplicidad.N;
			CardinalidadFin1 = ValorMultiplicidad._1;
			CardinalidadFin2 = ValorMultiplicidad._1;

			// With this false, the next layout rotates the heads and appends the first destination
			// to each line instead of replacing it.
			_configurado = false;
		}

		/// <summary>
		/// Each accessor casts a fixed slot with as, so a wrong type in that slot yields null
		/// rather than an exception here.
		/// </summary>
		protected CajaTexto TextoCriterio
		{
			get { return (_elementos[0] as CajaTexto); }
		}

		protected PuntaCardinalidad Inicio1
		{
			get { return (_elementos[1] as PuntaCardinalidad); }
		}

		protected PuntaCardinalidad Inicio2
		{
			get { return (_elementos[2] as PuntaCardinalidad); }
		}

		protected PuntaCardinalidad Fin1
		{
			get { return (_elementos[3] as PuntaCardinalidad); }
		}

		protected PuntaCardinalidad Fin2
		{
			get { return (_elementos[4] as PuntaCardinalidad); }
		}

		protected PoliLinea Linea1
		{
			get { return (_elementos[5] as PoliLinea); }
		}

		protected PoliLinea Linea2
		{
			get { return (_elementos[6] as PoliLinea); }
		}

		protected CirculoExclusividad Circulo
		{
			get { return (_elementos[7] as CirculoExclusividad); }
		}

		public ConstructoDibujo OrigenDibujo
		{
			get { return _origenDibujo; }
			set { _origenDibujo = value; }
		}

		public ConstructoDibujo Destino1Dibujo
		{
			get { return _destino1Dibujo; }
			set { _destino1Dibujo = value; }
		}

		public ConstructoDibujo Destino2Dibujo
		{
			get { return _destino2Dibujo; }
			set { _destino2Dibujo = value; }
		}

		/// <summary>
		/// Setting an empty string makes every layout skip the label and leave no gap for it, and
		/// Dibujar skips drawing it.
		/// </summary>
		public string Criterio
		{
			get { return TextoCriterio.GetTexto(); }
			set { TextoCriterio.SetTexto (value); }
		}

		public ValorMultiplicidad CardinalidadInicio1
		{
			get { return Inicio1.Multiplicidad; }
			set { Inicio1.Multiplicidad = value; }
		}

		public ValorMultiplicidad CardinalidadInicio2
		{
			get { return Inicio2.Multiplicidad; }
			set { Inicio2.Multiplicidad = value; }
		}

		public ValorMultiplicidad CardinalidadFin1
		{
			get { return Fin1.Multiplicidad; }
			set { Fin1.Multiplicidad = value; }
		}

		public ValorMultiplicidad CardinalidadFin2
		{
			get { return Fin2.Multiplicidad; }
			set { Fin2.Multiplicidad = value; }
		}

		/// <summary>
		/// Stacks downward. For example, with an origin at X 100, Y 50, Ancho 80, Alto 40, a label
		/// 30 wide and 12 high goes to (125, 90) and corrimiento becomes 12. A circle 20 wide then
		/// goes to (130, 102).
		/// </summary>
		protected override void ConfigurarDibujoHaciaAbajo()
		{
			int corrimiento = 0;
			// Poner textos y espere..
			if (!TextoCriterio.GetTexto().Equals(""))
			{
				// Every element's buffer is refreshed before its Ancho or Alto is read, and the
				// same order is kept for all elements below.
				TextoCriterio.ActualizarBuffer();
				int anchoTexto1 = TextoCriterio.Ancho;

				// Posicionar el texto
				TextoCriterio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - anchoTexto1) / 2, _origenDibujo.Y + _origenDibujo.Alto);
				corrimiento += TextoCriterio.Alto;
			}

			Circulo.ActualizarBuffer ();
			Circulo.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - Circulo.Ancho) / 2, _origenDibujo.Y + _origenDibujo.Alto + corrimiento);

			// Girar flechas de principio
			if (!_configurado)
			{
				// Two clockwise turns are applied on the first layout only; the _configurado guard
				// keeps later layouts from turning the head again.
				Inicio1.RotarSentidoHorario ();
				Inicio1.RotarSentidoHorario ();
			}

			// Posicionar cabezas de flecha de principio
			Inicio1.ActualizarBuffer();
			// The first head sits against the circle's left edge and the second against its right
			// edge, both centred vertically on the circle.
			Inicio1.MoverHacia(Circulo.X - Inicio1.Ancho, Circulo.Y + (Circulo.Alto - Inicio1.Alto) / 2);
			Inicio2.ActualizarBuffer();
			Inicio2.MoverHacia(Circulo.X + Circulo.Ancho, Circulo.Y + (Circulo.Alto - Inicio2.Alto) / 2);

			// Girar flechas de fin
			if (!_configurado)
				Fin1.RotarSentidoAntiHorario ();

			// Posicionar cabezas de flecha de fin
			Fin1.ActualizarBuffer();
			// Each destination head is centred horizontally on its destination, with its bottom
			// edge resting on the destination's top edge.
			Fin1.MoverHacia(_destino1Dibujo.X + (_destino1Dibujo.Ancho - Fin1.Ancho) / 2, _destino1Dibujo.Y - Fin1.Alto);

			if (!_configurado)
				Fin2.RotarSentidoAntiHorario ();

			Fin2.ActualizarBuffer();
			Fin2.MoverHacia(_destino2Dibujo.X + (_destino2Dibujo.Ancho - Fin2.Ancho) / 2, _destino2Dibujo.Y - Fin2.Alto);

			// Posicionar lineas
			Linea1.SetOrigen (Inicio1.X, Inicio1.Y + Inicio1.Alto/2);
			// The line ends near the head's horizontal centre, shifted 1 left and 3 down. For
			// example, Fin1 at X 200, Ancho 10, Y 300 gives (204, 303).
			_destino1X = Fin1.X + Fin1.Ancho / 2;
			_destino1Y = Fin1.Y;

			_destino1X += -1;
			_destino1Y += 3;

			// The first layout appends the end point as destination 0; later layouts overwrite
			// index 0, so repeated layouts do not keep adding points.
			if (!_configurado)
				Linea1.AgregarDestino(_destino1X , _destino1Y);
			else
				Linea1.CambiarDestino(0, _destino1X, _destino1Y);

			Linea1.ActualizarPosicion();

			// The second line starts at the right edge of the right-hand circle head, centred
			// vertically.
			Linea2.SetOrigen(Inicio2.X + Inicio2.Ancho, Inicio2.Y + Inicio2.Alto/2);
			_destino2X = Fin2.X + Fin2.Ancho / 2;
			_destino2Y = Fin2.Y;

			_destino2Y += 3;

			if (!_configurado)
				Linea2.AgregarDestino(_destino2X , _destino2Y);
			else
				Linea2.CambiarDestino(0, _destino2X, _destino2Y);

			Linea2.ActualizarPosicion();
		}

		/// <summary>
		/// Stacks to the right. The label is turned counterclockwise once and placed 2 px right of
		/// the origin, centred vertically. corrimiento is its width plus 2, so the circle starts 2
		/// px after the label; with no label, the circle touches the origin's right edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaDerecha()
		{
			int corrimiento = 0;
			// Poner textos y espere..
			if (!TextoCriterio.GetTexto().Equals(""))
			{
				// Para posicionar horizontalmente el texto, se lo rota
				if (!_configurado)
					TextoCriterio.RotarSentidoAntiHorario();

				TextoCriterio.ActualizarBuffer();
				int altoTexto1 = TextoCriterio.Alto;

				// Posicionar el texto
				TextoCriterio.MoverHacia (_origenDibujo.X + _origenDibujo.Ancho + 2, _origenDibujo.Y + (_origenDibujo.Alto - altoTexto1) / 2);
				corrimiento += TextoCriterio.Ancho + 2;
			}

			Circulo.ActualizarBuffer ();
			Circulo.MoverHacia (_origenDibujo.X + _origenDibujo.Ancho + corrimiento, _origenDibujo.Y + (_origenDibujo.Alto - Circulo.Alto) / 2);

			// Girar flechas de principio
			if (!_configurado)
				Inicio1.RotarSentidoAntiHorario ();

			// Posicionar cabezas de flecha de principio
			Inicio1.ActualizarBuffer();
			// The circle heads go above and below the circle, each centred horizontally on it.
			Inicio1.MoverHacia(Circulo.X + (Circulo.Ancho - Inicio1.Ancho) / 2, Circulo.Y- Inicio1.Alto);
			if (!_configurado)
				Inicio2.RotarSentidoHorario();
			Inicio2.ActualizarBuffer();
			Inicio2.MoverHacia(Circulo.X + (Circulo.Ancho - Inicio1.Ancho) / 2, Circulo.Y + Circulo.Alto);

			// Girar flechas de fin
			if (!_configurado)
			{
				// The destination heads get two clockwise turns on the first layout and are then
				// placed against each destination's left edge, centred vertically.
				Fin1.RotarSentidoHorario();
				Fin1.RotarSentidoHorario();
			}


			// Posicionar cabezas de flecha de fin
			Fin1.ActualizarBuffer();
			Fin1.MoverHacia(_destino1Dibujo.X - Fin1.Ancho, _destino1Dibujo.Y + (_destino1Dibujo.Alto - Fin1.Alto) / 2);

			if (!_configurado)
			{
				Fin2.RotarSentidoHorario();
				Fin2.RotarSentidoHorario();
			}

			Fin2.ActualizarBuffer();
			Fin2.MoverHacia(_destino2Dibujo.X - Fin2.Ancho, _destino2Dibujo.Y + (_destino2Dibujo.Alto - Fin2.Alto) / 2);

			// Posicionar lineas

			Linea1.SetOrigen (Inicio1.X + Inicio1.Ancho/2, Inicio1.Y + 2);
			// Linea1 starts at Inicio1's horizontal centre, 2 px below its top. It ends 3 right of
			// Fin1's left edge, 1 above its vertical centre.
			_destino1X = Fin1.X;
			_destino1Y = Fin1.Y + Fin1.Alto / 2;
			_destino1X += 3;
			_destino1Y += -1;
			if (!_configurado)
				Linea1.AgregarDestino(_destino1X , _destino1Y);
			else
				Linea1.CambiarDestino(0, _destino1X, _destino1Y);

			Linea1.ActualizarPosicion();

			// The second line starts at the bottom centre of the lower circle head.
			Linea2.SetOrigen(Inicio2.X + Inicio2.Ancho/2, Inicio2.Y + Inicio2.Alto );
			_destino2X = Fin2.X;
			_destino2Y = Fin2.Y + Fin2.Alto / 2;
			_destino2X += 3;

			if (!_configurado)
				Linea2.AgregarDestino(_destino2X , _destino2Y);
			else
				Linea2.CambiarDestino(0, _destino2X, _destino2Y);

			Linea2.ActualizarPosicion();

		}

		/// <summary>
		/// Mirror of the rightward layout. The label is turned clockwise and placed against the
		/// origin's left edge, and the circle goes to the left of the label.
		/// </summary>
		protected override void ConfigurarDibujoHaciaIzquierda()
		{
			int corrimiento = 0;
			// Poner textos y espere..
			if (!TextoCriterio.GetTexto().Equals(""))
			{
				// Para posicionar horizontalmente el texto, se lo rota
				if (!_configurado)
					TextoCriterio.RotarSentidoHorario();

				TextoCriterio.ActualizarBuffer();
				int altoTexto1 = TextoCriterio.Alto;

				// Posicionar el texto
				TextoCriterio.MoverHacia (_origenDibujo.X - TextoCriterio.Ancho , _origenDibujo.Y + (_origenDibujo.Alto - altoTexto1) / 2);
				corrimiento += TextoCriterio.Ancho;
			}

			Circulo.ActualizarBuffer ();
			// For example, with an origin at X 300, a circle 20 wide and a label 15 wide, the
			// circle's X is 300 − 20 − 15 = 265.
			Circulo.MoverHacia (_origenDibujo.X - Circulo.Ancho - corrimiento, _origenDibujo.Y + (_origenDibujo.Alto - Circulo.Alto) / 2);

			// Girar flechas de principio
			if (!_configurado)
				Inicio1.RotarSentidoAntiHorario ();

			// Posicionar cabezas de flecha de principio
			Inicio1.ActualizarBuffer();
			Inicio1.MoverHacia(Circulo.X + (Circulo.Ancho - Inicio1.Ancho) / 2, Circulo.Y- Inicio1.Alto);
			if (!_configurado)
				Inicio2.RotarSentidoHorario();
			Inicio2.ActualizarBuffer();
			Inicio2.MoverHacia(Circulo.X + (Circulo.Ancho - Inicio1.Ancho) / 2, Circulo.Y + Circulo.Alto);

			// Posicionar cabezas de flecha de fin
			Fin1.ActualizarBuffer();
			// This method applies no rotation to the destination heads. It places them against
			// each destination's right edge, centred vertically.
			Fin1.MoverHacia(_destino1Dibujo.X + _destino1Dibujo.Ancho, _destino1Dibujo.Y + (_destino1Dibujo.Alto - Fin1.Alto) / 2);

			Fin2.ActualizarBuffer();
			Fin2.MoverHacia(_destino2Dibujo.X + _destino2Dibujo.Ancho, _destino2Dibujo.Y + (_destino2Dibujo.Alto - Fin2.Alto) / 2);

			// Posicionar lineas

			Linea1.SetOrigen (Inicio1.X + Inicio1.Ancho/2, Inicio1.Y + 2);
			_destino1X = Fin1.X;
			_destino1Y = Fin1.Y + Fin1.Alto / 2;
			_destino1X += 3;
			_destino1Y += -1;
			if (!_configurado)
				Linea1.AgregarDestino(_destino1X , _destino1Y);
			else
				Linea1.CambiarDestino(0, _destino1X, _destino1Y);

			Linea1.ActualizarPosicion();

			Linea2.SetOrigen(Inicio2.X + Inicio2.Ancho/2, Inicio2.Y + Inicio2.Alto );
			_destino2X = Fin2.X ;
			_destino2Y = Fin2.Y + Fin2.Alto / 2;
			_destino2X += 3;
			if (!_configurado)
				Linea2.AgregarDestino(_destino2X , _destino2Y);
			else
				Linea2.CambiarDestino(0, _destino2X, _destino2Y);

			Linea2.ActualizarPosicion();
		}

		/// <summary>
		/// Stacks upward. The label's bottom meets the origin's top, the circle sits above the
		/// label, and the destination heads go under each destination's bottom edge.
		/// </summary>
		protected override void ConfigurarDibujoHaciaArriba()
		{
			int corrimiento = 0;
			// Poner textos y espere..
			if (!TextoCriterio.GetTexto().Equals(""))
			{
				TextoCriterio.ActualizarBuffer();
				int anchoTexto1 = TextoCriterio.Ancho;

				// Posicionar el texto
				TextoCriterio.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - anchoTexto1) / 2, _origenDibujo.Y - TextoCriterio.Alto);
				corrimiento += TextoCriterio.Alto;
			}

			Circulo.ActualizarBuffer ();
			// For example, with an origin at Y 200, a label 12 high and a circle 20 high, the
			// label's Y is 188 and the circle's Y is 200 − 20 − 12 = 168.
			Circulo.MoverHacia (_origenDibujo.X + (_origenDibujo.Ancho - Circulo.Ancho) / 2, _origenDibujo.Y - Circulo.Alto - corrimiento);

			// Girar flechas de principio
			if (!_configurado)
			{
				Inicio1.RotarSentidoHorario ();
				Inicio1.RotarSentidoHorario ();
			}

			// Posicionar cabezas de flecha de principio
			Inicio1.ActualizarBuffer();
			Inicio1.MoverHacia(Circulo.X - Inicio1.Ancho, Circulo.Y + (Circulo.Alto - Inicio1.Alto) / 2);
			Inicio2.ActualizarBuffer();
			Inicio2.MoverHacia(Circulo.X + Circulo.Ancho, Circulo.Y + (Circulo.Alto - Inicio2.Alto) / 2);

			// Girar flechas de fin
			if (!_configurado)
				Fin1.RotarSentidoHorario ();

			// Posicionar cabezas de flecha de fin
			Fin1.ActualizarBuffer();
			Fin1.MoverHacia(_destino1Dibujo.X + (_destino1Dibujo.Ancho - Fin1.Ancho) / 2, _destino1Dibujo.Y + _destino1Dibujo.Alto);

			if (!_configurado)
				Fin2.RotarSentidoHorario ();

			Fin2.ActualizarBuffer();
			Fin2.MoverHacia(_destino2Dibujo.X + (_destino2Dibujo.Ancho - Fin2.Ancho) / 2, _destino2Dibujo.Y + _destino2Dibujo.Alto);


			// Posicionar lineas
			Linea1.SetOrigen (Inicio1.X, Inicio1.Y + Inicio1.Alto/2);
			// Same end-point offsets as the downward layout: 1 left of Fin1's horizontal centre
			// and 3 below its top.
			_destino1X = Fin1.X + Fin1.Ancho / 2;
			_destino1Y = Fin1.Y;
			_destino1X += -1;
			_destino1Y += 3;
			if (!_configurado)
				Linea1.AgregarDestino(_destino1X , _destino1Y);
			else
				Linea1.CambiarDestino(0, _destino1X, _destino1Y);

			Linea1.ActualizarPosicion();

			Linea2.SetOrigen(Inicio2.X + Inicio2.Ancho, Inicio2.Y + Inicio2.Alto/2);
			_destino2X = Fin2.X + Fin2.Ancho /2;
			_destino2Y = Fin2.Y;
			_destino2Y += 3;
			if (!_configurado)
				Linea2.AgregarDestino(_destino2X , _destino2Y);
			else
				Linea2.CambiarDestino(0, _destino2X, _destino2Y);

			Linea2.ActualizarPosicion();
		}

		/// <summary>
		/// Lines are painted first, so the heads and circle painted afterwards cover the line ends.
		/// </summary>
		public override void Dibujar (Cairo.Context contexto)
		{
			Linea1.DibujarDesdeBuffer (contexto);
			Linea2.DibujarDesdeBuffer (contexto);
			Inicio1.DibujarDesdeBuffer (contexto);
			Inicio2.DibujarDesdeBuffer (contexto);
			Fin1.DibujarDesdeBuffer (contexto);
			Fin2.DibujarDesdeBuffer (contexto);
			Circulo.DibujarDesdeBuffer (contexto);

			if (!TextoCriterio.GetTexto().Equals(""))
				TextoCriterio.DibujarDesdeBuffer (contexto);

			// Save and Restore confine the green colour to the selection handles. The
			// GetDestinoX(0) and GetDestinoY(0) calls need at least one layout to have run,
			// because before that each line has no destination and the list indexer throws.
			if (Seleccionado)
			{
				// Controles tijeretas
				contexto.Save ();
				contexto.Color = new Color (0d, 1d, 0d);

				// Movimientos de puntas
				int xpunto = (int)Linea1.PuntoCentro.X;
				int ypunto = (int)Linea1.PuntoCentro.Y;
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();

				xpunto = (int)Linea2.PuntoCentro.X;
				ypunto = (int)Linea2.PuntoCentro.Y;
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();


				xpunto = Linea1.GetOrigenX ();
				ypunto = Linea1.GetOrigenY ();
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();

				xpunto = Linea2.GetOrigenX ();
				ypunto = Linea2.GetOrigenY ();
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();

				xpunto = Linea1.GetDestinoX (0);
				ypunto = Linea1.GetDestinoY (0);
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();

				xpunto = Linea2.GetDestinoX (0);
				ypunto = Linea2.GetDestinoY (0);
				contexto.Rectangle (xpunto - 10, ypunto - 10, 20, 20);
				contexto.Stroke ();



				// Movimiento criterio

				contexto.Rectangle (TextoCriterio.X, TextoCriterio.Y, TextoCriterio.Ancho, TextoCriterio.Alto);
				contexto.Stroke ();

				// Movimientos cardinalidad

				contexto.Rectangle (Inicio1.X, Inicio1.Y, Inicio1.Ancho, Inicio1.Alto);
				contexto.Stroke ();

				contexto.Rectangle (Inicio2.X, Inicio2.Y, Inicio2.Ancho, Inicio2.Alto);
				contexto.Stroke ();

				contexto.Rectangle (Fin1.X, Fin1.Y, Fin1.Ancho, Fin1.Alto);
				contexto.Stroke ();

				contexto.Rectangle (Fin2.X, Fin2.Y, Fin2.Ancho, Fin2.Alto);
				contexto.Stroke ();


				contexto.Restore ();

			}
		}

		public override Presentador.AccionJerarquia Accion {
			get {
				// Always reports EnlaceSimple, whatever the criterion or multiplicities hold.
				return AccionJerarquia.EnlaceSimple;
			}
		}

		/// <summary>
		/// Every element is shifted by the same delta. Lines shift their origin and every
		/// destination through DesplazarPuntos.
		/// </summary>
		public override void DesplazarEnXY (int dx, int dy)
		{
			Inicio1.Mover (dx, dy);
			Inicio2.Mover (dx, dy);
			Fin1.Mover(dx, dy);
			Fin2.Mover(dx, dy);
			TextoCriterio.Mover (dx, dy);
			Circulo.Mover (dx, dy);

			Linea1.DesplazarPuntos (dx, dy);
			Linea2.DesplazarPuntos (dx, dy);
		}
	}
}
