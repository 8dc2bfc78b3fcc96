/*
 * Opens each edit dialog directly on a drawing taken from a bare LienzoWidget, the way MainWindow
 * opens it on a right click. Each dialog is filled through its named entries and combos and closed
 * with its named buttons. The outcome is checked both in Modelo.Actual and on the drawing. The
 * small static helpers find a dialog's widget by name with Buscar and set or read it. One test
 * builds a whole MainWindow to check which dialog a right click opens. Cases cover OK and Cancel,
 * removing a list row and submitting an empty name.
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
	/// The edit dialogs, opened on a construct of the canvas as MainWindow opens them on a right
	/// click, filled and closed with their own buttons.
	/// </summary>
	public class EditorTest : Gui
	{
		public EditorTest ()
		{
			// A fresh canvas per instance; the dialogs need only a drawing from it, not a window.
			lienzo = new LienzoWidget ();
		}

		static void Escribir (Dialog dialogo, string entrada, string texto)
		{
			Buscar<Entry> (dialogo, entrada).Text = texto;
		}

		static void Pulsar (Dialog dialogo, string boton)
		{
			Buscar<Button> (dialogo, boton).Click ();
		}

		/// <summary>
		/// Returns column 1 of the active row, the value's name as text, for example "CeroAMuchos".
		/// </summary>
		static string Activo (Dialog dialogo, string combo)
		{
			ComboBox caja = Buscar<ComboBox> (dialogo, combo);
			TreeIter fila;
			caja.GetActiveIter (out fila);
			return (string)caja.Model.GetValue (fila, 1);
		}

		static void Elegir (Dialog dialogo, string combo, int fila)
		{
			// Rows map to values as the asserts show. In cboxTipoMedida row 1 is SemiAditivo and
			// row 2 NoAditivo. In the cardinality combos rows 0 to 3 are Uno, CeroAUno, UnoAMuchos
			// and CeroAMuchos.
			Buscar<ComboBox> (dialogo, combo).Active = fila;
		}

		[Fact]
		public void EditarHechoCambiaNombreYMedidas ()
		{
			Guid id = Poner (ConstructoGrafico.Hecho, 40, 50);
			HechoDibujo dibujo = (HechoDibujo)lienzo.GetDibujoPorId (id);
			// Height before any measure, to show that two measures make the drawing taller.
			int alto = dibujo.Alto;

			EditarHechoDialog dialogo = new EditarHechoDialog (dibujo);
			Escribir (dialogo, "entNombre", "Ventas");
			Escribir (dialogo, "entMedida", "Importe");
			Elegir (dialogo, "cboxTipoMedida", 1);
			Pulsar (dialogo, "btnAgregarMedida");
			Escribir (dialogo, "entMedida", "Saldo");
			Elegir (dialogo, "cboxTipoMedida", 2);
			Pulsar (dialogo, "btnAgregarMedida");
			Pulsar (dialogo, "buttonOk");

			Hecho hecho = (Hecho)Modelo.Actual.Buscar (id);
			Assert.Equal ("Ventas", hecho.Nombre);
			Assert.Equal (new List<Aditividad> { Aditividad.SemiAditivo, Aditividad.NoAditivo }, hecho.Medidas.ConvertAll (m => m.Tipo));
			Assert.True (dibujo.Alto > alto);

			dialogo = new EditarHechoDialog (dibujo);
			// A reopened dialog starts from the stored name.
			Assert.Equal ("Ventas", Buscar<Entry> (dialogo, "entNombre").Text);
			Buscar<TreeView> (dialogo, "treeMedidas").Selection.SelectPath (new TreePath ("0"));
			// Removing row 0 drops Importe, leaving only Saldo.
			Pulsar (dialogo, "btnEliminarMedida");
			Escribir (dialogo, "entNombre", "");
			// An empty name is not applied; the name stays Ventas.
			Pulsar (dialogo, "buttonOk");
			Assert.Equal ("Ventas", hecho.Nombre);
			Assert.Equal ("Saldo", hecho.Medidas [0].Nombre);
			Assert.Single (hecho.Medidas);

			dialogo = new EditarHechoDialog (dibujo);
			Escribir (dialogo, "entNombre", "Otro");
			// Cancel leaves the model unchanged even though the entry was edited.
			Pulsar (dialogo, "buttonCancel");
			Assert.Equal ("Ventas", hecho.Nombre);
		}

		/// <summary>
		/// A right click in the main window opens the dialog of the selected construct, even
		/// after the palette has placed another kind.
		/// </summary>
		[Fact]
		public void ElClicDerechoAbreElDialogoDelConstructoSeleccionado ()
		{
			MainWindow ventana = new MainWindow ();
			lienzo = Descendientes (ventana).OfType<LienzoWidget> ().Single ();
			Poner (ConstructoGrafico.Dimension, 40, 50);
			// Selects the dimension.
			Clic (45, 55);
			Paleta ("Hecho");
			// With the palette on Hecho, this left click places a fact, the only one that exists
			// afterwards.
			Clic (300, 200);

			Dialog abierto = null;
			// Polls every 50 ms for the visible dialog and cancels it, keeping which one opened.
			// Returning false ends the polling.
			GLib.Timeout.Add (50, () => {
				abierto = Gtk.Window.ListToplevels ().OfType<Dialog> ().FirstOrDefault (d => d.Visible);
				if (abierto == null)
					return true;
				Pulsar (abierto, "buttonCancel");
				return false;
			});
			// Button 3 is the right click.
			Clic (300, 350, 3);

			Assert.IsType<EditarDimensionDialog> (abierto);
			// Still one fact, so the right click placed nothing despite the palette choice.
			Assert.Single (Modelo.Actual.Hechos);
			ventana.Destroy ();
		}

		[Fact]
		public void EditarDimensionCambiaNombreYAtributos ()
		{
			Guid id = Poner (ConstructoGrafico.Dimension, 40, 50);
			DimensionDibujo dibujo = (DimensionDibujo)lienzo.GetDibujoPorId (id);

			EditarDimensionDialog dialogo = new EditarDimensionDialog (dibujo);
			Escribir (dialogo, "entNombre", "Tiempo");
			Escribir (dialogo, "entAtributo", "Mes");
			Pulsar (dialogo, "btnAgregarAtributo");
			Pulsar (dialogo, "buttonOk");

			Dimension dimension = (Dimension)Modelo.Actual.Buscar (id);
			Assert.Equal ("Tiempo", dimension.Nombre);
			Assert.Equal (new[] { "Mes" }, dimension.Atributos);
			// Index 0 for the first attribute; after removal it gives -1.
			Assert.Equal (0, dibujo.EncontrarAtributo ("Mes"));

			dialogo = new EditarDimensionDialog (dibujo);
			Buscar<TreeView> (dialogo, "treeAtributos").Selection.SelectPath (new TreePath ("0"));
			Pulsar (dialogo, "btnEliminarAtributo");
			Pulsar (dialogo, "buttonOk");
			Assert.Empty (dimension.Atributos);
			Assert.Equal (-1, dibujo.EncontrarAtributo ("Mes"));
		}

		[Fact]
		public void EditarEtiquetaCambiaSuTexto ()
		{
			Guid id = Poner (ConstructoGrafico.Etiqueta, 40, 50);
			EtiquetaDibujo dibujo = (EtiquetaDibujo)lienzo.GetDibujoPorId (id);

			EditarEtiquetaDialog dialogo = new EditarEtiquetaDialog (dibujo);
			Escribir (dialogo, "entTexto", "Ventas por mes");
			Pulsar (dialogo, "buttonOk");
			Assert.Equal ("Ventas por mes", Modelo.Actual.Buscar (id).Nombre);
			Assert.Equal ("Ventas por mes", dibujo.GetAnotacion ());

			dialogo = new EditarEtiquetaDialog (dibujo);
			Escribir (dialogo, "entTexto", "");
			Pulsar (dialogo, "buttonOk");
			// An empty text is not applied; the name keeps its previous value.
			Assert.Equal ("Ventas por mes", Modelo.Actual.Buscar (id).Nombre);
		}

		[Fact]
		public void EditarJerarquiaHijoPadreCambiaCriterioYCardinalidad ()
		{
			lienzo.JerarquizarConstructosHijoPadre (Poner (ConstructoGrafico.Hecho, 40, 50), Poner (ConstructoGrafico.Dimension, 40, 300));
			Jerarquia jerarquia = (Jerarquia)Modelo.Actual.Asociaciones [0];
			JHijoPadreDibujo dibujo = (JHijoPadreDibujo)lienzo.GetDibujoPorId (jerarquia.Id);

			EditarJerarquiaHijoPadreDialog dialogo = new EditarJerarquiaHijoPadreDialog (dibujo);
			// A new child-parent hierarchy has origin Muchos, the same value as CeroAMuchos, so
			// the combo shows that name.
			Assert.Equal ("CeroAMuchos", Activo (dialogo, "cboxCardOrigen"));
			Escribir (dialogo, "entCriterio", "Tiempo");
			Elegir (dialogo, "cboxCardOrigen", 0);
			Pulsar (dialogo, "buttonOk");

			Assert.Equal ("Tiempo", jerarquia.Nombre);
			Assert.Equal ("Tiempo", dibujo.Criterio);
			Assert.Equal (ValorMultiplicidad.Uno, jerarquia.CardinalidadOrigen);
			Assert.Equal (ValorMultiplicidad.Uno, dibujo.CardinalidadOrigen);

			dialogo = new EditarJerarquiaHijoPadreDialog (dibujo);
			Assert.Equal ("Uno", Activo (dialogo, "cboxCardOrigen"));
			Elegir (dialogo, "cboxCardOrigen", 1);
			Pulsar (dialogo, "buttonOk");
			Assert.Equal (ValorMultiplicidad.CeroAUno, jerarquia.CardinalidadOrigen);
			// A fresh dialog reads back the stored cardinality.
			Assert.Equal ("CeroAUno", Activo (new EditarJerarquiaHijoPadreDialog (dibujo), "cboxCardOrigen"));
		}

		[Fact]
		public void EditarJerarquiaDistribucionCambiaCriterioYCardinalidades ()
		{
			lienzo.JerarquizarConstructosDistribucion (Poner (ConstructoGrafico.Dimension, 40, 50), Poner (ConstructoGrafico.Dimension, 40, 300));
			Jerarquia jerarquia = (Jerarquia)Modelo.Actual.Asociaciones [0];
			JDistribucionDibujo dibujo = (JDistribucionDibujo)lienzo.GetDibujoPorId (jerarquia.Id);

			EditarJerarquiaDistribucionDialog dialogo = new EditarJerarquiaDistribucionDialog (dibujo);
			Assert.Equal ("Uno", Activo (dialogo, "cboxCardOrigen"));
			Escribir (dialogo, "entCriterio", "");
			Elegir (dialogo, "cboxCardOrigen", 2);
			Elegir (dialogo, "cboxCardDestino", 3);
			Pulsar (dialogo, "buttonOk");

			// The empty criterion is stored in Criterios, while Nombre keeps the default
			// "Criterio".
			Assert.Equal ("", jerarquia.Criterios [0]);
			Assert.Equal ("Criterio", jerarquia.Nombre);
			Assert.Equal (ValorMultiplicidad.UnoAMuchos, jerarquia.CardinalidadOrigen);
			// Row 3 gives CeroAMuchos, one entry per destination, here a single one.
			Assert.Equal (new List<ValorMultiplicidad> { ValorMultiplicidad.CeroAMuchos }, jerarquia.CardinalidadesDestinos);
			Assert.Equal (ValorMultiplicidad.CeroAMuchos, dibujo.CardinalidadDestino);
		}
	}
}
