using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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

		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern bool gdk_test_simulate_button (IntPtr ventana, int x, int y, uint boton, Gdk.ModifierType modificadores, Gdk.EventType tipo);

		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern bool gdk_test_simulate_key (IntPtr ventana, int x, int y, uint tecla, Gdk.ModifierType modificadores, Gdk.EventType tipo);

		/// <summary>
		/// A left click on the canvas of a shown MainWindow and then the key, sent through the X
		/// server to the canvas, so that MainWindow's own handlers take them as a user's.
		/// </summary>
		protected void ClicYTecla (int x, int y, Gdk.Key tecla)
		{
			Gdk.Window area = Descendientes (lienzo).OfType<DrawingArea> ().Single ().GdkWindow;
			while (Gtk.Application.EventsPending ())
				Gtk.Application.RunIteration ();
			if (!gdk_test_simulate_button (area.Handle, x, y, 1, 0, Gdk.EventType.ButtonPress)
				|| !gdk_test_simulate_button (area.Handle, x, y, 1, 0, Gdk.EventType.ButtonRelease)
				|| !gdk_test_simulate_key (area.Handle, x, y, (uint)tecla, 0, Gdk.EventType.KeyPress)
				|| !gdk_test_simulate_key (area.Handle, x, y, (uint)tecla, 0, Gdk.EventType.KeyRelease))
				throw new InvalidOperationException ("the canvas is not shown");
			while (Gtk.Application.EventsPending ())
				Gtk.Application.RunIteration ();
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
