/*
 * Drives the main window's File menu (Obtener XML, Guardar and Abrir) and checks what it writes,
 * shows and reads back. Each instance gets a fresh MainWindow, its only canvas and its own
 * temporary folder. ConstruirModelo fills the shared Modelo.Actual through the canvas and the
 * presenters. Any file chooser is answered from a GLib timer that MenuConArchivo installs before
 * it activates the option. The tests then compare the XML that VisualizadorPresentador writes
 * before and after a save, an open or a read.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Gtk;
using InterfazEscritorio.Dibujo;
using Presentador;
using Xunit;

namespace InterfazEscritorio.Tests
{
	/// <summary>
	/// Obtener XML, Guardar and Abrir, from MainWindow's own menu, with the file chooser
	/// answered as a user would answer it.
	/// </summary>
	public class ArchivoTest : Gui
	{
		MainWindow ventana;
		/// <summary>
		/// A folder named by a new Guid under the temp path, created in the constructor, so files
		/// saved by different instances never share a path.
		/// </summary>
		string carpeta = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());

		public ArchivoTest ()
		{
			ventana = new MainWindow ();
			// Single throws unless the window holds exactly one LienzoWidget.
			lienzo = Descendientes (ventana).OfType<LienzoWidget> ().Single ();
			Directory.CreateDirectory (carpeta);
		}

		void Menu (string opcion)
		{
			// The first top-level item of the only menu bar is taken as the File menu.
			MenuBar barra = Descendientes (ventana).OfType<MenuBar> ().Single ();
			Menu archivo = (Menu)((MenuItem)barra.Children [0]).Submenu;
			// Only visible items are matched, and Single throws if no visible item, or more than
			// one, has exactly this label.
			archivo.Children.Cast<MenuItem> ().Single (i => i.Visible && ((Label)i.Child).Text == opcion).Activate ();
		}

		/// <summary>
		/// Chooses the menu option and answers its file chooser, if one opens, with this file;
		/// returns how many choosers were answered.
		/// </summary>
		int MenuConArchivo (string opcion, string archivo)
		{
			int respondidos = 0;
			// Polls every 50 ms. Returning true keeps polling until a visible chooser exists, and
			// returning false stops it, so at most one chooser is answered per call.
			uint espera = GLib.Timeout.Add (50, () => {
				FileChooserDialog dialogo = Gtk.Window.ListToplevels ().OfType<FileChooserDialog> ().FirstOrDefault (d => d.Visible);
				if (dialogo == null)
					return true;
				// A save chooser takes the folder and the typed name separately; an open chooser
				// selects the existing file.
				if (dialogo.Action == FileChooserAction.Save) {
					dialogo.SetCurrentFolder (Path.GetDirectoryName (archivo));
					dialogo.CurrentName = Path.GetFileName (archivo);
				} else
					dialogo.SetFilename (archivo);
				// Acceptance comes from a second, one-shot timer 300 ms after the name or file has
				// been set.
				GLib.Timeout.Add (300, () => { dialogo.Respond (ResponseType.Accept); return false; });
				respondidos++;
				return false;
			});
			Menu (opcion);
			// The count is read as soon as Menu returns, so it only counts a chooser answered
			// during the activation. If none was answered, the still-pending poll is removed so it
			// cannot answer a later dialog.
			if (respondidos == 0)
				GLib.Source.Remove (espera);
			return respondidos;
		}

		/// <summary>
		/// Every kind of construct, with a measure, an attribute, an edited hierarchy, a moved
		/// fact, an association with two destinations and a deleted dimension.
		/// </summary>
		void ConstruirModelo ()
		{
			// Five constructs. The deleted dimension at (500,450) is the one hit by the click at
			// the end.
			Guid hecho = Poner (ConstructoGrafico.Hecho, 40, 50);
			Guid dim1 = Poner (ConstructoGrafico.Dimension, 40, 300);
			Guid dim2 = Poner (ConstructoGrafico.Dimension, 400, 300);
			Guid etiqueta = Poner (ConstructoGrafico.Etiqueta, 400, 50);
			Guid borrada = Poner (ConstructoGrafico.Dimension, 500, 450);
			// Built with no view; its edits are checked in Modelo.Actual.
			IPresentadorEditor editor = new EditorPresentador (null);
			editor.OnAgregarMedidaAHecho (hecho, "Importe", Aditividad.SemiAditivo);
			editor.OnAgregarAtributoADimension (dim1, "Mes");
			lienzo.AsociarConstructos (etiqueta, hecho);
			// Index 0 is the association just made, the model's first link.
			lienzo.AgregarDestino (Modelo.Actual.Asociaciones [0].Id, dim2);
			lienzo.JerarquizarConstructosHijoPadre (hecho, dim1);
			lienzo.JerarquizarConstructosDistribucion (dim1, dim2);
			lienzo.JerarquizarConstructosIniciarExclusividad (hecho, dim1, dim2);
			lienzo.JerarquizarConstructosHijoPadre (dim2, borrada);
			// Index 2 because the association and the first child-parent hierarchy were added
			// before the distribution.
			Guid distribucion = Modelo.Actual.Asociaciones [2].Id;
			editor.OnAsignarCardinalidadDestino (distribucion, 0, ValorMultiplicidad.CeroAUno);
			editor.OnAsignarCriterio (distribucion, 0, "Tiempo");
			// The drawing and the model are moved separately, both to (60,70).
			lienzo.GetDibujoPorId (hecho).DesplazarHacia (60, 70);
			new LienzoPresentador (lienzo).DesplazarConstructoHacia (hecho, 60, 70);
			// Deleting the dimension also drops the hierarchy that ends in it. That leaves 2 of 3
			// dimensions and 3 of 4 hierarchies, the counts asserted in the XML test.
			ClicYTecla (630, 478, Gdk.Key.Delete);
		}

		[Fact]
		public void ObtenerXmlMuestraElModeloEnUnaVentana ()
		{
			ConstruirModelo ();
			Menu ("Obtener XML");

			// The newest top-level window with this title is read and then destroyed.
			Gtk.Window texto = Gtk.Window.ListToplevels ().Last (w => w.Title == "Texto XML");
			string xml = Descendientes (texto).OfType<TextView> ().Single ().Buffer.Text;
			XmlDocument documento = new XmlDocument ();
			documento.LoadXml (xml);
			Assert.Equal ("Modelo", documento.DocumentElement.Name);
			Assert.Equal (2, documento.SelectNodes ("//Dimension").Count);
			Assert.Equal ("SemiAditivo", documento.SelectSingleNode ("//Hecho/Medidas/Medida/Aditividad").InnerText);
			// 70, not 50, because ConstruirModelo moved the fact from (40,50) to (60,70).
			Assert.Equal ("70", documento.SelectSingleNode ("//Hecho/Y").InnerText);
			Assert.Equal (3, documento.SelectNodes ("//AsociacionJerarquia").Count);
			texto.Destroy ();
		}

		[Fact]
		public void GuardarPreguntaLaPrimeraVezYDespuesSobrescribe ()
		{
			string archivo = Path.Combine (carpeta, "ventas.mxml");
			Poner (ConstructoGrafico.Hecho, 40, 50);
			// The first save of an untitled window opens one chooser.
			Assert.Equal (1, MenuConArchivo ("Guardar", archivo));
			Assert.Equal (new VisualizadorPresentador (null).OnObtenerModeloEnXml (), File.ReadAllText (archivo));
			// An image is written beside the model file, with ".png" appended to its name.
			Assert.True (new FileInfo (archivo + ".png").Length > 0);
			Assert.StartsWith (archivo + " - ", ventana.Title);

			Poner (ConstructoGrafico.Dimension, 300, 50);
			// Once the window has a file name, Guardar asks nothing (zero choosers) and overwrites
			// the same path.
			Assert.Equal (0, MenuConArchivo ("Guardar", archivo));
			Assert.Contains ("<Dimension>", File.ReadAllText (archivo));
		}

		[Fact]
		public void AbrirReemplazaElModeloYLoRedibuja ()
		{
			ConstruirModelo ();
			string xml = new VisualizadorPresentador (null).OnObtenerModeloEnXml ();
			string archivo = Path.Combine (carpeta, "guardado.mxml");
			File.WriteAllText (archivo, xml);
			string otro = Path.Combine (carpeta, "otro.mxml");
			File.WriteAllText (otro, "<Otro><Hecho/></Otro>");
			// The model is reset and the window rebuilt, so the canvas holds none of
			// ConstruirModelo's drawings.
			Modelo.Actual = new Modelo ();
			ventana.Destroy ();
			ventana = new MainWindow ();
			lienzo = Descendientes (ventana).OfType<LienzoWidget> ().Single ();
			Poner (ConstructoGrafico.Etiqueta, 40, 50);
			// Selects the label just placed, the selection the later drag must not move.
			Clic (45, 55);

			MenuConArchivo ("Abrir...", otro);
			// A document whose root is not Modelo puts none of its facts into the model.
			Assert.Empty (Modelo.Actual.Hechos);

			MenuConArchivo ("Abrir...", archivo);
			// The selection went with the old drawings: a drag that picks no origin moves nothing.
			Paleta ("Asociación");
			Arrastrar (250, 200, 300, 250);
			// The XML still equals the saved text, so the drag changed nothing and reading lost
			// nothing.
			Assert.Equal (xml, new VisualizadorPresentador (null).OnObtenerModeloEnXml ());
			Assert.StartsWith (archivo + " - ", ventana.Title);
			Hecho hecho = Modelo.Actual.Hechos [0];
			ConstructoDibujo dibujo = lienzo.GetDibujoPorId (hecho.Id);
			// The fact is drawn at the moved position (60,70) stored in the file.
			Assert.Equal (new[] { 60, 70 }, new[] { dibujo.X, dibujo.Y });
			// Index 3, the exclusivity, is drawn with the hierarchy kind.
			Assert.Equal (ConstructoGrafico.Jerarquia, lienzo.GetTipoConstructoPorId (Modelo.Actual.Asociaciones [3].Id));
			Assert.Equal (ValorMultiplicidad.CeroAUno, ((JDistribucionDibujo)lienzo.GetDibujoPorId (Modelo.Actual.Asociaciones [2].Id)).CardinalidadDestino);
			Assert.Equal (2, ((AsociacionDibujo)lienzo.GetDibujoPorId (Modelo.Actual.Asociaciones [0].Id)).DestinosDibujos.Count);
		}

		[Fact]
		public void NingunConstructoNiValorSePierdeEntreEscribirYLeer ()
		{
			ConstruirModelo ();
			IPresentadorVisualizador presentador = new VisualizadorPresentador (null);
			string xml = presentador.OnObtenerModeloEnXml ();

			presentador.OnObtenerModeloDesdeXml (xml);

			// Writing, reading and writing again gives identical text.
			Assert.Equal (xml, presentador.OnObtenerModeloEnXml ());
			Jerarquia exclusividad = (Jerarquia)Modelo.Actual.Asociaciones [3];
			Assert.Equal (AccionJerarquia.Exclusividad, exclusividad.Tipo);
			// Never set by ConstruirModelo, so Muchos is the value the hierarchy got when the
			// canvas created it.
			Assert.Equal (ValorMultiplicidad.Muchos, exclusividad.CardinalidadOrigen);
			Assert.Equal (2, exclusividad.CardinalidadesDestinos.Count);
			Assert.Equal ("Tiempo", ((Jerarquia)Modelo.Actual.Asociaciones [2]).Criterios [0]);
			Assert.Equal (Aditividad.SemiAditivo, Modelo.Actual.Hechos [0].Medidas [0].Tipo);
			Assert.Equal ("Mes", Modelo.Actual.Dimensiones [0].Atributos [0]);
			// The second destination, the dimension at (400,300), lies below the label at
			// (400,50), so it is joined on its top side.
			Assert.Equal (Posicionamiento.Superior, Modelo.Actual.Asociaciones [0].PosicionesDestinos [1]);
		}
	}
}
