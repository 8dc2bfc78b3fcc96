/*
 * Builds and shows a MainWindow, then checks its title, File menu, toolbar, palette, tree roots,
 * single canvas and status text.
 */
using System.Collections.Generic;
using System.Linq;
using Gtk;
using Xunit;

namespace InterfazEscritorio.Tests
{
	public class MainWindowTest : Gui
	{
		[Fact]
		public void LaVentanaPrincipalMuestraMenuPaletaArbolYEstado ()
		{
			MainWindow ventana = new MainWindow ();
			ventana.Show ();

			// An untitled window is named after SinTitulo.mxml, followed by " - ".
			Assert.StartsWith ("SinTitulo.mxml - ", ventana.Title);
			List<Widget> todos = Descendientes (ventana).ToList ();

			MenuBar menu = todos.OfType<MenuBar> ().Single ();
			Menu archivo = (Menu)((MenuItem)menu.Children [0]).Submenu;
			Assert.Equal (new[] { "Nuevo", "Abrir...", "Guardar", "Guardar como...", "Obtener XML" },
				archivo.Children.Where (i => i.Visible).Select (i => ((Label)((MenuItem)i).Child).Text));
			Assert.Equal (new[] { "Obtener XML", "Cortar", "Copiar", "Pegar", "Guardar" },
				todos.OfType<Toolbar> ().Single ().Children.Select (b => ((ToolButton)b).Label));

			Assert.Equal (new[] { "Hecho", "Dimensión", "Asociación", "Etiqueta", "Jerarquía Hijo-Padre",
				"Jerarquía con Factor de Distribución", "Jerarquía con Relación de Exclusividad" },
				todos.OfType<Fixed> ().Single (f => f.Name == "fixedPanelNotacion").Children.Select (b => b.TooltipText));

			TreeModel arbol = todos.OfType<TreeView> ().Single ().Model;
			List<string> raices = new List<string> ();
			// Foreach visits every row; depth 1 keeps only the roots, and returning false
			// continues the walk.
			arbol.Foreach ((m, camino, fila) => { if (camino.Depth == 1) raices.Add ((string)m.GetValue (fila, 1)); return false; });
			Assert.Equal (new[] { "Hechos", "Dimensiones", "Asociaciones", "Etiquetas" }, raices);

			Assert.Single (todos.OfType<LienzoWidget> ());
			Statusbar estado = todos.OfType<Statusbar> ().Single ();
			Assert.Contains (Descendientes (estado).OfType<Label> (), l => l.Text == "Esperando comandos.");
			ventana.Destroy ();
		}
	}
}
