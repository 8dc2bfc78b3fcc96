/*
 * Exercises the canvas: placing, associating, the three hierarchy kinds, selecting, moving and
 * deleting. Each change is checked in the shared Modelo.Actual and on the drawings. A
 * VisualizadorWidget built beside the canvas is refreshed after the changes, and Filas reads its
 * rows to check the tree. Tests needing palette clicks or the Delete key build a MainWindow and
 * use its own canvas and tree instead. The last tests pin down which enum names share a value and
 * how the canvas presenter maps a side to its opposite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gtk;
using InterfazEscritorio.Dibujo;
using Presentador;
using Xunit;

namespace InterfazEscritorio.Tests
{
	/// <summary>
	/// The canvas jobs, through LienzoWidget, its presenter and the tree, joined as MainWindow
	/// joins them.
	/// </summary>
	public class LienzoTest : Gui
	{
		/// <summary>
		/// The tests call RefrescarVisualizador after their changes before reading this tree.
		/// </summary>
		VisualizadorWidget arbol;

		public LienzoTest ()
		{
			lienzo = new LienzoWidget ();
			arbol = new VisualizadorWidget ();
		}

		/// <summary>
		/// Hides the base Poner so every placement here also refreshes the tree. Calls made through
		/// the base type reach the base version, which skips the refresh.
		/// </summary>
		new Guid Poner (ConstructoGrafico tipo, int x, int y)
		{
			Guid id = base.Poner (tipo, x, y);
			arbol.RefrescarVisualizador ();
			return id;
		}

		/// <summary>
		/// Walks the top-level rows until column 1 equals raiz, then collects the text of that
		/// row's direct children. A root with no children gives an empty list.
		/// </summary>
		List<string> Filas (string raiz)
		{
			TreeStore datos = (TreeStore)Descendientes (arbol).OfType<TreeView> ().Single ().Model;
			List<string> filas = new List<string> ();
			TreeIter padre, hijo;
			datos.GetIterFirst (out padre);
			while ((string)datos.GetValue (padre, 1) != raiz)
				datos.IterNext (ref padre);
			if (datos.IterChildren (out hijo, padre))
				do filas.Add ((string)datos.GetValue (hijo, 1)); while (datos.IterNext (ref hijo));
			return filas;
		}

		[Fact]
		public void ColocarHechoDimensionYEtiqueta ()
		{
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dimension = Poner (ConstructoGrafico.Dimension, 300, 50);
			Guid etiqueta = Poner (ConstructoGrafico.Etiqueta, 40, 300);

			ConstructoDibujo dibujo = lienzo.GetDibujoPorId (hecho);
			Assert.IsType<HechoDibujo> (dibujo);
			Assert.Equal (new[] { 40, 50 }, new[] { dibujo.X, dibujo.Y });
			Assert.IsType<DimensionDibujo> (lienzo.GetDibujoPorId (dimension));
			Assert.Equal ("Nueva Etiqueta", ((EtiquetaDibujo)lienzo.GetDibujoPorId (etiqueta)).GetAnotacion ());

			Assert.Equal (new[] { "Nuevo Hecho" }, Filas ("Hechos"));
			Assert.Equal (new[] { "Nueva Dimensión" }, Filas ("Dimensiones"));
			Assert.Equal (new[] { "Nueva Etiqueta" }, Filas ("Etiquetas"));
			// The model keeps the Y passed to Poner.
			Assert.Equal (300, Modelo.Actual.Buscar (etiqueta).Y);

			// A model read from a file, as Abrir reads it: its first fact is not in the tree yet,
			// and it has an empty name.
			IPresentadorVisualizador presentador = new VisualizadorPresentador (null);
			// The fact is inserted before the existing one, yet the refreshed tree lists it after
			// "Nuevo Hecho", with an empty text.
			presentador.OnObtenerModeloDesdeXml (presentador.OnObtenerModeloEnXml ().Replace ("<Hechos>",
				"<Hechos><Hecho><Id>" + Guid.NewGuid () + "</Id><Nombre /><X>0</X><Y>0</Y></Hecho>"));
			arbol.RefrescarVisualizador ();
			Assert.Equal (new[] { "Nuevo Hecho", "" }, Filas ("Hechos"));
		}

		[Fact]
		public void AsociarUneLosCostadosEnfrentadosYAgregaDestinos ()
		{
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dimension = Poner (ConstructoGrafico.Dimension, 400, 60);
			lienzo.AsociarConstructos (hecho, dimension);
			arbol.RefrescarVisualizador ();

			Asociacion asociacion = Modelo.Actual.Asociaciones.Single ();
			// The fact at x=40 and the dimension at x=400 sit at nearly the same height (50 and
			// 60), so the facing sides are the fact's right and the dimension's left.
			Assert.Equal (Posicionamiento.Derecha, asociacion.PosicionOrigen);
			Assert.Equal (new List<Posicionamiento> { Posicionamiento.Izquierda }, asociacion.PosicionesDestinos);
			ConstructoDibujo h = lienzo.GetDibujoPorId (hecho);
			ConstructoDibujo linea = lienzo.GetDibujoPorId (asociacion.Id);
			// The line's active area includes the middle of the fact's right side.
			Assert.True (linea.MouseEnAreaActiva (h.X + h.Ancho, h.Y + h.Alto / 2));
			Assert.Equal (ConstructoGrafico.Asociacion, lienzo.GetTipoConstructoPorId (asociacion.Id));
			Assert.Equal (new[] { "Nueva Asociación" }, Filas ("Asociaciones"));

			Guid otra = Poner (ConstructoGrafico.Dimension, 200, 400);
			lienzo.AgregarDestino (asociacion.Id, otra);
			Assert.Equal (new[] { dimension, otra }, asociacion.DestinosIds);
			// The new destination at (200,400) is below the fact, so it is joined on its top side.
			Assert.Equal (Posicionamiento.Superior, asociacion.PosicionesDestinos [1]);
		}

		[Fact]
		public void LasTresJerarquiasQuedanEnElModeloYEnElArbol ()
		{
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dim1 = Poner (ConstructoGrafico.Dimension, 40, 300);
			Guid dim2 = Poner (ConstructoGrafico.Dimension, 400, 300);
			lienzo.JerarquizarConstructosHijoPadre (hecho, dim1);
			lienzo.JerarquizarConstructosDistribucion (dim1, dim2);
			lienzo.JerarquizarConstructosIniciarExclusividad (hecho, dim1, dim2);
			arbol.RefrescarVisualizador ();

			List<Jerarquia> jerarquias = Modelo.Actual.Asociaciones.Cast<Jerarquia> ().ToList ();
			// The exclusivity is recorded as EnlaceSimple, which is the same value as
			// Exclusividad.
			Assert.Equal (new List<AccionJerarquia> { AccionJerarquia.HIJO_PADRE, AccionJerarquia.Distribucion, AccionJerarquia.EnlaceSimple },
				jerarquias.Select (j => j.Tipo).ToList ());
			Assert.Equal (ValorMultiplicidad.Muchos, jerarquias [0].CardinalidadOrigen);
			// The dimension below the fact is reached on its north side.
			Assert.Equal (new List<Posicionamiento> { Posicionamiento.N }, jerarquias [0].PosicionesDestinos);
			Assert.Equal (new[] { dim1, dim2 }, jerarquias [2].DestinosIds);
			// Every hierarchy row shows the default name "Criterio".
			Assert.Equal (new[] { "Criterio", "Criterio", "Criterio" }, Filas ("Asociaciones"));

			Assert.IsType<JHijoPadreDibujo> (lienzo.GetDibujoPorId (jerarquias [0].Id));
			Assert.IsType<JDistribucionDibujo> (lienzo.GetDibujoPorId (jerarquias [1].Id));
			Assert.IsType<JInicioExclusividadDibujo> (lienzo.GetDibujoPorId (jerarquias [2].Id));
			Assert.Equal (ValorMultiplicidad.Muchos, ((JHijoPadreDibujo)lienzo.GetDibujoPorId (jerarquias [0].Id)).CardinalidadOrigen);
		}

		/// <summary>
		/// The palette button and clicks in the main window; a click on empty canvas in place of
		/// the parent starts the hierarchy again.
		/// </summary>
		[Fact]
		public void LaJerarquiaSeHaceConClicsYUnClicEnVacioLaEmpiezaDeNuevo ()
		{
			MainWindow ventana = new MainWindow ();
			lienzo = Descendientes (ventana).OfType<LienzoWidget> ().Single ();
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dimension = Poner (ConstructoGrafico.Dimension, 300, 60);

			Paleta ("Jerarquía Hijo-Padre");
			// Picks the fact as the child.
			Clic (45, 55);
			// A click on empty canvas, where the parent should be, starts over.
			Clic (200, 300);
			Clic (45, 55);
			// The fact again, then the dimension, make the only hierarchy.
			Clic (305, 65);

			Jerarquia jerarquia = Assert.IsType<Jerarquia> (Modelo.Actual.Asociaciones.Single ());
			Assert.Equal (AccionJerarquia.HIJO_PADRE, jerarquia.Tipo);
			Assert.Equal (new[] { hecho, dimension }, new[] { jerarquia.OrigenId, jerarquia.DestinosIds.Single () });
			ventana.Destroy ();
		}

		[Fact]
		public void SeleccionarMarcaElConstructoYSuFila ()
		{
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);

			// A point inside the fact drawn at (40,50).
			Guid id = lienzo.BuscarConstructoPorCoordenadas (45, 55);
			Assert.Equal (hecho, id);
			Assert.Equal (ConstructoGrafico.Hecho, lienzo.SeleccionarConstructoPorId (id));
			Assert.True (lienzo.GetDibujoPorId (hecho).Seleccionado);
			// Selects the fact's row in the separate tree.
			arbol.SeleccionarNodoPorId (id);
			TreeIter fila;
			TreeModel modelo;
			Descendientes (arbol).OfType<TreeView> ().Single ().Selection.GetSelected (out modelo, out fila);
			Assert.Equal ("Nuevo Hecho", modelo.GetValue (fila, 1));

			// No construct at (600,600); selecting the id found there returns Null and clears the
			// earlier selection.
			Guid vacio = lienzo.BuscarConstructoPorCoordenadas (600, 600);
			Assert.Equal (ConstructoGrafico.Null, lienzo.SeleccionarConstructoPorId (vacio));
			Assert.False (lienzo.GetDibujoPorId (hecho).Seleccionado);
		}

		/// <summary>
		/// The steps of LienzoWidget's motion handler for a drag of the fact.
		/// </summary>
		[Fact]
		public void MoverLlevaConsigoAsociacionesYJerarquias ()
		{
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dimension = Poner (ConstructoGrafico.Dimension, 400, 60);
			lienzo.AsociarConstructos (hecho, dimension);
			lienzo.JerarquizarConstructosHijoPadre (hecho, dimension);
			ConstructoDibujo dibujo = lienzo.GetDibujoPorId (hecho);

			// The order is the one the motion handler follows: move the drawing, refit the
			// association ends, rearrange the hierarchy drawings, then update the model through
			// the presenter.
			dibujo.DesplazarHacia (100, 200);
			foreach (AsociacionDibujo a in lienzo.GetAsociacionesInvolucradasPorId (hecho))
				a.ActualizarPosiciones ();
			List<JerarquiaDibujo> jerarquias = lienzo.GetJerarquiasInvolucradasPorId (hecho);
			foreach (JerarquiaDibujo j in jerarquias)
				j.OrganizarDibujo ();
			new LienzoPresentador (lienzo).DesplazarConstructoHacia (hecho, 100, 200);

			Assert.Single (jerarquias);
			Constructo enModelo = Modelo.Actual.Buscar (hecho);
			Assert.Equal (new[] { 100, 200 }, new[] { enModelo.X, enModelo.Y });
			ConstructoDibujo linea = lienzo.GetDibujoPorId (Modelo.Actual.Asociaciones [0].Id);
			// The association now leaves from the middle of the moved fact's right side.
			Assert.True (linea.MouseEnAreaActiva (100 + dibujo.Ancho, 200 + dibujo.Alto / 2));
		}

		/// <summary>
		/// A click on the dimension and the Delete key, in the main window. The exclusivity's
		/// second destination is the distribution hierarchy, as a click on its line makes it.
		/// </summary>
		[Fact]
		public void BorrarQuitaElConstructoYLosEnlacesQueTerminanEnEl ()
		{
			MainWindow ventana = new MainWindow ();
			lienzo = Descendientes (ventana).OfType<LienzoWidget> ().Single ();
			arbol = Descendientes (ventana).OfType<VisualizadorWidget> ().Single ();
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dimension = Poner (ConstructoGrafico.Dimension, 400, 60);
			Guid etiqueta = Poner (ConstructoGrafico.Etiqueta, 40, 300);
			lienzo.AsociarConstructos (etiqueta, hecho);
			lienzo.JerarquizarConstructosHijoPadre (hecho, dimension);
			lienzo.JerarquizarConstructosDistribucion (etiqueta, dimension);
			// Indices are 0 for the association, 1 for child-parent, 2 for the distribution and 3
			// for the exclusivity. The distribution is the exclusivity's second destination.
			lienzo.JerarquizarConstructosIniciarExclusividad (hecho, etiqueta, Modelo.Actual.Asociaciones [2].Id);
			arbol.RefrescarVisualizador ();
			List<Guid> enlaces = Modelo.Actual.Asociaciones.Select (a => a.Id).ToList ();

			// The point falls on the dimension drawn at (400,60).
			ClicYTecla (530, 68, Gdk.Key.Delete);

			Assert.Null (lienzo.GetDibujoPorId (dimension));
			Assert.Null (Modelo.Actual.Buscar (dimension));
			Assert.Empty (Filas ("Dimensiones"));
			// Links 1 and 2 end in the dimension, and link 3 ends in link 2, so only the
			// association survives.
			Assert.Equal (new[] { enlaces [0] }, Modelo.Actual.Asociaciones.Select (a => a.Id));
			Assert.Equal (new[] { "Nueva Asociación" }, Filas ("Asociaciones"));
			Assert.All (enlaces.Skip (1), id => Assert.Null (lienzo.GetDibujoPorId (id)));
			Assert.NotNull (lienzo.GetDibujoPorId (hecho));

			// A drag that picks the origin of a new association moves nothing.
			Paleta ("Asociación");
			Arrastrar (45, 55, 100, 150);
			ConstructoDibujo nota = lienzo.GetDibujoPorId (etiqueta);
			Assert.Equal (new[] { 40, 300 }, new[] { nota.X, nota.Y });
			ventana.Destroy ();
		}

		[Fact]
		public void LosNombresDeUnMismoValorSonUnoSolo ()
		{
			Assert.Equal (ConstructoGrafico.Asociacion, ConstructoGrafico.AGREGACION);
			Assert.Equal (ConstructoGrafico.Etiqueta, ConstructoGrafico.Anotacion);
			Assert.Equal (ConstructoGrafico.Ninguno, ConstructoGrafico.Null);
			Assert.Equal (new List<Posicionamiento> { Posicionamiento.Superior, Posicionamiento.Inferior, Posicionamiento.Derecha, Posicionamiento.Izquierda },
				new List<Posicionamiento> { Posicionamiento.N, Posicionamiento.S, Posicionamiento.E, Posicionamiento.W });
			Assert.Equal (new List<AccionJerarquia> { AccionJerarquia.HechoDimension, AccionJerarquia.ActualizarDistribuir, AccionJerarquia.Exclusividad },
				new List<AccionJerarquia> { AccionJerarquia.HIJO_PADRE, AccionJerarquia.Distribucion, AccionJerarquia.EnlaceSimple });
			// The four hierarchy names are four distinct values.
			Assert.Equal (4, new List<AccionJerarquia> { AccionJerarquia.JerarquiaHijoPadre, AccionJerarquia.JerarquiaDistribucion,
				AccionJerarquia.JerarquiaExclusividad, AccionJerarquia.Exclusivo }.Distinct ().Count ());

			// The four cardinality values are distinct; every other cardinality name below is an
			// alias of one of them.
			Assert.Equal (4, new List<ValorMultiplicidad> { ValorMultiplicidad.Uno, ValorMultiplicidad.CeroAUno, ValorMultiplicidad.UnoAMuchos,
				ValorMultiplicidad.CeroAMuchos }.Distinct ().Count ());
			Assert.Equal (new List<ValorMultiplicidad> { ValorMultiplicidad.Uno, ValorMultiplicidad.Uno, ValorMultiplicidad.Uno, ValorMultiplicidad.Uno },
				new List<ValorMultiplicidad> { ValorMultiplicidad.SoloUno, ValorMultiplicidad.Unit, ValorMultiplicidad._1, ValorMultiplicidad.UnoAUno });
			Assert.Equal (ValorMultiplicidad.CeroAUno, ValorMultiplicidad.MinimoUno);
			Assert.Equal (ValorMultiplicidad.UnoAMuchos, ValorMultiplicidad.MuchosMinimoUno);
			Assert.Equal (Enumerable.Repeat (ValorMultiplicidad.CeroAMuchos, 5).ToList (), new List<ValorMultiplicidad> { ValorMultiplicidad.MuchosCero,
				ValorMultiplicidad.Muchos, ValorMultiplicidad.N, ValorMultiplicidad.MuchosAMuchos, ValorMultiplicidad.CeroAMuchos });
		}

		[Fact]
		public void LaDireccionContrariaCambiaNorteConSurYEsteConOeste ()
		{
			IPresentadorLienzo presentador = new LienzoPresentador (lienzo);
			// Passed as a method group, mapping N to S, S to N, E to W and W to E.
			Assert.Equal (new List<Posicionamiento> { Posicionamiento.S, Posicionamiento.N, Posicionamiento.W, Posicionamiento.E },
				new List<Posicionamiento> { Posicionamiento.N, Posicionamiento.S, Posicionamiento.E, Posicionamiento.W }.Select (presentador.GetDireccionContraria).ToList ());
		}
	}
}
