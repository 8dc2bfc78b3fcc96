using System;
using System.Collections.Generic;
using System.IO;
using Gtk;
using Presentador;

namespace InterfazEscritorio.Tests
{
	/// <summary>
	/// Starts GTK once, as MainClass does, runs each test from the program's folder (where
	/// recursos/ lies) and gives each test a new empty model.
	/// </summary>
	public abstract class Gui
	{
		static Gui ()
		{
			Gtk.Application.Init ();
			Directory.SetCurrentDirectory (AppDomain.CurrentDomain.BaseDirectory);
		}

		protected LienzoWidget lienzo;

		protected Gui ()
		{
			Modelo.Actual = new Modelo ();
		}

		/// <summary>
		/// A palette button and then a click on the canvas, as MainWindow handles them.
		/// </summary>
		protected Guid Poner (ConstructoGrafico tipo, int x, int y)
		{
			AgregarConstructoEventArgs args = new AgregarConstructoEventArgs (x, y);
			args.Id = Guid.NewGuid ();
			lienzo.AgregarConstructo (tipo, args);
			return args.Id;
		}

		public static IEnumerable<Widget> Descendientes (Widget raiz)
		{
			yield return raiz;
			Container contenedor = raiz as Container;
			if (contenedor == null)
				yield break;
			foreach (Widget hijo in contenedor.AllChildren)
				foreach (Widget w in Descendientes (hijo))
					yield return w;
		}

		public static T Buscar<T> (Widget raiz, string nombre) where T : Widget
		{
			foreach (Widget w in Descendientes (raiz))
				if (w.Name == nombre)
					return (T)w;
			return null;
		}
	}
}
